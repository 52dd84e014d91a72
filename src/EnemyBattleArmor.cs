/*
 * Drives a drill-tank boss on top of EnemyBase. Each frame it runs the base update, handles a
 * charge state that turns toward the player and fills a gauge, and counts down the skill cooldown.
 * The drill attack only goes ahead while the model's drill part is visible. Firing spawns a pooled
 * drill bullet and hides that part, and ResetDrill shows it again two seconds later.
 */
using UnityEngine;
using System.Collections;

public class EnemyBattleArmor : EnemyBase {
    public GameObject bullet01Prefab;
    public GameObject funnelPrefab;
    public GameObject bulletDrillPrefab;
    public GameObject roarVFXPrefab;
    public GameObject roar2VFXPrefab;

    protected VFXControl chargeVFX;

    //スキルのクールダウン
    public float SKILL_COOL_DOWN = 3.0f;
    float skillCoolDown;

    protected int chargeSFXChannelNum;

    //初期化
    protected override void Awake() {
        base.Awake();
        // Needs a child named chargeVFX that carries a VFXControl, or this lookup throws.
        chargeVFX = transform.FindChild("chargeVFX").GetComponent<VFXControl>();
    }
    //更新
    protected override void Update() {
        base.Update();
        ProcessAttackCharge();
        //スキルクールダウン
        if (skillCoolDown > 0) {
            // Cooldown drops by game seconds, so 3.0 lasts three seconds and holds while paused.
            skillCoolDown -= Time.deltaTime;
            if (skillCoolDown < 0) {
                skillCoolDown = 0;
            }
        }
    }

    //ボス専用：チャージ処理
    protected void ProcessAttackCharge() {
        if (animator) {
            // The IsInTransition check stops the countdown while the animator is still blending
            // into the charge state.
            if (getCurrentAnimatorHash() == EnemyBase.NAME_HASH_ATTACK_CHARGE && !animator.IsInTransition(0)) {
                if (AttackChargeTime > 0) {
                    // Effect and sound start on the first counted frame only, because later frames
                    // see isPlaying.
                    if (!chargeVFX.isPlaying) {
                        chargeVFX.Play();
                        AudioManager.Instance.PlayCommonSfx("cat_charge_short", 0.5f, 1f, 0f);
                    }
                    transform.rotation = Quaternion.LookRotation((PlayerCtrl.Instance.transform.position - transform.position).normalized);
                    // Scaled by GetCurrentSpeedScale, so a lower speed scale stretches the charge
                    // in real seconds.
                    AttackChargeTime -= Time.deltaTime * GetCurrentSpeedScale();
                } else {
                    // At zero or below, the end trigger is set every frame until the animator
                    // leaves the charge state.
                    animator.SetTrigger("AttackCharge01End");
                }
            } else {
                if (chargeVFX.isPlaying) {
                    chargeVFX.Stop();
                    AudioManager.Instance.stopCommonSfx();
                }
                // Resetting here makes the next charge start full. The gauge shows elapsed over
                // total, so ATTACK_CHARGE_TIME 4 with 1 second left reads (4-1)/4 = 0.75.
                AttackChargeTime = ATTACK_CHARGE_TIME;
            }
        }

        //ゲージ管理
        Indicator.SPChange((ATTACK_CHARGE_TIME - AttackChargeTime) / ATTACK_CHARGE_TIME);
    }


    //攻撃発動
    public override void LaunchAttack(int attackId) {
        Transform drillTrans = transform.FindChild("model").FindChild("blackcatTank:drill1");
        GameObject drillObj = drillTrans.gameObject;
        // Skips the attack while the drill is hidden, between a shot and the ResetDrill delay.
        if (!drillObj.activeSelf) {
            return;
        }
        base.LaunchAttack(attackId);
    }

