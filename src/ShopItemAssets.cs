/// <summary>
/// Shop prices of the balls.
/// </summary>
public static class ShopItemAssets
{
	/// <summary>
	/// Coin price by ball id and level (0 = unlock), taken from the cost rows of the master data;
	/// 0 means free.
	/// </summary>
	public static readonly int[,] BALL_PRICE_ENDLESS = Prices();

	static int[,] Prices()
	{
		string[,] balls = Config.Instance.masterBallData;
		int[,] prices = new int[balls.GetLength(0), 6];
		for (int id = 0; id < balls.GetLength(0); id++)
		{
			for (int level = 0; level < 6; level++)
			{
				prices[id, level] = Config.Instance._catballCosts[balls[id, 1]][level].coin;
			}
		}
		return prices;
	}
}
