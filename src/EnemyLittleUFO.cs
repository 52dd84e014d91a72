/*
 * Adds a shell cooldown and a visible charge phase to EnemyBase: LaunchAttack is refused until
 * shellCoolDown runs out, and every frame ProcessAttackCharge follows the animator.
 */
using UnityEngine;

/// <summary>
/// Small UFO escorting the boss: after its shell cooldown it charges like the other shooters and
/// fires a bullet at the player.
/// </summary>
public class EnemyLittleUFO : EnemyBase
{
	public GameObject bullet01Prefab;
	public float shellCoolDown = 3f;

	protected VFXControl chargeVFX;

	protected override void Awake()
	{
		base.Awake();
		chargeVFX = transform.FindChild("chargeVFX").GetComponent<VFXControl>();
	}

	protected override void Update()
	{
		base.Update();
		if (shellCoolDown > 0f)
		{
			shellCoolDown -= Time.deltaTime;
		}
		ProcessAttackCharge();
	}

	protected void ProcessAttackCharge()
	{
		// While the animator sits in the charge state, the UFO faces the player and counts
		// AttackChargeTime down at slowed speed, firing the end trigger at zero; outside that
		// state the timer refills.
		if (getCurrentAnimatorHash() == NAME_HASH_ATTACK_CHARGE && !animator.IsInTransition(0))
		{
			if (AttackChargeTime > 0f)
			{
				if (!chargeVFX.isPlaying)
				{
					chargeVFX.Play();
				}
				transform.rotation = Quaternion.LookRotation((PlayerCtrl.Instance.transform.position - transform.position).normalized);
				AttackChargeTime -= Time.deltaTime * GetCurrentSpeedScale();
			}
			else
			{
				animator.SetTrigger("AttackCharge01End");
			}
		}
		else
		{
			if (chargeVFX.isPlaying)
			{
				chargeVFX.Stop();
			}
			AttackChargeTime = ATTACK_CHARGE_TIME;
		}
		if (Indicator)
		{
			// Shows charge progress, e.g. 2 s total with 0.5 s left gives 0.75.
			Indicator.SPChange((ATTACK_CHARGE_TIME - AttackChargeTime) / ATTACK_CHARGE_TIME);
		}
	}

	public override void LaunchAttack(int attackId)
	{
		if (shellCoolDown > 0f)
		{
			return;
		}
		base.LaunchAttack(attackId);
	}

	public override void GenerateAttackBullet(int id)
	{
		Vector3 pos = transform.position;
		// The bullet spawns at a fixed height of 9, aimed along the direction from the UFO itself.
		pos.y = 9f;
		GameObject bullet = bullet01Prefab.Spawn(pos, Quaternion.LookRotation((PlayerCtrl.Instance.transform.position - transform.position).normalized));
		bullet.GetComponent<EnemyBulletBase>().SetParentEnemy(this);
		bullet.GetComponent<EnemyBulletBase>().speed = bulletSpeed;
		StageManager.Instance.bulletList.Add(bullet);
	}
}
