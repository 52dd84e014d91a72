/// <summary>
/// Pre-game items, by their index in Game.activeGameItem (index 7, the fighter ball's low-HP
/// attack bonus, is read as a raw number).
/// </summary>
public enum GameItemCategory
{
	TOUGHEN,
	POISON,
	BURNER,
	SUPER_FEVER,
	MILK,
}
