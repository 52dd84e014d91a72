using UnityEngine;
using System.Collections;

/// <summary>
/// A player ball. It flies on the ball plane inside MainGameCtrl.bounding, bouncing off the side
/// and far walls and off the back end behind the cat (a miss). A strike from the cat (swipe or
/// tap) sends it forward; it hits the enemies it touches (trigger contact, the ball prefab needs a
/// kinematic Rigidbody and a trigger SphereCollider) and comes back into the batting zone behind
/// the reference line, where the combo breaks if it hit nothing on the way. Speed per level comes
/// from Config.spdOfBall, times the combo, strike, item and poison factors, kept between
/// ballSpeedMin and ballSpeedMax.
/// </summary>
public class BallCtrl : MonoBehaviour
{
	[HideInInspector]
	public Transform tr;
	[HideInInspector]
	public BallFXControl ballFX;

	public int ballId;
	/// <summary>
	/// 0-based stat level: indexes the per-level tables.
	/// </summary>
	public int level;
	/// <summary>
	/// 1-based skill level: the skill tables are indexed skillLevel - 1.
	/// </summary>
	public int skillLevel = 1;
	public float skillTimeLeft;
	public bool isSkillTimeLimit = true;
	public bool closeBattingZoneWhileSkilling;
	public float lifeTime = 3600f;

	public int[] atkTableMin = { 1, 1, 1, 1, 1, 1 };
	public int[] atkTableMax = { 1, 1, 1, 1, 1, 1 };
	/// <summary>
	/// Attack multiplier while the skill runs, per skill level.
	/// </summary>
	public float[] ATK_RAT = { 1f, 1f, 1f, 1f, 1f, 1f };
	/// <summary>
	/// Critical chance in percent, per level.
	/// </summary>
	public float[] criticalRat = { 0f, 0f, 0f, 0f, 0f, 0f };
	/// <summary>
	/// SP gained per enemy hit, per level.
	/// </summary>
	public float[] spCharge = { 5f, 5f, 5f, 5f, 5f, 5f };
	/// <summary>
	/// Speed multiplier per combo tier, reached at bonusOfComboCondition combos.
	/// </summary>
	public float[] bonusOfCombo = { 1.2f, 1.4f, 1.6f };
	public int[] bonusOfComboCondition = { 10, 20, 30 };
	public float bonusSpd = 1f;
	public float ballSpeedMin = 30f;
	public float ballSpeedMax = 400f;
	/// <summary>
	/// Whether the cat's poison slows this ball.
	/// </summary>
	public bool poisonSlowDown = true;
	/// <summary>
	/// Largest random turn, in degrees, added after bouncing off an enemy.
	/// </summary>
	public float factorRandomColliding = 10f;
	public GameObject vfx_hit;
	public GameObject dieVFX;

	public Transform tranRightWall;
	public Transform tranAvailableRegion;

	public string voicePreName;
	public int[] voiceVariety;

	public Vector3 ballVelocity;
	/// <summary>
	/// Strike multiplier (1.1 after a swipe or direct strike), back to 1 when the ball returns.
	/// </summary>
	public float swipeBonus = 1f;
	public bool isCollided;
	public float revert;
	/// <summary>
	/// True once the ball hit an enemy since it left the batting zone.
	/// </summary>
	public bool canCombo;
	public float weakBuffTime;
	public float weakBuffScale = 1f;

	float velocityFactor = 1f;
	float stillTimeLeft;
	float lastRealTime;
	bool inBattingZone;
	SphereCollider sphere;

	protected void Awake()
	{
		tr = transform;
		ballFX = GetComponent<BallFXControl>();
		sphere = GetComponent<SphereCollider>();
	}

	protected virtual void Start()
	{
		lastRealTime = Time.realtimeSinceStartup;
		inBattingZone = tr.position.z < MainGameCtrl.instance.tranReference.position.z;
	}

