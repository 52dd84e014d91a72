/*
 * Implements an enemy that heals itself and fires at the player. After each cooldown, if it is
 * alive and below max HP, Update turns on a healing particle effect ("shell") and builds up
 * healing that Recover pays out in steps until HP is full. When HP is full, the shell turns off
 * and the cooldown restarts. Each frame, ProcessAttackCharge also runs the pre-attack charge:
 * while the animator is in the charge state, the enemy faces the player and counts down, and the
 * SP indicator shows how far the charge has run.
 */
using UnityEngine;

public class EnemyRecoverLittleUFO : EnemyBase {
	public float shellCoolDownTime = 10f;
	public float hpRecoverRat = 0.2f;

	public GameObject bullet01Prefab;
	public GameObject roarVFXPrefab;
	
	float					    shellCoolDown;
	bool 					    isShellOn;
	protected int               chargeSFXChannelNum;
	protected VFXControl 		chargeVFX;
	float healBuffer;
	Transform healVFX;

	protected override void Awake(){
		base.Awake ();
		chargeVFX = transform.FindChild("chargeVFX").GetComponent<VFXControl>();
		healVFX = transform.FindChild("VFX_Recover");
	}
	
	protected override void Start () {
		base.Start();

		// The heal particles start with emission off, so they only show once the first
		// regeneration begins.
		deactiveShell();
	}
	
	protected override void Update () {
		base.Update();
		// The cooldown counts down in unscaled delta time, unlike the healing and charge timers,
		// which use GetCurrentSpeedScale().
		if (shellCoolDown > 0f) {
			shellCoolDown -= Time.deltaTime;
			if(shellCoolDown <= 0f){
				shellCoolDown = 0f;
			}
		} else if (HP < HPMaxTable [level - 1] && HP > 0f) {
			if(isShellOn){
				// Healing builds up at hpRecoverRat of max HP per second. For example, a max of
				// 1000 and a rate of 0.2 give 200 HP per second at speed scale 1.
				healBuffer += hpRecoverRat * HPMaxTable [level - 1] * Time.deltaTime * GetCurrentSpeedScale();
				// This is true on the frame that crosses from an even quarter-second slot into an
				// odd one. At scale 1 that happens about once every 0.5 s, so the buffer pays out
				// in chunks of about 100 HP in the example above.
				if(Mathf.FloorToInt((Time.time + Time.deltaTime) * GetCurrentSpeedScale() * 4) % 2 == 1 && Mathf.FloorToInt(Time.time * 4 * GetCurrentSpeedScale()) % 2 == 0){
					// The cast drops the fractional part, and that part is lost because the buffer
					// is reset right after.
					Recover((int)healBuffer, transform.position);
					healBuffer = 0f;
				}
				// Once HP is full, the shell turns off and regeneration waits shellCoolDownTime
				// seconds.
				if (HP >= HPMaxTable [level - 1]) {
					HP = HPMaxTable [level - 1];
					deactiveShell();
					isShellOn = false;
					shellCoolDown = shellCoolDownTime;
				}
			}else{
				activeShell();
				isShellOn = true;
				healBuffer = 0f;
			}
		}
		
		//攻撃待ち時間処理
		ProcessAttackCharge();
	}

	protected void ProcessAttackCharge(){
		if(animator){
			if(getCurrentAnimatorHash() == NAME_HASH_ATTACK_CHARGE && !animator.IsInTransition(0)){
				//攻撃前チャージアニメーション中
				if (AttackChargeTime > 0f) {
					
					if(!chargeVFX.isPlaying){
						chargeVFX.Play();
						AudioManager.Instance.PlayCommonSfx("cat_charge_short", 0.5f, 1f, 0f);
					}
					transform.rotation = Quaternion.LookRotation((PlayerCtrl.Instance.transform.position - transform.position).normalized);
					AttackChargeTime -= Time.deltaTime * GetCurrentSpeedScale();
				}else{
					// When the countdown is used up, the animator is told to end the charge.
					animator.SetTrigger("AttackCharge01End");
				}
			}else{
				if(chargeVFX.isPlaying){
					chargeVFX.Stop();
					AudioManager.Instance.stopCommonSfx();
				}
				// Outside the charge state the timer is reset, so every charge starts from the
				// full time.
				AttackChargeTime = ATTACK_CHARGE_TIME;
			}
		}
		// The charge progress runs from 0 to 1. For example, ATTACK_CHARGE_TIME 2 with 0.5
		// remaining gives 0.75. The timer can overshoot below zero by one frame, which pushes the
		// value slightly above 1.
		Indicator.SPChange((ATTACK_CHARGE_TIME - AttackChargeTime) / ATTACK_CHARGE_TIME);
	}
	

