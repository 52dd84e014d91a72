/// <summary>
/// Style of a floating field label: hit damage, heal, or the effect of a picked-up item.
/// </summary>
public enum DamageType
{
	normal,
	critical,
	skill,
	recover,
	itemFever,
	itemHaste,
	itemPowerUp,
	itemRecover,
	itemSkillPoint,
}