	public virtual void Update()
	{
		// The skill's time stop runs on real time, as game time is frozen.
		if (stillTimeLeft > 0f)
		{
			stillTimeLeft -= Time.realtimeSinceStartup - lastRealTime;
			if (stillTimeLeft <= 0f)
			{
				stillTimeLeft = 0f;
				Time.timeScale = 1f;
			}
		}
		lastRealTime = Time.realtimeSinceStartup;

		float dt = Time.deltaTime;
		if (weakBuffTime > 0f)
		{
			weakBuffTime = Mathf.Max(weakBuffTime - dt, 0f);
		}
		if (isSkillTimeLimit && skillTimeLeft > 0f)
		{
			skillTimeLeft -= dt;
			if (skillTimeLeft <= 0f)
			{
				skillTimeLeft = 0f;
				SkillOver();
			}
		}
		lifeTime -= dt;
		if (lifeTime <= 0f)
		{
			PlayDieVFX();
			PlayerCtrl.Instance.balls.Remove(this);
			Destroy(gameObject);
			return;
		}
		Move(dt);
	}

	void Move(float dt)
	{
		Rect bounds = MainGameCtrl.instance.bounding;
		float r = sphere.radius * tr.lossyScale.x;
		float refZ = MainGameCtrl.instance.tranReference.position.z;
		Vector3 pos = tr.position + ballVelocity * dt;

		if ((pos.x < bounds.xMin + r && ballVelocity.x < 0f) || (pos.x > bounds.xMax - r && ballVelocity.x > 0f))
		{
			pos.x = Mathf.Clamp(pos.x, bounds.xMin + r, bounds.xMax - r);
			ballVelocity.x = -ballVelocity.x;
			HitWall();
		}
		if (pos.z > bounds.yMax - r && ballVelocity.z > 0f)
		{
			pos.z = bounds.yMax - r;
			ballVelocity.z = -ballVelocity.z;
			HitWall();
		}
		else if (pos.z < refZ + r && ballVelocity.z < 0f && !inBattingZone && BattingZone.Instance.IsClosed)
		{
			// The special wall closes the batting zone during the skill.
			pos.z = refZ + r;
			ballVelocity.z = -ballVelocity.z;
			HitWall();
		}
		else if (pos.z < bounds.yMin + r && ballVelocity.z < 0f)
		{
			// Past the cat: a miss, and the back end sends the ball forward again.
			pos.z = bounds.yMin + r;
			ballVelocity.z = -ballVelocity.z;
			if (PlayerCtrl.Instance.getCurrentBall() == this)
			{
				PlayerCtrl.Instance.Miss();
			}
		}
		tr.position = pos;
		if (ballVelocity != Vector3.zero)
		{
			tr.rotation = Quaternion.LookRotation(ballVelocity);
		}

		if ((pos.z < refZ) != inBattingZone)
		{
			inBattingZone = !inBattingZone;
			if (inBattingZone)
			{
				ComeBack();
			}
			else if (PlayerCtrl.Instance.getCurrentBall() == this)
			{
				PlayerCtrl.Instance.BallGoOutBattingZoon();
			}
		}
	}

	void HitWall()
	{
		AudioManager.Instance.PlaySfx("se_ballHitWall1", 0.5f);
	}

	/// <summary>
	/// Back in the batting zone: a trip without an enemy hit breaks the combo.
	/// </summary>
	void ComeBack()
	{
		PlayerCtrl player = PlayerCtrl.Instance;
		player.CheckAndSetRallyAndCombo(canCombo);
		canCombo = false;
		swipeBonus = 1f;
		if (player.getCurrentBall() == this)
		{
			player.BallComeInBattingZoon();
		}
	}

	float CurrentSpeed()
	{
		PlayerCtrl player = PlayerCtrl.Instance;
		float speed = Config.spdOfBall[ballId, level] * bonusSpd * swipeBonus * velocityFactor * player.spdBuffScale;
		if (poisonSlowDown && player.poisonSlowTime > 0f)
		{
			speed *= player.poisonSlowScale;
		}
		return Mathf.Clamp(speed, ballSpeedMin, ballSpeedMax);
	}

