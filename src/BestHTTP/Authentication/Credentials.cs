/*
 * Holds an immutable user name, password and authentication type, all fixed at construction.
 */
namespace BestHTTP.Authentication
{
    public sealed class Credentials
    {
        /// <summary>
        /// Leaves the type as Unknown so the scheme can be chosen later.
        /// </summary>
        public Credentials(string userName, string password)
            :this(AuthenticationTypes.Unknown, userName, password)
        {
        }

        public Credentials(AuthenticationTypes type, string userName, string password)
        {
            this.Type = type;
            this.UserName = userName;
            this.Password = password;
        }

        public AuthenticationTypes Type { get; private set; }
        public string UserName { get; private set; }
        public string Password { get; private set; }
    }
}
