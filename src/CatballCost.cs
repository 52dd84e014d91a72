/// <summary>
/// Unlock (row 0) or upgrade cost of a ball, one row per level in Config._catballCosts.
/// </summary>
public class CatballCost
{
	public int fragment;
	public int coin;
	// 1 = lowest rarity
	public int rare;
}
