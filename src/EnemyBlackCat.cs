/*
 * Drives the black cat enemy, which charges up, fires a bullet at the player and has a clone
 * skill. Each frame, ProcessAttackCharge runs after the base Update and counts the charge down
 * while the animator is settled in the attack-charge state. SkillPrepare plays the clone-prepare
 * animation and a sound. Skill then starts CloneCoroutine, which freezes game time, zooms the
 * camera in, hides the cat and, once time resumes, spawns two clones in enemy rects 1 and 2 while
 * moving the cat itself to rect 0. Bullets created by GenerateAttackBullet are added to the stage
 * manager's bullet list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyBlackCat : EnemyBase
{
    public GameObject CloneSkillVFXPrefab;
    public GameObject bullet01Prefab;
    public GameObject roarVFXPrefab;
    public GameObject roar2VFXPrefab;
    protected VFXControl chargeVFX;
    protected int chargeSFXChannelNum;

    protected float cloneRadius = 10.0f;

    /// <summary>
    /// EnemyBlackCatClone.Skill spawns nothing once the stage's enemy count reaches this value.
    /// </summary>
    public int maxEnemyNumOnField = 10;
	
    protected override void Awake()
    {
        base.Awake();
        chargeVFX = transform.FindChild("chargeVFX").GetComponent<VFXControl>();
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
            // Unlike a fixed SpeedScale, the countdown below uses the overridable
            // GetCurrentSpeedScale, which EnemyBlackCatBlock pins to 1.
            if (getCurrentAnimatorHash() == NAME_HASH_ATTACK_CHARGE && !animator.IsInTransition(0))
            {
                // attack charge
                if (AttackChargeTime > 0.0f)
                {
                    // play vfx
                    if (!chargeVFX.isPlaying) {
                        chargeVFX.Play();
                        AudioManager.Instance.PlayCommonSfx("cat_charge_short", 0.5f, 2f);
                    }
                    
                    // Look Player
                    transform.rotation = Quaternion.LookRotation((PlayerCtrl.Instance.transform.position - transform.position).normalized);
                    
                    // wait for specific time to attack
                    AttackChargeTime -= Time.deltaTime * GetCurrentSpeedScale();
                }
                else {
                    animator.SetTrigger("AttackCharge01End");
                }
            }
            else
            {
                if (chargeVFX.isPlaying) {
                    chargeVFX.Stop();
                    AudioManager.Instance.stopCommonSfx();
                }
                
                // initial value
                AttackChargeTime = ATTACK_CHARGE_TIME;
            }
        }
        
        // The indicator is checked before use because it may not be set on this enemy.
        if (Indicator)
        {
            Indicator.SPChange((ATTACK_CHARGE_TIME - AttackChargeTime) / ATTACK_CHARGE_TIME);
        }
    }
    
	public override void LaunchAttack(int attackId)
    {
        base.LaunchAttack(attackId);
    }
    
    public override void GenerateAttackBullet(int id)
    {
        Vector3 bulletPos = GetBulletPosition(this.transform);
        // The bullet starts at the fixed-height anchor from GetBulletPosition, but its facing is
        // the direction from the cat's root to the player, not from the spawn point.
        GameObject bullet = bullet01Prefab.Spawn(bulletPos, Quaternion.LookRotation((PlayerCtrl.Instance.transform.position - this.transform.position).normalized));
        EnemyBulletBase bulletComp = bullet.GetComponent<EnemyBulletBase>();
        bulletComp.SetParentEnemy(this);
        // The bullet takes its speed from this enemy's bulletSpeed, so subclasses that change
        // bulletSpeed also change their bullets.
        bulletComp.speed = bulletSpeed;

        StageManager.Instance.bulletList.Add(bullet);
    }
    
    public void RoarToClear()
    {
        // Uses the same anchor as bullets (height 9, 3 units toward -z), pushed 2 more units
        // toward -z.
        Vector3 vfxPos = GetBulletPosition(this.transform);
        vfxPos.z -= 2.0f;
        Instantiate(roar2VFXPrefab, vfxPos, Quaternion.identity);
    }
    
    public override void SkillPrepare()
    {
        base.SkillPrepare();
        animator.SetTrigger("ClonePrepareTrigger");
        AudioManager.Instance.PlaySfx("cat_angry", -1f);
    }
    
    public override void Skill()
    {
        base.Skill();
        StartCoroutine(CloneCoroutine());
    }
    
    IEnumerator CloneCoroutine()
    {
        // Time.timeScale goes to 0 just below, so the animator must run on unscaled time or the
        // skill animation would freeze.
        animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        animator.SetTrigger("UseSkill01");

        // All waits until time resumes are measured in real time, because WaitForSeconds uses
        // scaled time and would never finish while timeScale is 0.
        float rTime = Time.realtimeSinceStartup;
        Time.timeScale = 0.0f;
        
        CameraWork.Instance.CloseUpTo(transform, 0.5f, null);
        
        float waitTime = 1.2f;
        while (true)
        {
            // This loop yields every frame until 1.2 real seconds have passed since rTime.
            if (Time.realtimeSinceStartup - rTime > waitTime) break;
            yield return null;
        }
        
        rTime = Time.realtimeSinceStartup;
        isSkilling = true;
        
        Vector3 vfxPos = GetVFXPosition(this.transform);
        vfxPos.z -= 2.0f;
        GameObject skillEffect = Instantiate(CloneSkillVFXPrefab, vfxPos, Quaternion.identity) as GameObject;
        skillEffect.GetComponent<unTimeScaledParticle>().isPrepared = true;
        // The collider stays off while the cat is hidden and moved, and is turned back on after it
        // reappears at rect 0.
        collider.enabled = false;
        
        waitTime = 0.5f;
        while (true)
        {
            if (Time.realtimeSinceStartup - rTime > waitTime) break;
            yield return null;
        }      
        
        rTime = Time.realtimeSinceStartup;
        // The cat vanishes here, mid-effect, and the camera starts easing back out over 1 s.
        HideEnemy();
        
        CameraWork.Instance.ResetCloseUp(1.0f, null);
        
        waitTime = 0.5f;
        while (true)
        {
            if (Time.realtimeSinceStartup - rTime > waitTime) break;
            yield return null;
        }
        rTime = Time.realtimeSinceStartup;
        
        // Time must resume before the WaitForSeconds calls below, which would otherwise never
        // complete.
        Time.timeScale = 1.0f;
        animator.updateMode = AnimatorUpdateMode.Normal;
        
        // Appear to darkness
        for (int i = 0; i < 3; ++i)
            Instantiate(CloneSkillVFXPrefab, WayFinder.enemyRect[i].vec3center(), Quaternion.identity);

            
        yield return new WaitForSeconds(0.5f);
        
        // Clones are created in rects 1 and 2 after the darkness VFX has marked rects 0 to 2. The
        // array keeps them so that any slot left empty (null) by CreateEnemy can be skipped later.
        GameObject[] generatedCloneCat = new GameObject[2];
        
        // Generate two cats
        for (int i = 0; i < 2; ++i)
            generatedCloneCat[i] = StageManager.Instance.CreateEnemy(0, "enemyBlackCatClone", WayFinder.enemyRect[i+1].vec3center(), Quaternion.LookRotation(Vector3.back), 0, 1, this.level, (int)this.bulletSpeed);
            
        // The original cat takes rect 0, the one slot the clones do not use.
        transform.position = WayFinder.enemyRect[0].vec3center();
        transform.GetComponent<Collider>().enabled = true;
        
        ShowEnemy();
        animator.SetTrigger("Skill01End");
        isSkilling = false;

        yield return new WaitForSeconds(1.0f);
        
        // After a 1 s pause, each clone that exists is given its rect number (1 or 2, matching
        // where it spawned) before it starts moving. The original cat starts moving last.
        if (generatedCloneCat[0] != null)
        {
            generatedCloneCat[0].GetComponent<WayFinder>().rectNum = 1;
            generatedCloneCat[0].GetComponent<EnemyBlackCat>().MoveToPattern();
        }
        
        if (generatedCloneCat[1] != null)
        {
            generatedCloneCat[1].GetComponent<WayFinder>().rectNum = 2;
            generatedCloneCat[1].GetComponent<EnemyBlackCat>().MoveToPattern();
        }
        
        MoveToPattern();
    }
    
    protected Vector3 GetBulletPosition(Transform trans)
    {
        Vector3 pos = trans.position;
        pos.y = 9;
        pos.z -= 3.0f;
        
        return pos;
    }
    
    public override void TakeDamage(float d, bool isCritical, Vector3 effPos, Vector3 labelPos, bool weakpoint, bool isAddSP = true, bool isSkill = false)
    {
        // The charge sound is cut on any hit during a charge, before damage is applied; the VFX
        // keeps playing until ProcessAttackCharge sees the state change.
        if (chargeVFX.isPlaying)
            AudioManager.Instance.stopCommonSfx();
        
        base.TakeDamage(d, isCritical, effPos, labelPos, weakpoint, isAddSP, isSkill);
            
        // Voices stay silent both while in the PrepareClone state and while transitioning into it.
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("PrepareClone") && !animator.GetNextAnimatorStateInfo(0).IsName("PrepareClone")) { // from prepare clone to charge attack, there are gaps where those conditions do not apply
            if (HP > 0) {
                string sfxname = VoiceSelector(VoiceGenre.Hurt);
                AudioManager.Instance.PlaySfx(sfxname, 0.8f, 1f, 0f);
            }
            else {
                string sfxname = VoiceSelector(VoiceGenre.Die);
                AudioManager.Instance.PlaySfx(sfxname, 0.5f, 1f, 0f);
            }
        }
    }

    protected override void PlayDieEffect()
    {
        // do not play dieing effect
    }
}
