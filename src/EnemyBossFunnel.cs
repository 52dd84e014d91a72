/*
 * Drives a drone tied to a boss UFO. ActiveFunnel starts its charge animation; while charging, the
 * drone shows charge VFX, moves toward destPos and feeds charge time to the boss every frame. A
 * hit during the charge plays the hurt animation, takes the drone off the boss's active count and
 * resets the boss cooldown. When the last active drone is hit, the boss's beam charge stops.
 * Outside the charge state, hits only make a metal sound.
 */
using UnityEngine;

public class EnemyBossFunnel : EnemyBase
{
    public EnemyBossUFO boss;
    protected VFXControl chargeVFX;
    Transform shadowSpriteTr;
    // Set by the hit that takes this drone off the boss's active count; cleared when it charges again.
    bool chargeHit;

    protected static int NAME_HASH_CHARGE = Animator.StringToHash("Base Layer.Charge");
    protected static int NAME_HASH_CLOSED = Animator.StringToHash("Base Layer.Closed");
    
    protected override void Awake()
    {
        base.Awake();
        chargeVFX = transform.FindChild("chargeVFX").GetComponent<VFXControl>();
        shadowSpriteTr = transform.FindChild("model/shadowsprite");
        // The shadow sprite stays hidden until the drone's first charge starts.
        shadowSpriteTr.gameObject.SetActive(false);
    }
    
    protected override void OnSpawned(ObjectPool pool)
    {   
        base.OnSpawned(pool);        
        Indicator.HideIndicators();
        // Counted hits are throttled to one per second unless they come from a skill.
        minDamageGapTime = 1.0f;
    }
    
    protected override void Start()
    {
        // Start builds its own indicator instead of running the base Start, and keeps it hidden.
        Indicator = FieldUIManager.Instance.AddIndicator(this, false);
        Indicator.Reset();
        Indicator.HideIndicators();
        minDamageGapTime = 1.0f;
    }
    
    protected override void Update()
    {
        base.Update();
        
        // Process if boss is dead
        if (boss == null || boss.HP <= 0)
        {
            return;
        }
        
        // Update Charge VFX
        ProcessAttackCharge();
        
    }
    
    protected void ProcessAttackCharge()
    {
        // confirm that animator exists
        if (animator)
        {
            if (getCurrentAnimatorHash() == NAME_HASH_CHARGE && !animator.IsInTransition(0))
            {
                if (!chargeVFX.isPlaying) {
                    chargeVFX.Play();
                    shadowSpriteTr.gameObject.SetActive(true);
                }
                // Every charging drone adds its own scaled frame time; e.g. two drones at 60 fps
                // with SpeedScale 1 add about 2/60 s per frame.
                boss.ChargeFromFunnel(Time.deltaTime * SpeedScale);
            }
            else
            {
                if (chargeVFX.isPlaying)
                    chargeVFX.Stop();
            }
        }
    }
    
    public override void TakeDamage(float d, bool isCritical, Vector3 effPos, Vector3 labelPos, bool weakpoint, bool isAddSP = true, bool isSkill = false)
    {
        // Outside the charge state a hit only plays a metal sound: no damage, combo or skill
        // point.
        if (getCurrentAnimatorHash() != NAME_HASH_CHARGE)
        {
            AudioManager.Instance.PlaySfx("SFX_BattleScene_HitMetal");
            return;
        }
        
        if (Time.time - previousDamageTime < minDamageGapTime && !isSkill)
        {
            return;    
        }
        
        previousDamageTime = Time.time;
        
        // Send particle effect
        PlayerCtrl.Instance.getCurrentBall().playHitEffect(effPos, isCritical);
        AudioManager.Instance.PlaySfx("SFX_BattleScene_HitEnemy");
        
        PlayerCtrl.Instance.AddComboAndSkillPoint(isAddSP);
		Game.instance.stagePlayData.StageHitCount++;
		ComboIndicator.Instance.AddUpCombo(1,0);
        // Play hit anim
        this.animator.SetTrigger("TriggerHurt");
        
        // Notify boss, once per charge: the drone is still in its charge state until the hurt
        // animation starts, so a second hit can land before then.
        if (chargeHit) {
            return;
        }
        // The boss cooldown is reset to its maximum on each drone's first hit of a charge.
        chargeHit = true;
        this.boss.activeFunnelNum--;
        this.boss.coolDownTime = this.boss.coolDownTimeMax;
        
        // Hitting the last active drone ends the boss's beam charge.
        if (this.boss.activeFunnelNum == 0) {
            this.boss.BeamChargeStopped();
        }
    }
    
    public void ActiveFunnel()
    {
        // The flag is cleared before the charge trigger, so the next charge can again lower the
        // boss's count.
        chargeHit = false;
        this.animator.SetTrigger("TriggerCharge");
    }

    public override void meetObstacle(Collider collider)
    {
    }
    
    protected override void UpdateTransform()
    {
        if (animator == null) {
            return;
        }
        // The drone moves only while in the charge state.
        if (getCurrentAnimatorHash() != NAME_HASH_CHARGE)
        {
            return;
        }
           
        Vector3 curPos = this.transform.position;
        Vector3 newPos = Vector3.MoveTowards(curPos, destPos, MoveSpeed * Time.deltaTime * SpeedScale);
        // Within 0.15 units the drone snaps onto destPos and asks its AI for the next command,
        // every frame until a new destPos is set.
        if ((curPos - destPos).magnitude > 0.15f) {
            transform.rotation = Quaternion.LookRotation (Vector3.back);
            transform.position = newPos;
        }
        else {
            this.transform.position = destPos;
            this.GetComponent<EnemyAIBossFunnel>().GenerateNextCommand();
        }
    }
    
    public override void MoveToDest(Vector3 dest)
    {
        // The given height is ignored; drones always fly at Y_OFFSET + 7.2.
        this.destPos = new Vector3(dest.x, EnemyBase.Y_OFFSET + 7.2f, dest.z);
    }
    
    public override void ForceToDie()
    {
        // ForceToDie calls Died directly, with no die animation.
        Died();
    }

    public bool isClosed() {
        return getCurrentAnimatorHash() == NAME_HASH_CLOSED;
    }
}
