/*
 * A three-stage boss. In stage 1 a ring spins, carrying four escort models pinned to ring slots,
 * and hits do no damage; after four BumperDied calls the ring stops, bumper explosions play, and
 * two seconds later stage 2 starts, with the ring hidden and the escorts swapped for spawned
 * little UFO enemies. In stage 2 only weak-point hits cost HP, and a hit that would empty HP moves
 * to stage 3 with a refilled, multiplied HP pool and kills the little UFOs. In stage 3, released
 * funnels feed ChargeFromFunnel until the beam fires, and BeamChargeStopped plus the Update
 * cooldown restart the charge cycle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class EnemyBossUFO : EnemyBase {
	public GameObject bullet01Prefab;
	
	Transform ufoGarder1;
	Transform ufoGarder2;
	Transform ufoGarder3;	
	Transform ufoGarder4;	
	
	Transform ufoGarderSlot1;
	Transform ufoGarderSlot2;
	Transform ufoGarderSlot3;
	Transform ufoGarderSlot4;
	
	Transform ringTr;
	Transform leftHand;
	Transform rightHand;
	
	Transform ufoTr;
	Transform ufoBodyTr;
	
	Transform funnel1;
	Transform funnel2;
	Transform funnel3;
	Transform funnel4;
	
	GameObject freeUFO1;
	GameObject freeUFO2;
	GameObject freeUFO3;
	GameObject freeUFO4;
	
	GameObject freeFunnel1;
	GameObject freeFunnel2;
	GameObject freeFunnel3;
	GameObject freeFunnel4;
	
	/// <summary>
	/// Bumpers still standing in stage 1; starts at 4 in Awake, and BumperDied ends stage 1 when it
	/// reaches zero.
	/// </summary>
	int aliveBumperCount ;

	public float life = 360000.0f;

	public float stayTime = 20f;

	/// <summary>
	/// Read by UpdateTransform, TakeDamage and ActiveFunnels; becomes 2 at the end of
	/// BossUFODie1Coroutine and 3 when a stage-two hit would empty HP.
	/// </summary>
	int bossStep = 1; // 1, 2 ,3

	public float ringRotateSpeed = 30.0f;

	public int ufoGarderBulletSpeed = 20;

	public float attackTime = 5.0f;
	/// <summary>
	/// Counted down only in stage 3 by Update; funnels and charge particles restart on the frame it
	/// crosses zero.
	/// </summary>
	public float coolDownTime;
	public float coolDownTimeMax = 10.0f;
	
	/// <summary>
	/// Per-funnel and per-little-UFO waypoint coordinates, split into x and z lists and filled once
	/// by InitFunnelTrack from Start.
	/// </summary>
	List<float> funnelTrackx1 = new List<float>();
	List<float> funnelTrackx2 = new List<float>();
	List<float> funnelTrackx3 = new List<float>();
	List<float> funnelTrackx4 = new List<float>();
	List<float> funnelTrackz1 = new List<float>();
	List<float> funnelTrackz2 = new List<float>();
	List<float> funnelTrackz3 = new List<float>();
	List<float> funnelTrackz4 = new List<float>();
	List<float> ufoTrackx1 = new List<float>();
	List<float> ufoTrackx2 = new List<float>();
	List<float> ufoTrackx3 = new List<float>();
	List<float> ufoTrackx4 = new List<float>();
	List<float> ufoTrackz1 = new List<float>();
	List<float> ufoTrackz2 = new List<float>();
	List<float> ufoTrackz3 = new List<float>();
	List<float> ufoTrackz4 = new List<float>();
	
	/// <summary>
	/// Inspector tracks where each Vector2's x is world x and its y is world z; one of the two
	/// funnel pattern sets is chosen at random per spawn.
	/// </summary>
	public List<Vector2> funnel1TrackPattern1 ;
	public List<Vector2> funnel2TrackPattern1 ;
	public List<Vector2> funnel3TrackPattern1 ;
	public List<Vector2> funnel4TrackPattern1 ;
	public List<Vector2> funnel1TrackPattern2 ;
	public List<Vector2> funnel2TrackPattern2 ;
	public List<Vector2> funnel3TrackPattern2 ;
	public List<Vector2> funnel4TrackPattern2 ;
	
	public List<Vector2> littleUfo1Track ;
	public List<Vector2> littleUfo2Track ;
	public List<Vector2> littleUfo3Track ;
	public List<Vector2> littleUfo4Track ;
	
	/// <summary>
	/// Beam charge accumulated from funnels; the beam fires when it exceeds maxChargeTime, and it
	/// is reset to 0 then and in BeamChargeStopped.
	/// </summary>
	public float currentCharge;
	public Color liveRingColor;
	public Color diedRingColor;

	/// <summary>
	/// Set to 4 when funnels are released or reactivated and to -1 by BeamChargeStopped;
	/// ShootBeamCoroutine keeps the charge particles on only while it is above 0.
	/// </summary>
	public int activeFunnelNum;
	
	VFXBeam beam;
	ParticleSystem chargeCore;
	ParticleSystem chargeParticles;
	public float maxChargeTime = 20.0f;

	/// <summary>
	/// Core particle size at full charge; ChargeFromFunnel scales it linearly, e.g. charge 10 of 20
	/// gives 15.
	/// </summary>
	private float targetCoreSize = 30f;

	public GameObject explosionVFX;

	/// <summary>
	/// True from beam trigger until ShootBeamCoroutine ends; while set, charge-core resizing and
	/// BeamChargeStopped's particle shutdown are skipped.
	/// </summary>
	bool shootingBeamFlag;
	
	Transform coverTr;

	public int cannonAtkMultiple = 5;
	public int thirdStepHpMultiple = 5;

	public float bumperHP = 100f;
	
	/// <summary>
	/// Hashed Idle3 state, compared in ChargeFromFunnel so charge only builds while the animator
	/// idles in stage 3.
	/// </summary>
	static int NAME_HASH_IDLE_3 = Animator.StringToHash("Base Layer.Idle3");
	
	protected override void Awake()
	{
		base.Awake ();
		// Must match the four bumper children exploded in BossUFODie1Coroutine.
		aliveBumperCount = 4;
		// All lookups depend on the model hierarchy; a renamed child yields null here and fails
		// later when the field is used.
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

		chargeCore = transform.FindChild ("BeamCharge").FindChild ("Core").particleSystem;
		chargeParticles = transform.FindChild ("BeamCharge").FindChild ("Absorption").particleSystem;

		beam = GetComponent<VFXBeam>();
		beam.isBoss = true;
		shootingBeamFlag = false;

		coverTr = transform.FindChild ("model/ufoBoss:ufoBoss/ufoBoss:cover/Marker");
	}
	
	// Update is called once per frame
	protected override void Update () 
	{
		base.Update ();


		// Attack charge timer runs scaled by SpeedScale and is clamped so it never goes below
		// zero.
		if(AttackChargeTime > 0){
			AttackChargeTime -= Time.deltaTime * SpeedScale;
			if(AttackChargeTime <= 0){
				AttackChargeTime = 0;
			}
		}

		if (bossStep == 3) {
			// The > 0 guard makes the reactivation below happen once per countdown rather than
			// every frame after it expires.
			if(coolDownTime > 0) {
				coolDownTime -= Time.deltaTime * GetCurrentSpeedScale ();
				if (coolDownTime <= 0) {
					ActiveFunnels();
					chargeCore.enableEmission = true;
					chargeParticles.enableEmission = true;
				}
			}
		}
	}
	/// <summary>
	/// Only acts in stage 3; each funnel is reactivated if its object exists, and the count is
	/// reset to 4 regardless of how many did.
	/// </summary>
	void ActiveFunnels() {
		if (bossStep == 3) {
			if(freeFunnel1 != null) {
				freeFunnel1.transform.GetComponent<EnemyBossFunnel>().ActiveFunnel();
			}
			if(freeFunnel2 != null) {
				freeFunnel2.transform.GetComponent<EnemyBossFunnel>().ActiveFunnel();
			}
			if(freeFunnel3 != null) {
				freeFunnel3.transform.GetComponent<EnemyBossFunnel>().ActiveFunnel();
			}
			if(freeFunnel4 != null) {
				freeFunnel4.transform.GetComponent<EnemyBossFunnel>().ActiveFunnel();
			}
			activeFunnelNum = 4;
		}
	}

	/// <summary>
	/// Returns false if any funnel field is null, so it stays false before TakeoverFunnel has
	/// released them.
	/// </summary>
	public bool isAllFunnelDied() {
		return freeFunnel1 != null && 
			freeFunnel2 != null && 
			freeFunnel3 != null && 
			freeFunnel4 != null &&
			freeFunnel1.transform.GetComponent<EnemyBossFunnel>().isClosed() &&
			freeFunnel2.transform.GetComponent<EnemyBossFunnel>().isClosed() &&
			freeFunnel3.transform.GetComponent<EnemyBossFunnel>().isClosed() &&
			freeFunnel4.transform.GetComponent<EnemyBossFunnel>().isClosed();
	}
	public override void GenerateAttackBullet (int id)
	{	
		Vector3 leftPos = leftHand.position;
		Vector3 rightPos = rightHand.position;
		// Both bullets are aimed along the boss-centre-to-player direction rather than from each
		// hand, so the pair flies in parallel.
		GameObject bulletLeft = Instantiate (bullet01Prefab, leftPos, Quaternion.LookRotation((PlayerCtrl.Instance.transform.position - transform.position).normalized)) as GameObject;
		GameObject bulletRight = Instantiate (bullet01Prefab, rightPos, Quaternion.LookRotation((PlayerCtrl.Instance.transform.position - transform.position).normalized)) as GameObject;
		bulletLeft.GetComponent <EnemyBulletBase>().SetParentEnemy(this);
		bulletLeft.GetComponent <EnemyBulletBase>().speed = bulletSpeed;
		bulletRight.GetComponent <EnemyBulletBase>().SetParentEnemy(this);
		bulletRight.GetComponent <EnemyBulletBase>().speed = bulletSpeed;
		StageManager.Instance.bulletList.Add(bulletLeft);
		StageManager.Instance.bulletList.Add(bulletRight);
	}	
	
	protected override void UpdateTransform ()
	{
		// Only stage 1 moves anything here; stages 2 and 3 leave the transform to animation.
		if (bossStep == 1) { // step 1 spin ring 
			UpdateTransformFirstStep();
		}
		
	}
	
	void UpdateTransformFirstStep() {
		// Spins the ring about Y at ringRotateSpeed degrees per second; the escorts then copy
		// their slot's x and z but keep their own height.
		ringTr.Rotate(0F, ringRotateSpeed * Time.deltaTime, 0F);	
		ufoGarder1.position = new Vector3( ufoGarderSlot1.position.x, ufoGarder1.position.y, ufoGarderSlot1.position.z);
		ufoGarder2.position = new Vector3( ufoGarderSlot2.position.x, ufoGarder2.position.y, ufoGarderSlot2.position.z);
		ufoGarder3.position = new Vector3( ufoGarderSlot3.position.x, ufoGarder3.position.y, ufoGarderSlot3.position.z);
		ufoGarder4.position = new Vector3( ufoGarderSlot4.position.x, ufoGarder4.position.y, ufoGarderSlot4.position.z);
	}
	
	public override void LaunchAttack (int attackId)
	{
		// No attack animation once HP is spent.
		if (HP <= 0) {
			return;
		}
		animator.SetTrigger ("TriggerAttack2");
	}
	
	public override void TakeDamage (float d, bool isCritical, Vector3 effPos, Vector3 labelPos, bool weakpoint, bool isAddSP = true, bool isSkill = false)
	{
		// Stage 1 ignores damage entirely and only plays the metal hit sound.
		if (bossStep == 1) {
			AudioManager.Instance.PlaySfx("SFX_BattleScene_HitMetal", 0.6f);
			return;
		} else if (bossStep == 2) {
			if (weakpoint) {
				// Repeated non-skill hits inside minDamageGapTime are dropped; skill hits always
				// count.
				if (Time.time - previousDamageTime < minDamageGapTime && !isSkill) {
					return;
				}
				previousDamageTime = Time.time;
				
				PlayerCtrl.Instance.getCurrentBall().playHitEffect(effPos, isCritical);

				AudioManager.Instance.PlaySfx("SFX_BattleScene_HitEnemy", 0.6f);
				PlayerCtrl.Instance.AddComboAndSkillPoint(isAddSP);
				
				if (isSkill) {
					FieldUIManager.Instance.AddDamageLabel(labelPos, d, DamageType.skill);
				} else if (isCritical) {
					// Criticals are scaled by 1.5 and truncated, e.g. 33 becomes 49.
					d = (int)(d * 1.5f);
					FieldUIManager.Instance.AddDamageLabel(labelPos, d, DamageType.critical);
				} else {
					FieldUIManager.Instance.AddDamageLabel(labelPos, d, DamageType.normal);
				}
				
				Game.instance.stagePlayData.addStageDamage((int)d);
				PlayerCtrl.Instance.turnDamage += (int)d;
				Game.instance.stagePlayData.MaxDamagePerHit = Mathf.Max((int)d, Game.instance.stagePlayData.MaxDamagePerHit);
				
				if (PlayerCtrl.Instance.IsFevering()) {
					PlayerCtrl.Instance.feverDamage += (int)d;
				}

				if (HP > 0) {
					// A lethal stage-two hit starts stage 3: HP becomes HPMaxTable[level-1] times
					// thirdStepHpMultiple, the indicator is refilled, and the little UFOs are
					// killed.
					if (HP <= d) {
						animator.SetTrigger("TriggerDie2");
						Vector3 explosionVFXPos = coverTr.position;
						explosionVFXPos.y +=3f ;
						explosionVFXPos.z -=3f;
						Instantiate(explosionVFX, explosionVFXPos, Quaternion.identity);
						bossStep = 3;
						HP = HPMaxTable[level - 1] * thirdStepHpMultiple;
						if (Indicator) {
							Indicator.ResetHPFromZero ();
							Indicator.HPChange(HP);
						}
						ForceLittleUFOToDie();
					}
					// Runs after the refill too, so the finishing hit is taken off the new pool,
					// e.g. 1000 refilled minus an 80 hit leaves 920.
					HP -= d;
					if (Indicator) {
						Indicator.HPChange(-d);
					}
				} 
				
				Game.instance.stagePlayData.StageHitCount ++;
				ComboIndicator.Instance.AddUpCombo(1, 0);
			} else {
				AudioManager.Instance.PlaySfx("SFX_BattleScene_HitMetal", 0.6f);
			}
		} else if (bossStep == 3) {
			if (Time.time - previousDamageTime < minDamageGapTime && !isSkill) {
				return;
			}
			previousDamageTime = Time.time;
			
			PlayerCtrl.Instance.getCurrentBall().playHitEffect(effPos, isCritical);

			AudioManager.Instance.PlaySfx("SFX_BattleScene_HitEnemy", 0.6f);
			PlayerCtrl.Instance.AddComboAndSkillPoint(isAddSP);
			
			if (isSkill) {
				FieldUIManager.Instance.AddDamageLabel(labelPos, d, DamageType.skill);
			} else if (isCritical) {
				d = (int)(d * 1.5f);
				FieldUIManager.Instance.AddDamageLabel(labelPos, d, DamageType.critical);
			} else {
				FieldUIManager.Instance.AddDamageLabel(labelPos, d, DamageType.normal);
			}
			
			// Die is triggered before HP is reduced, so the finishing blow still records damage,
			// combo and hit count below.
			if ((HP > 0) && (HP <= d)) {
				animator.CrossFade("Die", 0);
				Die ();
			}
			
			Game.instance.stagePlayData.addStageDamage((int)d);
			PlayerCtrl.Instance.turnDamage += (int)d;
			Game.instance.stagePlayData.MaxDamagePerHit = Mathf.Max((int)d, Game.instance.stagePlayData.MaxDamagePerHit);
			
			if (PlayerCtrl.Instance.IsFevering()) {
				PlayerCtrl.Instance.feverDamage += (int)d;
			}
			
			HP -= d;
			if (Indicator) {
				Indicator.HPChange(-d);
			}
			
			Game.instance.stagePlayData.StageHitCount ++;
			ComboIndicator.Instance.AddUpCombo(1, 0);
		}
	}

	/// <summary>
	/// Only little UFOs that exist and still have HP are forced to die.
	/// </summary>
	void ForceLittleUFOToDie() {
		if (freeUFO1 != null && freeUFO1.transform.GetComponent<EnemyBase>().HP > 0) {
			freeUFO1.transform.GetComponent<EnemyBase>().ForceToDie();
		}
		if (freeUFO2 != null && freeUFO2.transform.GetComponent<EnemyBase>().HP > 0) {
			freeUFO2.transform.GetComponent<EnemyBase>().ForceToDie();
		}
		if (freeUFO3 != null && freeUFO3.transform.GetComponent<EnemyBase>().HP > 0) {
			freeUFO3.transform.GetComponent<EnemyBase>().ForceToDie();
		}
		if (freeUFO4 != null && freeUFO4.transform.GetComponent<EnemyBase>().HP > 0) {
			freeUFO4.transform.GetComponent<EnemyBase>().ForceToDie();
		}
	}
	
	
	protected override void OnSpawned (ObjectPool pool)
	{
		base.OnSpawned (pool);
		// Indicators stay hidden until Step1DieEffect shows them at the start of stage 2.
		Indicator.HideIndicators();
	}
	
	//called in start after being created
	protected override void Start() {
		// The indicator must exist before InitFunnelTrack and any later HP or SP change.
		Indicator = FieldUIManager.Instance.AddIndicator(this, true);
		Indicator.Reset();
		Indicator.HideIndicators();

		InitFunnelTrack ();
	}

	public override void meetObstacle(Collider collider) {
	}
	
	public override void Die ()
	{	
		isDying = true;
		StageManager.Instance.CheckWinAndPauseCountDown();
		// Disabling the collider stops further hits while the death effect plays.
		if (GetComponent<Collider>().enabled) {
			GetComponent<Collider>().enabled = false;
		}
		
		BigUfoDieVFX();
	}
	
	protected override void PostEnemyDied (bool bossDie = false)
	{
		// Boss death clears the remaining enemies instead of the base handling.
		KillOtherEnemy();
	}
	
	public void BumperDied() {
		// Called once per destroyed bumper; the stage-1 ending coroutine starts when the count
		// reaches zero.
		aliveBumperCount --;
		if (aliveBumperCount <= 0) {
			ringRotateSpeed = 0;//停止ring stop旋转
			StartCoroutine(BossUFODie1Coroutine(2));
		}
	}
	
	protected IEnumerator BossUFODie1Coroutine(float time)
	{
		// The four bumpers are found by child index 0 to 3 under the bumper group, so that group
		// must keep at least four children in this order.
		Transform bumper1 = ringTr.FindChild ("ufoBoss:bumpeArGrp").GetChild (0).FindChild("Marker");
		Transform bumper2 = ringTr.FindChild ("ufoBoss:bumpeArGrp").GetChild (1).FindChild("Marker");
		Transform bumper3 = ringTr.FindChild ("ufoBoss:bumpeArGrp").GetChild (2).FindChild("Marker");
		Transform bumper4 = ringTr.FindChild ("ufoBoss:bumpeArGrp").GetChild (3).FindChild("Marker");
		GenerateExplosionVFX (bumper1.position);
		GenerateExplosionVFX (bumper2.position);
		GenerateExplosionVFX (bumper3.position);
		GenerateExplosionVFX (bumper4.position);
		yield return new WaitForSeconds (time);
		// The stage switches only after the delay, so hits during the explosions still fall under
		// stage 1 rules.
		bossStep = 2;
		Step1DieEffect();
		animator.SetTrigger("TriggerDie1");//进入第二阶段
	}

	/// <summary>
	/// Explosions are offset 3 up and 4 toward negative z from the bumper marker.
	/// </summary>
	public void GenerateExplosionVFX(Vector3 bumpPos) {
		Vector3 offSet = Vector3.zero;
		offSet.x = 0f;
		offSet.y = 3f;
		offSet.z = -4f;
		Instantiate(explosionVFX, bumpPos + offSet, Quaternion.identity);
	}

	void Step1DieEffect() {
		ringTr.gameObject.SetActive (false);
		// Enlarges the capsule collider to radius 13 once the ring is gone.
		GetComponent<CapsuleCollider> ().radius = 13f;
		freeUFO1 = ReleaseEnemyLittleUFO (ufoGarder1);
		freeUFO2 = ReleaseEnemyLittleUFO (ufoGarder2);
		freeUFO3 = ReleaseEnemyLittleUFO (ufoGarder3);
		freeUFO4 = ReleaseEnemyLittleUFO (ufoGarder4);
		Indicator.ShowIndicators();
	}
	
	//return the GameObject
	GameObject ReleaseEnemyLittleUFO(Transform ufoGarder1){
		
		// The parameter shadows the field of the same name, so each call works on the transform
		// passed in; the model is destroyed and a little UFO spawned at its x and z on the
		// standard enemy height.
		Vector3 pos = new Vector3(ufoGarder1.position.x, EnemyBase.Y_OFFSET, ufoGarder1.position.z);
		Quaternion rot = ufoGarder1.rotation;

		Destroy(ufoGarder1.gameObject);

		//create via StageManager
		GameObject enemy = StageManager.Instance.CreateEnemy (0, "enemyLittleUFORank50", pos, rot, 0, 1, level, ufoGarderBulletSpeed, string.Empty, 0, null, null, -1, -1, -1f, -1f, -1, -1f, -1, -1, -1, -1, string.Empty, -1);
		// Zero shell cooldown lets the spawned UFO act at once.
		enemy.GetComponent<EnemyLittleUFO>().shellCoolDown = 0f;
		return enemy;
	}
	
	public void ResetRingSpeed() {
		// Random.Range with ints gives 3 to 7.
		int randomSpeed = Random.Range(3,8);   
		// Grows the magnitude, then the sign flips, e.g. 30 with 5 becomes -35, and a later call
		// with 4 gives 39; at 0 the result is the positive random value.
		ringRotateSpeed   += ringRotateSpeed  > 0f ? randomSpeed : -randomSpeed;
		ringRotateSpeed = -ringRotateSpeed;
		// Magnitude is capped at 60 degrees per second, keeping the direction.
		if (Mathf.Abs (ringRotateSpeed) > 60f) {
			ringRotateSpeed = ringRotateSpeed > 0f ? 60f : -60f;
		}
	}

	/// <summary>
	/// Replaces the four model funnels with funnel enemies following the tracks chosen in
	/// InitFunnelTrack and turns on the charge particles.
	/// </summary>
	public void TakeoverFunnel() {
		freeFunnel1 = ReleaseEnemyBossFunnel(funnel1 , funnelTrackx1, funnelTrackz1);
		freeFunnel2 = ReleaseEnemyBossFunnel(funnel2 , funnelTrackx2, funnelTrackz2);
		freeFunnel3 = ReleaseEnemyBossFunnel(funnel3 , funnelTrackx3, funnelTrackz3);
		freeFunnel4 = ReleaseEnemyBossFunnel(funnel4 , funnelTrackx4, funnelTrackz4);
		activeFunnelNum = 4;
		chargeCore.enableEmission = true;
		chargeParticles.enableEmission = true;
	}
	
	GameObject ReleaseEnemyBossFunnel(Transform funnel, List<float> trackx, List<float> trackz){

		Vector3 pos = funnel.position;
		Quaternion rot = funnel.rotation;
		// The model funnel is only deactivated, not destroyed.
		funnel.gameObject.SetActive (false);
		//create via StageManager
		GameObject enemy = StageManager.Instance.CreateEnemy (0, "enemyFunnel", pos, rot, 0, 4, level, ufoGarderBulletSpeed, string.Empty, 0, trackx, trackz, -1, -1, -1f, -1f, -1, -1f, -1, -1, -1, -1, string.Empty, -1);
		// Gives the funnel enemy a reference back to this boss.
		enemy.GetComponent<EnemyBossFunnel>().boss = this;
		return enemy;
	}

	public void ChargeFromFunnel(float chargeTime) {
		if (!shootingBeamFlag) {
			// Core size uses the charge before this call's increment and freezes while the beam is
			// firing.
			chargeCore.startSize = targetCoreSize * currentCharge / maxChargeTime;
		}
		if (getCurrentAnimatorHash() != NAME_HASH_IDLE_3) {
			return ;
		}
		currentCharge += chargeTime;
		// Exceeding maxChargeTime, not reaching it, fires the beam; the charge resets immediately
		// so later calls start a new cycle.
		if (currentCharge > maxChargeTime) {
			shootingBeamFlag = true;
			currentCharge = 0;
			animator.SetTrigger("TriggerAttack3");
			StartCoroutine(ShootBeamCoroutine());
		}
		// Works out to currentCharge / maxChargeTime, e.g. 5 of 20 shows 0.25.
		Indicator.SPChange(1 - (maxChargeTime - currentCharge) / maxChargeTime);
	}

	public void LaunchHugeAttack() {
		// Beam damage is the level's max attack times cannonAtkMultiple, e.g. 200 times 5 deals
		// 1000; the label appears even if the player is already at 0 HP.
		int maxAttack = maxAttackTable [level - 1];
		if (PlayerCtrl.Instance.hp > 0) {
			PlayerCtrl.Instance.TakeDamage (maxAttack * cannonAtkMultiple);
		}
		AudioManager.Instance.PlaySfx("ball_hit_enemy");
		FieldUIManager.Instance.AddDamageLabel(PlayerCtrl.Instance.tr.position, maxAttack * cannonAtkMultiple, DamageType.normal);
	}

	void InitFunnelTrack() {
		// Integer range 0 to 9, so each funnel pattern set is picked half the time.
		int pattern = Random.Range (0, 10);
		if (pattern < 5) {
			// Appends to the lists, so running this twice would double every track; all inspector
			// lists must be assigned.
			for(int x = 0; x < funnel1TrackPattern1.Count ; x++) {
				funnelTrackx1.Add(funnel1TrackPattern1[x].x);
				funnelTrackz1.Add(funnel1TrackPattern1[x].y);
			}
			for(int x = 0; x < funnel2TrackPattern1.Count ; x++) {
				funnelTrackx2.Add(funnel2TrackPattern1[x].x);
				funnelTrackz2.Add(funnel2TrackPattern1[x].y);
			}
			for(int x = 0; x < funnel3TrackPattern1.Count ; x++) {
				funnelTrackx3.Add(funnel3TrackPattern1[x].x);
				funnelTrackz3.Add(funnel3TrackPattern1[x].y);
			}
			for(int x = 0; x < funnel4TrackPattern1.Count ; x++) {
				funnelTrackx4.Add(funnel4TrackPattern1[x].x);
				funnelTrackz4.Add(funnel4TrackPattern1[x].y);
			}
		} else {
			for(int x = 0; x < funnel1TrackPattern2.Count ; x++) {
				funnelTrackx1.Add(funnel1TrackPattern2[x].x);
				funnelTrackz1.Add(funnel1TrackPattern2[x].y);
			}
			for(int x = 0; x < funnel2TrackPattern2.Count ; x++) {
				funnelTrackx2.Add(funnel2TrackPattern2[x].x);
				funnelTrackz2.Add(funnel2TrackPattern2[x].y);
			}
			for(int x = 0; x < funnel3TrackPattern2.Count ; x++) {
				funnelTrackx3.Add(funnel3TrackPattern2[x].x);
				funnelTrackz3.Add(funnel3TrackPattern2[x].y);
			}
			for(int x = 0; x < funnel4TrackPattern2.Count ; x++) {
				funnelTrackx4.Add(funnel4TrackPattern2[x].x);
				funnelTrackz4.Add(funnel4TrackPattern2[x].y);
			}
		}

		for(int x = 0; x < littleUfo1Track.Count ; x++) {
			ufoTrackx1.Add(littleUfo1Track[x].x);
			ufoTrackz1.Add(littleUfo1Track[x].y);
		}
		
		for(int x = 0; x < littleUfo2Track.Count ; x++) {
			ufoTrackx2.Add(littleUfo2Track[x].x);
			ufoTrackz2.Add(littleUfo2Track[x].y);
		}
		
		for(int x = 0; x < littleUfo3Track.Count ; x++) {
			ufoTrackx3.Add(littleUfo3Track[x].x);
			ufoTrackz3.Add(littleUfo3Track[x].y);
		}
		
		for(int x = 0; x < littleUfo4Track.Count ; x++) {
			ufoTrackx4.Add(littleUfo4Track[x].x);
			ufoTrackz4.Add(littleUfo4Track[x].y);
		}
	}

	/// <summary>
	/// Fills only the first empty little-UFO slot per call, using that slot's track, whose first
	/// point is the spawn position, so each track list needs at least one entry.
	/// </summary>
	public void CreateFreeUFO() {
		if (freeUFO1 == null) {
			Vector3 pos = new Vector3 (littleUfo1Track[0].x, EnemyBase.Y_OFFSET, littleUfo1Track[0].y);
			Quaternion rot = Quaternion.identity;
			//create via StageManager
			freeUFO1 = StageManager.Instance.CreateEnemy(0, "enemyLittleUFORank50", pos, rot, 0, 4, level, ufoGarderBulletSpeed, string.Empty, 0, ufoTrackx1, ufoTrackz1);
			freeUFO1.GetComponent<EnemyLittleUFO>().shellCoolDown = 0f;
		} else if (freeUFO2 == null) {
			Vector3 pos = new Vector3 (littleUfo2Track[0].x, EnemyBase.Y_OFFSET, littleUfo2Track[0].y);
			Quaternion rot = Quaternion.identity;
			//create via StageManager
			freeUFO2 = StageManager.Instance.CreateEnemy(0, "enemyLittleUFORank50", pos, rot, 0, 4, level, ufoGarderBulletSpeed, string.Empty, 0, ufoTrackx2, ufoTrackz2);
			freeUFO2.GetComponent<EnemyLittleUFO>().shellCoolDown = 0f;
		} else if (freeUFO3 == null) {
			Vector3 pos = new Vector3 (littleUfo3Track[0].x, EnemyBase.Y_OFFSET, littleUfo3Track[0].y);
			Quaternion rot = Quaternion.identity;
			//create via StageManager
			freeUFO3 = StageManager.Instance.CreateEnemy(0, "enemyLittleUFORank50", pos, rot, 0, 4, level, ufoGarderBulletSpeed, string.Empty, 0, ufoTrackx3, ufoTrackz3);
			freeUFO3.GetComponent<EnemyLittleUFO>().shellCoolDown = 0f;
		} else if (freeUFO4 == null) {
			Vector3 pos = new Vector3 (littleUfo4Track[0].x, EnemyBase.Y_OFFSET, littleUfo4Track[0].y);
			Quaternion rot = Quaternion.identity;
			//create via StageManager
			freeUFO4 = StageManager.Instance.CreateEnemy(0, "enemyLittleUFORank50", pos, rot, 0, 4, level, ufoGarderBulletSpeed, string.Empty, 0, ufoTrackx4, ufoTrackz4);
			freeUFO4.GetComponent<EnemyLittleUFO>().shellCoolDown = 0f;
		}
	}

	protected override void PlayDieEffect() {
	}

	void BigUfoDieVFX() {
		Vector3 vfxTarget = transform.position;
		// Places the final explosion above and in front of the boss centre and shuts off the
		// charge particles.
		vfxTarget.y += 17.36f;
		vfxTarget.z -= 7f;
		Instantiate(explosionVFX, vfxTarget, Quaternion.identity);

		chargeCore.enableEmission = false;
		chargeParticles.enableEmission = false;
	}


	IEnumerator ShootBeamCoroutine() {
		// The half-second delay gives the TriggerAttack3 animation time to start before the beam
		// fires.
		yield return new WaitForSeconds(0.5f);
		Vector3 targetPos = Vector3.zero;

		// The beam always targets the fixed point (0, 6, -70), not the player's position.
		targetPos.z = -70;
		targetPos.y = 6;
		beam.ShootBeam(targetPos, 2.0f);
		AudioManager.Instance.PlaySfx("SFX_BattleScene_UFOBeam", -1f);
		AudioManager.Instance.PlaySfx("ball_hit_enemy");
		yield return new WaitForSeconds(2.0f);
		// If funnels stopped charging during the beam, the particles are turned off here because
		// BeamChargeStopped skipped them.
		if (activeFunnelNum <= 0) {
			chargeCore.enableEmission = false;
			chargeParticles.enableEmission = false;
		}
		shootingBeamFlag = false;
	}

	public void BeamChargeStopped() {
		if (!shootingBeamFlag) {
			chargeCore.enableEmission = false;
			chargeParticles.enableEmission = false;
		}
		// Two calls spawn up to two little UFOs, each into the next empty slot.
		CreateFreeUFO ();
		CreateFreeUFO ();
		currentCharge = 0;
		if (Indicator) {
			Indicator.SPChange(0);
		}
		// Marks the funnels as inactive until ActiveFunnels sets the count back to 4.
		activeFunnelNum = -1;
	}
}
