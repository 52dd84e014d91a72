/// <summary>
/// A reward of a mission tier, granted through PresentManager.ApplyPresent.
/// </summary>
public class RewardDTO
{
	public int ItemId;
	public int Count;
}
