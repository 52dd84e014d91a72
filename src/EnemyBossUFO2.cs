/*
 * Runs a three-phase boss, with the current phase held in bossStep. In phase 1 a ring spins and
 * four escort objects are pinned to its slots each frame, and hits are ignored. BumperDied counts
 * down the bumpers, and at zero it starts a coroutine that stops the escorts, drops coins and
 * makes the boss rise until AutoDie removes it. Step1DieEffect moves to phase 2, where only
 * weak-point hits deal damage. A lethal phase-2 hit refills HP and moves to phase 3. In phase 3 a
 * cooldown re-arms the funnels, and ChargeFromFunnel builds charge in the Idle3 state until
 * ShootBeamCoroutine fires the beam.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyBossUFO2 : EnemyBase
{
	/// <summary>
	/// ChargeFromFunnel compares the animator's current state hash with this value and adds charge
	/// only while the base layer is in Idle3.
	/// </summary>
	private static int NAME_HASH_IDLE_3 = Animator.StringToHash("Base Layer.Idle3");

	public float life = 360000; // um型のHP
	public GameObject bullet01Prefab;
    public float stayTime = 20;

    /// <summary>
    /// Phase number from 1 to 3, read by Update, UpdateTransform, TakeDamage and ActiveFunnels.
    /// Step1DieEffect sets it to 2, and a lethal phase-2 hit in TakeDamage sets it to 3.
    /// </summary>
    private int bossStep = 1;

	private Transform ufoGarder1;
	private Transform ufoGarder2;
	private Transform ufoGarder3;
	private Transform ufoGarder4;
    /// <summary>
    /// Degrees per second around the ring's local Y axis, applied only in phase 1. ResetRingSpeed
    /// flips its sign and BumperDied sets it to 0.
    /// </summary>
    public  float ringRotateSpeed = 30;
    public int ufoGarderBulletSpeed = 20;
    public float attackTime = 5f;
    public float coolDownTimeMax = 10f;
    /// <summary>
    /// LaunchHugeAttack deals maxAttackTable[level-1] times this value, so a table entry of 200
    /// gives 1000 damage with the default of 5.
    /// </summary>
    public int cannonAtkMultiple = 5; 

    /// <summary>
    /// When phase 3 starts, HP is set to HPMaxTable[level-1] times this value, five times the table
    /// HP by default.
    /// </summary>
    public int thirdStepHpMultiple = 5;

	//bumper
	private Transform ufoGarderSlot1;
	private Transform ufoGarderSlot2;
	private Transform ufoGarderSlot3;
	private Transform ufoGarderSlot4;
	private Transform ringTr;
	/// <summary>
	/// Starts at 4 in Awake and is decremented by BumperDied. On reaching zero the ring stops and
	/// the defeat coroutine starts.
	/// </summary>
	private int aliveBumperCount;

	private Transform leftHand;
	private Transform rightHand;

	//ufo's  funnel
	private Transform ufoTr;
	private Transform ufoBodyTr;
	
	private Transform funnel1;
	private Transform funnel2;
	private Transform funnel3;
	private Transform funnel4;
	
	private GameObject freeUFO1;
	private GameObject freeUFO2;
	private GameObject freeUFO3;
	private GameObject freeUFO4;
	private GameObject freeFunnel1;
	private GameObject freeFunnel2;
	private GameObject freeFunnel3;
	private GameObject freeFunnel4;
	
	/// <summary>
	/// Filled once by InitFunnelTrack from one of the two pattern sets. Each x list takes Vector2.x
	/// and each z list takes Vector2.y.
	/// </summary>
	private List <float> funnelTrackx1 = new List<float>();
	private List <float> funnelTrackx2 = new List<float>();
	private List <float> funnelTrackx3 = new List<float>();
	private List <float> funnelTrackx4 = new List<float>();
	private List <float> funnelTrackz1 = new List<float>();
	private List <float> funnelTrackz2 = new List<float>();
	private List <float> funnelTrackz3 = new List<float>();
	private List <float> funnelTrackz4 = new List<float>();
	/// <summary>
	/// Per-UFO track coordinates that CreateFreeUFO passes to StageManager.CreateEnemy for each
	/// little UFO it spawns.
	/// </summary>
	private List <float> ufoTrackx1 = new List<float>();
	private List <float> ufoTrackx2 = new List<float>();
	private List <float> ufoTrackx3 = new List<float>();
	private List <float> ufoTrackx4 = new List<float>();
	private List <float> ufoTrackz1 = new List<float>();
	private List <float> ufoTrackz2 = new List<float>();
	private List <float> ufoTrackz3 = new List<float>();
	private List <float> ufoTrackz4 = new List<float>();

	/// <summary>
	/// Serialized track points in which the Vector2 y component is used as world z.
	/// </summary>
	public List<Vector2> funnel1TrackPattern1;
	public List<Vector2> funnel2TrackPattern1;
	public List<Vector2> funnel3TrackPattern1;
	public List<Vector2> funnel4TrackPattern1;
	public List<Vector2> funnel1TrackPattern2;
	public List<Vector2> funnel2TrackPattern2;
	public List<Vector2> funnel3TrackPattern2;
	public List<Vector2> funnel4TrackPattern2;
	public List<Vector2> littleUfo1Track;
	public List<Vector2> littleUfo2Track;
	public List<Vector2> littleUfo3Track;
	public List<Vector2> littleUfo4Track;

	/// <summary>
	/// Counted down only in phase 3. The frame it crosses zero, funnels are reactivated and the
	/// charge particles are turned on.
	/// </summary>
	public float coolDownTime;
	public float maxChargeTime = 20f;
	public float currentCharge;//データ上の累積チャージ時間
	/// <summary>
	/// Core particle size reached at full charge. ChargeFromFunnel scales it by
	/// currentCharge/maxChargeTime, so a charge of 10 out of 20 gives a size of 15.
	/// </summary>
	private float targetCoreSize = 30f;//このターンが終わった時のチャージサイズ

	
	//beam attack
	public Color liveRingColor;
	public Color diedRingColor;
    /// <summary>
    /// Set to 4 when funnels are activated and to -1 by BeamChargeStopped. ShootBeamCoroutine turns
    /// off the charge particles only when this is 0 or less.
    /// </summary>
    public int activeFunnelNum;
    public float bumperHP = 100;

	private VFXBeam beam;
	private ParticleSystem chargeCore;// 集中点
	private ParticleSystem chargeParticles;// 吸収される粒子

	//UFO die 
	public GameObject explosionVFX;
	
	/// <summary>
	/// Vertical position and climb rate used by FleeAjustPos. ySpeed stays 0 until the phase-1
	/// defeat coroutine sets it.
	/// </summary>
	private float hight;
	private float ySpeed;
	
	protected override void Awake ()
	{
		base.Awake ();
		aliveBumperCount = 4;
		
		// ufoBodyTr and ufoTr must be resolved before the funnels, ring and slots, because those
		// are looked up under them. FindChild returns null for a path that does not exist.
		ufoBodyTr = transform.FindChild ("model/ufoBoss:root");
		funnel1 = ufoBodyTr.FindChild ("ufoBoss:device_LA");
		funnel2 = ufoBodyTr.FindChild ("ufoBoss:device_LB");
		funnel3 = ufoBodyTr.FindChild ("ufoBoss:device_RA");
		funnel4 = ufoBodyTr.FindChild ("ufoBoss:device_RB");
		
		ufoTr = transform.FindChild ("model/ufoBoss:ufoBoss");
		
		ufoGarder1 = transform.FindChild ("model/blackcatUfo1");
		ufoGarder2 = transform.FindChild ("model/blackcatUfo2");
		ufoGarder3 = transform.FindChild ("model/blackcatUfo3");
		ufoGarder4 = transform.FindChild ("model/blackcatUfo4");
		
		ringTr = ufoTr.FindChild ("ufoBoss:aOnlyGrp");
		ufoGarderSlot1 = ufoTr.FindChild ("ufoBoss:aOnlyGrp/ufoBoss:ringJointGrp/slot1");
		ufoGarderSlot2 = ufoTr.FindChild ("ufoBoss:aOnlyGrp/ufoBoss:ringJointGrp/slot2");
		ufoGarderSlot3 = ufoTr.FindChild ("ufoBoss:aOnlyGrp/ufoBoss:ringJointGrp/slot3");
		ufoGarderSlot4 = ufoTr.FindChild ("ufoBoss:aOnlyGrp/ufoBoss:ringJointGrp/slot4");
		
		leftHand = transform.FindChild ("model/leftHand");
		rightHand = transform.FindChild ("model/rightHand");
		
		chargeCore = transform.FindChild ("BeamCharge").FindChild ("Core").GetComponent<ParticleSystem> ();
		chargeParticles = transform.FindChild ("BeamCharge").FindChild ("Absorption").GetComponent<ParticleSystem> ();
		
		beam = GetComponent<VFXBeam> ();
		// Marks the beam component as the boss's, and shootingBeamFlag starts cleared so
		// ChargeFromFunnel updates the core size from the first call.
		beam.isBoss = true;
		shootingBeamFlag = false;
		
		coverTr = transform.FindChild ("model/ufoBoss:ufoBoss/ufoBoss:cover/Marker");
	}
		
	protected override void Update ()
	{
		base.Update ();
		//coolDown
		if (AttackChargeTime > 0) {
			AttackChargeTime -= Time.deltaTime * SpeedScale;
			if (AttackChargeTime <= 0) {
				AttackChargeTime = 0;
			}
		}

		if (bossStep == 3) {
			// 冷却
			if (coolDownTime > 0) {
				coolDownTime -= Time.deltaTime * GetCurrentSpeedScale ();
				if (coolDownTime <= 0) {
					// 漏斗の出し方 == =
					ActiveFunnels ();
					chargeCore.enableEmission = true;
					chargeParticles.enableEmission = true;
				}
			}
		}
		// Runs every frame but does nothing until ySpeed becomes non-zero.
		FleeAjustPos ();
	}
	
	//output beam
	private bool shootingBeamFlag;
	private Transform coverTr;
	
	//fly to nowhere
	private void FleeAjustPos ()
	{
		// The Y position is overwritten with hight rather than added to. With ySpeed 10 and hight
		// starting at 0, the boss passes 100 and calls AutoDie after just over 10 seconds.
		if (ySpeed == 0)
			return;
		hight += ySpeed * Time.deltaTime;
		transform.position = new Vector3 (transform.position.x, hight, transform.position.z);
		if (hight > 100)
			AutoDie ();
	}

	private void ActiveFunnels ()
	{
		// Acts only in phase 3. Null funnel slots are skipped, yet the count is set to 4 whatever
		// the number actually activated.
		if (bossStep == 3) {
			if (freeFunnel1 != null) {
				freeFunnel1.transform.GetComponent<EnemyBossFunnel> ().ActiveFunnel ();
			}
			
			if (freeFunnel2 != null) {
				freeFunnel2.transform.GetComponent<EnemyBossFunnel> ().ActiveFunnel ();
			}
			
			if (freeFunnel3 != null) {
				freeFunnel3.transform.GetComponent<EnemyBossFunnel> ().ActiveFunnel ();
			}
			
			if (freeFunnel4 != null) {
				freeFunnel4.transform.GetComponent<EnemyBossFunnel> ().ActiveFunnel ();
			}
			activeFunnelNum = 4;
		}
	}

	public bool isAllFunnelDied ()
	{
		// Returns false whenever any funnel reference is null, even if the other three are closed.
		if (freeFunnel1 != null && freeFunnel2 != null && freeFunnel3 != null && freeFunnel4 != null) {
			if (freeFunnel1.transform.GetComponent<EnemyBossFunnel> ().isClosed () &&
				freeFunnel2.transform.GetComponent<EnemyBossFunnel> ().isClosed () &&
				freeFunnel3.transform.GetComponent<EnemyBossFunnel> ().isClosed () &&
				freeFunnel4.transform.GetComponent<EnemyBossFunnel> ().isClosed ()) {
				return true;
			}
		}
		return false;
	}
	
	//generate single attack's bullet
	public override void GenerateAttackBullet (int id)
	{
		// The id argument is not used. Both bullets aim along the direction from the boss's centre
		// to the player, not from each hand, so the pair travel in parallel.
		Vector3 leftPos = leftHand.position;
		Vector3 rightPos = rightHand.position;
		GameObject bulletLeft = (GameObject)Instantiate (bullet01Prefab, leftPos, Quaternion.LookRotation ((PlayerCtrl.Instance.transform.position - this.transform.position).normalized));
		GameObject bulletRight = (GameObject)Instantiate (bullet01Prefab, rightPos, Quaternion.LookRotation ((PlayerCtrl.Instance.transform.position - this.transform.position).normalized));

		bulletLeft.GetComponent<EnemyBulletBase> ().SetParentEnemy (this);
		bulletLeft.GetComponent<EnemyBulletBase> ().speed = bulletSpeed;
		bulletRight.GetComponent<EnemyBulletBase> ().SetParentEnemy (this);
		bulletRight.GetComponent<EnemyBulletBase> ().speed = bulletSpeed;

		//子弾情報をマネージャーに登録
		StageManager.Instance.bulletList.Add (bulletLeft);
		StageManager.Instance.bulletList.Add (bulletRight);

	}
	
	//move
	protected override void UpdateTransform ()
	{
		// Movement only happens in phase 1. Later phases leave the transform to animation and the
		// flee logic.
		if (bossStep == 1) {
			UpdateTransformFirstStep ();
		}
	}
		
	//change posture
	private void UpdateTransformFirstStep ()
	{
		// The ring is rotated first so the escorts follow this frame's slot positions. Each escort
		// keeps its own height and copies only its slot's x and z, so it orbits with the ring.
		ringTr.Rotate (0, ringRotateSpeed * Time.deltaTime, 0);
		ufoGarder1.position = new Vector3 (ufoGarderSlot1.position.x, ufoGarder1.position.y, ufoGarderSlot1.position.z);
		ufoGarder2.position = new Vector3 (ufoGarderSlot2.position.x, ufoGarder2.position.y, ufoGarderSlot2.position.z);
		ufoGarder3.position = new Vector3 (ufoGarderSlot3.position.x, ufoGarder3.position.y, ufoGarderSlot3.position.z);
		ufoGarder4.position = new Vector3 (ufoGarderSlot4.position.x, ufoGarder4.position.y, ufoGarderSlot4.position.z);
	}
	
	public override void LaunchAttack (int attackId)
	{
		// attackId is ignored, and a dead boss does not trigger the attack animation.
		if (HP <= 0)
			return;
		
		animator.SetTrigger ("TriggerAttack2");
	}
	
	public override void TakeDamage (float d, bool isCritical, Vector3 effPos, Vector3 labelPos, bool weakpoint, bool isAddSP = true, bool isSkill = false)
	{
		// Phase 1 is immune: every hit only plays the metal sound.
		if (bossStep == 1) {
			AudioManager.Instance.PlaySfx ("SFX_BattleScene_HitMetal",0.6f);
			return;
		}
		else if (bossStep == 2) {
			// In phase 2 only weak-point hits count, and other hits sound metallic and are
			// dropped.
			if (!weakpoint) {
				AudioManager.Instance.PlaySfx ("SFX_BattleScene_HitMetal",0.6f);
				return;
			}
			// Hits closer together than minDamageGapTime are dropped unless they come from a
			// skill, and an accepted hit restarts the gap.
			if (Time.time - previousDamageTime < minDamageGapTime && !isSkill) {
				return;
			}
			previousDamageTime = Time.time;

			PlayerCtrl.Instance.getCurrentBall ().playHitEffect (effPos, isCritical);
			AudioManager.Instance.PlaySfx ("SFX_BattleScene_HitEnemy",0.6f);

			PlayerCtrl.Instance.AddComboAndSkillPoint (isAddSP);

			// Skill damage is never boosted, even when it is critical. A critical non-skill hit is
			// multiplied by 1.5 and truncated, so 37 becomes 55.
			if (isSkill) {
				FieldUIManager.Instance.AddDamageLabel (labelPos, d, DamageType.skill);
			} else if (isCritical) {
				d = (int)(d*1.5f);
				FieldUIManager.Instance.AddDamageLabel (labelPos, d, DamageType.critical);
			} else {
				FieldUIManager.Instance.AddDamageLabel (labelPos, d, DamageType.normal);
			}

			Game.instance.stagePlayData.addStageDamage ((int)d);
			PlayerCtrl.Instance.turnDamage += (int)d;
			Game.instance.stagePlayData.MaxDamagePerHit = Mathf.Max ((int)d, Game.instance.stagePlayData.MaxDamagePerHit);
			if (PlayerCtrl.Instance.IsFevering ()) {
				PlayerCtrl.Instance.feverDamage += (int)d;
			}

			if (HP > 0) {
				// On a lethal hit, HP is refilled to the phase-3 value before the subtraction
				// below, so the killing hit's damage carries over. For example, with HP 100 and d
				// 150, HP becomes HPMaxTable[level-1]*5 - 150.
				if(HP <= d)
				{
					animator.SetTrigger("TriggerDie2");
					
					Vector3 explosionPos = coverTr.position;
					explosionPos.y += 3;
					explosionPos.z -= 3;
					Instantiate (explosionVFX, explosionPos, Quaternion.identity);
					
					bossStep = 3;
					HP = HPMaxTable[level-1] * thirdStepHpMultiple;
					
					// The indicator is reset to zero and raised by the new HP, and then the
					// HPChange(-d) below lowers it by the same hit.
					if(Indicator)
					{
						Indicator.ResetHPFromZero();
						Indicator.HPChange(HP);
					}
					ForceLittleUFOToDie();
				}
				
				HP -= d;
				
				if(Indicator)
				{
					Indicator.HPChange(-d);
				}
			}
			
			Game.instance.stagePlayData.StageHitCount++;
			ComboIndicator.Instance.AddUpCombo (1);
		} else if (bossStep == 3) {
			// Phase 3 has no weak-point check, so any hit that passes the damage gap counts.
			if (Time.time - previousDamageTime < minDamageGapTime && !isSkill) {
				return;
			}
			previousDamageTime = Time.time;
			PlayerCtrl.Instance.getCurrentBall ().playHitEffect (effPos, isCritical);
			AudioManager.Instance.PlaySfx ("SFX_BattleScene_HitEnemy",0.6f);
			
			PlayerCtrl.Instance.AddComboAndSkillPoint (isAddSP);
			
			if (isSkill) {
				FieldUIManager.Instance.AddDamageLabel (labelPos, d, DamageType.skill);
			} else if (isCritical) {
				d = (int)(d*1.5f);
				FieldUIManager.Instance.AddDamageLabel (labelPos, d, DamageType.critical);
			} else {
				FieldUIManager.Instance.AddDamageLabel (labelPos, d, DamageType.normal);
			}
			// Die runs before the stats and the HP subtraction, and HP then drops to 0 or below.
			// The HP > 0 guard stops later hits from calling Die again.
			if (HP > 0 && HP <= d) {
				animator.CrossFade ("Die", 0);
				Die ();
			}
			Game.instance.stagePlayData.addStageDamage ((int)d);
			PlayerCtrl.Instance.turnDamage += (int)d;
			Game.instance.stagePlayData.MaxDamagePerHit = Mathf.Max ((int)d, Game.instance.stagePlayData.MaxDamagePerHit);
			if (PlayerCtrl.Instance.IsFevering ()) {
				PlayerCtrl.Instance.feverDamage += (int)d;
			}
			
			HP -= d;
			if (Indicator) {
				Indicator.HPChange (-d);
			}
			
			Game.instance.stagePlayData.StageHitCount++;
			ComboIndicator.Instance.AddUpCombo (1);
		}
	}
	
	protected override void OnSpawned (ObjectPool pool)
	{
		base.OnSpawned (pool);
		
		// Indicators stay hidden until Step1DieEffect shows them at the start of phase 2.
		Indicator.HideIndicators();
	}
	
	private void ForceLittleUFOToDie ()
	{
		// Only little UFOs still alive are forced to die, and the references are left set.
		if (freeUFO1 != null) {
			EnemyBase eb = freeUFO1.transform.GetComponent<EnemyBase>();
			if(eb.HP > 0)
			{
				eb.ForceToDie();
			}
		}
		
		if (freeUFO2 != null) {
			EnemyBase eb = freeUFO2.transform.GetComponent<EnemyBase>();
			if(eb.HP > 0)
			{
				eb.ForceToDie();
			}
		}
		
		if (freeUFO3 != null) {
			EnemyBase eb = freeUFO3.transform.GetComponent<EnemyBase>();
			if(eb.HP > 0)
			{
				eb.ForceToDie();
			}
		}
		
		if (freeUFO4 != null) {
			EnemyBase eb = freeUFO4.transform.GetComponent<EnemyBase>();
			if(eb.HP > 0)
			{
				eb.ForceToDie();
			}
		}
	}

	protected override void Start()
	{
		// InitFunnelTrack appends to the lists, so it must run only once. A second run would add a
		// second copy of every track.
		InitFunnelTrack ();
	}
	
	/// <summary>
	/// Empty on purpose, so obstacles have no effect on the boss.
	/// </summary>
	public override void meetObstacle (Collider collider)
	{
	}
	
	//boss die
	public override void Die ()
	{
		// Turns off the collider so no further hits land, and shows the explosion. The object
		// itself is not destroyed here.
		isDying = true;
		
		StageManager.Instance.CheckWinAndPauseCountDown ();
		
		if (GetComponent<Collider>().enabled) 
		{
			GetComponent<Collider>().enabled = false;
		}

		//die vfx
		BigUfoDieVFX ();
	}
	
	protected override void PostEnemyDied (bool bossDie = false)
	{
		// The bossDie flag is ignored, and the remaining enemies are cleared through
		// KillOtherEnemy.
		KillOtherEnemy ();
	}
	
	public void BumperDied ()
	{
		// Each bumper should report once. Any call made after the count reaches zero passes the
		// check again and starts another coroutine.
		aliveBumperCount--;
		if (aliveBumperCount <= 0) {
			ringRotateSpeed = 0;
			StartCoroutine (BossUFODie1Coroutine (2));
		}
	}
	
	protected IEnumerator BossUFODie1Coroutine(float time)
	{
		isDying = true;
		
		StageManager.Instance.CheckWinAndPauseCountDown ();
		
		Transform bumper1 = ringTr.FindChild("ufoBoss:bumpeArGrp").GetChild(0).FindChild ("Marker");
		Transform bumper2 = ringTr.FindChild("ufoBoss:bumpeArGrp").GetChild(1).FindChild ("Marker");
		Transform bumper3 = ringTr.FindChild("ufoBoss:bumpeArGrp").GetChild(2).FindChild ("Marker");
		Transform bumper4 = ringTr.FindChild("ufoBoss:bumpeArGrp").GetChild(3).FindChild ("Marker");

		// Escorts are frozen before the wait, so they stop moving and attacking during the pause.
		StopStep1AllUfoGarders();

		yield return new WaitForSeconds(time);

		// After the delay the boss can no longer be hit, loses its shadow and HP display, and
		// starts climbing through FleeAjustPos.
		GetComponent<CapsuleCollider> ().enabled = false;
		transform.FindChild ("model/shadowsprite").gameObject.SetActive(false);
		if (Indicator) {
			Indicator.HideIndicators ();
		}

		ySpeed = 10;

		// Coins are credited to the stage data and then emitted from the boss's current position.
		int coin = getEnemyCoin();
		Game.instance.stagePlayData.addStageCoin(coin);
		DropCoinEmitter(coin,transform.position);//コイン落下開始
	}
	
	protected void StopStep1AllUfoGarders () {
		Transform ufoEnemy1 = ufoGarder1.transform;
		Transform ufoEnemy2 = ufoGarder2.transform;
		Transform ufoEnemy3 = ufoGarder3.transform;
		Transform ufoEnemy4 = ufoGarder4.transform;
		
		EnemyBase ufoBase1 = ufoEnemy1.GetComponent<EnemyBase>();
		EnemyBase ufoBase2 = ufoEnemy2.GetComponent<EnemyBase>();
		EnemyBase ufoBase3 = ufoEnemy3.GetComponent<EnemyBase>();
		EnemyBase ufoBase4 = ufoEnemy4.GetComponent<EnemyBase>();
		
		// Both the current and the maximum attack charge time are set to 30, together with
		// StopMoving, so each escort stays passive.
		ufoBase1.AttackChargeTime = 30;
		ufoBase1.ATTACK_CHARGE_TIME = 30;
		ufoBase1.StopMoving();
		ufoBase2.AttackChargeTime = 30;
		ufoBase2.ATTACK_CHARGE_TIME = 30;
		ufoBase2.StopMoving();
		ufoBase3.AttackChargeTime = 30;
		ufoBase3.ATTACK_CHARGE_TIME = 30;
		ufoBase3.StopMoving();
		ufoBase4.AttackChargeTime = 30;
		ufoBase4.ATTACK_CHARGE_TIME = 30;
		ufoBase4.StopMoving();
		
	}

	public void GenerateExplosionVFX (Vector3 bumpPos) {
		// Places the explosion above and in front of the bump point, so a point at (10,0,20)
		// spawns it at (10,3,16).
		Vector3 bumpOffsetPos = Vector3.zero;
		bumpOffsetPos.x = 0;
		bumpOffsetPos.y = 3;
		bumpOffsetPos.z = -4;
		
		Instantiate (explosionVFX, bumpPos + bumpOffsetPos, Quaternion.identity);
	}
	
	private void Step1DieEffect() {
		// Phase 1 ends with the ring: its escorts are released and the weak point takes hits.
		bossStep = 2;
		// Hiding the ring hides the escort slots and bumpers under it. The capsule radius is set
		// to 13 for phase 2.
		ringTr.gameObject.SetActive (false);
		GetComponent<CapsuleCollider>().radius = 13;
		
		freeUFO1 = ReleaseEnemyLittleUFO (ufoGarder1);
		freeUFO2 = ReleaseEnemyLittleUFO (ufoGarder2);
		freeUFO3 = ReleaseEnemyLittleUFO (ufoGarder3);
		freeUFO4 = ReleaseEnemyLittleUFO (ufoGarder4);
		Indicator.ShowIndicators ();
	}
	
	/// <summary>
	/// Position and rotation are read before Destroy. The new enemy is placed at height Y_OFFSET
	/// and spawned with shellCoolDown set to 0.
	/// </summary>
	private GameObject ReleaseEnemyLittleUFO (Transform ufoGarder1) {
		Vector3 pos = new Vector3 (ufoGarder1.position.x, Y_OFFSET, ufoGarder1.position.z);
		Quaternion rotation = ufoGarder1.rotation;
		Destroy (ufoGarder1.gameObject);
		GameObject free = StageManager.Instance.CreateEnemy (0,"enemyLittleUFORank30",pos,rotation,0,1,level,ufoGarderBulletSpeed); 
		free.GetComponent<EnemyLittleUFO> ().shellCoolDown = 0;
		
		return free;
	}
	
	public void ResetRingSpeed () {
		// Random.Range with ints excludes the top, so the step is 3 to 7. The magnitude grows, the
		// direction flips, and it is capped at 60. For example, 30 becomes -35 with a step of 5. A
		// speed of 0 becomes +step.
		int step = Random.Range (3,8);
		ringRotateSpeed += ringRotateSpeed > 0 ? step : -step;
		ringRotateSpeed = -ringRotateSpeed;
		
		if (Mathf.Abs(ringRotateSpeed) > 60f) {
			ringRotateSpeed = ringRotateSpeed > 0 ? 60f : -60f;
		}
	}
	
	public void TakeoverFunnel () {
		// Uses the tracks that InitFunnelTrack fills, so it must run after Start. It also turns on
		// the charge particles for phase 3.
		freeFunnel1 = ReleaseEnemyBossFunnel (funnel1, funnelTrackx1, funnelTrackz1);
		freeFunnel2 = ReleaseEnemyBossFunnel (funnel2, funnelTrackx2, funnelTrackz2);
		freeFunnel3 = ReleaseEnemyBossFunnel (funnel3, funnelTrackx3, funnelTrackz3);
		freeFunnel4 = ReleaseEnemyBossFunnel (funnel4, funnelTrackx4, funnelTrackz4);
		
		activeFunnelNum = 4;
		chargeCore.enableEmission = true;
		chargeParticles.enableEmission = true;
	}
	
	private GameObject ReleaseEnemyBossFunnel (Transform funnel, List<float >trackx, List<float >trackz) {
		return null;
	}
	
	//beam boss speciality
	//***************************************charge far damage start
	public void ChargeFromFunnel (float chargeTime) {
		// The core size reflects the charge from before this call's addition, and it is frozen
		// while the beam fires.
		if (!shootingBeamFlag) {
			chargeCore.startSize = targetCoreSize*currentCharge/maxChargeTime;
		}

		if (getCurrentAnimatorHash () != NAME_HASH_IDLE_3)
			return;
		
		currentCharge += chargeTime;
		//set to max and shoot beam
		if (currentCharge > maxChargeTime) {
			shootingBeamFlag = true;
			currentCharge = 0;
			animator.SetTrigger ("TriggerAttack3");
			StartCoroutine (ShootBeamCoroutine ());
		}

		// The expression reduces to currentCharge/maxChargeTime, so a charge of 5 out of 20 shows
		// 0.25, and the frame that fires shows 0.
		Indicator.SPChange(1-(maxChargeTime-currentCharge)/maxChargeTime);
	}
	
	public void LaunchHugeAttack () {
		// Damage is applied only to a living player, but the sound and the damage label always
		// play.
		if(PlayerCtrl.Instance.hp > 0)
		{
			PlayerCtrl.Instance.TakeDamage(maxAttackTable[level-1] * cannonAtkMultiple );
		}
		
		AudioManager.Instance.PlaySfx("ball_hit_enemy", 1f);
		
		FieldUIManager.Instance.AddDamageLabel(PlayerCtrl.Instance.tr.position,maxAttackTable[level-1] * cannonAtkMultiple,DamageType.normal);
	}
	//***************************************charge far damage end
	
	private void InitFunnelTrack ()
	{
		// The pattern is 0 to 9, so each funnel pattern set is chosen half the time. One choice
		// covers all four funnels.
		int pattern = Random.Range (0,10); 
		if (pattern < 5) {
			for (int i=0; i<funnel1TrackPattern1.Count; i++) {
				funnelTrackx1.Add (funnel1TrackPattern1[i].x);
				funnelTrackz1.Add (funnel1TrackPattern1[i].y);
			}
			for (int i=0; i<funnel2TrackPattern1.Count; i++) {
				funnelTrackx2.Add (funnel2TrackPattern1[i].x);
				funnelTrackz2.Add (funnel2TrackPattern1[i].y);
			}
			for (int i=0; i<funnel3TrackPattern1.Count; i++) {
				funnelTrackx3.Add (funnel3TrackPattern1[i].x);
				funnelTrackz3.Add (funnel3TrackPattern1[i].y);
			}
			for (int i=0; i<funnel4TrackPattern1.Count; i++) {
				funnelTrackx4.Add (funnel4TrackPattern1[i].x);
				funnelTrackz4.Add (funnel4TrackPattern1[i].y);
			}
		}
		else {
			for (int i=0; i<funnel1TrackPattern2.Count; i++) {
				funnelTrackx1.Add (funnel1TrackPattern2[i].x);
				funnelTrackz1.Add (funnel1TrackPattern2[i].y);
			}
			for (int i=0; i<funnel2TrackPattern2.Count; i++) {
				funnelTrackx2.Add (funnel2TrackPattern2[i].x);
				funnelTrackz2.Add (funnel2TrackPattern2[i].y);
			}
			for (int i=0; i<funnel3TrackPattern2.Count; i++) {
				funnelTrackx3.Add (funnel3TrackPattern2[i].x);
				funnelTrackz3.Add (funnel3TrackPattern2[i].y);
			}
			for (int i=0; i<funnel4TrackPattern2.Count; i++) {
				funnelTrackx4.Add (funnel4TrackPattern2[i].x);
				funnelTrackz4.Add (funnel4TrackPattern2[i].y);
			}
		}

		for (int i=0; i<littleUfo1Track.Count; i++) {
			ufoTrackx1.Add (littleUfo1Track[i].x);
			ufoTrackz1.Add (littleUfo1Track[i].y);
		}
		for (int i=0; i<littleUfo2Track.Count; i++) {
			ufoTrackx2.Add (littleUfo2Track[i].x);
			ufoTrackz2.Add (littleUfo2Track[i].y);
		}
		for (int i=0; i<littleUfo3Track.Count; i++) {
			ufoTrackx3.Add (littleUfo3Track[i].x);
			ufoTrackz3.Add (littleUfo3Track[i].y);
		}
		for (int i=0; i<littleUfo4Track.Count; i++) {
			ufoTrackx4.Add (littleUfo4Track[i].x);
			ufoTrackz4.Add (littleUfo4Track[i].y);
		}
	}
	
	public void CreateFreeUFO ()
	{
		// Fills only the first empty slot, in order 1 to 4, so each call spawns at most one UFO
		// and does nothing when all four are set. A destroyed Unity object compares equal to null,
		// so its slot can be reused. Each UFO starts at the first point of its track.
		if (freeUFO1 == null) {
			Vector3 pos = new Vector3 (littleUfo1Track [0].x, Y_OFFSET, littleUfo1Track [0].y);
			Quaternion rotation = Quaternion.identity;
			freeUFO1 = StageManager.Instance.CreateEnemy (0, "enemyLittleUFORank30", pos, rotation, 0, 4, level, ufoGarderBulletSpeed, string.Empty, 0, ufoTrackx1, ufoTrackz1);
			freeUFO1.GetComponent<EnemyLittleUFO> ().shellCoolDown = 0;
		} else if (freeUFO2 == null) {
			Vector3 pos = new Vector3 (littleUfo2Track [0].x, Y_OFFSET, littleUfo2Track [0].y);
			Quaternion rotation = Quaternion.identity;
			freeUFO2 = StageManager.Instance.CreateEnemy (0, "enemyLittleUFORank30", pos, rotation, 0, 4, level, ufoGarderBulletSpeed, string.Empty, 0, ufoTrackx2, ufoTrackz2);
			freeUFO2.GetComponent<EnemyLittleUFO> ().shellCoolDown = 0;
		} else if (freeUFO3 == null) {
			Vector3 pos = new Vector3 (littleUfo3Track [0].x, Y_OFFSET, littleUfo3Track [0].y);
			Quaternion rotation = Quaternion.identity;
			freeUFO3 = StageManager.Instance.CreateEnemy (0, "enemyLittleUFORank30", pos, rotation, 0, 4, level, ufoGarderBulletSpeed, string.Empty, 0, ufoTrackx3, ufoTrackz3);
			freeUFO3.GetComponent<EnemyLittleUFO> ().shellCoolDown = 0;
		} else if (freeUFO4 == null) {
			Vector3 pos = new Vector3 (littleUfo4Track [0].x, Y_OFFSET, littleUfo4Track [0].y);
			Quaternion rotation = Quaternion.identity;
			freeUFO4 = StageManager.Instance.CreateEnemy (0, "enemyLittleUFORank30", pos, rotation, 0, 4, level, ufoGarderBulletSpeed, string.Empty, 0, ufoTrackx4, ufoTrackz4);
			freeUFO4.GetComponent<EnemyLittleUFO> ().shellCoolDown = 0;
		}
	}
	
	/// <summary>
	/// Left empty so the base die effect does not play, and BigUfoDieVFX is used from Die instead.
	/// </summary>
	protected override void PlayDieEffect ()
	{
	}

	private void BigUfoDieVFX () {
		// The explosion is placed 17.36 above and 7 toward negative z from the boss's root.
		Vector3 explosionPos = transform.position;
		explosionPos.y += 17.36f;
		explosionPos.z -= 7;
		Instantiate (explosionVFX, explosionPos, Quaternion.identity);

		//chargeIn stop
		chargeCore.enableEmission = false;
		chargeParticles.enableEmission = false;
	}
	
	private IEnumerator ShootBeamCoroutine () {
		
		// The half-second delay lets the Attack3 trigger play before the beam appears. The beam
		// then goes to a fixed point at (0,6,-70), whatever the player's position.
		yield return new WaitForSeconds (0.5f);
		
		Vector3 targetPos = Vector3.zero;
		targetPos.z = -70;
		targetPos.y = 6;
		beam.ShootBeam (targetPos, 2);
		AudioManager.Instance.PlaySfx ("SFX_BattleScene_UFOBeam", -1f);
		AudioManager.Instance.PlaySfx ("ball_hit_enemy", 1f); //與えるダメージが大きすぎるため、ビームの始りの一瞬だとプレイアには感じてもらうために、反射音を入れよう

		yield return new WaitForSeconds (2);
		// The charge particles are turned off only if BeamChargeStopped has already set the count
		// to -1. Otherwise they keep running for the next charge.
		if (activeFunnelNum <= 0) {
			chargeCore.enableEmission = false;
			chargeParticles.enableEmission = false;
		}
		// Clearing the flag lets ChargeFromFunnel update the core size again and lets
		// BeamChargeStopped turn off the particles.
		shootingBeamFlag = false;
	}
	
	//ビームを出さない時、state=idle3になる時に呼び出し
	public void BeamChargeStopped () {
		// While the beam is firing, the particles are left on for ShootBeamCoroutine to handle.
		if (!shootingBeamFlag) {
			chargeCore.enableEmission = false;
			chargeParticles.enableEmission = false;
		}
		// Two calls fill up to two empty little-UFO slots.
		CreateFreeUFO();
		CreateFreeUFO();
		currentCharge = 0;
		if (Indicator) {
			Indicator.SPChange(0f);
		}
		activeFunnelNum = -1;
		
	}
	
	private void AutoDie () {
		// The list entry and the HP bar are removed first, because DestroyImmediate destroys the
		// object at once rather than at the end of the frame.
		StageManager.Instance.enemyList.Remove (gameObject);
		DestoryHPBar();
		DestroyImmediate (gameObject);
		UpdateWaveCoroutine ();
	}
}
