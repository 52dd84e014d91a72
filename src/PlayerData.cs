using System.Collections.Generic;

/// <summary>
/// The player's profile and progress, kept in PlayerPrefs as JSON by Game.saveLocalUserData and
/// read back when Game starts. A new player starts from MasterData's "newPlayer" entry.
/// </summary>
[System.Serializable]
public class PlayerData
{
	public int coin;
	public int stamina;
	public int exp;
	public int catId;
	public int firstBallId;
	public int secondBallId = -1;
	public Dictionary<int, BallData> ball = new Dictionary<int, BallData>();
	// ball fragments by ball id
	public int[] fragment = new int[8];
	// [5] = power-up soul tokens
	public int[] item = new int[8];
	public bool[] tutorialDone = new bool[32];
	// best endless wave per cat
	public int[] stageCleared = new int[4];
	public bool[] avatarUnlocked = new bool[4];
	public Dictionary<int, MissionData> mission = new Dictionary<int, MissionData>();
	public Dictionary<string, int> achievement = new Dictionary<string, int>();
	public int playCount;
	public int rateFlag;
	public int freeCoinCount;
	public bool staffFinished;
	public bool settingBgmOn = true;
	public bool settingSfxOn = true;
	public bool settingPushOn = true;
	public bool settingTutorialOn;
	public string settingLanguage = "EN";
}
