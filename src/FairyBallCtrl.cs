/*
 * Runs the fairy ball's skill. It sets Time.timeScale to 0, scales and triggers the skill
 * animation and a particle according to SKILL_LEVEL_RANGE, resets the player's poison slow and
 * clears all bullets. When skillLevel is strictly above aoeSkillLevelLimit it also interrupts
 * every enemy, and when it is strictly above charmLevelLimit it forces every enemy AI to taunt.
 */
using UnityEngine;

public class FairyBallCtrl : BallCtrl
{
    public float[] SKILL_LEVEL_RANGE = {
        20, 22, 24, 26, 28, 30
    };
    public int aoeSkillLevelLimit;
    public int charmLevelLimit;

    Transform vfxTr;
    private Animator skillAnimator;
    public GameObject[] skillParticle;
    
    
    protected override void Start()
    {
        voicePreName = "fairyball";
        voiceVariety = new int[] { 4, 2 };
        base.Start();
        
        isSkillTimeLimit = false;
        // Needs a child named VFXSkill with an Animator under it, and Start must run before
        // LaunchSkill, which uses both.
        vfxTr = transform.FindChild("VFXSkill");
        skillAnimator = vfxTr.GetComponentInChildren<Animator>();
    }

    public override void LaunchSkill(float stillTime= 0.5f) {
        // The range is indexed by level (six entries), while the limits below compare against
        // skillLevel.
        ReleashSkill(SKILL_LEVEL_RANGE[level]);
        base.LaunchSkill();

        PlayerCtrl.Instance.poisonSlowTime = 0;

        StageManager.Instance.ClearAllBullets();
        if (skillLevel > aoeSkillLevelLimit) {
            StageManager.Instance.InterruptAllEnemy();
        }
        if (skillLevel > charmLevelLimit) {
            // == charm all enemy
            for (int i = StageManager.Instance.enemyList.Count - 1; i >= 0; i--) {
                GameObject enemyObject = StageManager.Instance.enemyList[i] as GameObject;
                if (enemyObject == null) continue;

                EnemyAIBase ai = enemyObject.GetComponent<EnemyAIBase>();
                ai.ForceToTaunt();                
            }
        }
    }

    void ReleashSkill(float skillRange)
    {
        PrepareForPlay(0.4f);

        Vector3 skillScale = Vector3.one;
        // A range of 20 gives a uniform scale of 2, which is applied to both the animator object
        // and the particle.
        skillScale *= (skillRange / 10);
        vfxTr.localScale = skillScale;
        skillAnimator.SetTrigger("Trigger_Skill");
        

        // Maps level to a particle index, two levels per variant, capped at 2 (level 5 gives 2).
        int particleIndex = level / 2;
        if ( particleIndex > 2) particleIndex = 2;

        GameObject particle = Instantiate(skillParticle[particleIndex], tr.position, Quaternion.identity) as GameObject;
        particle.GetComponent<unTimeScaledParticle>().isPrepared = true;
        particle.transform.localScale = skillScale;


    }

    /* for Time effect TEST */
    public void PrepareForPlay(float stillTime) {
        Time.timeScale = 0;        
    }
}
