/*
 * Gives the chaos ball a timed skill window, with its length taken from SP_SKILL_LASTING_TIME by
 * skillLevel. While skillTimeLeft is positive, every enemy it hits gets a CHAOS debuff after the
 * normal hit.
 */
using UnityEngine;

public class ChaosBallCtrl : BallCtrl {
    public readonly float[] SP_SKILL_LEVEL_PROB = { 1000f,1000f,1000f };
    public float[] SP_SKILL_LASTING_TIME = { 100f, 200f, 300f };
    public float[] SP_SKILL_EFFECT_TIME = { 100f, 200f, 300f };

    protected override void Start() {
        base.Start();        
    }

    public override void LaunchSkill(float stillTime= 0.5f) {
        base.LaunchSkill(0.5f);

		skillTimeLeft = SP_SKILL_LASTING_TIME[skillLevel - 1];
		changeAppearance();
    }

    public override void HitEnemy(Collider col, Vector3 effPos, bool weakpoint = false) {
        base.HitEnemy(col, effPos, weakpoint);

        EnemyBase enemy = null;
        if (weakpoint) {
            // A weak-point collider belongs to a child object, so the enemy is looked up on the
            // parent.
            enemy = col.gameObject.GetComponentInParent<EnemyBase>();
        } else {
            enemy = col.gameObject.GetComponent<EnemyBase>();
        }

        if (skillTimeLeft > 0) {
			// Resistance is in thousandths. At skill level 1 (time 100), a resistance of 250 gives
			// 100 × 0.75 = 75, and 1000 gives 0.
			enemy.applyDebuff(EnemyBase.Debuff.CHAOS, SP_SKILL_EFFECT_TIME[skillLevel-1] * (1f - enemy.debuffResistance[(int)EnemyBase.Debuff.CHAOS] / 1000f) );
        }
    }
    
    void changeAppearance() {
        
    }

    public override void SkillOver() {
        
    }
}
