/// <summary>
/// Kind of enemy voice that EnemyBase.VoiceSelector picks a clip for.
/// </summary>
public enum VoiceGenre
{
	Hurt,
	Die,
}
