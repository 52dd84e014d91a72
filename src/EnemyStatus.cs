/// <summary>
/// Buff/debuff pop-up kinds shown over an enemy by StatusLabelControl.
/// </summary>
public enum EnemyStatus
{
	SpeedDown,
	SpeedUp,
	AttackUp,
	AttackDown,
}
