/*
 * Runs the player side of a ball-hitting battle: hit points with a damage-absorbing shell, skill
 * points (SP), fever time, timed poison, attack and speed buffs, and the list of live balls it
 * spawns, swaps and destroys. Unity calls Awake, then Start, which seeds HP from save data or the
 * level table, then Update each frame, which ticks every timer before poison damage. Touch input
 * arrives through ReactForSwiping and ReactForTap, which close the current turn's stats and
 * forward the gesture to balls behind the reference depth. The first entry of the ball list counts
 * as the "current" ball; SP charge, skill state and combo speed tiers are read from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PlayerCtrl : MonoBehaviour
{
    //参数
    private static string BALL_PREFAB_DIR = "Prefabs/Ball/";
    /// <summary>
    /// Lower SP bound for subclasses; the methods here clamp SP only at the top, in AddSp.
    /// </summary>
    protected const int VALUE_SP_MIN = 0;

    [HideInInspector]
    public Transform tr;
    //シングル
    private static PlayerCtrl _instance;
    /// <summary>
    /// Holds the first PlayerCtrl to run Awake; later instances never replace it, and the methods
    /// here reach shared state through it.
    /// </summary>
    public static PlayerCtrl Instance
    {
        get { return _instance; }   
    }

	// キャラクター・ボール
	// hp 配列でHPを保存
	public int[] maxHPTable = new int[] { 100, 110, 120, 130, 140 };

	public int associateBallId = 1;

	//アイアイテムbuff
	private bool[] itemBuffList = new bool[2];

	/// <summary>
	/// -1 means "not set yet"; Start replaces it with the level-based max before applying saved or
	/// full HP.
	/// </summary>
	public int hp = -1;

    private bool _toSwitchBall = false;
    public bool ToSwitchBall
    {
        get { return _toSwitchBall; }
        set { _toSwitchBall = value; }
    }
    private string _currentBallPrefabPath;
    public string CurrentBallPrefabPath
    {
        get { return _currentBallPrefabPath; }
        set { _currentBallPrefabPath = value; }
    }

    /// <summary>
    /// Seconds of fever left; any value above zero means fever is active, as IsFevering reports.
    /// </summary>
    protected float feverTimeLeft = 0.0f;
    private const int feverThreshold = 60;
    /// <summary>
    /// Base fever length in seconds; it is also the denominator of the fever gauge ratio.
    /// </summary>
    protected float feverTimeLength = 7.5f;

    //フェーバータイムの間、スキルのボーナス
    protected float feverTimeSpBonusRat = 1.0f;
    public int bomb_count{
        get;
        set;
    }
    //フェーバータイムの間のダメージ：成績用
    public int feverDamage = 0;
    public int feverKill = 0;

	// スワイプからの値 
	public int turnDamage = 0;
	public int turnKillCount = 0;

    /// <summary>
    /// Multiplier on SP gained per hit; OnFeverStart sets it to feverTimeSpBonusRat, and the fever
    /// end in CheckFeverTime puts it back to 1.
    /// </summary>
    protected float spBonusRat = 1.0f;

    //ポイズン
    public float poisonSlowTime = 0.0f;
    /// <summary>
    /// Speed multiplier while poisoned; it is only stored here, and CheckPoison only tracks how
    /// long the slow lasts.
    /// </summary>
    public float poisonSlowScale = 1.0f;
    public Color poisonColor = new Color(0.5019608f, 0f, 0.5019608f, 1f);

    public float atkBuffTime = 0.0f;
    /// <summary>
    /// Attack buff factor; its idle value is 0, unlike spdBuffScale, whose idle value is 1.
    /// </summary>
    public float atkBuffScale = 0.0f;
    public float spdBuffTime = 0.0f;
    public float spdBuffScale = 1.0f;

	/// <summary>
	/// Live balls; index 0 is the current ball for skill, SP and combo logic.
	/// </summary>
	protected List<BallCtrl> _balls = new List<BallCtrl>();
    public List<BallCtrl> balls
    {
        get { return _balls; }
    }

    /// <summary>
    /// Countdown in seconds to the next poison-item damage tick; DealPoison resets it to 1 after
    /// each tick.
    /// </summary>
    protected float poisonCoolDown = 1.0f;

    /// <summary>
    /// While above zero, TakeDamage turns incoming damage into 0.
    /// </summary>
    float invincileTime = 0.0f;

    public float switchBallDelay = 1.0f;

    protected bool _isInSkilling = false;
    protected int _extraSPPerHit;

    public GameObject VFXGetSoul;
    public GameObject VFXSkillCharge;
    Animator skillAnimator;

    /// <summary>
    /// Set once the milk item's rescue from death has fired; nothing shown here clears it, Reset
    /// included, so the rescue fires at most once per component.
    /// </summary>
    bool isUsedMilk = false;

    protected bool isReseting;

	public int  mainBallId = 0;

    public int shellHp = 0;
    public float sp = 0.0f;

    /// <summary>
    /// The handlers added here are removed in OnDestroy; removal with a new delegate works because
    /// C# delegates compare equal by target and method.
    /// </summary>
    public virtual void Awake()
    {
        if (!_instance)
        {
            _instance = this;
        }
        tr = transform;
        EventManager.onGameWin += new EventManager.myEventHandler(Win);
        EventManager.onFeverStart += new EventManager.myEventHandler(OnFeverStart);
    }

    /// <summary>
    /// FieldUIManager and Game must exist before this runs. HP is written three times: first as a
    /// fallback max, then through SetHpAndSp from save data (skipped on staff stages) or full max,
    /// and last used to size the shell.
    /// </summary>
    public virtual void Start()
    {
        VFXSkillCharge = GameObject.Find("Character_Skill_Charge_VFX");
        if (hp == -1)
        {
            hp = getUserMaxHP();
        }
        FieldUIManager.Instance.PlayerIndicator.SetPlayer(this);
        if (Game.instance.playerSaveData != null && !Game.instance.IsStaffActiveStage())
        {
            SetHpAndSp(Game.instance.playerSaveData.HP, 0, 0);
        }
        else
        {
            SetHpAndSp(getUserMaxHP(), 0, 0);
        }
        if (Game.instance.activeGameItem[(int)GameItemCategory.TOUGHEN])
        {
            // The shell is 30% of the HP just restored, so saved HP 120 gives shellHp 36 and a
            // full 140 gives 42.
            shellHp = (int)(hp * 0.3f);
            FieldUIManager.Instance.PlayerIndicator.SetShellHP(0, shellHp);
        }

        if (VFXSkillCharge)
        {
            skillAnimator = VFXSkillCharge.GetComponent<Animator>();
        }

    }

    public int debugLevel = 0;

    /// <summary>
    /// Timers are ticked before poison damage, so a damage tick in this frame already sees this
    /// frame's invincibility countdown.
    /// </summary>
    public virtual void Update()
    {
        CheckFeverTime();
        CheckInvincibleTime();
        CheckPoison();
        CheckAtkBuff();        
        CheckspdBuff();

        if (Game.instance.activeGameItem[(int)GameItemCategory.POISON] && MainGameCtrl.instance.state == MainGameCtrl.GAME_STATE.PLAYING)
        {
            DealPoison();
        }
    }

    /// <summary>
    /// Every second of play with the poison item active, this deals 1% of max HP through
    /// TakeDamage, truncated, so max HP 140 gives 1 damage a tick. The shell and invincibility
    /// therefore both apply to it.
    /// </summary>
    public void DealPoison()
    {
        if (poisonCoolDown > 0)
        {
            poisonCoolDown -= Time.deltaTime;
            if (poisonCoolDown <= 0)
            {
                int poisonDamage = (int)(getUserMaxHP() * 0.01f);

                TakeDamage(poisonDamage);
                FieldUIManager.Instance.AddDamageLabel(PlayerCtrl.Instance.tr.position, poisonDamage, DamageType.skill);

                poisonCoolDown = 1.0f;
            }
        }
    }

    /// <summary>
    /// Counts down the poison slow; whenever no slow is left, PoisonBuffOver runs, so the white
    /// tint is reapplied every frame with no poison active.
    /// </summary>
    private void CheckPoison()
    {
        if (poisonSlowTime > 0)
        {
            poisonSlowTime -= Time.deltaTime;
            if (poisonSlowTime <= 0)
            {
                poisonSlowTime = 0.0f;
            }
        }
        if (poisonSlowTime <= 0)
        {
            PoisonBuffOver();
        }
    }
    /// <summary>
    /// The buff-over handler fires only on the frame the timer crosses zero, not while the timer
    /// sits at 0.
    /// </summary>
    private void CheckAtkBuff()
    {
        if (atkBuffTime >0)
        {
            atkBuffTime -= Time.deltaTime;
            if (atkBuffTime <= 0)
            {
                atkBuffTime = 0;
                AtkBuffOver();
            }
        }
    }
    private void CheckspdBuff()
    {
        if (spdBuffTime > 0)
        {
            spdBuffTime -= Time.deltaTime;
            if (spdBuffTime <= 0)
            {
                spdBuffTime = 0;
                SpdBuffOver();
            }
        }
    }

    private void CheckInvincibleTime()
    {
        if (invincileTime > 0)
        {
            invincileTime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Fever counts down only while the game state is PLAYING, so pauses and other states freeze
    /// it. The last frame ends fever instead of going negative: the SP bonus is reset, the global
    /// fever-end event is raised, then FeverEnd records stats and restores music.
    /// </summary>
    private void CheckFeverTime()
    {
        if (feverTimeLeft > 0 && MainGameCtrl.instance.state == MainGameCtrl.GAME_STATE.PLAYING)
        {
            if (feverTimeLeft <= Time.deltaTime)
            {
                feverTimeLeft = 0.0f;
                spBonusRat = 1.0f;
                EventManager.FeverEnd();
                FeverEnd();
            }
            else
            {
                feverTimeLeft -= Time.deltaTime;
                // Gauge ratio is time left over the base length, so 3.75 s left of 7.5 s shows
                // half full.
                FeverIndicator.Instance.SetFeverGauge(feverTimeLeft / feverTimeLength);
            }
        }
    }

    /// <summary>
    /// Keeps the best per-fever damage and kill totals in the stage stats; the counters are zeroed
    /// again in OnFeverStart.
    /// </summary>
    public void FeverEnd()
    {
        Game.instance.stagePlayData.FeverMaxDamage = Mathf.Max(Game.instance.stagePlayData.FeverMaxDamage, Instance.feverDamage);
        Game.instance.stagePlayData.FeverMaxKillCount = Mathf.Max(Game.instance.stagePlayData.FeverMaxKillCount, Instance.feverKill);
        AudioManager.Instance.StopSpecialBgm();
        AudioManager.Instance.ResumeBgm(false);
    }

    public bool IsFevering()
    {
        return feverTimeLeft > 0.0f;
    }

    //初期化
    public virtual void Init()
    {

    }

    //Destroy時呼び出し
    public void OnDestroy()
    {
        EventManager.onGameWin -= new EventManager.myEventHandler(Win);
        EventManager.onFeverStart -= new EventManager.myEventHandler(OnFeverStart);
    }

	// 初期化
	public IEnumerator InitCoroutine(){
		mainBallId = Game.instance.playerData.firstBallId;
        associateBallId = Game.instance.playerData.secondBallId;

        BallCtrl newBall = CreateBall(mainBallId, 3600.0f);
        newBall.InitAnimation();

        yield return new WaitForSeconds(2.5f);

        CameraWork.Instance.ResetCloseUp(2.0f, null);

	}

	//ゲームに勝った時呼び出し
	public void Win()
	{

	}

	//ゲームに負けた時呼び出し
	public void Lose()
	{
		ResetBall();
	}

    /// <summary>
    /// Instantiates the ball prefab named in column 0 of the master data, sets its walls, level and
    /// skill level from player experience, registers it in the ball list, and refreshes the skill
    /// UI.
    /// </summary>
    public BallCtrl CreateBall(int ballId, float lifeTime)
    {
        //Prefab作成
        string prefabPathBall = BALL_PREFAB_DIR + Game.instance.masterBallData[ballId, 0];

        GameObject _objBall = Instantiate(Resources.Load(prefabPathBall)) as GameObject;

        BallCtrl newBall = _objBall.GetComponent<BallCtrl>();

        newBall.lifeTime = lifeTime;

        newBall.tranRightWall = MainGameCtrl.instance.tranRightWall;
        newBall.tranAvailableRegion = MainGameCtrl.instance.tranAvailableRegion;

        newBall.setLevel(Game.instance.getBallLv(ballId, Game.instance.playerData.ball[ballId].exp));
        newBall.setSkillLevel(Game.instance.getBallSkillLv(ballId, Game.instance.playerData.ball[ballId].skillExp));

        newBall.name = Game.instance.masterBallData[ballId, 0];
        newBall.ballId = ballId;

        _balls.Add(newBall);

        FieldUIManager.Instance.PlayerIndicator.setSkillParameters();

        // debug info
        if (Game.instance.ActiveStageId == StageAccessor.ENDLESS_STAGE_ID || Game.instance.IsStaffActiveStage())
        {
            int debugStatLevel = Game.instance.getBallLv(ballId, Game.instance.playerData.ball[ballId].exp) - 1;
            if (debugStatLevel > 5)
            {
                debugStatLevel = 5;
            }
            newBall.setLevel(debugStatLevel);
            int debugSkillLevel = debugStatLevel + 1;
            newBall.skillLevel = debugSkillLevel;
        }
        
        
        // ball:バフがあれば付与する
        
        if (PlayerCtrl.Instance.atkBuffTime > 0)
        {
            newBall.ATKUpByItem();
        }
        if (PlayerCtrl.Instance.spdBuffTime > 0)
        {
            newBall.SPDUpByItem();
        }

        return newBall;
    }
    
    /// <summary>
    /// Makes an extra ball with a given level and prefab path, copying attack tables from the
    /// current ball, which therefore must already exist in the list.
    /// </summary>
    public BallCtrl CreateCloneBall(int level, int skillLevel, string prefabPathBall, float lifeTime)
    {
        GameObject _objBall = Instantiate(Resources.Load(prefabPathBall)) as GameObject;

        BallCtrl newBall = _objBall.GetComponent<BallCtrl>();

        newBall.lifeTime = lifeTime;

        newBall.tranRightWall = MainGameCtrl.instance.tranRightWall;
        newBall.tranAvailableRegion = MainGameCtrl.instance.tranAvailableRegion;

		newBall.level = level;
        newBall.skillLevel = skillLevel;
        newBall.atkTableMin = getCurrentBall().atkTableMin;
        newBall.atkTableMax = getCurrentBall().atkTableMax;
        newBall.ATK_RAT = getCurrentBall().ATK_RAT;
		// The size multiplier comes from the endless size table at the player's second in-game
		// ability level. It scales the "ball" child model and the sphere collider radius alike, so
		// a 1.5 scale turns radius 0.5 into 0.75.
		float mod_scale = StageManager.Instance.endlessSizeLevel[Game.instance.endlessInGameAbilityLevel[1]];

		Vector3 vModel = _objBall.transform.FindChild("ball").localScale * mod_scale;
		_objBall.transform.FindChild("ball").localScale = vModel;

		_objBall.GetComponent<SphereCollider>().radius = _objBall.GetComponent<SphereCollider>().radius * mod_scale;
        _balls.Add(newBall);

        FieldUIManager.Instance.PlayerIndicator.setSkillParameters();

        return newBall;
	}

    /// <summary>
    /// Restores full HP and zero SP, clears combo, rally and all balls, then reloads the ball pair
    /// from player data. The shell, buffs and the milk flag are left as they are.
    /// </summary>
    public virtual void Reset()
    {
        hp = getUserMaxHP();
        sp = 0;

        FieldUIManager.Instance.ComboIndicator.AddUpCombo(0, 0);

        RallyIndicator.Instance.ResetRally();

        ResetBall();

        FieldUIManager.Instance.PlayerIndicator.Reset();
		mainBallId = Game.instance.playerData.firstBallId;
        associateBallId = Game.instance.playerData.secondBallId;
    }

    /// <summary>
    /// Destroys at once rather than at frame end, so the balls are gone before the list is cleared
    /// and before any new ball is created in the same frame.
    /// </summary>
    public virtual void ResetBall() { 
        foreach (BallCtrl ball in balls)
        {
            DestroyImmediate(ball.gameObject);
        }
        balls.Clear();

        isReseting = true;
    }

    /// <summary>
    /// Damage passes through invincibility, then the shell, then HP. For example, 50 damage against
    /// a 36 shell leaves the shell at 0 and 14 for HP, while 20 damage leaves a shell of 16 and no
    /// HP loss.
    /// </summary>
    public virtual void TakeDamage(float value)
    {
        if (invincileTime > 0)
        {
            value = 0;
        } 
        if (shellHp > 0)
        {           
            int oldValue = shellHp;
            if (value > shellHp)
            {
                value -= shellHp;
                shellHp = 0;
            }
            else
            {
                shellHp -= (int)value;
                value = 0.0f;
            }
            FieldUIManager.Instance.PlayerIndicator.SetShellHP(oldValue, shellHp);
        }
        else
        {
            FieldUIManager.Instance.PlayerIndicator.SetShellHpBar(0.0f);
        }

        // Fully absorbed or zeroed damage stops here: no camera shake, no stat entry and no HP bar
        // update.
        if (value <= 0)
        {
            return;
        }

        hp -= (int)value;
        Game.instance.stagePlayData.lastDamageWave = StageManager.Instance.waveCnt;

        CameraWork.Instance.CameraShake();
        Game.instance.stagePlayData.addStageHurt((int)value);

        // The milk item saves the player once on a lethal hit: HP goes to 10% of max (14 for max
        // 140), SP gets +50 and there are 5 s of invincibility.
        if (hp < 1 && Game.instance.activeGameItem[(int)GameItemCategory.MILK] && !isUsedMilk)
        {
            hp = (int)(getUserMaxHP() * 0.1f);
            AddSp(50.0f);
            invincileTime = 5.0f;
            isUsedMilk = true;
        }

        FieldUIManager.Instance.PlayerIndicator.SetHP(hp);
    }

    /// <summary>
    /// HP is set and shown at once, but the SP is added only after spDelay seconds by a coroutine,
    /// through the capped AddSp.
    /// </summary>
    public void SetHpAndSp(float hp, float sp, float spDelay = 0.0f)
    {
        this.hp = (int)hp;
        FieldUIManager.Instance.PlayerIndicator.SetHPImmediately(hp);
        StartCoroutine(AddSpDelayCoroutine(sp, spDelay));
    }

    private IEnumerator AddSpDelayCoroutine(float sp, float delay)
    {
        yield return new WaitForSeconds(delay);
        AddSp(sp);
    }

    protected virtual IEnumerator WhiteDieSE()
    {
        yield return null;
    }

    public void SetExtraParam()
    {
    }

    //ボールにmissを送る
    public void Miss()
    {
        foreach(BallCtrl ball in _balls){
            ball.Miss();
        }
    }

    public void AdjustVelocity()
    {
        foreach (BallCtrl ball in _balls)
        {
            ball.AdjustVelocity();
        }

    }

    //入っているボールに動作を送る
    //ボールと共通
    public virtual void ReactForSwiping(Vector2 startPos, Vector2 endPos, Vector3 touchStartPoint, float referencePosZ)
    {
        TurnEndAndStart();
        foreach (BallCtrl ball in _balls)
        {
            if ((ball.tr.position.z) < referencePosZ)
            {
                StageManager.Instance.waveLogData.swipeCnt++;
                ball.ReactForSwiping(startPos, endPos);
            }
        }
	}

    public void ReactForTap(Vector2 pos, float referencePosZ)
    {
        TurnEndAndStart();
        foreach (BallCtrl ball in _balls)
        {
            if (ball.tr.position.z < referencePosZ)
            {
                StageManager.Instance.waveLogData.tapCnt++;
                ball.ReactForTap(pos);
            }
        }
    }

    /// <summary>
    /// Folds the finished turn's damage and kills into the stage's best values, then zeroes them
    /// for the next turn.
    /// </summary>
    public void TurnEndAndStart()
    {
		Game.instance.stagePlayData.TurnMaxDamage = Mathf.Max(Game.instance.stagePlayData.TurnMaxDamage, turnDamage);
		Game.instance.stagePlayData.TurnMaxKill = Mathf.Max(Game.instance.stagePlayData.TurnMaxKill, turnKillCount);
		turnDamage = 0;
		turnKillCount = 0;
    }

	public virtual void LaunchSkill()
	{
	}

    /// <summary>
    /// Only the current ball is checked; other balls in the list do not count.
    /// </summary>
    public bool IsInSkilling()
    {
        if (getCurrentBall())
        {
            return getCurrentBall().skillTimeLeft > 0.0f;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// SP is capped at the third entry of the UI's SP level thresholds. With a cap of 300 and sp
    /// 280, adding 50 adds only 20. Negative values pass through unchanged, and the UI receives the
    /// amount actually applied.
    /// </summary>
    public virtual void AddSp(float addValue)
    {
        //MAXSP対処
        if ((sp + addValue) > FieldUIManager.Instance.PlayerIndicator.spSkillLevelValue[3 - 1])
        {
            addValue = FieldUIManager.Instance.PlayerIndicator.spSkillLevelValue[3 - 1] - sp;
        }
        sp += addValue;

        FieldUIManager.Instance.PlayerIndicator.SPChange(addValue);
    }

    public virtual void StartDash(Vector2 sw, Vector3 touchStartPoint, float referencePosZ)
	{
        
    }

    // Gives the balls the speed bonus of the current combo tier.
    protected void addSpeedBonusOfCombo()
    {
        // bonusOfComboを取得
        
        float bonusOfCombo = 1.0f;
        int newBonusSpeedLevel = -1;

        BallCtrl currentBall = getCurrentBall();

        if (currentBall == null)
        {
            return;
        }

        for (int i = currentBall.bonusOfCombo.Length - 1; i >= 0; i--)
        {
            if (FieldUIManager.Instance.ComboIndicator.getCombo() >= currentBall.bonusOfComboCondition[i])
            {
                bonusOfCombo = currentBall.bonusOfCombo[i];
                newBonusSpeedLevel = i;
                break;
            }
        }

        // Ballにbonusの倍率を設定する
        foreach(BallCtrl ball in _balls)
        {
            // スピードアップVFXを制御
            if (bonusOfCombo > ball.bonusSpd)
            {
                ball.ballFX.ShowSpeedUpVFX();
                AudioManager.Instance.PlaySfx("SFX_BattleScene_SpeedUp", 1.0f, 1.0f, 0f, false, 249);
                ComboIndicator.Instance.ShowSpeedUp(newBonusSpeedLevel);
            }
            ball.ballFX.GetBallStrike().UpgradeSpeed(newBonusSpeedLevel);
            ball.bonusSpd = bonusOfCombo;
        }
    }

    /// <summary>
    /// SP gain is the current ball's charge at its level times the fever ratio, times 1.5 with the
    /// burner item; with a charge of 4 and the burner that gives 6. No SP is gained while the skill
    /// runs, but combo speed and hit counting still happen.
    /// </summary>
    public virtual void AddComboAndSkillPoint(bool addSP = true)
    {
        if (addSP && !IsInSkilling())
        {
            float spGain = GetSpChargeOfCurrentBall() * spBonusRat;
            if (Game.instance.activeGameItem[(int)GameItemCategory.BURNER])
            {
                spGain *= 1.5f;
            }

            AddSp(spGain);
        }

        addSpeedBonusOfCombo();
        AddHitCount();
    }

    // AddExpPointと同じように、Hit数をカウントしておく。ただ、閾値を超えても、increaseLvは発生させない。
    protected void AddHitCount()
    {
        if (feverTimeLeft > 0)
        {
            return;
        }

        FeverIndicator.Instance.FeverChange(1.0f);
    }

    /// <summary>
    /// Fever lasts 7.5 s, or 12.5 s with the super-fever item. The per-fever counters are zeroed,
    /// enemy bullets are cleared, and the stage's fever music replaces the normal track.
    /// </summary>
    public virtual void OnFeverStart()
    {
        StageManager.Instance.waveLogData.feverCnt++;
        feverTimeLeft = feverTimeLength;
        if (Game.instance.activeGameItem[(int)GameItemCategory.SUPER_FEVER])
        {
            feverTimeLeft += 5;
        }
        spBonusRat = feverTimeSpBonusRat;
        feverDamage = 0;
        feverKill = 0;
        StageManager.Instance.ClearBullets();

        AudioManager.Instance.PauseBgm();
        AudioManager.Instance.FadeOutBgm(3000, true);
        AudioManager.Instance.PlaySpecialBgm("bgm_fever_" + StageManager.Instance.bgIndex, true, 1.0f, 0.7f, true);
    }

    /// <summary>
    /// Acts only with exactly one ball live. A hit that cannot continue the combo resets it and
    /// recomputes the speed tier, which drops the balls back to the base bonus.
    /// </summary>
    public void CheckAndSetRallyAndCombo(bool canCombo)
    { 
        if (_balls.Count != 1)
        {
            return;
        }

        if (!canCombo)
        {
            FieldUIManager.Instance.ComboIndicator.ResetCombo();
            FieldUIManager.Instance.ComboIndicator.FadeOutComboUI();

            addSpeedBonusOfCombo();
        }
    }

    /// <summary>
    /// spCharge is indexed by the ball's level, so its length must exceed the highest level a ball
    /// can have.
    /// </summary>
    protected float GetSpChargeOfCurrentBall()
    {
        BallCtrl ball = getCurrentBall();
        if (ball == null)
        {
            return 0;
        }
        return ball.spCharge[ball.level];
    }

    public BallCtrl getCurrentBall()
    {
        if (balls.Count > 0)
        {
            return balls[0];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Heals by a fraction of max HP, rounded up and clamped to max; 0.25 of 140 adds 35. Negative
    /// HP blocks healing unless forced. The return value is the nominal amount, not what was
    /// actually gained after the clamp.
    /// </summary>
    public int Heal(float hpToAddPercentage, bool forceHeal = false)
    {
        if (hp < 0 && !forceHeal)
        {
            return 0;
        }
        int userMaxHP = getUserMaxHP();
        int healHP = (int)Math.Ceiling(userMaxHP * hpToAddPercentage);
        hp += healHP;
        if (hp > userMaxHP)
        {
            hp = userMaxHP;
        }
        FieldUIManager.Instance.PlayerIndicator.SetHP(hp);
        return healHP;
    }

    public void GetSoul()
    {
        StartCoroutine(ShowGetSoulVFXCoroutine());
    }

    private IEnumerator ShowGetSoulVFXCoroutine()
    {
        VFXGetSoul.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        VFXGetSoul.SetActive(false);
    }

    public bool isToCloseBattingZone()
    {
        if (getCurrentBall() != null)
        {
            return getCurrentBall().closeBattingZoneWhileSkilling;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Clears every ball and respawns the first chosen ball as main after 0.2 s. Destroy is
    /// deferred to frame end, while the list is cleared at once; the respawn coroutine checks for
    /// an empty list, so it never doubles a ball.
    /// </summary>
    public virtual void CallBackBall()
    {
        for (int i = 0; i < _balls.Count; i++)
        {
            _balls[i].PlayDieVFX();
            _balls[i].skillTimeLeft = 0;

            Destroy(_balls[i].gameObject);
        }
        BattingZone.Instance.CancelSpecialWall();

        Instance.balls.Clear();

        mainBallId = Game.instance.playerData.firstBallId;
        associateBallId = Game.instance.playerData.secondBallId;

        StartCoroutine(StartNewBallCoroutine(0.2f));
    }

	// ボールを切り替える
	public virtual void switchBall()
	{
        if (!Game.instance.playerData.tutorialDone[5]
            && Instance.IsInSkilling())
        {
            TutorialManager.Instance.ShowTutorialWithoutTarget(5, true);
        }

        for (int i = 0; i < _balls.Count; ++i)
		{
            _balls[i].PlayDieVFX();
            _balls[i].skillTimeLeft = 0;

            DestroyImmediate(_balls[i].gameObject);
		}
        BattingZone.Instance.CancelSpecialWall();

        if (!IsFevering())
        {
            FieldUIManager.Instance.ComboIndicator.ResetCombo();
            FieldUIManager.Instance.ComboIndicator.FadeOutComboUI();
        }

        Instance.balls.Clear();

        // player切り替え用の初期値設定
        if (mainBallId == Game.instance.playerData.firstBallId)
        {
            mainBallId = Game.instance.playerData.secondBallId;
            associateBallId = Game.instance.playerData.firstBallId;
        }
        else
        {
            mainBallId = Game.instance.playerData.firstBallId;
            associateBallId = Game.instance.playerData.secondBallId;
        }

        StartCoroutine(StartNewBallCoroutine(0.1f));
    }

    /// <summary>
    /// skillAnimator exists only if Start found the skill-charge VFX object, so this needs that
    /// object in the scene.
    /// </summary>
    public void SkillChargeAnimation()
    {
        skillAnimator.SetTrigger("TRIGGER_CHARGE");


        if (!Game.instance.playerData.tutorialDone[4])
        {
            StartCoroutine(Tutorial4corutine(1));
        }
    }

    private IEnumerator Tutorial4corutine(float time)
    {
        yield return new WaitForSeconds(time);

        // Points 10 units ahead of the player on z and converts them to screen space to place the
        // tutorial marker.
        Vector3 pos = new Vector3(tr.position.x, tr.position.y, tr.position.z + 10);
        Vector2 pos2d = Camera.main.WorldToScreenPoint(pos);
        if (!Game.instance.IsStaffActiveStage())
            TutorialManager.Instance.ShowTutorialType2(pos2d, 4);
    }

    public void SkillReleaseAnimation()
    {
        skillAnimator.SetTrigger("TRIGGER_RELEASE");
    }

    /// <summary>
    /// The delay is also handed to the drop animation. The ball is created only if none exists, so
    /// a second queued call in the same window creates nothing. Its tail starts hidden and its
    /// other effects are enabled.
    /// </summary>
    private IEnumerator StartNewBallCoroutine(float time)
    {
        yield return new WaitForSeconds(time);
        if (getCurrentBall() == null)
        {
            // ボールを新たに作成する
            BallCtrl newball = CreateBall(mainBallId, 360000.0f);
            newball.transform.position = new Vector3(0.0f, Common.BALL_HEIGHT, -46.0f);
            newball.transform.rotation = Quaternion.LookRotation(Vector3.forward);

            // ボールの落下アニメーションを表示する
            newball.SwitchBallAnimation(time);

            newball.transform.FindChild("tail").gameObject.SetActive(false);
            newball.GetComponent<BallFXControl>().EnableBallVFXs();
        }
    }

    /// <summary>
    /// A nonzero debugLevel replaces the level derived from experience. Level 3 gives 120, and any
    /// level above the table length, such as 7, gives the last entry, 140.
    /// </summary>
    public int getUserMaxHP()
    {
        int exp = Game.instance.playerData.exp;
        int lv = Game.instance.getUserLv(exp);

        if (debugLevel > 0)
        {
            lv = debugLevel;
        }

        if (lv <= maxHPTable.Length)
        {
            return maxHPTable[lv - 1];
        }
        else
        {
            return maxHPTable[maxHPTable.Length - 1];
        }
    }

    /// <summary>
    /// Overwrites any running poison rather than adding to it; a time of zero or less sets values
    /// without tinting, and the next CheckPoison clears the tint.
    /// </summary>
    public void ApplyPoisonBuff(float time, float scale)
    {
        poisonSlowTime = time;
        poisonSlowScale = scale;
        if ( poisonSlowTime > 0)
        {
            applyTintColor(poisonColor, 1);
        }
    }

    public void PoisonBuffOver()
    {
        applyTintColor(Color.white, 0);        
    }

    /// <summary>
    /// Restarts the speed timer with the new values and applies the buff to existing balls; balls
    /// spawned later get it in CreateBall.
    /// </summary>
    public void ApplySpdBuff(float speedUpRat,float speedUpTime)
    {
        spdBuffTime = speedUpTime;
        spdBuffScale = speedUpRat;

        BattingZone.Instance.SetBuffIcon(BuffIconState.SpeedUp);
        foreach (BallCtrl ball in balls)
        {
            ball.SPDUpByItem();
        }
    }

    public void ApplyAtkBuff(float time,float scale)
    {
        atkBuffTime = time;
        atkBuffScale = scale;

        BattingZone.Instance.SetBuffIcon(BuffIconState.PowerUp);
        itemBuffList[1] = true;

        foreach (BallCtrl ball in balls)
        {
            ball.ATKUpByItem();
        }
    }

	/// <summary>
	/// Expects a "model/whitecat" child under the player and writes the tint to every material of
	/// every renderer below it.
	/// </summary>
	public void applyTintColor(Color color, float degree)
	{
		Renderer[] renderer_children = this.tr.FindChild("model/whitecat").GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer_child in renderer_children)
		{
			for (int i = 0; i < renderer_child.materials.Length; i++)
			{
				renderer_child.materials[i].SetColor("_TintColor", color);
				renderer_child.materials[i].SetFloat("_TintDegree", degree);
			}
		}
	}

    /// <summary>
    /// Resets the scale to its idle value and tells each live ball the buff ended; it is called
    /// only from CheckAtkBuff when the timer runs out.
    /// </summary>
    private void AtkBuffOver()
    {
        atkBuffScale = 0;
        BattingZone.Instance.RemoveBuffIcon(BuffIconState.PowerUp);
        foreach (BallCtrl ball in balls)
        {
            ball.ATKBuffEnd();
        }
    }
    private void SpdBuffOver()
    {   
        spdBuffScale = 1;
        BattingZone.Instance.RemoveBuffIcon(BuffIconState.SpeedUp);

        foreach (BallCtrl ball in balls)
        {
            ball.speedUpBuffEnd();
        }
    }

    /// <summary>
    /// Re-enables swiping and rebuilds the ball set the same way as CallBackBall.
    /// </summary>
    public virtual void Revive()
    {
        MainGameCtrl.instance.canSwipe = true;
        CallBackBall();

    }

    /// <summary>
    /// Hides the character dialog while a ball is inside the batting zone; BallGoOutBattingZoon
    /// shows it again.
    /// </summary>
    public void BallComeInBattingZoon()
    {
        CharacterDialogControl.instance.SetInvisible();
    }

    public void BallGoOutBattingZoon()
    {
        CharacterDialogControl.instance.SetVisible();
    }
}