    //攻撃弾
    public override void GenerateAttackBullet(int id) {
        Transform drillTrans = transform.FindChild("model").FindChild("blackcatTank:drill1");
        GameObject drillObj = drillTrans.gameObject;
        if (!drillObj.activeSelf) {
            return;
        }

        transform.LookAt(PlayerCtrl.Instance.transform.position);

        //弾を生成
        Vector3 bulletPos = GetBulletPosition(transform);
        // Spawns at the drill bone but aims from the enemy's pivot toward the player.
        GameObject cloneBullet = ObjectPoolExtensions.Spawn(bulletDrillPrefab, bulletPos, Quaternion.LookRotation((PlayerCtrl.Instance.transform.position - transform.position).normalized));
        cloneBullet.GetComponent<EnemyBulletBase>().SetParentEnemy(this);
        cloneBullet.GetComponent<EnemyBulletBase>().speed = bulletSpeed;
        // After registering, the drill is hidden, which blocks further shots until ResetDrill
        // runs.
        StageManager.Instance.bulletList.Add(cloneBullet);

        //ドリルを消す
        drillObj.SetActive(false);
    }
    //弾の発射位置
    protected Vector3 GetBulletPosition(Transform trans) {
        return transform.FindChild("model").FindChild("blackcatTank:root").FindChild("blackcatTank:body").FindChild("blackcatTank:drill 1").position;
    }

    protected Vector3 GetMissilePosition(Transform trans) {
        return transform.FindChild("model").FindChild("blackcatTank:root").FindChild("blackcatTank:body").FindChild("blackcatTank:catapult").position;
    }

    public override void TakeDamage(float d, bool isCritical, Vector3 effPos, Vector3 labelPos, bool weakpoint, bool isAddSP = true, bool isSkill = false) {

        base.TakeDamage(d, isCritical, effPos, labelPos, weakpoint, isAddSP, isSkill);
        // HP is read after the base has applied the damage, so the killing hit plays the die voice
        // at lower volume.
        if (HP > 0) {
            string voice = VoiceSelector(VoiceGenre.Hurt);
            AudioManager.Instance.PlaySfx(voice, 0.8f, 1f, 0f, false, 255);
        } else {
            string voice = VoiceSelector(VoiceGenre.Die);
            AudioManager.Instance.PlaySfx(voice, 0.5f, 1f, 0f, false, 255);
        }
    }
    //スキル
    public override void Skill() {

        //クールダウン中はreturn
        if (skillCoolDown > 0) {
            return;
        }
        // Only an accepted call restarts the cooldown, so calls during cooldown don't extend it.
        skillCoolDown = SKILL_COOL_DOWN;

        animator.SetTrigger("SkillTrigger");
    }
    public override void UseSkill(int skillId) {
        //砲台生成
        GameObject cloneFunnel = ObjectPoolExtensions.Spawn(funnelPrefab, funnelPrefab.transform.position, funnelPrefab.transform.rotation);
        Vector3 cloneFunnelPos = cloneFunnel.transform.localPosition;
        Quaternion cloneFunnelRot = cloneFunnel.transform.localRotation;
        Vector3 cloneFunnelScale = cloneFunnel.transform.localScale;
        // By default SetParent keeps the world pose. Writing the saved local values back makes the
        // prefab's transform an offset from blackcatTank:root.
        cloneFunnel.gameObject.transform.SetParent(transform.FindChild("model").FindChild("blackcatTank:root"));
        cloneFunnel.transform.localPosition = cloneFunnelPos;
        cloneFunnel.transform.localRotation = cloneFunnelRot;
        cloneFunnel.transform.localScale = cloneFunnelScale;
    }
    //ドリルを戻す
    public void ResetDrill() {
        // Each call starts its own timer.
        StartCoroutine(ResetDrillCoroutine(2f));
    }
    IEnumerator ResetDrillCoroutine(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        transform.FindChild("model").FindChild("blackcatTank:drill1").gameObject.SetActive(true);
    }

    //死亡時の演出
    protected override void PlayDieEffect() {
        Transform model = transform.Find("model");
        // Puts the effect 5 units from the enemy toward the camera, then 5 higher. With the camera
        // at (0,10,-10) and the enemy at the origin, this gives (0,3.54,-3.54) and then
        // (0,8.54,-3.54).
        Vector3 epos = Camera.main.transform.position - model.position;
        epos = epos.normalized * 5f;
        epos += transform.position;
        epos.y += 5f;
        ObjectPoolExtensions.Spawn(DieVFXPrefab, epos, Quaternion.identity);
    }
    //死亡時の処理
    public override void Died() {
        StartCoroutine(RemoveEnemyCoroutine(0.1f));
    }

}
