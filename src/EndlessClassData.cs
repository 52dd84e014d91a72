/*
 * Serializable save snapshots plus a holder for per-stage statistics. StagePlayData collects
 * counters through its add methods and property setters while a stage runs. resetStageData zeroes
 * those counters, resets the combo, fever and coin indicators, and then, unless a staff-active
 * stage is running, loads the player and stage saves from Game.instance. When both saves exist and
 * record a nonzero wave count, it pushes the saved coin, HP, SP, fever, ball ids, ability levels
 * and continues back into the indicators, the player and Game, then saves local user data. A zero
 * wave count instead removes the temp data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;

[System.Serializable]
public class StageSaveData {
	/// <summary>
	/// Zero means there is no wave to resume, so resetStageData calls RemoveTempData and restores
	/// nothing.
	/// </summary>
	public int waveCnt;
	public WaveDTO waveContent;

	public int firstBall;
    public int secondBall;
	/// <summary>
	/// resetStageData assigns this array by reference to Game.instance.endlessInGameAbilityLevel,
	/// so after a resume the two names share one array.
	/// </summary>
	public int[] abilityLevel;

	public float SP;
	public float Fever;
	
	public int coin;
	public int[] nextRandom;
	public int nextBall;
	public int catId;
}

[System.Serializable]
public class OnePlaySaveData {
	public int startCoin;
	public int startTime;
    public int startBestWave;

	public int continueTime;
	public int continueType;
	public int continueWave;

	public string ballState;
}

/// <summary>
/// The private counters change only through the add methods, the property setters and
/// resetStageData; nothing here bounds their values.
/// </summary>
public class StagePlayData {	
	
	/// 일반 스테이지용 변수.
	private int stageScore;
	private int stageCoin;
	private int stageSoul;
	private int stageExp;
	private int stageHitCount;
	private int stageMaxRally;
	private int stageBulletHitCount;
	private int stageSkillCount;
	private int stageSwipeCount;
	private int stageDamage;
	private int stageHurt;
	private int turnMaxDamage;
	private int turnMaxKill;
	private int feverMaxDamage;
	private int feverMaxKillCount;
	private int maxDamagePerHit;
	/// <summary>
	/// On resume, resetStageData sets lastSwitchWave and lastSkillWave to the saved wave count,
	/// while lastDamageWave stays 0.
	/// </summary>
	public int lastSwitchWave;
	public int lastSkillWave;
	public int lastDamageWave;

	public FooterScript.CurrentTag nextTag;

	public int currentPage = -1;


	public Dictionary<string, int> stageEnemyCount = new Dictionary<string, int>() ;
	
	public void addStageHurt( int damage ) {
		stageHurt += damage;
	}


	public void addStageDamage( int damage ) {
		stageDamage += damage;
	}
	public void addStageScore( int score ) {
		stageScore += score;
	}
	public void addStageSoul( int soul ) {
		stageSoul += soul;
	}
	
	public void addStageCoin( int coin ) {
		stageCoin += coin;
	}
	public void addStageHitCount( int hit ) {
		stageHitCount += hit;
	}
	
	public void addStageBulletHitCount( int hitCount) {
		stageBulletHitCount += hitCount;	
	}
	
	public void addStageSwipeCount( int cnt) {
		stageSwipeCount += cnt;
	}
	
	public void addStageSkillCount( int cnt) {
		stageSkillCount += cnt;
	}
	public int TurnMaxDamage
	{
		get
		{
			return turnMaxDamage;
		}
		
		set
		{
			turnMaxDamage = value;
		}
	}
	
	public int TurnMaxKill
	{
		get
		{
			return turnMaxKill;
		}
		
		set
		{
			turnMaxKill = value;
		}
	}
	
	public int FeverMaxDamage
	{
		get
		{
			return feverMaxDamage;
		}
		
		set
		{
			feverMaxDamage = value;
		}
	}
	
	public int FeverMaxKillCount
	{
		get
		{
			return feverMaxKillCount;
		}
		
		set
		{
			feverMaxKillCount = value;
		}
	}
	
	public int MaxDamagePerHit
	{
		get
		{
			return maxDamagePerHit;
		}
		
		set
		{
			maxDamagePerHit = value;
		}
	}
	
	public int StageDamage
	{
		get
		{
			return stageDamage;
		}
		set
		{
			stageDamage = value;	
		}
	}
	public int StageHurt
	{
		get
		{
			return stageHurt;
		}
		
		set
		{
			stageHurt = value;
		}
	}
	public int StageScore {
		get {
			return stageScore;
		}
		set {
			stageScore = value;
		}
	}
	public int StageSoul {
		get {
			return stageSoul;
		}
		set {
			stageSoul = value;	
		}
	}
	public int StageExp {
		get {
			return stageExp;
		}
		set {
			stageExp = value;	
		}
	}
	public int StageCoin {
		get {
			return stageCoin;
		}
		set {
			stageCoin = value;	
		}
	}
	
	public int StageHitCount {
		get {
			return stageHitCount;
		}
		set {
			stageHitCount = value;
		}
	}
	
	public int StageMaxRally {
		get {
			return stageMaxRally;
		}
		set {
			stageMaxRally = value;
		}
	}
	
	public int StageBulletHitCount {
		get {
			return stageBulletHitCount;
		}
		set {
			stageBulletHitCount = value;	
		}
	}
	
	public int StageSkillCount {
		get {
			return stageSkillCount;	
		}
		set {
			stageSkillCount = value;	
		}
	}
	
	public int StageSwipeCount {
		get {
			return stageSwipeCount;	
		}
		set {
			stageSwipeCount = value;	
		}
	}

	public bool isUserPausingGame = false;
	
	/// <summary>
	/// The counters and indicators are cleared before the saves load, so a resumed run starts from
	/// the saved coin rather than adding it to the previous stage's total.
	/// </summary>
	public void resetStageData() {
		stageCoin = 0;

		stageScore = 0;
		stageSoul = 0;
		stageExp = 0;

		stageMaxRally = 0;
		stageHitCount = 0;
		stageBulletHitCount = 0;
		stageSwipeCount = 0;
		
		stageDamage = 0;
		stageHurt = 0;
		
        feverMaxDamage = 0;
        feverMaxKillCount = 0;
        maxDamagePerHit = 0;

		stageEnemyCount.Clear();
		
		lastSkillWave = 0;
		lastSwitchWave = 0;
		lastDamageWave = 0;

		ComboIndicator.Instance.ResetMaxCombo();
		ComboIndicator.Instance.ResetCombo();
		FeverIndicator.Instance.ResetFever();

		CoinIndicator.Instance.Reset();
		// Staff-active stages stop here, after the clearing, and never read or restore saved data.
		if (Game.instance.IsStaffActiveStage()) {
			return;
		}

		Game.instance.LoadPlayerSaveData();
		Game.instance.LoadStageSaveData();

		// Ability levels are zeroed first, so a run without a usable save starts from level 0; a
		// resume replaces the whole array afterwards.
		for (int i = 0; i < Game.instance.endlessInGameAbilityLevel.Length; i++) {
			Game.instance.endlessInGameAbilityLevel[i] = 0;
		}

		if (Game.instance.playerSaveData != null && Game.instance.stageSaveData != null) {
			if(Game.instance.stageSaveData.waveCnt == 0) {
				Game.instance.RemoveTempData();
				return;
			}

			lastSkillWave = Game.instance.stageSaveData.waveCnt;
			lastSwitchWave = Game.instance.stageSaveData.waveCnt;

			//save game when sucessfully loaded
			stageCoin = Game.instance.stageSaveData.coin;
			
			CoinIndicator.Instance.AddTargetNumber(stageCoin);
			
			PlayerCtrl.Instance.SetHpAndSp(Game.instance.playerSaveData.HP
				, Game.instance.stageSaveData.SP, 6f);
			
			FeverIndicator.Instance.FeverChange(Game.instance.stageSaveData.Fever
				- 1f);

			Game.instance.playerData.firstBallId = Game.instance.stageSaveData.firstBall;
            Game.instance.playerData.secondBallId = Game.instance.stageSaveData.secondBall;


			Game.instance.endlessInGameAbilityLevel = Game.instance.stageSaveData.abilityLevel;

			StageManager.Instance.continueTimeLeft = Game.instance.playerSaveData.continueLeft;

			// Persists the restored state only after every saved value has been applied.
			Game.instance.saveLocalUserData();
		}
	}
	
	
	/// <summary>
	/// Returns an empty string whether isWin is true or false.
	/// </summary>
	public string getResultText(bool isWin) {
		
		return string.Empty;
	}
}
