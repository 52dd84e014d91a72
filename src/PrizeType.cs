/// <summary>
/// Kind of a treasure-chest prize.
/// </summary>
public enum PrizeType
{
	fragment,
	coin
}
