/*
 * Implements a bumper that belongs to an EnemyBossUFO2 boss. Awake walks six parents up to find
 * the boss, and Start copies the boss's bumperHP and live ring color and registers the bumper as a
 * stage enemy. TakeDamage applies its own rules: a time gap between non-skill hits, 1.5 times
 * damage on criticals, and stage statistics and combo updates. The hit that first brings HP to
 * zero or below calls Die, which disables the collider, leaves the enemy list, and lets Died
 * report to the boss and switch visuals.
 */
using UnityEngine;

public class EnemySimpleObject2 : EnemyBase {
	private EnemyBossUFO2 boss;
	private Texture diedTexture;
	public Transform ring;
	
	protected override void Awake(){
		base.Awake ();
		// The boss must sit exactly six levels above this object, or boss ends up null.
		this.boss = base.transform.parent.parent.parent.parent.parent.parent.GetComponent<EnemyBossUFO2> ();
		diedTexture = Resources.Load<Texture> ("Sprite/Enemy/ufoBossBumperOff");
	}

	// Use this for initialization
	protected override void Start () {
		// The starting HP is the boss's bumperHP, assigned before base.Start() is called.
		HP = boss.bumperHP;
		base.Start();
		this.ring.GetComponent<Renderer> ().material.color = boss.liveRingColor;
		StageManager.Instance.enemyList.Add(this.gameObject);
	}
	
	public override void meetObstacle(Collider collider) {
	}
	
	public override void Die(){
		// With the collider off, the dead bumper takes no further hits.
		if (GetComponent<Collider>().enabled) {
			GetComponent<Collider>().enabled = false;
		}
		
		if (StageManager.Instance.enemyList.Contains(this.gameObject)) {
			StageManager.Instance.enemyList.Remove(this.gameObject);
		}
		
		this.Died ();
	}
	
	public override void Died() {
		this.ring.GetComponent<Renderer> ().material.color = boss.diedRingColor;
		DestoryHPBar ();
		this.boss.BumperDied ();
		this.transform.parent.GetComponent<Renderer> ().material.mainTexture = diedTexture;
	}
	
	public override void TakeDamage(float d, bool isCritical, Vector3 effPos, Vector3 labelPos, bool weakpoint, bool isAddSP = true, bool isSkill = false){
		// Hits inside the minDamageGapTime window are dropped unless they are skill hits, which
		// also refresh previousDamageTime.
		if (Time.time - previousDamageTime < minDamageGapTime && !isSkill) {
			return;
		}
		previousDamageTime = Time.time;
		
		PlayerCtrl.Instance.getCurrentBall ().playHitEffect (effPos, isCritical);
		AudioManager.Instance.PlaySfx("SFX_BattleScene_HitEnemy", 0.6f, 1f);
		PlayerCtrl.Instance.AddComboAndSkillPoint(isAddSP);
		
		if (isSkill) {
			FieldUIManager.Instance.AddDamageLabel (labelPos, d, DamageType.skill);
		} else if (isCritical) {
			// A critical hit deals 1.5 times the damage, rounded down. For example, 20 becomes 30.
			d = (int)(d * 1.5f);
			FieldUIManager.Instance.AddDamageLabel(labelPos, d, DamageType.critical);
		} else {
			FieldUIManager.Instance.AddDamageLabel (labelPos, d, DamageType.normal);
		}
		// This uses HP before subtraction, so only the crossing hit calls Die. HP is reduced
		// afterwards regardless.
		if (this.HP > 0 && this.HP <= d) {
			this.Die ();
		}
	Game.instance.stagePlayData.addStageDamage((int)d);
		PlayerCtrl.Instance.turnDamage += (int)d;
		Game.instance.stagePlayData.MaxDamagePerHit = Mathf.Max((int)d, Game.instance.stagePlayData.MaxDamagePerHit);
		
		if(PlayerCtrl.Instance.IsFevering()){
			PlayerCtrl.Instance.feverDamage += (int)d;
		}
		HP -= d;
		// The HP bar changes only while the indicator object is active.
		if (Indicator && Indicator.gameObject.activeSelf) {
			Indicator.HPChange(-d);
		}
		Game.instance.stagePlayData.StageHitCount++;
		ComboIndicator.Instance.AddUpCombo(1);
		// Every accepted hit that leaves this bumper alive resets the boss ring speed.
		if (HP > 0) boss.ResetRingSpeed ();
	}
}
