/*
 * Implements a robot enemy that charges before each attack and then fires from its gun bone toward
 * the player. Each frame, ProcessAttackCharge checks the animator: while it is in the charge
 * state, the robot turns to the player, plays the charge effect and sound, and counts
 * AttackChargeTime down. When the time is used up, it fires the trigger that ends the charge. The
 * SP indicator mirrors the charge progress. Hurt and death voices are played after the base damage
 * handling.
 */
using UnityEngine;

public class EnemyRobot : EnemyBase {

	public GameObject bullet01Prefab;
	public GameObject roarVFXPrefab;
	public GameObject roar2VFXPrefab;

	protected VFXControl 		chargeVFX;
	protected int               chargeSFXChannelNum;
					
	protected override void Awake(){
		base.Awake();
		chargeVFX = transform.FindChild("chargeVFX").GetComponent<VFXControl>();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update ();
		
		//攻撃待ち時間処理
		ProcessAttackCharge();
	}
	
	protected void ProcessAttackCharge(){
		if(animator){
			// The transition check stops the countdown from starting until the charge state is
			// fully entered.
			if(getCurrentAnimatorHash() == NAME_HASH_ATTACK_CHARGE && !animator.IsInTransition(0)){
				//攻撃前チャージアニメーション中
				if (AttackChargeTime > 0f) {
					
					if(!chargeVFX.isPlaying){
						chargeVFX.Play();
						AudioManager.Instance.PlayCommonSfx("cat_charge_short", 0.5f, 1f, 0f);
					}
					transform.rotation = Quaternion.LookRotation((PlayerCtrl.Instance.transform.position - transform.position).normalized);
					// The countdown is scaled by GetCurrentSpeedScale(), so a faster speed
					// shortens the charge.
					AttackChargeTime -= Time.deltaTime * GetCurrentSpeedScale();
				}else{
					animator.SetTrigger("AttackCharge01End");
				}
			}else{
				// Leaving the charge state early stops the effect and the sound, and the next
				// branch resets the timer.
				if(chargeVFX.isPlaying){
					chargeVFX.Stop();
					AudioManager.Instance.stopCommonSfx();
				}
				AttackChargeTime = ATTACK_CHARGE_TIME;
			}
		}
		Indicator.SPChange((ATTACK_CHARGE_TIME - AttackChargeTime) / ATTACK_CHARGE_TIME);
	}
	
	/// <summary>
	/// Only forwards to the base class.
	/// </summary>
	public override void LaunchAttack(int attackId){
		base.LaunchAttack (attackId);
	}
	
	public override void GenerateAttackBullet(int id){
		Vector3 pos = GetBulletPosition (this.transform);
		GameObject newBullet;

		// A prefab named "enemyBulletPunch" is created with Instantiate, and any other prefab goes
		// through Spawn.
		if(bullet01Prefab.name == "enemyBulletPunch"){
			newBullet = Instantiate(bullet01Prefab, pos, Quaternion.LookRotation ((PlayerCtrl.Instance.transform.position - this.transform.position).normalized)) as GameObject;
		}else{
			newBullet = bullet01Prefab.Spawn(pos, Quaternion.LookRotation ((PlayerCtrl.Instance.transform.position - this.transform.position).normalized));
		}
		newBullet.GetComponent<EnemyBulletBase>().SetParentEnemy(this);
		newBullet.GetComponent<EnemyBulletBase>().speed = bulletSpeed;
		StageManager.Instance.bulletList.Add(newBullet);
	}
	
	protected Vector3 GetBulletPosition(Transform trans){
		// Find returns null if this bone path is not in the model, so GetBulletPosition depends on
		// the exact rig hierarchy.
		return trans.Find("model/blackcatwalkTank:root/blackcatwalkTank:Pelvis/blackcatwalkTank:Waist/blackcatwalkTank:Machine_gun").position;
	}
	
	public override void TakeDamage(float d, bool isCritical, Vector3 effPos, Vector3 labelPos, bool weakpoint, bool isAddSP = true, bool isSkill = false) {
		base.TakeDamage(d, isCritical, effPos, labelPos, weakpoint, isAddSP, isSkill);
		// HP is read after base.TakeDamage has applied the hit, so the voice matches the new
		// state.
		if (this.HP > 0) {
			string se = VoiceSelector(VoiceGenre.Hurt);
			AudioManager.Instance.PlaySfx(se, 0.8f, 1f, 0, false, 255);
		} else {
			string se = VoiceSelector(VoiceGenre.Die);
			AudioManager.Instance.PlaySfx(se, 0.5f, 1f, 0f, false, 255);
		}
	}
	
	protected override void PlayDieEffect(){
		Transform waist = transform.Find("model/blackcatwalkTank:root/blackcatwalkTank:Pelvis/blackcatwalkTank:Waist");
		// The death effect is placed 6 units from the waist toward the camera, then raised by 5.
		Vector3 vfxPos = Camera.main.transform.position - waist.position;
		vfxPos = vfxPos.normalized * 6;
		vfxPos += waist.position;
		vfxPos.y += 5;
		DieVFXPrefab.Spawn(vfxPos, Quaternion.identity);
	}
	
	public override void Died(){
		// Removal is deferred by 0.1 seconds through a coroutine.
		StartCoroutine(RemoveEnemyCoroutine(0.1f));
		
	}
}
