/*
 * Runs the fighter ball's skill, which for a timed period multiplies the ball model and collider
 * by SIZE_LEVEL, plays flames on both hands and switches to the fight animation. SkillOver undoes
 * all of this before calling the base. GetBaseAtk rolls an attack from the level tables and
 * applies the item, endless and buff bonuses. During the skill, weakening is refused, and any
 * weakening already active neither cuts attack to 1 nor outlasts the skill start.
 */
using UnityEngine;

public class FighterBallCtrl : BallCtrl {
    
    ParticleSystem skillFlame1;
    ParticleSystem skillFlame2; 
    
    Animator fighterAnimator;

    public float[] SP_SKILL_LASTING_TIME = { 10, 12, 14 };
    /// <summary>
    /// The unscaled sizes that SkillOver restores; they need to match the prefab's own values.
    /// </summary>
    private float baseSize = 1.5f;
    private float baseColliderRadius = 3f;

    /// <summary>
    /// Indexed by skillLevel − 1. Every entry is 2, so the skill grows the model from 1.5 to 3 and
    /// the collider radius from 3 to 6.
    /// </summary>
    public float[] SIZE_LEVEL = {
        2,
        2,
        2, 2, 2, 2,


    };


    protected override void Start() {
        voicePreName = "fightcat";
        voiceVariety = new int[] { 2, 1 };

        base.Start();

        fighterAnimator = transform.FindChild("ball/ball").GetComponent<Animator>();
        // Depends on the hierarchy path ball/ball/hand_L (and hand_R), with the particle as the
        // first child.
        skillFlame1 = tr.FindChild("ball").FindChild("ball").FindChild("hand_L").GetChild(0).GetComponent<ParticleSystem>();
        skillFlame2 = tr.FindChild("ball").FindChild("ball").FindChild("hand_R").GetChild(0).GetComponent<ParticleSystem>();
    }

    public override void LaunchSkill(float stillTime = 0.5f) {

		base.LaunchSkill(stillTime);


        skillFlame1.Play();
        skillFlame2.Play();
        
        fighterAnimator.CrossFade ("fight",0);

        skillTimeLeft = SP_SKILL_LASTING_TIME[skillLevel-1];
        tr.FindChild("ball").localScale = new Vector3 (baseSize * SIZE_LEVEL[skillLevel-1], baseSize * SIZE_LEVEL[skillLevel-1], baseSize * SIZE_LEVEL[skillLevel-1]);

        tr.GetComponent<SphereCollider>().radius = baseColliderRadius * SIZE_LEVEL[skillLevel -1];
        
        //the skill cuts an active weakening short
        if (weakBuffTime > 0) {
            weakBuffTime = 0.01f;
        }
    }

    public override void SkillOver() {

        skillFlame1.Stop();
        skillFlame2.Stop();

        fighterAnimator.CrossFade ("Init",0);
        tr.FindChild("ball").localScale = new Vector3 ( baseSize, baseSize, baseSize );
        tr.GetComponent<SphereCollider>().radius = baseColliderRadius;
        base.SkillOver();
    }

    public override int GetBaseAtk()
    {
        // Unity's integer Random.Range excludes its upper bound, so adding 1 makes atkTableMax
        // reachable.
        int ret = UnityEngine.Random.Range(atkTableMin[level], atkTableMax[level]+1);

        if (Game.instance.activeGameItem[7]) {
            // Scales attack by 2 minus the HP fraction: full HP leaves it unchanged, half HP gives
            // 1.5×, and zero HP gives 2×.
            float rat = (0f + PlayerCtrl.Instance.hp) / PlayerCtrl.Instance.getUserMaxHP();
            ret =(int)( ret * (2-rat));
        }

        int baseAttack = ret;
        if (Game.instance.ActiveStageId == StageAccessor.ENDLESS_STAGE_ID) {
            baseAttack = ret + StageManager.Instance.endlessAtkPlus[Game.instance.endlessInGameAbilityLevel[4]];
        }

        if (PlayerCtrl.Instance.atkBuffTime > 0) {
            // The buff bonus uses the rolled value, without the endless bonus; for example, a roll
            // of 10 with a scale of 0.5 adds 5.
            baseAttack += (int)(ret * PlayerCtrl.Instance.atkBuffScale);
        }

		//weakening only applies outside the skill
        if (weakBuffTime > 0 && skillTimeLeft <= 0) {
            baseAttack = 1;
        }

		return baseAttack;

    }

    public override void ApplyWeakBuff(float weakBuffScale, float weakBuffTime) {
        //no weakening during the skill
        if (skillTimeLeft > 0) {
            return;
        }

        base.ApplyWeakBuff(weakBuffScale, weakBuffTime);
    }

}
