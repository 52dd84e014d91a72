/*
 * Replaces the battle armor's damage handling with a metal-hit version. A hit stops movement,
 * plays a metal sound, doubles critical damage, and on a staff stage shows a staff label instead
 * of a damage number. The killing hit crossfades to the Die animation and calls Die. Once HP
 * reaches zero or below, the HP value is passed to the animator, and a hurt or death voice
 * follows.
 */
using UnityEngine;

public class EnemySteelBattleArmor : EnemyBattleArmor {
	public override void TakeDamage(float d, bool isCritical, Vector3 effPos, Vector3 labelPos, bool weakpoint, bool isAddSP = true, bool isSkill = false) {
		
		if (Time.time - previousDamageTime < minDamageGapTime && !isSkill) {
			return;
		}
		// Only non-skill hits start the gap timer, so skill hits never block later normal hits.
		if (!isSkill) {
			previousDamageTime = Time.time;
		}
		StopMoving ();
		
		PlayerCtrl.Instance.getCurrentBall ().playHitEffect (effPos, isCritical);
		AudioManager.Instance.PlaySfx("SFX_BattleScene_HitMetal", 1f, 1f);
		PlayerCtrl.Instance.AddComboAndSkillPoint(isAddSP);
		
		// On a staff stage, the staff label replaces the damage label and critical doubling is
		// skipped.
		if (Game.instance.IsStaffActiveStage()) {
			FieldUIManager.Instance.AddStaffLabel (this.transform.position, enemyName);
		} else if (isSkill) {
			FieldUIManager.Instance.AddDamageLabel (labelPos, d, DamageType.skill);
		} else if (isCritical) {
			// A critical hit doubles the damage. For example, 15 becomes 30.
			d = (int)(d * 2);
			FieldUIManager.Instance.AddDamageLabel (labelPos, d, DamageType.critical);
		} else {
			FieldUIManager.Instance.AddDamageLabel (labelPos, d, DamageType.normal);
		}
		// HP is checked before subtraction, so Die and the crossfade run only on the hit that
		// crosses zero.
		if (this.HP > 0 && this.HP <= d) {
			animator.CrossFade("Die", 0f);
			this.Die ();
		}
	Game.instance.stagePlayData.addStageDamage((int)d);
		PlayerCtrl.Instance.turnDamage += (int)d;
		Game.instance.stagePlayData.MaxDamagePerHit = Mathf.Max((int)d, Game.instance.stagePlayData.MaxDamagePerHit);

		if(PlayerCtrl.Instance.IsFevering()){
			PlayerCtrl.Instance.feverDamage += (int)d;
		}
		HP -= d;
		if (Indicator) {
			Indicator.HPChange(-d);
		}
		// The animator's "HP" integer is set only once HP has reached zero or below.
		if (HP <= 0) {
			animator.SetInteger ("HP", (int)HP);
		}
		Game.instance.stagePlayData.StageHitCount++;
		ComboIndicator.Instance.AddUpCombo(1);
		if (this.HP > 0) {
			string se = VoiceSelector(VoiceGenre.Hurt);
			AudioManager.Instance.PlaySfx(se, 0.8f, 1f, 0, false, 255);
		} else {
			string se = VoiceSelector(VoiceGenre.Die);
			AudioManager.Instance.PlaySfx(se, 0.5f, 1f, 0f, false, 255);
		}
	}
}
