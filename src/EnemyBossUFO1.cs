/*
 * Drives a three-step boss UFO enemy. In step 1 a ring carrying bumpers spins, four guard UFOs are
 * pinned to ring slots, and hits on the body only play a metal sound. Once BumperDied has been
 * called four times, BossUFODie1Coroutine moves to step 2, hides the ring and swaps each guard for
 * a spawned little UFO. In step 2 only weak-point hits lower HP, and the killing hit forces the
 * little UFOs to die and starts BossUFODie2Coroutine, which drops coins and lets FleeAjustPos lift
 * the boss until AutoDie removes it. When bossStep is 3, funnels feed ChargeFromFunnel until a
 * beam fires, BeamChargeStopped spawns little UFOs on tracks built by InitFunnelTrack, and the
 * killing hit calls Die.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class EnemyBossUFO1 : EnemyBase
{
	
	//common
	public float life = 360000f;
	public float stayTime = 20f;
	/// <summary>
	/// TakeDamage, UpdateTransform, Update and ActiveFunnels read it; BossUFODie1Coroutine moves it
	/// from 1 to 2.
	/// </summary>
	private int bossStep = 1; //boss step 1 2 3
	/// <summary>
	/// Degrees per second about the ring's local y axis. ResetRingSpeed flips its sign and grows it
	/// up to a magnitude of 60, and BumperDied sets it to 0.
	/// </summary>
	public float ringRotateSpeed = 30;
	
	/// <summary>
	/// Guard UFOs shown in step 1; UpdateTransformFirstStep pins their x and z to the matching
	/// slot, and Step1DieEffect destroys them through ReleaseEnemyLittleUFO.
	/// </summary>
	private Transform ufoGarder1, ufoGarder2, ufoGarder3, ufoGarder4;
	/// <summary>
	/// The slots are children of the spinning ring, so their world positions circle with it and
	/// drag the guards along.
	/// </summary>
	private Transform ufoGarderSlot1, ufoGarderSlot2,ufoGarderSlot3,ufoGarderSlot4 = null;
	private Transform ringTr = null;
	public int ufoGarderBulletSpeed = 20;
	
	private Transform leftHand;
	private Transform rightHand;
	public float attackTime = 5f;
	
	private Transform ufoTr;
	private Transform ufoBodyTr;
	private Transform funnel1;
	private Transform funnel2;
	private Transform funnel3;
	private Transform funnel4;
	
	
	//State 2
	private GameObject freeUFO1;
	/// <summary>
	/// freeUFO1 to freeUFO4 hold the little UFOs spawned by Step1DieEffect or CreateFreeUFO;
	/// CreateFreeUFO refills the first slot that compares equal to null, which in Unity includes a
	/// destroyed object.
	/// </summary>
	private GameObject freeUFO2;
	private GameObject freeUFO3;
	private GameObject freeUFO4;
	
	/// <summary>
	/// Read by isAllFunnelDied and ActiveFunnels; a null entry is skipped by ActiveFunnels and
	/// makes isAllFunnelDied false.
	/// </summary>
	private GameObject freeFunnel1;
	private GameObject freeFunnel2;
	private GameObject freeFunnel3;
	private GameObject freeFunnel4;
	
	public GameObject bullet01Prefab;
	
	
	//		STEP 3 beam charge
	public float coolDownTime;
	public float coolDownTimeMax = 10;
	
	/// <summary>
	/// Multiplies the level's max attack in LaunchHugeAttack; with a table value of 200 and the
	/// default 5 the player takes 1000.
	/// </summary>
	public int cannonAtkMultiple = 5;
	public int thirdStepHpMultiple = 5;
	public float bumperHP = 100f;
	
	//funnel fly track pattern 1 ;pattern 2, one of them is chosen at random
	public List<Vector2> funnel1TrackPattern1;  //list.x is used as point.x and list.y as point.z
	public List<Vector2> funnel2TrackPattern1;
	public List<Vector2> funnel3TrackPattern1;
	public List<Vector2> funnel4TrackPattern1;
	public List<Vector2> funnel1TrackPattern2;
	public List<Vector2> funnel2TrackPattern2;
	public List<Vector2> funnel3TrackPattern2;
	public List<Vector2> funnel4TrackPattern2;
	
	//x for point.x;	z for point.z
	private List<float> funnelTrackx1 = new List<float>();
	/// <summary>
	/// Filled by InitFunnelTrack from whichever pattern was drawn, with each Vector2's y component
	/// stored as z.
	/// </summary>
	private List<float> funnelTrackx2 = new List<float>();
	private List<float> funnelTrackx3 = new List<float>();
	private List<float> funnelTrackx4 = new List<float>();
	private List<float> funnelTrackz1 = new List<float>();
	private List<float> funnelTrackz2 = new List<float>();
	private List<float> funnelTrackz3 = new List<float>();
	private List<float> funnelTrackz4 = new List<float>();
	
	//little ufo1 2 3 4 fly track
	public List<Vector2> littleUfo1Track;
	public List<Vector2> littleUfo2Track;
	public List<Vector2> littleUfo3Track;
	public List<Vector2> littleUfo4Track;
	/// <summary>
	/// Little UFO track coordinates split from the littleUfo track lists by InitFunnelTrack and
	/// handed to CreateEnemy in CreateFreeUFO.
	/// </summary>
	private List<float> ufoTrackx1 = new List<float>();
	private List<float> ufoTrackx2 = new List<float>();
	private List<float> ufoTrackx3 = new List<float>();
	private List<float> ufoTrackx4 = new List<float>();
	private List<float> ufoTrackz1 = new List<float>();
	private List<float> ufoTrackz2 = new List<float>();
	private List<float> ufoTrackz3 = new List<float>();
	private List<float> ufoTrackz4 = new List<float>();
	
	
	/// <summary>
	/// Accumulated in ChargeFromFunnel; reset to 0 when it passes maxChargeTime and by
	/// BeamChargeStopped.
	/// </summary>
	public float currentCharge = 0f;
	public float maxChargeTime = 20f;
	
	public Color liveRingColor;
	public Color diedRingColor;
	
	
	//		state 3  global control
	public int activeFunnelNum = 0; //-1 after the beam charge stopped
	
	
	
	//		STEP 1
	private int aliveBumperCount;
	
	//		flee
	private float ySpeed;
	/// <summary>
	/// World y used while fleeing; FleeAjustPos adds ySpeed times frame time to it each frame, and
	/// a ySpeed of 0, the default, turns fleeing off.
	/// </summary>
	private float hight;
	
	
	//		STEP 3
	VFXBeam beam;
	/// <summary>
	/// Core and absorption particles of the charge effect; Update turns their emission on when the
	/// step 3 cooldown ends, and BigUfoDieVFX, ShootBeamCoroutine and BeamChargeStopped turn it
	/// off.
	/// </summary>
	ParticleSystem chargeCore;
	ParticleSystem chargeParticles;
	/// <summary>
	/// Core start size at full charge; ChargeFromFunnel scales it by currentCharge over
	/// maxChargeTime.
	/// </summary>
	float targetCoreSize = 30f;
	/// <summary>
	/// True from the moment ChargeFromFunnel fires until ShootBeamCoroutine ends about 2.5 seconds
	/// later; while set, the core size is left alone and BeamChargeStopped leaves emission to the
	/// coroutine.
	/// </summary>
	bool shootingBeamFlag = false;
	
	/// <summary>
	/// Marker on the cover; step 2's killing hit places its explosion 3 above it and 3 toward
	/// negative z.
	/// </summary>
	private Transform coverTr = null;
	
	public GameObject explosionVFX;
	
	
	//compare to other enemy, these ufo classes don't track Stage.Indicator itself. Stage Indicator control by triggered event.
	
	
	private static int NAME_HASH_IDLE_3 = Animator.StringToHash("Base Layer.Idle3");
	
	
	
	
	/// <summary>
	/// Caches child transforms by hierarchy path. FindChild returns null for a missing path, so a
	/// renamed node makes the chained lookups below throw. aliveBumperCount starts at 4, one per
	/// BumperDied call needed to end step 1.
	/// </summary>
	protected override void Awake () {
		base.Awake();
		
		aliveBumperCount = 4;
		ufoBodyTr = transform.FindChild("model/ufoBoss:root");
		funnel1 = ufoBodyTr.FindChild("ufoBoss:device_LA");
		funnel2 = ufoBodyTr.FindChild("ufoBoss:device_LB");
		funnel3 = ufoBodyTr.FindChild("ufoBoss:device_RA");
		funnel4 = ufoBodyTr.FindChild("ufoBoss:device_RB");
		ufoTr = transform.FindChild("model/ufoBoss:ufoBoss");
		
		ufoGarder1 = transform.FindChild("model/blackcatUfo1");
		ufoGarder2 = transform.FindChild("model/blackcatUfo2");
		ufoGarder3 = transform.FindChild("model/blackcatUfo3");
		ufoGarder4 = transform.FindChild("model/blackcatUfo4");
		
		// Ring group; its slot children anchor the guards, and BossUFODie1Coroutine looks up the
		// bumpers under it.
		ringTr =ufoTr.FindChild("ufoBoss:aOnlyGrp");
		ufoGarderSlot1 = ufoTr.FindChild("ufoBoss:aOnlyGrp/ufoBoss:ringJointGrp/slot1");
		ufoGarderSlot2 = ufoTr.FindChild("ufoBoss:aOnlyGrp/ufoBoss:ringJointGrp/slot2");
		ufoGarderSlot3 = ufoTr.FindChild("ufoBoss:aOnlyGrp/ufoBoss:ringJointGrp/slot3");
		ufoGarderSlot4 = ufoTr.FindChild("ufoBoss:aOnlyGrp/ufoBoss:ringJointGrp/slot4");
		
		leftHand = transform.FindChild("model/leftHand");
		rightHand = transform.FindChild("model/rightHand");
		
		
		// Both particle systems sit under BeamCharge; the particleSystem property returns the
		// component on that child.
		chargeCore = transform.FindChild("BeamCharge").FindChild("Core").particleSystem;
		chargeParticles= transform.FindChild("BeamCharge").FindChild("Absorption").particleSystem;
		
		beam = GetComponent<VFXBeam>();
		beam.isBoss = true;
		shootingBeamFlag = false;
		
		coverTr = transform.FindChild("model/ufoBoss:ufoBoss/ufoBoss:cover/Marker");
		
		
	}
	
	/// <summary>
	/// Each frame counts down the inherited attack charge and the step 3 cooldown, then applies any
	/// flee motion.
	/// </summary>
	protected override void Update () {
		base.Update();

        if (AttackChargeTime > 0)
        {
            // Scaled by SpeedScale and clamped to 0 from below, so the value never stays negative.
            AttackChargeTime -= Time.deltaTime * SpeedScale;

            if (AttackChargeTime <= 0)
            {
                AttackChargeTime = 0;
            }
        }
		
		//cool down
		if (bossStep == 3 && coolDownTime > 0)
		{
			// Counts only while above 0, so the block below fires once on the frame it crosses 0:
			// with 0.05 left and 0.1 of scaled frame time it becomes -0.05, funnels activate, and
			// later frames skip the countdown until coolDownTime is set above 0 again.
			coolDownTime -= Time.deltaTime * GetCurrentSpeedScale();
			if (coolDownTime <= 0) {
				ActiveFunnels();
				chargeCore.enableEmission = true;
				chargeParticles.enableEmission = true;
				
			}
		}
		
		// Runs every frame but does nothing until BossUFODie2Coroutine gives ySpeed a value.
		FleeAjustPos();
		
		
	}
	
	/// <summary>
	/// Moves the boss straight up by keeping x and z and replacing y with hight; at ySpeed 10 hight
	/// grows by 10 per second, and passing 100 removes the boss.
	/// </summary>
	private void FleeAjustPos()
	{
		if (ySpeed == 0.0f)
			return;
		
		hight += ySpeed * Time.deltaTime;
		transform.position = new Vector3(transform.position.x, hight, transform.position.z);
		if (hight > 100)  AutoDie();  //flies away upward, never comes back
	}
	
	/// <summary>
	/// Removes the boss from the stage's enemy list before destroying it, so the wave update that
	/// follows no longer counts it; DestroyImmediate removes it within this frame.
	/// </summary>
	private void AutoDie()
	{
		StageManager.Instance.enemyList.Remove(gameObject);
		DestoryHPBar();
		DestroyImmediate(gameObject);
		
		UpdateWaveCoroutine();
	}
	
	
	/// <summary>
	/// True only when all four funnel objects exist and each reports closed; any null funnel yields
	/// false.
	/// </summary>
	public bool isAllFunnelDied()
	{
		return (freeFunnel1 != null && freeFunnel2 != null && freeFunnel3 != null && freeFunnel4 != null && freeFunnel1.transform.GetComponent<EnemyBossFunnel>().isClosed()
			&& freeFunnel2.transform.GetComponent<EnemyBossFunnel>().isClosed() && freeFunnel3.transform.GetComponent<EnemyBossFunnel>().isClosed() && freeFunnel4.transform.GetComponent<EnemyBossFunnel>().isClosed());
	}
	
	
	/// <summary>
	/// Acts only in step 3; activates each funnel that exists and records 4 as the active count
	/// that ShootBeamCoroutine later tests.
	/// </summary>
	private void ActiveFunnels()
	{
		if (bossStep == 3)
		{
			if (freeFunnel1 != null)
				freeFunnel1.transform.GetComponent<EnemyBossFunnel>().ActiveFunnel();
			if (freeFunnel2 != null)
				freeFunnel2.transform.GetComponent<EnemyBossFunnel>().ActiveFunnel();
			if (freeFunnel3 != null)
				freeFunnel3.transform.GetComponent<EnemyBossFunnel>().ActiveFunnel();
			if (freeFunnel4 != null)
				freeFunnel4.transform.GetComponent<EnemyBossFunnel>().ActiveFunnel();
			activeFunnelNum = 4;
			
		}
	}
	
	// 产生攻击弹
	public override void GenerateAttackBullet(int id) {
		//为两只手各添加一颗子弹
		Vector3 posLeftHand = leftHand.position;
		Vector3 posRightHand = rightHand.position;
		
		// Both bullets get the same rotation, aimed along the line from the boss's own position to
		// the player rather than from each hand, so they fly parallel.
		GameObject bullet1 = Instantiate(bullet01Prefab, posLeftHand ,Quaternion.LookRotation((PlayerCtrl.Instance.transform.position - this.transform.position).normalized)) as GameObject;	
		GameObject bullet2 = Instantiate(bullet01Prefab, posRightHand,Quaternion.LookRotation((PlayerCtrl.Instance.transform.position - this.transform.position).normalized)) as GameObject;
		
		// Each bullet records this boss as its source, takes the inherited bulletSpeed and joins
		// the stage bullet list.
		bullet1.GetComponent<EnemyBulletBase>().SetParentEnemy(this);
		bullet1.GetComponent<EnemyBulletBase>().speed = bulletSpeed;
		bullet2.GetComponent<EnemyBulletBase>().SetParentEnemy(this);
		bullet2.GetComponent<EnemyBulletBase>().speed = bulletSpeed;
		StageManager.Instance.bulletList.Add(bullet1);
		StageManager.Instance.bulletList.Add(bullet2);
	}
	

	/// <summary>
	/// Only step 1 moves anything here; in later steps this override leaves the transform
	/// unchanged.
	/// </summary>
	protected override void UpdateTransform()
	{	
		//		1
		if (bossStep == 1)
			UpdateTransformFirstStep();
		
	}
	
	/// <summary>
	/// Spawns the explosion 3 units above and 4 units toward negative z from the given point: a
	/// bumper at (10, 0, 5) gets its blast at (10, 3, 1).
	/// </summary>
	public void GenerateExplosionVFX(Vector3 bumpPos)
	{
		Vector3 vfxPos = Vector3.zero;
		vfxPos.x = 0;
		vfxPos.y = 3;
		vfxPos.z = -4;
		Instantiate(explosionVFX, bumpPos + vfxPos ,Quaternion.identity);
	}
	
	/// <summary>
	/// Transform.Rotate takes degrees, so at 30 the ring turns 30 degrees per second. Guards copy
	/// only x and z from their slots and keep their own height.
	/// </summary>
	private void UpdateTransformFirstStep()
	{
		ringTr.Rotate(0, ringRotateSpeed * Time.deltaTime, 0);   //rotate speed = ringRotateSpeed
		ufoGarder1.position = new Vector3(ufoGarderSlot1.position.x, ufoGarder1.position.y, ufoGarderSlot1.position.z);
		ufoGarder2.position = new Vector3(ufoGarderSlot2.position.x, ufoGarder2.position.y, ufoGarderSlot2.position.z);
		ufoGarder3.position = new Vector3(ufoGarderSlot3.position.x, ufoGarder3.position.y, ufoGarderSlot3.position.z);
		ufoGarder4.position = new Vector3(ufoGarderSlot4.position.x, ufoGarder4.position.y, ufoGarderSlot4.position.z);
	}
	
	
	/// <summary>
	/// Ignores the attack id; while the boss still has HP it only fires the animator trigger.
	/// </summary>
	public override void LaunchAttack(int attackId) {
        if (HP <= 0)
            return;
		animator.SetTrigger("TriggerAttack2");
		
		
	}
	
	
	//this method calls only when one of bumper dies
	public void BumperDied()
	{
		// The fourth call brings the count to 0, freezes the ring and starts the step 1 death
		// sequence with a 2 second delay.
		aliveBumperCount --;
		if (aliveBumperCount <= 0) {
			ringRotateSpeed = 0;
			StartCoroutine(BossUFODie1Coroutine(2.0f));
		}
	}
	
	
	//Boss UFO, the first step died
	protected IEnumerator BossUFODie1Coroutine(float time) {
		
		// Bumper markers are taken by child index 0 to 3 of the bumper group, so that group needs
		// at least four children, each with a Marker.
		Transform bumper1 = ringTr.FindChild("ufoBoss:bumpeArGrp").GetChild(0).FindChild("Marker");
		Transform bumper2 = ringTr.FindChild("ufoBoss:bumpeArGrp").GetChild(1).FindChild("Marker");
		Transform bumper3 = ringTr.FindChild("ufoBoss:bumpeArGrp").GetChild(2).FindChild("Marker");
		Transform bumper4 = ringTr.FindChild("ufoBoss:bumpeArGrp").GetChild(3).FindChild("Marker");
		
		
		
		GenerateExplosionVFX(bumper1.position);
		GenerateExplosionVFX(bumper2.position);
		GenerateExplosionVFX(bumper3.position);
		GenerateExplosionVFX(bumper4.position);
		// The delay lets the four explosions play before the ring is hidden and the step changes.
		yield return new WaitForSeconds(time);
		
		// Set before the animator trigger so TakeDamage switches to the weak-point rules as soon
		// as the little UFOs appear.
		bossStep = 2;
		Step1DieEffect();
		animator.SetTrigger("TriggerDie1");
	}
	
	
	//close the ring, release little ufo
	private void Step1DieEffect()
	{
		// Hiding the ring also hides the bumpers under it; the collider radius becomes 13 for step
		// 2.
		ringTr.gameObject.SetActive(false);  //close ring and bumpers
		GetComponent<CapsuleCollider>().radius = 13;
		
		freeUFO1 = ReleaseEnemyLittleUFO(ufoGarder1);
		freeUFO2 = ReleaseEnemyLittleUFO(ufoGarder2);
		freeUFO3 = ReleaseEnemyLittleUFO(ufoGarder3);
		freeUFO4 = ReleaseEnemyLittleUFO(ufoGarder4);
		// Indicators stay hidden through step 1 (see Start and OnSpawned) and appear only once
		// step 2 begins.
		Indicator.ShowIndicators();  //Show all indicators
	}
	
	/// <summary>
	/// Spawns a little UFO where the guard was, at the standard enemy height and with the guard's
	/// rotation, then destroys the guard; position and rotation are read before Destroy is called.
	/// </summary>
	private GameObject ReleaseEnemyLittleUFO(Transform ufoGarder1)
	{
		Vector3 pos = new Vector3(ufoGarder1.position.x, EnemyBase.Y_OFFSET, ufoGarder1.position.z);
		Quaternion rot = ufoGarder1.rotation;
		Destroy(ufoGarder1.gameObject);
		GameObject enemy = StageManager.Instance.CreateEnemy(0, "enemyLittleUFORank30", pos, rot, 0, 1, level, ufoGarderBulletSpeed);
		enemy.GetComponent<EnemyLittleUFO>().shellCoolDown = 0.0f;
		return enemy;
	}
	
	

	
	//every time hit, reverse rotation with a random attenuation
	public void ResetRingSpeed()
	{
		// Random.Range over ints excludes the upper bound, so the change is 3 to 7. The magnitude
		// grows by that amount and the sign flips: 30 with 5 becomes -35, then -35 with 4 becomes
		// 39. A speed of 0 counts as non-positive and becomes +attenuation.
		int attenuation = Random.Range(3, 8);
		ringRotateSpeed = ringRotateSpeed + ((ringRotateSpeed > 0) ? attenuation : - attenuation);
		ringRotateSpeed = -ringRotateSpeed;
		// Caps the magnitude at 60 while keeping the sign: 58 plus 6 flips to -64, clamped to -60.
		if (Mathf.Abs(ringRotateSpeed) > 60)
			ringRotateSpeed = (ringRotateSpeed > 0) ? 60 : - 60;
	}
	
	
	//charge  store charge power;
	//called by others
	public void ChargeFromFunnel(float chargeTime)
	{
		// The core size uses the charge before this call adds to it: with 10 of 20 stored and the
		// default target of 30, the core starts at 15.
		if (!shootingBeamFlag) {
			
			chargeCore.startSize = targetCoreSize * currentCharge / maxChargeTime;
			
		}
		
		// Charge only accumulates while the animator is in Idle3; otherwise the call only updates
		// the core size.
		if (getCurrentAnimatorHash() != NAME_HASH_IDLE_3)
			return;
		
		currentCharge += chargeTime;
		
		// Strictly greater, so reaching exactly maxChargeTime waits for the next call. Firing
		// zeroes the charge, so the SP gauge below drops to 0.
		if (currentCharge > maxChargeTime)
		{
			shootingBeamFlag = true;
			currentCharge = 0;
			
			animator.SetTrigger("TriggerAttack3");
			
			
			StartCoroutine(ShootBeamCoroutine());
			

			
		}
		// Reduces to currentCharge / maxChargeTime: 5 of 20 shows 0.25.
		Indicator.SPChange(1 - (maxChargeTime - currentCharge) / maxChargeTime);
		
		
	}

    /// <summary>
    /// Damage is the level's entry in maxAttackTable (level counts from 1) times cannonAtkMultiple;
    /// it's applied only to a living player, but the sound and damage label play either way.
    /// </summary>
    public void LaunchHugeAttack() {
        if (PlayerCtrl.Instance.hp > 0) {
            PlayerCtrl.Instance.TakeDamage(maxAttackTable[level - 1] * cannonAtkMultiple);
		}
		AudioManager.Instance.PlaySfx("ball_hit_enemy", 1, 1, 0);
		FieldUIManager.Instance.AddDamageLabel(PlayerCtrl.Instance.tr.position, maxAttackTable[level -1] * cannonAtkMultiple, DamageType.normal);
    }
	
	
	/// <summary>
	/// Step 1 ignores all damage with a metal sound. Step 2 counts only weak-point hits, step 3
	/// every hit; both drop non-skill hits landing within minDamageGapTime of the last accepted
	/// hit, raise crits by half and update stage statistics and combo.
	/// </summary>
	public override void TakeDamage(float d, bool isCritical, Vector3 effPos, Vector3 labelPos, bool weakpoint,bool isAddSP = true, bool isSkill = false){
		
		if (bossStep == 1)
		{
			AudioManager.Instance.PlaySfx("SFX_BattleScene_HitMetal", 0.6f, 1, 0);
			return;
		}
		
		if (bossStep == 2)
		{
			if (!weakpoint)
			{
			AudioManager.Instance.PlaySfx("SFX_BattleScene_HitMetal", 0.6f, 1, 0);
				return;
			}
			//damage gap
			if (Time.time - previousDamageTime < minDamageGapTime && !isSkill)
			{
				return;
			}
			
			previousDamageTime = Time.time;

            PlayerCtrl.Instance.getCurrentBall().playHitEffect(effPos, isCritical);
			AudioManager.Instance.PlaySfx("SFX_BattleScene_HitEnemy", 0.6f, 1, 0);
			PlayerCtrl.Instance.AddComboAndSkillPoint(isAddSP);
			if (isSkill)
				FieldUIManager.Instance.AddDamageLabel(labelPos, d, DamageType.skill);
			else if (isCritical) {
				// The 1.5 factor is truncated to an integer: 45 becomes 67.
				d = (int)(d * 1.5f);
				FieldUIManager.Instance.AddDamageLabel(labelPos, d, DamageType.critical);
			}
			else
				FieldUIManager.Instance.AddDamageLabel(labelPos, d, DamageType.normal);
			// Stage statistics record d even once HP is already at or below 0.
			Game.instance.stagePlayData.addStageDamage((int)d);
			
			PlayerCtrl.Instance.turnDamage += (int) d;
			Game.instance.stagePlayData.MaxDamagePerHit = Mathf.Max((int)d, Game.instance.stagePlayData.MaxDamagePerHit);
			if(PlayerCtrl.Instance.IsFevering())
			{
				PlayerCtrl.Instance.feverDamage += (int) d;
				
			}
			
			
			
			
			// The HP > 0 guard means only the hit that crosses 0 starts the flee sequence; later
			// hits still count toward hit count and combo.
			if (HP > 0)
			{
				
                // The killing hit is one with HP at or below d, such as 80 HP hit for 80:
                // explosion at the cover, little UFOs forced to die, flee sequence started, then
                // HP drops to 0 below.
                if (HP <= d)
                {
					Vector3 vfxPos = coverTr.position;
					vfxPos.y += 3;
					vfxPos.z -= 3;
					Instantiate(explosionVFX, vfxPos ,Quaternion.identity);
                    ForceLittleUFOToDie();

                    StartCoroutine(BossUFODie2Coroutine(2.0f));
                }
                HP -= d;
                if(Indicator)
                {
                Indicator.HPChange(-d);
                

                }
			}
			Game.instance.stagePlayData.StageHitCount ++;
			ComboIndicator.Instance.AddUpCombo(1, 0);
			return;
		}
		
		if (bossStep == 3)
		{
			
			//damage gap
			if (Time.time - previousDamageTime < minDamageGapTime && !isSkill)
			{
				return;
			}
			
			previousDamageTime = Time.time;
			
			PlayerCtrl.Instance.getCurrentBall().playHitEffect(effPos, isCritical);
			AudioManager.Instance.PlaySfx("SFX_BattleScene_HitEnemy", 0.6f, 1, 0);
			PlayerCtrl.Instance.AddComboAndSkillPoint(isAddSP);
			if (isSkill)
				FieldUIManager.Instance.AddDamageLabel(labelPos, d, DamageType.skill);
			else if (isCritical) {
				d = (int)(d * 1.5f);
				FieldUIManager.Instance.AddDamageLabel(labelPos, d, DamageType.critical);
			}
			else
				FieldUIManager.Instance.AddDamageLabel(labelPos, d, DamageType.normal);
			
			// Die runs before HP is reduced, and the check needs HP still positive, so only the
			// hit that crosses 0 triggers it.
			if (HP > 0 && HP <= d)
			{
				animator.CrossFade("Die", 0f);
				Die();
			}
			
			Game.instance.stagePlayData.addStageDamage((int)d);
			
			PlayerCtrl.Instance.turnDamage += (int)d;
			Game.instance.stagePlayData.MaxDamagePerHit = Mathf.Max((int)d, Game.instance.stagePlayData.MaxDamagePerHit);
			if(PlayerCtrl.Instance.IsFevering())
			{
				PlayerCtrl.Instance.feverDamage += (int) d;
				
			}
			
			
			// Subtracted without a floor, so HP can go negative; the HP > 0 checks above keep
			// later hits from repeating the death.
			HP -= d;
			if(Indicator)
				Indicator.HPChange(-d);
			Game.instance.stagePlayData.StageHitCount ++;
			ComboIndicator.Instance.AddUpCombo(1, 0);
			
		}
		
		
	}
	
	

	
	
	/// <summary>
	/// isDying and the win check happen at once; after the delay the collider and shadow go off,
	/// indicators hide, coins drop, and ySpeed starts the flight handled by FleeAjustPos.
	/// </summary>
	protected IEnumerator BossUFODie2Coroutine(float time)
	{
		isDying = true;
		StageManager.Instance.CheckWinAndPauseCountDown();
		yield return new WaitForSeconds(time);
		GetComponent<CapsuleCollider>().enabled = false;
		transform.FindChild("model/shadowsprite").gameObject.SetActive(false);
		
		if(Indicator)
			Indicator.HideIndicators();
		//after  the following code the instance flies away.
		ySpeed = 10.0f;
		int coin = getEnemyCoin();
		Game.instance.stagePlayData.addStageCoin(coin);
		DropCoinEmitter(coin, transform.position);
		
	}
	
	/// <summary>
	/// Only kills little UFOs that exist and still have HP; Unity's null comparison also skips
	/// destroyed ones.
	/// </summary>
	void ForceLittleUFOToDie()
	{
		if (freeUFO1 != null && freeUFO1.transform.GetComponent<EnemyBase>().HP > 0)
		{
			freeUFO1.transform.GetComponent<EnemyBase>().ForceToDie();
		}
		
		if (freeUFO2 != null && freeUFO2.transform.GetComponent<EnemyBase>().HP > 0)
		{
			freeUFO2.transform.GetComponent<EnemyBase>().ForceToDie();
		}
		if (freeUFO3 != null && freeUFO3.transform.GetComponent<EnemyBase>().HP > 0)
		{
			freeUFO3.transform.GetComponent<EnemyBase>().ForceToDie();
		}
		if (freeUFO4 != null && freeUFO4.transform.GetComponent<EnemyBase>().HP > 0)
		{
			freeUFO4.transform.GetComponent<EnemyBase>().ForceToDie();
		}
	}
	
	
	/// <summary>
	/// Indicators stay hidden whenever the boss comes from the pool; Step1DieEffect shows them.
	/// </summary>
	protected override void OnSpawned(ObjectPool pool) {
		base.OnSpawned(pool);
		Indicator.HideIndicators();
	}
	
	/// <summary>
	/// Creates this boss's own indicator and builds the track lists once; InitFunnelTrack appends,
	/// so a second call would double every track.
	/// </summary>
	protected override void Start()
	{
		Indicator = FieldUIManager.Instance.AddIndicator(this, true); //created here
		Indicator.Reset();
		Indicator.HideIndicators();
		InitFunnelTrack();
		
	}
	
	/// <summary>
	/// Empty override: obstacles have no effect on this boss.
	/// </summary>
	public override void meetObstacle(Collider collider){
		
	}
	
	
	
	/// <summary>
	/// Used on step 3's killing hit; disabling the collider stops further hits, and BigUfoDieVFX
	/// provides the death effect since PlayDieEffect is empty.
	/// </summary>
	public override void Die() {
		isDying = true;
		StageManager.Instance.CheckWinAndPauseCountDown();
		if (GetComponent<Collider>().enabled)
			GetComponent<Collider>().enabled = false;
		BigUfoDieVFX();
	}
	
	
	/// <summary>
	/// Ignores the bossDie flag and always calls KillOtherEnemy.
	/// </summary>
	protected override void PostEnemyDied(bool bossDie = false) {
		KillOtherEnemy();
	}
	
	protected override void PlayDieEffect() {
		
	}
	
	/// <summary>
	/// Places the explosion 17.36 above and 7 toward negative z from the boss origin, and stops the
	/// charge particles.
	/// </summary>
	private void BigUfoDieVFX()
	{
		Vector3 vfxPos = transform.position;
		vfxPos.y += 17.36f;
		vfxPos.z -= 7f;
		Instantiate(explosionVFX, vfxPos ,Quaternion.identity);
		chargeCore.enableEmission = false;
		chargeParticles.enableEmission = false;
	}
	
	
	/// <summary>
	/// After 0.5 seconds fires the beam at the fixed point (0, 6, -70) with 2 passed as its
	/// duration; after 2 more seconds turns the charge particles off only if no funnel is active
	/// (activeFunnelNum 0 or -1), then clears shootingBeamFlag.
	/// </summary>
	private IEnumerator ShootBeamCoroutine()
	{
		yield return new WaitForSeconds(0.5f);
		
		Vector3 targetPos = Vector3.zero;
		targetPos.z = -70;
		targetPos.y = 6;
		beam.ShootBeam(targetPos, 2f);	
		
		AudioManager.Instance.PlaySfx("SFX_BattleScene_UFOBeam", -1, 1, 0);
		AudioManager.Instance.PlaySfx("ball_hit_enemy", 1, 1, 0);
		
		yield return new WaitForSeconds(2f);
		if (activeFunnelNum <= 0)
		{
			chargeCore.enableEmission = false;
			chargeParticles.enableEmission = false;
		}
		shootingBeamFlag = false;
		

	}
	
	public void BeamChargeStopped()  //turn off charge partical effect; enable release little ufo; reset charge time; reset indicators
	{
		// If a beam is firing, ShootBeamCoroutine turns emission off at its end, because
		// activeFunnelNum is -1 by then.
		if (!shootingBeamFlag)
		{
			chargeCore.enableEmission = false;
			chargeParticles.enableEmission = false;
		}
		
		// Two calls fill the first two empty little UFO slots in order 1 to 4; if fewer are empty,
		// the extra call spawns nothing.
		CreateFreeUFO();
		CreateFreeUFO();
		
		currentCharge = 0;
		if(Indicator)
			Indicator.SPChange(0);
		// ShootBeamCoroutine treats this -1 the same as 0.
		activeFunnelNum = -1;
	}
	
	//patterns for funnels and little ufos
	void InitFunnelTrack()
	{
		
		// Random.Range over ints returns 0 to 9, so 0 to 4 pick pattern 1 and each pattern has an
		// even chance. Each Vector2's x goes to the x list and its y to the z list.
		if (Random.Range(0, 10) < 5)
		{
			for (int i = 0; i < funnel1TrackPattern1.Count; i++)
			{
				funnelTrackx1.Add(funnel1TrackPattern1[i].x);
				funnelTrackz1.Add(funnel1TrackPattern1[i].y);
			}
			for (int i = 0; i < funnel2TrackPattern1.Count; i++)
			{
				funnelTrackx2.Add(funnel2TrackPattern1[i].x);
				funnelTrackz2.Add(funnel2TrackPattern1[i].y);
			}
			for (int i = 0; i < funnel3TrackPattern1.Count; i++)
			{
				funnelTrackx3.Add(funnel3TrackPattern1[i].x);
				funnelTrackz3.Add(funnel3TrackPattern1[i].y);
			}	
			for (int i = 0; i < funnel4TrackPattern1.Count; i++)
			{
				funnelTrackx4.Add(funnel4TrackPattern1[i].x);
				funnelTrackz4.Add(funnel4TrackPattern1[i].y);
			}
		}
		else
		{
			for (int i = 0; i < funnel1TrackPattern2.Count; i++)
			{
				funnelTrackx1.Add(funnel1TrackPattern2[i].x);
				funnelTrackz1.Add(funnel1TrackPattern2[i].y);
			}
			for (int i = 0; i < funnel2TrackPattern2.Count; i++)
			{
				funnelTrackx2.Add(funnel2TrackPattern2[i].x);
				funnelTrackz2.Add(funnel2TrackPattern2[i].y);
			}
			for (int i = 0; i < funnel3TrackPattern2.Count; i++)
			{
				funnelTrackx3.Add(funnel3TrackPattern2[i].x);
				funnelTrackz3.Add(funnel3TrackPattern2[i].y);
			}	
			for (int i = 0; i < funnel4TrackPattern2.Count; i++)
			{
				funnelTrackx4.Add(funnel4TrackPattern2[i].x);
				funnelTrackz4.Add(funnel4TrackPattern2[i].y);
			}
			
		}
		
		
		// Little UFO tracks are the same whichever funnel pattern was drawn.
		for (int i = 0; i < littleUfo1Track.Count; i++)
		{
			ufoTrackx1.Add(littleUfo1Track[i].x);
			ufoTrackz1.Add(littleUfo1Track[i].y);
		}
		
		for (int i = 0; i < littleUfo2Track.Count; i++)
		{
			ufoTrackx2.Add(littleUfo2Track[i].x);
			ufoTrackz2.Add(littleUfo2Track[i].y);
		}
		for (int i = 0; i < littleUfo3Track.Count; i++)
		{
			ufoTrackx3.Add(littleUfo3Track[i].x);
			ufoTrackz3.Add(littleUfo3Track[i].y);
		}
		for (int i = 0; i < littleUfo4Track.Count; i++)
		{
			ufoTrackx4.Add(littleUfo4Track[i].x);
			ufoTrackz4.Add(littleUfo4Track[i].y);
		}
	}
	
	//create little ufo when the beam charge stopped
	public void CreateFreeUFO()
	{
		// Fills only the first null slot per call, checking 1 to 4 in order; with all four filled
		// nothing spawns. Each UFO starts at the first point of its track, so each track needs at
		// least one point, and its x and z lists go to CreateEnemy.
		if (freeUFO1 == null)
		{
			Vector3 pos1 = new Vector3(littleUfo1Track[0].x, EnemyBase.Y_OFFSET, littleUfo1Track[0].y);
			Quaternion rot1 = Quaternion.identity;
			freeUFO1 = StageManager.Instance.CreateEnemy(0, "enemyLittleUFORank30", pos1, rot1, 0, 4, level, ufoGarderBulletSpeed,
				string.Empty, 0, ufoTrackx1, ufoTrackz1);
			freeUFO1.GetComponent<EnemyLittleUFO>().shellCoolDown = 0.0f;
		}
		else if (freeUFO2 == null)
		{
			Vector3 pos2 = new Vector3(littleUfo2Track[0].x, EnemyBase.Y_OFFSET, littleUfo2Track[0].y);
			Quaternion rot2 = Quaternion.identity;
			
			freeUFO2 = StageManager.Instance.CreateEnemy(0, "enemyLittleUFORank30", pos2, rot2, 0, 4, level, ufoGarderBulletSpeed,
				string.Empty, 0, ufoTrackx2, ufoTrackz2);
			freeUFO2.GetComponent<EnemyLittleUFO>().shellCoolDown = 0.0f;
		}
		else if (freeUFO3 == null)
		{
			Vector3 pos3 = new Vector3(littleUfo3Track[0].x, EnemyBase.Y_OFFSET, littleUfo3Track[0].y);
			Quaternion rot3 = Quaternion.identity;
			
			freeUFO3 = StageManager.Instance.CreateEnemy(0, "enemyLittleUFORank30", pos3, rot3, 0, 4, level, ufoGarderBulletSpeed,
				string.Empty, 0, ufoTrackx3, ufoTrackz3);
			
			freeUFO3.GetComponent<EnemyLittleUFO>().shellCoolDown = 0.0f;
		}
		else if (freeUFO4 == null)
		{
			Vector3 pos4 = new Vector3(littleUfo4Track[0].x, EnemyBase.Y_OFFSET, littleUfo4Track[0].y);
			Quaternion rot4 = Quaternion.identity;
			
			freeUFO4 = StageManager.Instance.CreateEnemy(0, "enemyLittleUFORank30", pos4, rot4, 0, 4, level, ufoGarderBulletSpeed,
				string.Empty, 0, ufoTrackx4, ufoTrackz4);
			freeUFO4.GetComponent<EnemyLittleUFO>().shellCoolDown = 0.0f;
		}
	}
}
