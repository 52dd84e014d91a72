/*
 * Runs the ninja ball's skill, which spawns clone balls through PlayerCtrl for a timed period.
 * Each clone copies this ball's speed range, collider radius, scale, critical rates, level and
 * poison slowdown, and starts in a random direction. The clone count and duration come from
 * skillLevel. HitEnemy replaces the base hit handling: it works only when isCollided is set,
 * scales damage while the skill lasts, bounces off the enemy's capsule when the enemy is hit from
 * the front, and then applies the damage.
 */
using UnityEngine;

public class CloneBallCtrl : BallCtrl {
    string[] ninjaPrefabName = {
        "Prefabs/Ball/ninjaBall1",
        "Prefabs/Ball/ninjaBall2",
        "Prefabs/Ball/ninjaBall3"
    };

    /// <summary>
    /// Indexed by skillLevel − 1; each clone takes the prefab name at its own index, so a count
    /// above 3 would run past ninjaPrefabName.
    /// </summary>
    public int[] SP_SKILL_LEVEL_BALL_COUNT = { 1,2,2 };
    public float[] SP_SKILL_LASTING_TIME = {5,5,8 };

    protected override void Start() {
        voicePreName = "ninja";
        voiceVariety = new int[] { 1, 1 };

		closeBattingZoneWhileSkilling = true;

        base.Start();
    }

    public override void LaunchSkill(float stillTime = 0.5f) {
        base.LaunchSkill(0.5f);

        //judge acttime
        skillTimeLeft = SP_SKILL_LASTING_TIME[skillLevel-1];

        cloneBalls(SP_SKILL_LEVEL_BALL_COUNT[skillLevel-1], skillTimeLeft);
    }

    void cloneBalls(int count, float skillTime) {
        for (int i = 0; i < count; i++) {
            var clone = PlayerCtrl.Instance.CreateCloneBall(level, skillLevel, ninjaPrefabName[i],skillTime-1);
            
            clone.GetComponent<BallFXControl>().EnableBallVFXs();

            
            // Picks a random point in the playfield bounds, using the rectangle's y range as world
            // z, and normalizes it into a direction measured from the world origin.
            float x = Random.Range(MainGameCtrl.instance.bounding.xMin,MainGameCtrl.instance.bounding.xMax);
            float z = Random.Range(MainGameCtrl.instance.bounding.yMin,MainGameCtrl.instance.bounding.yMax);
            Vector3 cloneDir = new Vector3(x,0,z).normalized;


            clone.Init(this, cloneDir);
            clone.skillTimeLeft = skillTime;

            clone.ballSpeedMin = ballSpeedMin;
            clone.ballSpeedMax = ballSpeedMax;

            clone.GetComponent<SphereCollider>().radius = GetComponent<SphereCollider>().radius;            
            clone.transform.localScale = transform.localScale;            

            //clone status

            
            clone.criticalRat = criticalRat;

            clone.level = level;
            clone.poisonSlowDown = poisonSlowDown;

        }
        
    }


    public override void HitEnemy(Collider col, Vector3 effPos, bool weakpoint = false) {
        
        if (!isCollided) {
            return;
        }

		// During the skill the damage is scaled by the level's ATK_RAT.
		int damage = GetBaseAtk ();


		if (skillTimeLeft > 0) {
			// Truncates to an int; for example, a base attack of 10 with a rate of 1.5 gives 15.
			damage = (int)(damage * ATK_RAT[skillLevel-1]);
		}

        SphereCollider sphereCol = (SphereCollider)this.collider;
        float intercept, k, x, a;        
        CapsuleCollider enemyCol = (CapsuleCollider)col;
        Vector3 colPos = enemyCol.transform.TransformPoint(enemyCol.center);
        colPos.y = tr.position.y;
        // Angle360 measures the angle from the velocity to the enemy; under 90 or over 270 means
        // the enemy lies within 90 degrees of straight ahead.
        float angle = Common.Angle360(this.ballVelocity, colPos - tr.position);
        if (!weakpoint) {
            //only bounce when the enemy is hit from the front
            if (angle < 90 || angle > 270) {
                float line_length_r1 = (tr.position - colPos).magnitude;
                // The centre distance at which the two colliders just touch.
                float line_length_ab = sphereCol.radius + enemyCol.radius;
                if (this.ballVelocity.x != 0) {
                    
                    // x is the perpendicular distance from the enemy center to the ball's travel
                    // line, using the line z = kx + intercept.
                    k = this.ballVelocity.z / this.ballVelocity.x;
                    intercept = tr.position.z - tr.position.x * k;                   
                    // The standard point-to-line distance, |k·x − z + c| / √(k² + 1), for the line
                    // z = kx + c.
                    x = Mathf.Abs(colPos.x * k - colPos.z * 1 + intercept) / Mathf.Sqrt(k * k + 1);
                } else {
                    // With no x velocity the path is a line of constant x, so the x offset is the
                    // distance; its sign drops out when squared below.
                    x = colPos.x - tr.position.x;
                }
                // a is the distance along the path from the ball to the foot of the perpendicular
                // from the enemy centre, and b is the distance from the touching point to that
                // foot.
                a = Mathf.Sqrt(line_length_r1 * line_length_r1 - x * x);
                float b = Mathf.Sqrt(line_length_ab * line_length_ab - x * x);

                if (Vector3.Dot(colPos - tr.position, this.ballVelocity) >= 0) {
                    // revert moves the ball along its path to where the spheres just touch. With x
                    // = 0 and radii summing to 4, a centre gap of 5 gives +1 (forward), and a gap
                    // of 3 gives −1 (back).
                    revert = a - b;
                } else {
                    revert = -b - a;
                }

                Vector3 destination = tr.position + this.ballVelocity.normalized * revert;
                //calculate the new ballVelocity 
                Vector3 vel = destination - colPos;
                vel.y = 0;
                this.ballVelocity = Vector3.Reflect(this.ballVelocity, vel.normalized);

                Quaternion q = Quaternion.Euler(0, Random.Range(0, this.factorRandomColliding), 0);
                this.ballVelocity = q * ballVelocity;
            }
        }
        EnemyBase enemy;
        if (weakpoint) {
            enemy = col.gameObject.GetComponentInParent<EnemyBase>();
        } else {
            enemy = col.gameObject.GetComponent<EnemyBase>();
        }

        // criticalRat is a percentage per level, so a value of 25 gives a 25% chance.
        bool critical = UnityEngine.Random.Range(0.0f, 1.0f) < criticalRat[level] / 100;

        //the damage
        Vector3 centerPos = (tr.position + colPos)/2;
        enemy.TakeDamage(damage, critical, effPos, centerPos, weakpoint, true, false);
    }
}