	public override void TakeDamage(float d, bool isCritical, Vector3 effPos, Vector3 labelPos, bool weakpoint, bool isAddSP = true, bool isSkill = false) {
		base.TakeDamage(d, isCritical, effPos, labelPos, weakpoint, isAddSP, isSkill);
		if (this.HP > 0) {
			string se = VoiceSelector(VoiceGenre.Hurt);
			AudioManager.Instance.PlaySfx(se, 0.8f, 1f, 0, false, 255);
		} else {
			string se = VoiceSelector(VoiceGenre.Die);
			AudioManager.Instance.PlaySfx(se, 0.5f, 1f, 0f, false, 255);
		}
	}

	void activeShell(){
		// A dead enemy never turns the heal particles on.
		if(HP <= 0){
			return;
		}
		ParticleSystem[] particleSystems = healVFX.GetComponentsInChildren<ParticleSystem> ();
		foreach(ParticleSystem particle in particleSystems){
			particle.enableEmission = true;
		}
	}
	void deactiveShell(){
		ParticleSystem[] particleSystems = healVFX.GetComponentsInChildren<ParticleSystem> ();
		foreach(ParticleSystem particle in particleSystems){
			particle.enableEmission = false;
		}
	}
	
	public override void GenerateAttackBullet(int id){
		Vector3 pos = GetBulletPosition (this.transform);
		GameObject newBullet = bullet01Prefab.Spawn(pos, Quaternion.LookRotation ((PlayerCtrl.Instance.transform.position - this.transform.position).normalized));
		newBullet.GetComponent<EnemyBulletBase>().SetParentEnemy(this);
		newBullet.GetComponent<EnemyBulletBase>().speed = bulletSpeed;
				StageManager.Instance.bulletList.Add(newBullet);
	}

	protected Vector3 GetBulletPosition(Transform trans){
		Vector3 v = trans.position;
		// The bullet origin uses a fixed height of 9 and sits 3 units back on world z, whatever
		// way the enemy faces.
		v.y = 9f;
		v.z -= 3f;
								return v;
	}
	
	
	protected override void PlayDieEffect(){
		Transform model = transform.Find("model");
		// The death effect is placed 5 units from the enemy in the model-to-camera direction, then
		// raised by 5.
		Vector3 vfxPos = Camera.main.transform.position - model.position;
		vfxPos = vfxPos.normalized * 5;
		vfxPos += transform.position;
		vfxPos.y += 5;
		DieVFXPrefab.Spawn(vfxPos, Quaternion.identity);
	}
	
	public override void Died(){
		StartCoroutine(RemoveEnemyCoroutine(0.1f));		
	}
	
	public void Recover(int heal, Vector3 labelPos){
		// The label shows the requested heal before clamping, so it can exceed the HP actually
		// restored.
		FieldUIManager.Instance.AddDamageLabel(labelPos, heal, DamageType.recover);
		
		// This clamp keeps HP from going above the table's max for the current level.
		if (HP + heal > HPMaxTable [level - 1]) {
			heal = (int)(HPMaxTable [level - 1] - HP);
		}
		HP += heal;
		if (Indicator) {
			Indicator.HPChange(heal);
		}
	}

	/// <summary>
	/// Expects "cooldown,rate", for example "8,0.1". A wrong field count leaves both values
	/// unchanged, and a parse failure resets them to 10 and 0.2.
	/// </summary>
	public override void SetSkillPara(string para) {
		string[] splitString = para.Split (new char[] {','});
		if (splitString.Length != 2) {
			return;
		}
		try{
			shellCoolDownTime = float.Parse(splitString[0]);
			hpRecoverRat = float.Parse(splitString[1]);
		}catch(System.Exception){
			ConsoleLogger.LogError("illegal skill parameters:" + para);
			shellCoolDownTime = 10;
			hpRecoverRat = 0.2f;
		}
	}
}
