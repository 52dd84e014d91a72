/// <summary>
/// The player's part of the resume snapshot of an endless run.
/// </summary>
[System.Serializable]
public class PlayerSaveData
{
	public int HP;
	public int continueLeft;
}