	/// <summary>
	/// Keeps the direction and sets the speed from the current factors (called every frame).
	/// </summary>
	public void AdjustVelocity()
	{
		ballVelocity = ballVelocity.normalized * CurrentSpeed();
	}

	public void setLevel(int lv)
	{
		level = lv;
	}

	public void setSkillLevel(int lv)
	{
		skillLevel = lv;
	}

	/// <summary>
	/// Sends the ball along the swipe, from the world point under startPos to the one under endPos.
	/// </summary>
	public void ReactForSwiping(Vector2 startPos, Vector2 endPos)
	{
		Vector3 from = Common.RayToWorldPositionOnBallHight(Camera.main.ScreenPointToRay(startPos));
		Vector3 to = Common.RayToWorldPositionOnBallHight(Camera.main.ScreenPointToRay(endPos));
		Strike(to - from);
	}

	/// <summary>
	/// Direct strike: sends the ball to the tapped point.
	/// </summary>
	public void ReactForTap(Vector2 pos)
	{
		Strike(Common.RayToWorldPositionOnBallHight(Camera.main.ScreenPointToRay(pos)) - tr.position);
	}

	void Strike(Vector3 direction)
	{
		direction.y = 0f;
		ballVelocity = direction.normalized * CurrentSpeed();
		if (ballVelocity != Vector3.zero)
		{
			tr.rotation = Quaternion.LookRotation(ballVelocity);
		}
		ballFX.GetBallStrike().Activate();
		ballFX.UpdateFX(Mathf.Min(RallyIndicator.Instance.AddRally(), 5));
		PlayVoice(VOICETYPE.STRIKE);
	}

	public void Miss()
	{
		swipeBonus = 1f;
		RallyIndicator.Instance.ResetRally();
		ballFX.UpdateFX(0);
	}

	/// <summary>
	/// A clone starts where its parent is, moving in direction at the parent's speed.
	/// </summary>
	public void Init(BallCtrl parentBall, Vector3 direction)
	{
		tr.position = parentBall.tr.position;
		ballVelocity = direction.normalized * parentBall.ballVelocity.magnitude;
		tr.rotation = Quaternion.LookRotation(direction);
	}

	protected void OnTriggerEnter(Collider other)
	{
		EnemyBase enemy = other.GetComponent<EnemyBase>();
		bool weakpoint = enemy == null;
		if (weakpoint && other.GetComponentInParent<EnemyBase>() == null)
		{
			return;
		}
		Vector3 colPos = other.bounds.center;
		colPos.y = tr.position.y;
		isCollided = true;
		HitEnemy(other, (tr.position + colPos) / 2f, weakpoint);
		isCollided = false;
	}

	/// <summary>
	/// Bounces off the enemy body (not off a weak point) and damages the enemy.
	/// </summary>
	public virtual void HitEnemy(Collider col, Vector3 effPos, bool weakpoint = false)
	{
		EnemyBase enemy = weakpoint ? col.GetComponentInParent<EnemyBase>() : col.GetComponent<EnemyBase>();
		Vector3 colPos = col.bounds.center;
		colPos.y = tr.position.y;

		int damage = GetBaseAtk();
		if (skillTimeLeft > 0f)
		{
			damage = (int)(damage * ATK_RAT[skillLevel - 1]);
		}
		if (!weakpoint && Vector3.Dot(colPos - tr.position, ballVelocity) > 0f)
		{
			Vector3 normal = tr.position - colPos;
			normal.y = 0f;
			ballVelocity = Vector3.Reflect(ballVelocity, normal.normalized);
			ballVelocity = Quaternion.Euler(0f, Random.Range(0f, factorRandomColliding), 0f) * ballVelocity;
		}
		bool critical = Random.Range(0f, 1f) < criticalRat[level] / 100f;
		canCombo = true;
		enemy.TakeDamage(damage, critical, effPos, (tr.position + colPos) / 2f, weakpoint, true, false);
	}

