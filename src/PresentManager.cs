/// <summary>
/// Grants presents (mission rewards) into the save. Item ids: 0..7 = playerData.item, COIN, STAMINA.
/// </summary>
public class PresentManager
{
	public const int COIN = 100;
	public const int STAMINA = 101;

	public void ApplyPresent(int itemId, int count)
	{
		PlayerData data = Game.instance.playerData;
		if (itemId == COIN)
		{
			data.coin += count;
		}
		else if (itemId == STAMINA)
		{
			data.stamina += count;
		}
		else
		{
			data.item[itemId] += count;
		}
		Game.instance.saveLocalUserData();
	}
}
