/*
 * Drives a small flying enemy that charges up and then hits the player with an instant beam
 * instead of a projectile. Each frame, Update runs the base enemy logic first and then
 * ProcessAttackCharge. ProcessAttackCharge counts the charge timer down only while the animator is
 * fully settled in the attack-charge state, and fires the end trigger once the timer runs out. The
 * charge fraction is pushed to the enemy's indicator every frame. When the animation calls
 * GenerateAttackBullet, the beam, damage, hit VFX, sound and damage label are all applied in that
 * same call.
 */
using UnityEngine;

public class EnemyBeamLittleUFO : EnemyBase
{
    public GameObject roarVFXPrefab;
    public GameObject vfx_hit;
    
    protected int chargeSFXChannelNum;
    protected VFXControl chargeVFX;
    private VFXBeam beam;

    protected override void Awake()
    {
        base.Awake();
        // A child named "chargeVFX" carrying a VFXControl must exist, or this lookup fails and the
        // enemy never gets its charge effect.
        chargeVFX = transform.FindChild("chargeVFX").GetComponent<VFXControl>();
        beam = GetComponent<VFXBeam>();
    }
    
    protected override void Update()
    {
        // Enemy Update Process
        base.Update();
        
        // Update Charge VFX
        ProcessAttackCharge();
    }
    
    protected void ProcessAttackCharge()
    {
        // confirm that animator exists
        if (animator)
        {
            // The transition check keeps the countdown from starting while the animator is still
            // blending into the charge state.
            if (getCurrentAnimatorHash() == NAME_HASH_ATTACK_CHARGE && !animator.IsInTransition(0))
            {
                // attack charge
                if (AttackChargeTime > 0.0f)
                {
                    // play vfx
                    if (!chargeVFX.isPlaying) {
                        // The isPlaying guard makes the VFX and the charge sound start once per
                        // charge rather than every frame.
                        chargeVFX.Play();
                        AudioManager.Instance.PlayCommonSfx("cat_charge_short", 0.5f, 1f);
                    }
                    
                    // Look Player
                    transform.rotation = Quaternion.LookRotation((PlayerCtrl.Instance.transform.position - transform.position).normalized);
                    
                    // wait for specific time to attack
                    AttackChargeTime -= Time.deltaTime * SpeedScale;
                }
                else {
                    // Reached once the timer is at or below zero; the trigger moves the animator
                    // out of the charge state, and the else branch below then resets the timer.
                    animator.SetTrigger("AttackCharge01End");
                }
            }
            else
            {
                // Leaving the charge state stops the VFX and the shared common SFX channel, and
                // refills the timer so the next charge starts from the full ATTACK_CHARGE_TIME.
                if (chargeVFX.isPlaying)
                {
                    chargeVFX.Stop();
                    AudioManager.Instance.stopCommonSfx();
                }
                
                // initial value
                AttackChargeTime = ATTACK_CHARGE_TIME;
            }
        }
        
        // Fraction of charge done, from 0 with a full timer up to 1 at zero; e.g.
        // ATTACK_CHARGE_TIME 2 with 0.5 left gives (2 - 0.5) / 2 = 0.75. This runs even when there
        // is no animator.
        Indicator.SPChange((ATTACK_CHARGE_TIME - AttackChargeTime) / ATTACK_CHARGE_TIME);
    }
    
    public override void TakeDamage(float d, bool isCritical, Vector3 effPos, Vector3 labelPos, bool weakpoint, bool isAddSP = true, bool isSkill = false)
	{
        base.TakeDamage(d, isCritical, effPos, labelPos, weakpoint, isAddSP, isSkill);
       
        // HP is read after the base call has applied the damage, so the killing hit plays the die
        // voice and not the hurt voice.
        if (HP > 0) {
            string sfxname = VoiceSelector(VoiceGenre.Hurt);
            AudioManager.Instance.PlaySfx(sfxname, 0.8f, 1f, 0f);
        }
        else {
            string sfxname = VoiceSelector(VoiceGenre.Die);
            AudioManager.Instance.PlaySfx(sfxname, 0.5f, 1f, 0f);
        }
    }
	
    public override void applyDebuff(Debuff debuff, float debuffTime)
    {
        base.applyDebuff(debuff, debuffTime);
    }
    
    public override void applySlow(float slowScale)
    {
        base.applySlow(slowScale);
    }
    
    public override void LaunchAttack(int attackId)
    {
        base.LaunchAttack(attackId);        
    }
    
    public override void GenerateAttackBullet(int id)
    {
        // The beam is only visual and lasts 0.25; the damage is applied right here, so nothing
        // travels toward the player.
        beam.ShootBeam(PlayerCtrl.Instance.tr.position, 0.25f);
        // Damage is skipped once the player's HP is already zero, but the hit VFX, sound and
        // damage label below still play.
        if (PlayerCtrl.Instance.hp > 0) {
            PlayerCtrl.Instance.TakeDamage(getAttack());
        }
        vfx_hit.Spawn(PlayerCtrl.Instance.tr.position, Quaternion.identity);
        AudioManager.Instance.PlaySfx("ball_hit_enemy");
        FieldUIManager.Instance.AddDamageLabel(PlayerCtrl.Instance.tr.position, getAttack(), DamageType.normal);    }
    
    protected Vector3 GetBulletPosition(Transform trans)
    {
        Vector3 pos = trans.position;
        pos.y = 9;
        pos.z -= 3.0f;
        
        return pos;
    }

    protected override void PlayDieEffect()
    {
        Transform model = transform.Find("model");
        // The direction to the camera is measured from the "model" child, but the offset is
        // applied from the enemy's root: 5 units toward the camera, then 5 units up.
        Vector3 vecDist = Camera.main.transform.position - model.position;
            
        vecDist = vecDist.normalized * 5;
        vecDist += transform.position;
        vecDist.y += 5.0f;
            
        DieVFXPrefab.Spawn(vecDist, Quaternion.identity);
    }

    public override void Died()
    {
        // Removal is handed to the base coroutine with a 0.1 s delay rather than done at once.
        StartCoroutine(RemoveEnemyCoroutine(0.1f));
    }
}
