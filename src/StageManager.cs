using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The round: spawns the waves of the master data, keeps the live enemies and enemy bullets, moves
/// on when a wave is cleared (bonus panel between endless waves), notices the player's defeat,
/// offers a continue, and at the end puts the results into the save and returns to the home screen.
/// </summary>
public class StageManager : MonoBehaviour
{
	public ArrayList enemyList = new ArrayList();
	public ArrayList bulletList = new ArrayList();
	public int waveCnt;
	public int waveTotalEnemyCount;
	public int waveEnemyLeft;
	public int bgIndex;
	public float[] endlessSizeLevel;
	public int[] endlessAtkPlus;
	public WaveLogData waveLogData = new WaveLogData();

	public int continueCount = 1;
	public int bonusWaveStep = 5;
	public int scorePerExp = 10;
	public float resultTime = 3f;
	public GameObject[] backgrounds;
	public GameObject revivePanel;
	public GameObject soulPrefab;

	private List<GameObject> waveEnemies = new List<GameObject>();
	private bool waveRunning;
	private bool waveHasBoss;
	private int waveTime;
	private int bossKillCount;

	public int continueTimeLeft { get; set; }

	private static StageManager _instance;
	public static StageManager Instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
		endlessSizeLevel = Config.Instance.endlessSizeLevel;
		endlessAtkPlus = Config.Instance.endlessAtkPlus;
	}

	void Start()
	{
		revivePanel.SetActive(false);
		Reset();
	}

	void Update()
	{
		MainGameCtrl.GAME_STATE state = MainGameCtrl.instance.state;
		if (waveRunning && PlayerCtrl.Instance.hp <= 0 && (state == MainGameCtrl.GAME_STATE.READY || state == MainGameCtrl.GAME_STATE.PLAYING))
		{
			MainGameCtrl.instance.state = !CanRevive() && IsNewRecord() ? MainGameCtrl.GAME_STATE.NEW_WIN : MainGameCtrl.GAME_STATE.OVER;
		}
	}

	bool IsStaffStage()
	{
		return Game.instance.IsStaffActiveStage();
	}

	bool IsNewRecord()
	{
		PlayerData pd = Game.instance.playerData;
		return !IsStaffStage() && waveCnt - 1 > pd.stageCleared[pd.catId];
	}

	/// <summary>
	/// A new run: no enemies, the counters of StagePlayData (a saved endless run is restored by
	/// them), and the wave to begin with (saved run, transport jump or 1); a new run shows the
	/// tutorials again after their reset in the settings.
	/// </summary>
	public void Reset()
	{
		foreach (object o in enemyList)
		{
			Destroy(o as GameObject);
		}
		enemyList.Clear();
		waveEnemies.Clear();
		ClearBullets();
		waveRunning = false;
		waveTotalEnemyCount = 0;
		waveEnemyLeft = 0;
		bossKillCount = 0;
		continueTimeLeft = continueCount;

		Game game = Game.instance;
		game.stagePlayData.resetStageData();
		int catId = game.playerData.catId;
		if (IsStaffStage())
		{
			waveCnt = 1;
		}
		else if (game.stageSaveData != null)
		{
			waveCnt = game.stageSaveData.waveCnt;
		}
		else
		{
			waveCnt = game.jumpLevel[catId];
			game.jumpLevel[catId] = 1;
			game.CheckIfNeedResetTutorial();
		}
		bgIndex = (waveCnt - 1) / 10 % backgrounds.Length;
	}

	/// <summary>
	/// Starts the current wave after delay; roundStart also shows the background and starts the BGM.
	/// </summary>
	public void UpdateStage(float delay, bool roundStart)
	{
		if (roundStart)
		{
			ShowBackground();
		}
		StartCoroutine(StartWaveCoroutine(delay));
	}

	IEnumerator StartWaveCoroutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		WaveDTO wave = IsStaffStage() ? Config.Instance.staffWaves[waveCnt - 1] : Config.Instance.GetWave(waveCnt);
		int n = wave.enemies.Length;
		waveEnemies.Clear();
		waveHasBoss = false;
		for (int i = 0; i < n; i++)
		{
			string prefabName = wave.enemies[i];
			bool boss = prefabName.Contains("Boss");
			waveHasBoss |= boss;
			float x = n == 1 ? 0f : Mathf.Lerp(-28f, 28f, i / (n - 1f));
			Vector3 pos = new Vector3(x, EnemyBase.Y_OFFSET, boss ? 50f : 40f + (i % 2) * 10f);
			int rectNum = x < -14f ? 1 : (x > 14f ? 2 : 0);
			string enemyName = wave.names != null ? wave.names[i] : "";
			GameObject obj = CreateEnemy(0, prefabName, pos, Quaternion.LookRotation(Vector3.back), rectNum, boss ? 1 : 2, wave.level, Config.Instance.enemies[prefabName].bulletSpeed,
				enemyName: enemyName);
			waveEnemies.Add(obj);
		}
		waveTotalEnemyCount = n;
		waveEnemyLeft = n;
		waveTime = wave.time;
		waveRunning = true;
		waveLogData.ResetWaveLogData();
		TimeIndicator.Instance.StartCountDown(waveTime);
		EndlessWaveIndicator.Instance.UpdateUI();
	}

	/// <summary>
	/// Spawns the enemy prefab "Prefabs/enemy/"+prefabName with the master data's stats at level
	/// (clamped to its table) and registers it. id 0 numbers it after the live ones of that name;
	/// moveType 1 stays, 2 wanders in area rectNum, 4 follows trackX/trackZ. hp, coin, moveSpeed,
	/// attackChargeTime, rotateSpeed, soul and skillPara replace the prefab's values when given;
	/// p16, p18-p21, p23 are wave columns no enemy reads.
	/// </summary>
	public GameObject CreateEnemy(int id, string prefabName, Vector3 pos, Quaternion rot, int rectNum, int moveType, int level, int bulletSpeed,
		string skillPara = "", int soul = 0, List<float> trackX = null, List<float> trackZ = null, int hp = -1, int coin = -1,
		float moveSpeed = -1f, float attackChargeTime = -1f, int p16 = -1, float rotateSpeed = -1f, int p18 = -1, int p19 = -1,
		int p20 = -1, int p21 = -1, string enemyName = "", int p23 = -1)
	{
		GameObject prefab = Resources.Load("Prefabs/enemy/" + prefabName) as GameObject;
		GameObject obj = Instantiate(prefab, pos, rot) as GameObject;
		obj.name = prefabName;
		EnemyBase eb = obj.GetComponent<EnemyBase>();
		Config.EnemyStat stat = Config.Instance.enemies[prefabName];
		eb.HPMaxTable = stat.hp;
		eb.maxAttackTable = stat.atk;
		eb.level = Mathf.Clamp(level, 1, stat.hp.Length);
		eb.coin = coin >= 0 ? coin : stat.coin;
		eb.bulletSpeed = bulletSpeed;
		eb.HP = hp > 0 ? hp : stat.hp[eb.level - 1];
		eb.HPMax = eb.HP;
		eb.id = id > 0 ? id : GetEnemyCount(prefabName) + 1;
		eb.enemyName = enemyName;
		if (soul > 0)
		{
			eb.soul = soul;
		}
		if (moveSpeed > 0f)
		{
			eb.MoveSpeed = moveSpeed;
		}
		if (attackChargeTime > 0f)
		{
			eb.ATTACK_CHARGE_TIME = attackChargeTime;
		}
		if (rotateSpeed > 0f)
		{
			eb.RotateSpeed = rotateSpeed;
		}
		string para = skillPara != "" ? skillPara : stat.skill;
		if (para != "")
		{
			eb.SetSkillPara(para);
		}
		WayFinder wayFinder = obj.GetComponent<WayFinder>();
		if (wayFinder)
		{
			wayFinder.rectNum = rectNum;
		}
		EnemyAIBase ai = obj.GetComponent<EnemyAIBase>();
		ai.moveType = moveType;
		ai.trackX = trackX;
		ai.trackZ = trackZ;
		if (moveType != 1)
		{
			ai.GenerateNextCommand();
		}
		enemyList.Add(obj);
		return obj;
	}

	int GetEnemyCount(string prefabName)
	{
		int count = 0;
		foreach (object o in enemyList)
		{
			if ((o as GameObject).name == prefabName)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Living enemies on the field; bosses and the black cat's dummies count only when asked.
	/// </summary>
	public int GetEnemyListNum(bool countBoss, bool countDummy)
	{
		int count = 0;
		foreach (object o in enemyList)
		{
			EnemyBase eb = (o as GameObject).GetComponent<EnemyBase>();
			if (eb.isDying || (eb.isBoss && !countBoss) || (eb is EnemyBlackCatDummy && !countDummy))
			{
				continue;
			}
			count++;
		}
		return count;
	}

	/// <summary>
	/// Takes a dead enemy off the stage.
	/// </summary>
	public void RemoveEnemy(GameObject obj)
	{
		enemyList.Remove(obj);
		Destroy(obj);
		CheckWave();
	}

	/// <summary>
	/// Counts the wave's enemies left; once no enemy is on the field the wave is cleared.
	/// </summary>
	public void CheckWave()
	{
		waveEnemies.RemoveAll(e => e == null || !enemyList.Contains(e));
		waveEnemyLeft = waveEnemies.Count;
		EndlessWaveIndicator.Instance.UpdateUI();
		if (waveRunning && enemyList.Count == 0 && PlayerCtrl.Instance.hp > 0)
		{
			WaveCleared();
		}
	}

	/// <summary>
	/// A dying boss: when nothing else still fights, the wave timer stops so the death can play out.
	/// </summary>
	public void CheckWinAndPauseCountDown()
	{
		if (GetEnemyListNum(true, true) == 0)
		{
			TimeIndicator.Instance.PauseCountDown();
		}
	}

	void WaveCleared()
	{
		waveRunning = false;
		TimeIndicator.Instance.PauseCountDown();
		ClearBullets();
		if (waveHasBoss)
		{
			bossKillCount++;
		}
		SaveWaveLog(WaveLogData.ResultCode.Clear);
		if (IsStaffStage() && waveCnt >= Config.Instance.staffWaves.Count)
		{
			EventManager.GameWin();
			return;
		}
		int clearedWave = waveCnt;
		waveCnt++;
		if (IsStaffStage())
		{
			ResetBall();
			NextBgAndBgm();
			return;
		}
		Game game = Game.instance;
		bool bonus = clearedWave % bonusWaveStep == 0;
		int[] grown = null;
		if (bonus)
		{
			int index = Random.value < 0.5f ? 1 : 4;
			int[] levels = game.endlessInGameAbilityLevel;
			levels[index] = Mathf.Min(levels[index] + 1, (index == 1 ? endlessSizeLevel.Length : endlessAtkPlus.Length) - 1);
			grown = new int[] { index };
		}
		SaveRun(grown);
		if (EndlessWaveBonusScript.instance.SetWaveRandomInfo(bonus, grown, -1))
		{
			EndlessWaveBonusScript.instance.Show();
		}
		else
		{
			ResetBall();
			NextBgAndBgm();
		}
	}

	/// <summary>
	/// The resume snapshot of the endless run, taken when a wave is cleared.
	/// </summary>
	void SaveRun(int[] grown)
	{
		Game game = Game.instance;
		PlayerData pd = game.playerData;
		StageSaveData save = new StageSaveData();
		save.waveCnt = waveCnt;
		save.waveContent = Config.Instance.GetWave(waveCnt);
		save.firstBall = pd.firstBallId;
		save.secondBall = pd.secondBallId;
		save.abilityLevel = game.endlessInGameAbilityLevel;
		save.SP = PlayerCtrl.Instance.sp;
		save.Fever = FeverIndicator.Instance.Fever;
		save.coin = game.stagePlayData.StageCoin;
		save.nextRandom = grown;
		save.nextBall = -1;
		save.catId = pd.catId;
		game.stageSaveData = save;
		game.SaveEndlessPlayerData(PlayerCtrl.Instance.hp);
	}

	/// <summary>
	/// Calls the ball back for the next wave.
	/// </summary>
	public void ResetBall()
	{
		PlayerCtrl.Instance.CallBackBall();
		MainGameCtrl.instance.state = MainGameCtrl.GAME_STATE.RESETBALL;
	}

	/// <summary>
	/// Every ten waves the field changes its background and BGM; the next wave then begins.
	/// </summary>
	public void NextBgAndBgm()
	{
		int next = (waveCnt - 1) / 10 % backgrounds.Length;
		if (next != bgIndex)
		{
			bgIndex = next;
			ShowBackground();
		}
		UpdateStage(2f, false);
	}

	void ShowBackground()
	{
		for (int i = 0; i < backgrounds.Length; i++)
		{
			backgrounds[i].SetActive(i == bgIndex);
		}
		AudioManager.Instance.PlayBgm("bgm_battle_" + bgIndex, true, -1f, 0f, true);
	}

	public void DropSoul(int soul, Vector3 pos)
	{
		GetComponent<SoulManager>().DropSoul(pos);
		if (soul <= 0)
		{
			return;
		}
		Game.instance.stagePlayData.addStageSoul(soul);
		GameObject obj = Instantiate(soulPrefab, pos, Quaternion.identity) as GameObject;
		obj.GetComponent<SoulMotion>().Play(soul);
	}

	public void ClearBullets()
	{
		foreach (object o in new ArrayList(bulletList))
		{
			GameObject bullet = o as GameObject;
			if (bullet)
			{
				bullet.GetComponent<EnemyBulletBase>().TakeDamage(99999f, true);
			}
		}
		bulletList.Clear();
	}

	public void ClearAllBullets()
	{
		ClearBullets();
	}

	public void InterruptAllEnemy()
	{
		foreach (object o in enemyList)
		{
			(o as GameObject).GetComponent<EnemyAIBase>().Interrupt();
		}
	}

	public bool CanRevive()
	{
		return continueTimeLeft > 0;
	}

	public void SaveWaveLog(WaveLogData.ResultCode code)
	{
		PlayerData pd = Game.instance.playerData;
		waveLogData.resultCode = code;
		waveLogData.catId = pd.catId;
		waveLogData.playCnt = pd.playCount;
		waveLogData.waveCnt = waveCnt;
		waveLogData.hp = PlayerCtrl.Instance.hp;
		waveLogData.sp = PlayerCtrl.Instance.sp;
		waveLogData.firstBall = pd.firstBallId;
		waveLogData.secondBall = pd.secondBallId;
		waveLogData.SaveWaveLogData();
		waveLogData.ResetWaveLogData();
	}

	/// <summary>
	/// The round was lost (player down or time out): a continue is offered while one is left,
	/// otherwise the run ends.
	/// </summary>
	public void Lose()
	{
		if (PlayerCtrl.Instance.hp > 0)
		{
			Finish(WaveLogData.ResultCode.TimeOut);
		}
		else if (CanRevive())
		{
			revivePanel.SetActive(true);
		}
		else
		{
			Finish(WaveLogData.ResultCode.Lose);
		}
	}

	/// <summary>
	/// Continue button: full HP, ball back, the wave goes on with a fresh timer (or is cleared,
	/// when its last enemy died while the cat was down).
	/// </summary>
	public void Continue()
	{
		revivePanel.SetActive(false);
		continueTimeLeft--;
		PlayerCtrl player = PlayerCtrl.Instance;
		player.SetHpAndSp(player.getUserMaxHP(), 0f);
		player.Revive();
		ClearBullets();
		MainGameCtrl.instance.state = MainGameCtrl.GAME_STATE.READY;
		TimeIndicator.Instance.StartCountDown(waveTime);
		CheckWave();
	}

	/// <summary>
	/// Give-up button: the lose banner (a new best wave counts as a win), then the run ends.
	/// </summary>
	public void GiveUp()
	{
		revivePanel.SetActive(false);
		continueTimeLeft = 0;
		if (IsNewRecord())
		{
			NewWin();
			return;
		}
		ResultBanner.Instance.Show(ResultBanner.ShowType.Lose);
		SaveWaveLog(WaveLogData.ResultCode.Lose);
		Finish(WaveLogData.ResultCode.Lose);
	}

	/// <summary>
	/// The last wave of the stage was cleared.
	/// </summary>
	public void Win()
	{
		ResultBanner.Instance.Show(ResultBanner.ShowType.Win);
		if (IsStaffStage())
		{
			Game.instance.playerData.staffFinished = true;
		}
		Finish(WaveLogData.ResultCode.Clear);
	}

	/// <summary>
	/// The endless run ended past the best wave so far.
	/// </summary>
	public void NewWin()
	{
		ResultBanner.Instance.Show(ResultBanner.ShowType.Win);
		SaveWaveLog(WaveLogData.ResultCode.Lose);
		Finish(WaveLogData.ResultCode.Lose);
	}

	/// <summary>
	/// Results into the save: best wave, coins, souls (power-up tokens), exp, missions; then home,
	/// where the next run is an endless one again.
	/// </summary>
	void Finish(WaveLogData.ResultCode code)
	{
		waveRunning = false;
		ClearBullets();
		TimeIndicator.Instance.PauseCountDown();
		Game game = Game.instance;
		PlayerData pd = game.playerData;
		StagePlayData data = game.stagePlayData;
		if (!IsStaffStage())
		{
			pd.stageCleared[pd.catId] = Mathf.Max(pd.stageCleared[pd.catId], waveCnt - 1);
			game.RemoveTempData();
		}
		else
		{
			game.ActiveStageId = StageAccessor.ENDLESS_STAGE_ID;
		}
		pd.coin += data.StageCoin;
		pd.item[5] += data.StageSoul;
		data.StageExp = data.StageScore / scorePerExp;
		game.AddExp(data.StageExp);

		List<MissionDTO> missions = new List<MissionDTO>();
		foreach (MissionDTO mission in Config.Instance.missions)
		{
			if ((!pd.mission.ContainsKey(mission.Id) || !pd.mission[mission.Id].isDone) && (mission.Type != 1 || bossKillCount > 0))
			{
				missions.Add(mission);
			}
		}
		new MissionManager().HandleMissionWhenGameEnd(missions);
		if (code != WaveLogData.ResultCode.TimeOut)
		{
			game.SaveOnePlayDataToLog(false, code);
		}
		game.saveLocalUserData();
		data.nextTag = FooterScript.CurrentTag.HOME;
		SceneManager.Instance.ChangeScene("StageSelectScene", resultTime);
	}
}
