using UnityEngine;

/// <summary>
/// AI of the black cat's clones: the tutorial can set their wait and make them attack at once.
/// </summary>
public class EnemyAIBlackCatClone : EnemyAIBase
{
	public void setWaitTime(float seconds)
	{
		waitTime = seconds;
	}

	public void ForceToAttack()
	{
		opened = true;
		waitTime = Random.Range(attackIntervalMin, attackIntervalMax) + enemy.ATTACK_CHARGE_TIME;
		enemy.LaunchAttack(0);
	}
}
