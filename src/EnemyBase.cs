/*
 * Holds an enemy's state and the rules every enemy type shares, while subclasses override the
 * virtual hooks for attacks, skills and death. Start takes HP from HPMaxTable by level unless HP
 * was already set, copies it into HPMax and asks FieldUIManager for a gauge; OnSpawned restores HP
 * and the collider when a pooled enemy is reused. Each frame Update counts down the debuff and
 * auto-die timers, then moves the enemy toward destPos. TakeDamage updates stage statistics, combo
 * and the gauge before Die hands out rewards and Died removes the enemy from StageManager after a
 * short delay.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Base of every enemy: HP and its gauge, hits from the balls, debuffs, the attack charge cycle the
/// AI starts, movement, and death with its rewards and removal from the stage.
/// </summary>
public class EnemyBase : MonoBehaviour
{
	public enum Debuff
	{
		SLOW,
		ATTACK_DOWN,
		CHAOS,
	}

	public const float Y_OFFSET = 0f;
	/// <summary>
	/// Subclasses such as EnemyLittleUFO compare this with getCurrentAnimatorHash to tell when the
	/// charge state is playing.
	/// </summary>
	public static readonly int NAME_HASH_ATTACK_CHARGE = Animator.StringToHash("Base Layer.AttackCharge01");

	public string enemyName;
	public bool isBoss;
	public int level = 1;
	public int id;
	/// <summary>
	/// Indexed by level - 1, so level must lie between 1 and the table length; the default table
	/// holds one entry.
	/// </summary>
	public int[] HPMaxTable = new int[] { 100 };
	public int[] maxAttackTable = new int[] { 5 };
	public float HPMax;
	public float ATTACK_CHARGE_TIME = 2f;
	public float bulletSpeed = 20f;
	public float RotateSpeed = 180f;
	public float MoveSpeed = 8f;
	public float minDamageGapTime = 0.2f;
	/// <summary>
	/// Starts far in the past so the first hit is never blocked by minDamageGapTime.
	/// </summary>
	public float previousDamageTime = -10f;
	/// <summary>
	/// Indexed by the Debuff value, so it needs one slot per enum member.
	/// </summary>
	public float[] debuffResistance = new float[3];
	public float slowTime = 3f;
	public int coin = 1;
	public int soul = 1;
	public bool autoDie;
	public float autoDieTime = 10f;
	public string voicePreName = "enemy_";
	public int[] voiceVariety = new int[] { 1, 1 };
	public GameObject DieVFXPrefab;

	public EnemyIndicator Indicator;
	public bool isDying;
	public bool isMoving;

	protected Animator animator;
	protected Vector3 destPos;
	protected bool isSkilling;

	/// <summary>
	/// Set by applySlow and only read while the SLOW timer is above zero.
	/// </summary>
	private float slowScale = 1f;
	/// <summary>
	/// Seconds left per debuff; Update keeps counting below zero, which still reads as inactive.
	/// </summary>
	private float[] debuffTime = new float[3];

	public float HP { get; set; }
	public float AttackChargeTime { get; set; }

	public float SpeedScale
	{
		get { return GetCurrentSpeedScale(); }
	}

	protected virtual void Awake()
	{
		animator = GetComponentInChildren<Animator>();
	}

	protected virtual void Start()
	{
		// HP set before Start is kept; only an unset HP takes the level table value.
		if (HP <= 0f)
		{
			HP = HPMaxTable[level - 1];
		}
		// HPMax records the starting HP, which OnSpawned and the death score reuse.
		HPMax = HP;
		AttackChargeTime = ATTACK_CHARGE_TIME;
		Indicator = FieldUIManager.Instance.AddIndicator(this, isBoss);
	}

	protected virtual void OnSpawned(ObjectPool pool)
	{
		// A pooled enemy returns with full HP and a live collider; its gauge is remade only if the
		// old one is gone.
		isDying = false;
		HP = HPMax;
		GetComponent<Collider>().enabled = true;
		if (!Indicator)
		{
			Indicator = FieldUIManager.Instance.AddIndicator(this, isBoss);
		}
	}

	protected virtual void Update()
	{
		// Timers run down by frame time, not SpeedScale, so a slow does not lengthen itself.
		for (int i = 0; i < debuffTime.Length; i++)
		{
			debuffTime[i] -= Time.deltaTime;
		}
		// ForceToDie goes through Die, so an auto-died enemy still gives rewards.
		if (autoDie && !isDying)
		{
			autoDieTime -= Time.deltaTime;
			if (autoDieTime <= 0f)
			{
				ForceToDie();
			}
		}
		UpdateTransform();
	}

	void OnTriggerEnter(Collider other)
	{
		// Only contact with another enemy stops movement.
		if (other.GetComponent<EnemyBase>() != null)
		{
			meetObstacle(other);
		}
	}

	void OnDestroy()
	{
		DestoryHPBar();
	}

	protected virtual void UpdateTransform()
	{
		// Movement pauses during a skill but destPos is kept for afterwards.
		if (!isMoving || isSkilling)
		{
			return;
		}
		// Step is MoveSpeed times the slow factor, e.g. 8 * 0.5 * 0.02 s = 0.08 units per frame;
		// MoveTowards never overshoots, so the exact equality below ends the move.
		transform.position = Vector3.MoveTowards(transform.position, destPos, MoveSpeed * SpeedScale * Time.deltaTime);
		if (transform.position == destPos)
		{
			isMoving = false;
		}
	}

	public virtual void MoveToDest(Vector3 dest)
	{
		destPos = dest;
		isMoving = true;
	}

	public void StopMoving()
	{
		// Pointing destPos at the current position keeps a later move from resuming toward the old
		// target.
		destPos = transform.position;
		isMoving = false;
	}

	/// <summary>
	/// Wanders inside the WayFinder area; a cat that was hidden or just cloned can be hit again.
	/// </summary>
	protected void MoveToPattern()
	{
		GetComponent<Collider>().enabled = true;
		EnemyAIBase ai = GetComponent<EnemyAIBase>();
		// With moveType 2 the AI keeps picking WayFinder points after this first one.
		ai.moveType = 2;
		ai.GenerateNextCommand();
	}

	public virtual void meetObstacle(Collider collider)
	{
		StopMoving();
	}

	public int getCurrentAnimatorHash()
	{
		return animator.GetCurrentAnimatorStateInfo(0).nameHash;
	}

	/// <summary>
	/// Starts the charge that ends in the attack; the AI calls this.
	/// </summary>
	public virtual void LaunchAttack(int attackId)
	{
		// A dead, skilling or chaos-debuffed enemy starts no charge; otherwise the animator
		// trigger begins it.
		if (HP <= 0f || isSkilling || debuffTime[(int)Debuff.CHAOS] > 0f)
		{
			return;
		}
		animator.SetTrigger("AttackTrigger");
	}

	public virtual void GenerateAttackBullet(int id)
	{
	}

	public float getAttack()
	{
		float atk = maxAttackTable[level - 1];
		if (debuffTime[(int)Debuff.ATTACK_DOWN] > 0f)
		{
			// ATTACK_DOWN halves and rounds up, e.g. 5 becomes 3.
			atk = Mathf.Ceil(atk * 0.5f);
		}
		return atk;
	}

	public virtual void SkillPrepare()
	{
	}

	public virtual void Skill()
	{
	}

	public virtual void UseSkill(int skillId)
	{
	}

	public virtual void SetSkillPara(string para)
	{
	}

	public virtual void applyDebuff(Debuff debuff, float time)
	{
		// Reapplying keeps the longer remaining time, so a shorter debuff never cuts one short.
		debuffTime[(int)debuff] = Mathf.Max(debuffTime[(int)debuff], time);
	}

	public virtual void applySlow(float scale)
	{
		// A new slow replaces the previous scale outright and refreshes its timer to slowTime.
		slowScale = scale;
		applyDebuff(Debuff.SLOW, slowTime);
	}

	public virtual float GetCurrentSpeedScale()
	{
		return debuffTime[(int)Debuff.SLOW] > 0f ? slowScale : 1f;
	}

	public virtual void TakeDamage(float d, bool isCritical, Vector3 effPos, Vector3 labelPos, bool weakpoint = false, bool isAddSP = true, bool isSkill = false)
	{
		// Skill hits bypass the minDamageGapTime gap and do not restart it.
		if (HP <= 0f || (Time.time - previousDamageTime < minDamageGapTime && !isSkill))
		{
			return;
		}
		if (!isSkill)
		{
			previousDamageTime = Time.time;
		}
		PlayerCtrl.Instance.getCurrentBall().playHitEffect(effPos, isCritical);
		AudioManager.Instance.PlaySfx("SFX_BattleScene_HitEnemy", 0.6f, 1f);
		PlayerCtrl.Instance.AddComboAndSkillPoint(isAddSP);

		if (isSkill)
		{
			FieldUIManager.Instance.AddDamageLabel(labelPos, d, DamageType.skill);
		}
		else if (isCritical)
		{
			// Critical damage is 1.5x truncated, e.g. 7 becomes 10; the skill branch above skips
			// this bonus even when isCritical is set.
			d = (int)(d * 1.5f);
			FieldUIManager.Instance.AddDamageLabel(labelPos, d, DamageType.critical);
		}
		else
		{
			FieldUIManager.Instance.AddDamageLabel(labelPos, d, DamageType.normal);
		}
		// Statistics take the truncated int damage while HP below loses the full float d.
		Game.instance.stagePlayData.addStageDamage((int)d);
		PlayerCtrl.Instance.turnDamage += (int)d;
		Game.instance.stagePlayData.MaxDamagePerHit = Mathf.Max((int)d, Game.instance.stagePlayData.MaxDamagePerHit);
		if (PlayerCtrl.Instance.IsFevering())
		{
			PlayerCtrl.Instance.feverDamage += (int)d;
		}
		HP -= d;
		if (Indicator)
		{
			Indicator.HPChange(-d);
		}
		Game.instance.stagePlayData.StageHitCount++;
		ComboIndicator.Instance.AddUpCombo(1);
		// Later hits are rejected at the top once HP is at or below zero, so only this first drop
		// calls Die.
		if (HP <= 0f)
		{
			Die();
		}
	}

	/// <summary>
	/// Starts the death: no more hits, kill counts, score, coins, soul and item drops, the die
	/// effect, then Died.
	/// </summary>
	public virtual void Die()
	{
		// Guards against a second Die from ForceToDie or a late hit, so rewards are given once.
		if (isDying)
		{
			return;
		}
		isDying = true;
		GetComponent<Collider>().enabled = false;
		StopMoving();

		PlayerCtrl.Instance.turnKillCount++;
		if (PlayerCtrl.Instance.IsFevering())
		{
			PlayerCtrl.Instance.feverKill++;
		}
		StagePlayData data = Game.instance.stagePlayData;
		// Kills are counted per GameObject name, starting at 1 for a new name.
		data.stageEnemyCount[name] = data.stageEnemyCount.ContainsKey(name) ? data.stageEnemyCount[name] + 1 : 1;
		// The score equals the enemy's starting HP.
		int score = (int)HPMax;
		data.addStageScore(score);
		ScoreIndicator.Instance.addTargetScore(score);
		int coin = getEnemyCoin();
		data.addStageCoin(coin);
		DropCoinEmitter(coin, transform.position);
		StageManager.Instance.DropSoul(soul, transform.position);
		DropItemManager.instance.DropItem(transform.position);

		PlayDieEffect();
		Died();
	}

	protected virtual void PlayDieEffect()
	{
		DieVFXPrefab.Spawn(transform.position + Vector3.up * 5f, Quaternion.identity);
	}

	public virtual void Died()
	{
		// The object stays in StageManager's list for 0.1 s after Die before removal.
		StartCoroutine(RemoveEnemyCoroutine(0.1f));
	}

	public IEnumerator RemoveEnemyCoroutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		PostEnemyDied(isBoss);
		StageManager.Instance.RemoveEnemy(gameObject);
	}

	protected virtual void PostEnemyDied(bool bossDie = false)
	{
	}

	public virtual void ForceToDie()
	{
		if (isDying)
		{
			return;
		}
		HP = 0f;
		Die();
	}

	protected void KillOtherEnemy()
	{
		// Iterates a copy, so changes to enemyList made while killing do not disturb the loop.
		foreach (object o in new ArrayList(StageManager.Instance.enemyList))
		{
			GameObject obj = o as GameObject;
			// Skips itself and enemies already dying so each is killed only once.
			if (obj != null && obj != gameObject && !obj.GetComponent<EnemyBase>().isDying)
			{
				obj.GetComponent<EnemyBase>().ForceToDie();
			}
		}
	}

	/// <summary>
	/// Lets the stage see that this enemy has gone (called after it was destroyed).
	/// </summary>
	public void UpdateWaveCoroutine()
	{
		StageManager.Instance.CheckWave();
	}

	public int getEnemyCoin()
	{
		return coin;
	}

	public void DropCoinEmitter(int coin, Vector3 pos)
	{
		CoinIndicator.Instance.AddTargetNumber(coin);
	}

	public void DestoryHPBar()
	{
		if (Indicator)
		{
			Destroy(Indicator.gameObject);
			// Cleared so OnSpawned sees the gauge is gone and builds a new one.
			Indicator = null;
		}
	}

	public string VoiceSelector(VoiceGenre genre)
	{
		// Builds prefix + lower-case genre + a number from 1 to voiceVariety[genre] inclusive,
		// e.g. 3 gives 1, 2 or 3.
		return voicePreName + genre.ToString().ToLower() + Random.Range(1, voiceVariety[(int)genre] + 1);
	}

	public Vector3 GetVFXPosition(Transform t)
	{
		return t.position + Vector3.up * 5f;
	}

	public void HideEnemy()
	{
		// Only renderers and the gauge are hidden; the collider and AI keep running.
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			r.enabled = false;
		}
		if (Indicator)
		{
			Indicator.HideIndicators();
		}
	}

	public void ShowEnemy()
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			r.enabled = true;
		}
		if (Indicator)
		{
			Indicator.ShowIndicators();
		}
	}
}
