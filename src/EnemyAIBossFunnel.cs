/// <summary>
/// AI of the boss's funnels: they never attack on their own (the boss activates them); they only
/// fly their track, one waypoint each time EnemyBossFunnel arrives.
/// </summary>
public class EnemyAIBossFunnel : EnemyAIBase
{
	protected override void Update()
	{
	}
}
