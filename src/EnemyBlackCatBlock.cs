/*
 * A black cat variant that acts as a blocker. It takes no damage, since TakeDamage never calls the
 * base and only plays a wall-hit sound when the hit is not a skill. It has no clone skill, charges
 * at an unscaled speed, and dies through ForceToDie, which jumps the animator straight to Die.
 */
using UnityEngine;

public class EnemyBlackCatBlock : EnemyBlackCat
{
    protected override void Start()
    {
        autoDie = true;
    }
    
    public override void Skill()
    {
        // dummy
    }
    
    protected override void PlayDieEffect()
    {
        Transform chest = transform.Find("model/hip/spine/chest");
        Vector3 vecDist = Camera.main.transform.position - chest.position;
            
        vecDist = vecDist.normalized * 5;
        vecDist += transform.position;
        vecDist.y += 5.0f;
            
        Instantiate(DieVFXPrefab, vecDist, Quaternion.identity);
    }
    
    public override void TakeDamage(float d, bool isCritical, Vector3 effPos, Vector3 labelPos, bool weakpoint, bool isAddSP = true, bool isSkill = false)
    {
        if (!isSkill)
            AudioManager.Instance.PlaySfx("se_ballHitWall1");
    }
    
    public override void ForceToDie() {
        animator.CrossFade("Die", 0.0f);
        // A crossfade of 0 switches to the Die state at once, before Die runs.
        Die();
    }

    public override float GetCurrentSpeedScale() {
        return 1.0f;
    }
}
