using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Enemy driver: while the round runs it asks its enemy for an attack (or now and then its skill)
/// every few seconds, and moves it by moveType: 1 stays in place, 2 wanders inside its WayFinder
/// area, 4 follows the trackX/trackZ waypoints in a loop. An enemy with a skill opens with it.
/// </summary>
public class EnemyAIBase : MonoBehaviour
{
	public float attackIntervalMin = 3f;
	public float attackIntervalMax = 6f;
	public float skillRate;
	public float skillPrepareTime = 1.5f;
	public float tauntTime = 5f;
	public float moveRestTime = 1f;

	public int moveType = 1;
	public List<float> trackX;
	public List<float> trackZ;

	protected EnemyBase enemy;
	protected float waitTime;
	protected bool opened;
	private float restTime;
	private int trackIndex;

	protected virtual void Awake()
	{
		enemy = GetComponent<EnemyBase>();
		waitTime = Random.Range(attackIntervalMin, attackIntervalMax);
	}

	protected virtual void Update()
	{
		if (enemy.HP <= 0f || enemy.isDying)
		{
			return;
		}
		MainGameCtrl.GAME_STATE state = MainGameCtrl.instance.state;
		if (state != MainGameCtrl.GAME_STATE.READY && state != MainGameCtrl.GAME_STATE.PLAYING)
		{
			return;
		}
		if (moveType != 1 && !enemy.isMoving)
		{
			restTime += Time.deltaTime;
			if (restTime >= moveRestTime)
			{
				GenerateNextCommand();
			}
		}
		waitTime -= Time.deltaTime * enemy.SpeedScale;
		if (waitTime > 0f)
		{
			return;
		}
		waitTime = Random.Range(attackIntervalMin, attackIntervalMax) + enemy.ATTACK_CHARGE_TIME;
		if (skillRate > 0f && (!opened || Random.value < skillRate))
		{
			opened = true;
			StartCoroutine(SkillCoroutine());
		}
		else
		{
			enemy.LaunchAttack(0);
		}
	}

	IEnumerator SkillCoroutine()
	{
		enemy.SkillPrepare();
		yield return new WaitForSeconds(skillPrepareTime);
		if (enemy.HP > 0f)
		{
			enemy.Skill();
		}
	}

	/// <summary>
	/// Sends the enemy to its next destination.
	/// </summary>
	public virtual void GenerateNextCommand()
	{
		restTime = 0f;
		if (moveType == 4 && trackX != null && trackX.Count > 0)
		{
			enemy.MoveToDest(new Vector3(trackX[trackIndex], EnemyBase.Y_OFFSET, trackZ[trackIndex]));
			trackIndex = (trackIndex + 1) % trackX.Count;
		}
		else if (moveType == 2)
		{
			enemy.MoveToDest(GetComponent<WayFinder>().NextPoint());
		}
	}

	/// <summary>
	/// Cancels the attack being charged; the next one waits a full interval.
	/// </summary>
	public void Interrupt()
	{
		waitTime = Random.Range(attackIntervalMin, attackIntervalMax);
		Animator animator = GetComponentInChildren<Animator>();
		if (animator)
		{
			animator.SetTrigger("InterruptTrigger");
		}
	}

	/// <summary>
	/// Charmed: the enemy drops its attack and holds still for tauntTime.
	/// </summary>
	public void ForceToTaunt()
	{
		Interrupt();
		waitTime = tauntTime;
		enemy.StopMoving();
		restTime = -tauntTime;
	}
}
