/// <summary>
/// Coin counter of the home header (child "CoinText" of HeaderUIManager); counts like the battle HUD
/// counters.
/// </summary>
public class HeaderCoinIndicator : CountUpIndicator
{
	public int Target
	{
		get
		{
			return targetNumber;
		}
	}
}