	/// <summary>
	/// Attack of one hit: a roll in the level's range, plus the endless attack bonus and the ATK item
	/// buff; the enemies' weakening scales it down.
	/// </summary>
	public virtual int GetBaseAtk()
	{
		int ret = Random.Range(atkTableMin[level], atkTableMax[level] + 1);
		int baseAttack = ret;
		if (Game.instance.ActiveStageId == StageAccessor.ENDLESS_STAGE_ID)
		{
			baseAttack += StageManager.Instance.endlessAtkPlus[Game.instance.endlessInGameAbilityLevel[4]];
		}
		if (PlayerCtrl.Instance.atkBuffTime > 0f)
		{
			baseAttack += (int)(ret * PlayerCtrl.Instance.atkBuffScale);
		}
		if (weakBuffTime > 0f)
		{
			baseAttack = Mathf.Max(1, (int)(baseAttack * weakBuffScale));
		}
		return baseAttack;
	}

	public virtual void ApplyWeakBuff(float weakBuffScale, float weakBuffTime)
	{
		this.weakBuffScale = weakBuffScale;
		this.weakBuffTime = weakBuffTime;
	}

	/// <summary>
	/// Starts the skill: counts it, plays the release VFX and the skill voice, and stops the game
	/// time for stillTime real seconds. Subclasses then start their own effect.
	/// </summary>
	public virtual void LaunchSkill(float stillTime = 0.5f)
	{
		Game.instance.stagePlayData.addStageSkillCount(1);
		AchievementManager.Instance.AddAchiveCnt("skill_cnt_" + ballId, 1);
		ballFX.SkillRelease(stillTime);
		PlayVoice(VOICETYPE.SKILL);
		Time.timeScale = 0f;
		stillTimeLeft = stillTime;
		lastRealTime = Time.realtimeSinceStartup;
	}

	public virtual void SkillOver()
	{
		skillTimeLeft = 0f;
	}

	/// <summary>
	/// Random clip voicePreName_type_n (n from 1 to voiceVariety[type]); balls without voices stay
	/// silent.
	/// </summary>
	public void PlayVoice(VOICETYPE type)
	{
		if (voicePreName == null)
		{
			return;
		}
		int n = Random.Range(1, voiceVariety[(int)type] + 1);
		AudioManager.Instance.PlaySfx(voicePreName + "_" + type.ToString().ToLower() + "_" + n);
	}

	/// <summary>
	/// true multiplies the ball speed by factor, false takes it back.
	/// </summary>
	public void executeSkillChangeVelocity(bool enable, float factor)
	{
		velocityFactor = enable ? velocityFactor * factor : velocityFactor / factor;
	}

	public void ATKUpByItem()
	{
		ballFX.GetAtkItem();
	}

	public void SPDUpByItem()
	{
		ballFX.GetSpeedItem();
	}

	public void ATKBuffEnd()
	{
		ballFX.AtkItemRunOut();
	}

	public void speedUpBuffEnd()
	{
		ballFX.SpeedItemRunOut();
	}

	/// <summary>
	/// Entry of the first ball at round start: the ball animator's "Entry" state, then the ball's
	/// aura, shadow and trail come on.
	/// </summary>
	public void InitAnimation()
	{
		GetComponent<Animator>().Play("Entry");
		ballFX.EnableBallVFXs();
	}

	/// <summary>
	/// A new ball drops in ("Drop" state) after delay seconds.
	/// </summary>
	public void SwitchBallAnimation(float delay)
	{
		StartCoroutine(DropCoroutine(delay));
	}

	IEnumerator DropCoroutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		GetComponent<Animator>().Play("Drop");
	}

	public void PlayDieVFX()
	{
		Instantiate(dieVFX, tr.position, Quaternion.identity);
	}

	public void playHitEffect(Vector3 effPos, bool isCritical)
	{
		GameObject effect = Instantiate(vfx_hit, effPos, Quaternion.identity) as GameObject;
		if (isCritical)
		{
			effect.transform.localScale *= 2f;
		}
		Destroy(effect, 1f);
	}
}
