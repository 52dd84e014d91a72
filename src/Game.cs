using System;
using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// The hub every screen reads: the player's save, the master data, the stage in play and the run in
/// progress. It is made on first use, reads the save and is kept across scenes.
/// </summary>
public class Game : MonoBehaviour
{
	const string PLAYER_KEY = "PlayerData";
	const string PLAYER_SAVE_KEY = "PlayerSaveData";
	const string STAGE_SAVE_KEY = "StageSaveData";
	const string ONE_PLAY_KEY = "OnePlaySaveData";

	static Game _instance;

	public static Game instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("Game");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<Game>();
				_instance.Init();
			}
			return _instance;
		}
	}

	public PlayerData playerData;
	public PlayerSaveData playerSaveData;
	public StageSaveData stageSaveData;
	public OnePlaySaveData onePlaySaveData;
	public StagePlayData stagePlayData = new StagePlayData();
	public PowerupCtrl powerupCtrl = new PowerupCtrl();
	public PresentManager presentManager = new PresentManager();
	public string[,] masterBallData;
	public string[] masterCat;
	public int ActiveStageId { get; set; }
	// pre-game items active in this run, by GameItemCategory
	public bool[] activeGameItem = new bool[8];
	public int[] endlessInGameAbilityLevel;
	// start wave of the next endless run, by cat
	public int[] jumpLevel;

	void Init()
	{
		masterBallData = Config.Instance.masterBallData;
		masterCat = Config.Instance.masterCat;
		ActiveStageId = StageAccessor.ENDLESS_STAGE_ID;
		endlessInGameAbilityLevel = new int[Config.Instance.endlessAbilityCount];
		jumpLevel = new int[masterCat.Length];
		for (int i = 0; i < jumpLevel.Length; i++)
		{
			jumpLevel[i] = 1;
		}

		bool isNewPlayer = !PlayerPrefs.HasKey(PLAYER_KEY);
		playerData = ReadPlayerData(isNewPlayer ? Config.Instance.newPlayerJson : PlayerPrefs.GetString(PLAYER_KEY));
		if (isNewPlayer)
		{
			saveLocalUserData();
		}
		LocalizationManager.ReloadLanguageResource(playerData.settingLanguage);
		LoadPlayerSaveData();
		LoadStageSaveData();
		LoadOnePlayData();
	}

	/// <summary>
	/// LitJson reads no int dictionary keys and no class without a parameterless constructor, so
	/// ball and mission are taken out of the JSON and rebuilt here.
	/// </summary>
	static PlayerData ReadPlayerData(string json)
	{
		JsonData data = JsonMapper.ToObject(json);
		JsonData balls = TakeOut(data, "ball");
		JsonData missions = TakeOut(data, "mission");
		PlayerData player = JsonMapper.ToObject<PlayerData>(data.ToJson());
		foreach (string id in balls.Keys)
		{
			player.ball[int.Parse(id)] = new BallData((int)balls[id]["exp"], (int)balls[id]["skillExp"]);
		}
		foreach (string id in missions.Keys)
		{
			player.mission[int.Parse(id)] = new MissionData((int)missions[id]["count"], (bool)missions[id]["isDone"]);
		}
		return player;
	}

	static JsonData TakeOut(JsonData data, string key)
	{
		IDictionary map = data;
		JsonData value = map.Contains(key) ? data[key] : JsonMapper.ToObject("{}");
		map.Remove(key);
		return value;
	}

	public void saveLocalUserData()
	{
		PlayerPrefs.SetString(PLAYER_KEY, JsonMapper.ToJson(playerData));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Appends record to the JSON list kept in PlayerPrefs under key (the local logs).
	/// </summary>
	public void AddLog(string key, object record)
	{
		JsonData list = JsonMapper.ToObject(PlayerPrefs.GetString(key, "[]"));
		list.Add(JsonMapper.ToObject(JsonMapper.ToJson(record)));
		PlayerPrefs.SetString(key, list.ToJson());
		PlayerPrefs.Save();
	}

	#region coins, stamina, levels

	public int getUserCoin()
	{
		return playerData.coin;
	}

	public bool spendCoin(int amount)
	{
		if (playerData.coin < amount)
		{
			return false;
		}
		playerData.coin -= amount;
		return true;
	}

	public bool spendRealStamina(int n)
	{
		if (playerData.stamina < n)
		{
			return false;
		}
		playerData.stamina -= n;
		saveLocalUserData();
		return true;
	}

	public void UpdatePlayCount()
	{
		playerData.playCount++;
		saveLocalUserData();
	}

	/// <summary>
	/// Adds player exp and unlocks the cats whose level (Config.avatarUnlockLevel) is reached.
	/// </summary>
	public void AddExp(int exp)
	{
		playerData.exp += exp;
		int level = getUserLv(playerData.exp);
		for (int i = 0; i < playerData.avatarUnlocked.Length; i++)
		{
			if (level >= Config.avatarUnlockLevel[i])
			{
				playerData.avatarUnlocked[i] = true;
			}
		}
	}

	// 1-based level: the number of cumulative thresholds reached.
	static int LevelOf(int[] table, int exp)
	{
		int level = 0;
		while (level < table.Length && exp >= table[level])
		{
			level++;
		}
		return level;
	}

	public int getUserLv(int exp)
	{
		return LevelOf(Config.Instance.userExp, exp);
	}

	public int getBallLv(int ballId, int exp)
	{
		return LevelOf(Config.Instance.ballExp, exp);
	}

	public int getBallSkillLv(int ballId, int skillExp)
	{
		return LevelOf(Config.Instance.ballSkillExp, skillExp);
	}

	/// <summary>
	/// Progress from the current ball level to the next, 0..1 (1 at the top level).
	/// </summary>
	public float getBallLvPercentage(int ballId, int exp)
	{
		int[] table = Config.Instance.ballExp;
		int level = getBallLv(ballId, exp);
		if (level >= table.Length)
		{
			return 1f;
		}
		return (float)(exp - table[level - 1]) / (table[level] - table[level - 1]);
	}

	public int getBallAtkByLv(int ballId, int level)
	{
		return Config.Instance._catballProperties[masterBallData[ballId, 1]][level - 1].attackUp;
	}

	#endregion

	#region home and progress

	/// <summary>
	/// The home screen takes taps while none of its panels (settings, cat shop, rate, transport,
	/// resume) is open.
	/// </summary>
	public bool IsHomeInteractive()
	{
		EndlessResumeMenu resume = EndlessResumeMenu.instance;
		bool resumeOpen = resume != null && resume.transform.childCount > 0 && resume.transform.GetChild(0).gameObject.activeInHierarchy;
		return !resumeOpen && !IsOpen(ConfigScript.instance) && !IsOpen(CatShopScript.instance)
			&& !IsOpen(RateScript.instance) && !IsOpen(EndlessTransport.instance);
	}

	static bool IsOpen(MonoBehaviour panel)
	{
		return panel != null && panel.gameObject.activeInHierarchy;
	}

	/// <summary>
	/// The next wave after the best one cleared with any cat.
	/// </summary>
	public int GetHighestUnlocked()
	{
		int best = 0;
		foreach (int wave in playerData.stageCleared)
		{
			best = Mathf.Max(best, wave);
		}
		return best + 1;
	}

	public bool IsStaffUnlocked()
	{
		return GetHighestUnlocked() > Config.Instance.staffUnlockWave;
	}

	public bool IsStaffActiveStage()
	{
		return ActiveStageId == StageAccessor.STAFF_STAGE_ID;
	}

	/// <summary>
	/// A secret cat (Config.secretCats) stays hidden until it is unlocked.
	/// </summary>
	public bool IsCatHide(string avatarNameKey)
	{
		for (int i = 0; i < masterCat.Length; i++)
		{
			if ("avatar_name_" + masterCat[i] == avatarNameKey)
			{
				return IsCatHide(i);
			}
		}
		return false;
	}

	bool IsCatHide(int catId)
	{
		return Array.IndexOf(Config.Instance.secretCats, masterCat[catId]) >= 0 && !playerData.avatarUnlocked[catId];
	}

	public int CatNotHideCount()
	{
		int count = 0;
		for (int i = 0; i < masterCat.Length; i++)
		{
			if (!IsCatHide(i))
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// After "reset tutorial" in the settings, every tutorial is shown again from the next run.
	/// </summary>
	public void CheckIfNeedResetTutorial()
	{
		if (!playerData.settingTutorialOn)
		{
			return;
		}
		playerData.tutorialDone = new bool[playerData.tutorialDone.Length];
		playerData.settingTutorialOn = false;
		saveLocalUserData();
	}

	#endregion

	#region resume snapshot of an endless run

	/// <summary>
	/// Autosave during a run: the player's HP and continues, with the current stageSaveData.
	/// </summary>
	public void SaveEndlessPlayerData(int hp)
	{
		playerSaveData = new PlayerSaveData();
		playerSaveData.HP = hp;
		playerSaveData.continueLeft = StageManager.Instance.continueTimeLeft;
		PlayerPrefs.SetString(PLAYER_SAVE_KEY, JsonMapper.ToJson(playerSaveData));
		if (stageSaveData != null)
		{
			PlayerPrefs.SetString(STAGE_SAVE_KEY, JsonMapper.ToJson(stageSaveData));
		}
		PlayerPrefs.Save();
	}

	// The record saved under key, or null when there is none.
	static T ReadSaved<T>(string key) where T : class
	{
		return PlayerPrefs.HasKey(key) ? JsonMapper.ToObject<T>(PlayerPrefs.GetString(key)) : null;
	}

	public void LoadPlayerSaveData()
	{
		playerSaveData = ReadSaved<PlayerSaveData>(PLAYER_SAVE_KEY);
	}

	public void LoadStageSaveData()
	{
		stageSaveData = ReadSaved<StageSaveData>(STAGE_SAVE_KEY);
	}

	public void RemoveTempData()
	{
		PlayerPrefs.DeleteKey(PLAYER_SAVE_KEY);
		PlayerPrefs.DeleteKey(STAGE_SAVE_KEY);
		PlayerPrefs.Save();
		playerSaveData = null;
		stageSaveData = null;
	}

	/// <summary>
	/// Starts the record of one play: coins, time and best wave at its start.
	/// </summary>
	public void InitOnePlayData()
	{
		onePlaySaveData = new OnePlaySaveData();
		onePlaySaveData.startCoin = playerData.coin;
		onePlaySaveData.startTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		onePlaySaveData.startBestWave = playerData.stageCleared[playerData.catId];
		PlayerPrefs.SetString(ONE_PLAY_KEY, JsonMapper.ToJson(onePlaySaveData));
		PlayerPrefs.Save();
	}

	public void LoadOnePlayData()
	{
		onePlaySaveData = ReadSaved<OnePlaySaveData>(ONE_PLAY_KEY);
	}

	/// <summary>
	/// Appends the record of the play to the local "OnePlayLog", with how it ended.
	/// </summary>
	public void SaveOnePlayDataToLog(bool isForceQuit, WaveLogData.ResultCode code)
	{
		if (onePlaySaveData == null)
		{
			return;
		}
		JsonData record = JsonMapper.ToObject(JsonMapper.ToJson(onePlaySaveData));
		record["isForceQuit"] = isForceQuit;
		record["resultCode"] = code.ToString();
		record["catId"] = playerData.catId;
		record["endCoin"] = playerData.coin;
		record["endTime"] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		record["bestWave"] = playerData.stageCleared[playerData.catId];
		AddLog("OnePlayLog", record);
	}

	#endregion
}
