/*
 * Runs the bomb ball's skill, which freezes game time, shows an explosion and, once a short
 * real-time countdown ends, restores time and damages everything near the ball. LaunchSkill
 * records the skill and calls Explode, and Explode calls PrepareForPlay to set Time.timeScale to 0
 * and start stillCountDown. Update counts that down with Time.realtimeSinceStartup, because scaled
 * time stands still at zero. When it reaches zero, Update sets the time scale back to 1 and calls
 * DealBombDamage, which clears enemy bullets and hurts enemies inside the radius for the current
 * skillLevel.
 */
using UnityEngine;
using System.Collections;

public class BombBallCtrl : BallCtrl {
    private float lastRealTime;
    public GameObject[] bombEffect;
    /// <summary>
    /// Seconds of real time left in the freeze; zero means no damage is pending.
    /// </summary>
    float stillCountDown;

    public float[] SP_SKILL_LEVEL_RADIUS = { 100f, 150f, 200f };
    public float[] SP_SKILL_LEVEL_POWER_MIN = { 2f, 2.5f, 4f};
    public float[] SP_SKILL_LEVEL_POWER_MAX = { 5f, 5f, 8f };
    public float[] SP_SKILL_LASTING_TIME = new float[3] { 0f, 0f, 0f };

    protected override void Start() {
        lastRealTime = Time.realtimeSinceStartup;
        voicePreName = "bombcat";
        voiceVariety = new int[] { 2, 3 };
        base.Start();

        isSkillTimeLimit = false;
    }

	// Update is called once per frame
    public override void Update() { 
        //pause state
        if (stillCountDown >0) {
            // Subtracts the real time since the previous frame, because Time.deltaTime is zero
            // while timeScale is 0.
            stillCountDown -= (Time.realtimeSinceStartup - lastRealTime);

            if (stillCountDown <= 0) {
                stillCountDown = 0;
                Time.timeScale = 1;
                DealBombDamage();
            }            
        }
        // Updated on every frame, even with no countdown, so the first countdown step never
        // subtracts a long stale gap.
        lastRealTime = Time.realtimeSinceStartup;

        base.Update();
    }

    /// <summary>
    /// Deals no damage itself; the damage comes later from Update once the freeze ends.
    /// </summary>
    public override void LaunchSkill(float stillTime = 0.5f) {
        Game.instance.stagePlayData.addStageSkillCount(1);

		AchievementManager.Instance.AddAchiveCnt("skill_cnt_" + ballId, 1);
        ballFX.SkillRelease();
        Explode();
        PlayVoice(VOICETYPE.SKILL);
    }

    //damage to bullets and enemies within the blast radius
    private void DealBombDamage() {        
        ArrayList bulletList = StageManager.Instance.bulletList;
        int count = bulletList.Count;
        // Walks backwards so that an entry removed from the list during the loop does not shift
        // entries still to visit.
        for (int i = count - 1; i >= 0; i--) {
            var obj = bulletList[i] as GameObject;
            if (obj == null) {
                continue;
            }

            //distance from skill center
            float distance = Vector3.Distance(obj.transform.position, tr.position);
            // skillLevel runs from 1 to 3 and indexes the per-level arrays; at level 1 the radius
            // is 100.
            if (distance > SP_SKILL_LEVEL_RADIUS[skillLevel - 1]) {
                continue;
            }

            //clear bullet
            var bullet = obj.GetComponent<EnemyBulletBase>();
            bullet.TakeDamage(99999f, true);

        }

        //killed enemy make combo  
        for (int i = StageManager.Instance.enemyList.Count - 1; i >= 0; i--) {
            var obj = StageManager.Instance.enemyList[i] as GameObject;
            if (obj == null) {
                continue;
            }

            //distance from skill center
            float distance = Vector3.Distance(obj.transform.position, tr.position);
            if (distance > SP_SKILL_LEVEL_RADIUS[skillLevel - 1]) {
                continue;
            }
            
            //make combo
            canCombo = true;

			//judge attack power
            float atkRat = SP_SKILL_LEVEL_POWER_MAX[skillLevel - 1] - (SP_SKILL_LEVEL_POWER_MAX[skillLevel - 1] - SP_SKILL_LEVEL_POWER_MIN[skillLevel - 1]) * distance / SP_SKILL_LEVEL_RADIUS[skillLevel - 1];

            EnemyBase enemy = obj.GetComponent<EnemyBase>();
			AudioManager.Instance.PlaySfx("SFX_BattleScene_HitEnemy", 1f, 1f, 0f, false, 255);

            // The multiplier falls linearly from the maximum at the centre to the minimum at the
            // edge. At skill level 1 (max 5, min 2, radius 100), an enemy 50 away gets 5 −
            // 3·50/100 = 3.5, so a base attack of 10 deals ceil(35) = 35.
            int damage = Mathf.CeilToInt(GetBaseAtk() * atkRat);

            enemy.TakeDamage(damage, false, enemy.transform.position, enemy.transform.position);
        }
    }


    void Explode() {
        PrepareForPlay(0.4f);
        // The effect is picked by level, not skillLevel, so bombEffect needs an entry for every
        // level.
        GameObject effect = Instantiate(bombEffect[level]) as GameObject;
		effect.GetComponent<VFX_Explosion>().SetSkillLevel(level);
        effect.GetComponent<unTimeScaledParticle>().isPrepared = true;
        // The effect sits at ground height (y = 0) under the ball.
        Vector3 center = new Vector3(transform.position.x, 0f, transform.position.z);
        effect.transform.position = center;

		AudioManager.Instance.PlaySfx("ball_explode_1", -1f, 1f, 0f, false, 255);
    }

    /* for Time effect TEST */
    public void PrepareForPlay(float stillTime) {
        lastRealTime = Time.realtimeSinceStartup;

        // Freezes scaled-time gameplay; Update counts down stillTime seconds of real time and then
        // restores the scale to 1.
        Time.timeScale = 0;
        stillCountDown = stillTime;
    }
}
