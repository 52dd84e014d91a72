using UnityEngine;

/// <summary>
/// Enemy projectile: flies straight on from where it was aimed (at the player), hurts the player
/// with its shooter's attack when it gets there, and is knocked out by a flying ball that touches it.
/// </summary>
public class EnemyBulletBase : MonoBehaviour
{
	public float speed;
	public float hitRadius = 4f;
	public float poisonTime;
	public float poisonScale = 1f;
	public float weakBuffTime;
	public float weakBuffScale = 1f;

	private EnemyBase parentEnemy;
	private float damage;

	public void SetParentEnemy(EnemyBase owner)
	{
		parentEnemy = owner;
		damage = owner.getAttack();
	}

	void Update()
	{
		transform.position += transform.forward * speed * Time.deltaTime;
		foreach (BallCtrl ball in PlayerCtrl.Instance.balls)
		{
			Vector3 d = ball.tr.position - transform.position;
			d.y = 0f;
			if (d.magnitude < hitRadius && ball.ballVelocity != Vector3.zero)
			{
				Game.instance.stagePlayData.addStageBulletHitCount(1);
				if (weakBuffTime > 0f)
				{
					ball.ApplyWeakBuff(weakBuffScale, weakBuffTime);
				}
				AudioManager.Instance.PlaySfx("ball_hit_enemy");
				Remove();
				return;
			}
		}
		// Arrived once the player is no longer ahead of the bullet.
		if (Vector3.Dot(PlayerCtrl.Instance.tr.position - transform.position, transform.forward) <= 0f)
		{
			PlayerCtrl player = PlayerCtrl.Instance;
			if (player.hp > 0)
			{
				player.TakeDamage(damage);
				FieldUIManager.Instance.AddDamageLabel(player.tr.position, damage, DamageType.normal);
				if (poisonTime > 0f)
				{
					player.ApplyPoisonBuff(poisonTime, poisonScale);
				}
			}
			Remove();
		}
	}

	/// <summary>
	/// A hit by a skill destroys the bullet.
	/// </summary>
	public void TakeDamage(float d, bool isCritical)
	{
		Remove();
	}

	void Remove()
	{
		StageManager.Instance.bulletList.Remove(gameObject);
		// A drill bullet's tank grows its drill again.
		if (parentEnemy)
		{
			parentEnemy.SendMessage("ResetDrill", SendMessageOptions.DontRequireReceiver);
		}
		Destroy(gameObject);
	}
}
