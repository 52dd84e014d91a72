// Enemy, bullet, drop item and soul prefabs ("Prefabs/enemy/" + the names StageManager and the bosses spawn).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityHost;

public static partial class Prefabs
{
	/// <summary>
	/// Stays null until DropItems fills it in the order of its kinds array; the battle scene hands
	/// it to DropItemManager.
	/// </summary>
	public static GameObject[] ItemPrefabs;

	// The shooters' animator: charge, attack (its clip fires the bullet), back to idle.
	static Animator ShooterAnimator(GameObject go, params string[] extra)
	{
		// Build.Anim reuses an Animator that is already on the object, so these base transitions
		// and any extra ones end up on the same component.
		Animator a = Build.Anim(go, "AttackTrigger>AttackCharge01", "AttackCharge01End>Attack01", "InterruptTrigger>Idle");
		// With no extra strings, this call adds nothing.
		Build.Anim(go, extra);
		a.Play("Idle");
		// The bullet is fired 0.3 s into Attack01, with 0 as the event argument.
		Build.ClipEvent(a, "Attack01", 0.3f, "GenerateAttackBullet", 0);
		Host.AddExit(a, "Attack01", 1f, "Idle");
		return a;
	}

	static Animator BlackCatAnimator(GameObject go)
	{
		// Adds the clone, skill and roar transitions on top of the shooter set; Roar is reached
		// only through Skill01End.
		Animator a = ShooterAnimator(go, "ClonePrepareTrigger>PrepareClone", "UseSkill01>UseSkill01", "Skill01End>Roar");
		Build.ClipEvent(a, "Roar", 0.2f, "RoarToClear");
		Host.AddExit(a, "Roar", 1f, "Idle");
		// Creates only the bone path; nothing is attached to it here.
		Build.Go(go, "model/hip/spine/chest");
		return a;
	}

	static void Charge(GameObject go)
	{
		// Every shooting enemy and each boss escort gets this chargeVFX with a particle child "p".
		GameObject c = Build.Go(go, "chargeVFX");
		c.AddComponent<VFXControl>();
		Build.Go(c, "p").AddComponent<ParticleSystem>();
	}

	/// <summary>
	/// parts runs once model and model/body exist but before the collider and scripts are added.
	/// set runs last, after DieVFXPrefab is assigned, so it can read or replace it. A null ai means
	/// EnemyAIBase.
	/// </summary>
	static GameObject Enemy(string name, Type cls, Action<GameObject> parts, Action<EnemyBase> set = null, Type ai = null, float skillRate = 0f)
	{
		return Make("Prefabs/enemy/" + name, go =>
		{
			go.layer = IgnoreRaycast;
			Build.Go(go, "model").AddComponent<Animator>();
			Build.Go(go, "model/body").AddComponent<MeshRenderer>();
			parts(go);
			CapsuleCollider c = go.AddComponent<CapsuleCollider>();
			c.radius = 4f;
			c.height = 12f;
			c.center = new Vector3(0f, 6f, 0f);
			go.AddComponent<Rigidbody>();
			go.AddComponent<WayFinder>();
			((EnemyAIBase)go.AddComponent(ai ?? typeof(EnemyAIBase))).skillRate = skillRate;
			// The AI component is added before the EnemyBase subclass. cls must derive from
			// EnemyBase, or the cast throws.
			EnemyBase eb = (EnemyBase)go.AddComponent(cls);
			eb.DieVFXPrefab = Get("Prefabs/VFX/enemyDie");
			set?.Invoke(eb);
		});
	}

	static void Bullet(string name, Action<EnemyBulletBase> set = null)
	{
		Make("Prefabs/bullet/" + name, go =>
		{
			go.layer = IgnoreRaycast;
			Build.Go(go, "model").AddComponent<MeshRenderer>();
			EnemyBulletBase b = go.AddComponent<EnemyBulletBase>();
			set?.Invoke(b);
		});
	}

	static void Enemies()
	{
		Bullet("enemyBullet");
		Bullet("enemyBulletPunch");
		Bullet("enemyBulletDrill");
		// Only the poison and weak bullets get buff values; the other three keep the component's
		// defaults.
		Bullet("enemyBulletPoison", b => { b.poisonTime = 3f; b.poisonScale = 0.5f; });
		Bullet("enemyBulletWeak", b => { b.weakBuffTime = 3f; b.weakBuffScale = 0.5f; });
		// These lookups happen once here, and the enemy lambdas below capture them.
		GameObject bullet = Get("Prefabs/bullet/enemyBullet"), roar = Get("Prefabs/VFX/roar"), roar2 = Get("Prefabs/VFX/roar2");
		Make("Prefabs/VFX/tankFunnel", go => Build.Go(go, "model").AddComponent<MeshRenderer>());

		// Two passes: the plain pass, then the steel pass. The passes differ in name, class and,
		// for the robot, the punch bullet.
		foreach (bool steel in new[] { false, true })
		{
			Enemy(steel ? "enemySteelRobot" : "enemyRobot", steel ? typeof(EnemySteelRobot) : typeof(EnemyRobot), go =>
			{
				Charge(go);
				// The Vector3 sets the local position of only the deepest part, Machine_gun; the
				// intermediate joints stay at their defaults.
				Build.Go(go, "model/blackcatwalkTank:root/blackcatwalkTank:Pelvis/blackcatwalkTank:Waist/blackcatwalkTank:Machine_gun", new Vector3(0f, 8f, 3f));
				ShooterAnimator(go);
			}, e =>
			{
				// The steel pass casts through this same line, so EnemySteelRobot has to be an
				// EnemyRobot, or the cast throws.
				EnemyRobot r = (EnemyRobot)e;
				r.bullet01Prefab = steel ? Get("Prefabs/bullet/enemyBulletPunch") : bullet;
				r.roarVFXPrefab = roar;
				r.roar2VFXPrefab = roar2;
			});
			Enemy(steel ? "enemySteelBattleArmor" : "enemyBattleArmor", steel ? typeof(EnemySteelBattleArmor) : typeof(EnemyBattleArmor), go =>
			{
				Charge(go);
				// Two separate drill objects: one directly under model, and one under the root
				// body joints.
				Build.Go(go, "model/blackcatTank:drill1");
				Build.Go(go, "model/blackcatTank:root/blackcatTank:body/blackcatTank:drill 1", new Vector3(0f, 6f, 4f));
				Build.Go(go, "model/blackcatTank:root/blackcatTank:body/blackcatTank:catapult", new Vector3(0f, 9f, 0f));
				// Adds SkillTrigger>Skill to the shooter set; the Skill clip calls UseSkill at 0.5
				// s with argument 0.
				Animator a = ShooterAnimator(go, "SkillTrigger>Skill");
				Build.ClipEvent(a, "Skill", 0.5f, "UseSkill", 0);
				Host.AddExit(a, "Skill", 1f, "Idle");
			}, e =>
			{
				EnemyBattleArmor t = (EnemyBattleArmor)e;
				t.bullet01Prefab = bullet;
				t.bulletDrillPrefab = Get("Prefabs/bullet/enemyBulletDrill");
				t.funnelPrefab = Get("Prefabs/VFX/tankFunnel");
				t.roarVFXPrefab = roar;
				t.roar2VFXPrefab = roar2;
			}, null, 0.3f);
		}
		Enemy("enemyBeamLittleUFO", typeof(EnemyBeamLittleUFO), go =>
		{
			Charge(go);
			go.AddComponent<LineRenderer>();
			go.AddComponent<VFXBeam>();
			ShooterAnimator(go);
		}, e =>
		{
			EnemyBeamLittleUFO u = (EnemyBeamLittleUFO)e;
			u.vfx_hit = Get("Prefabs/VFX/hit");
			u.roarVFXPrefab = roar;
		});
		Enemy("enemyRecoverLittleUFO", typeof(EnemyRecoverLittleUFO), go =>
		{
			Charge(go);
			Build.Go(go, "VFX_Recover/p").AddComponent<ParticleSystem>();
			ShooterAnimator(go);
		}, e =>
		{
			((EnemyRecoverLittleUFO)e).bullet01Prefab = bullet;
			((EnemyRecoverLittleUFO)e).roarVFXPrefab = roar;
		});
		// The three names share one class, one set of parts and the poison bullet; only the prefab
		// path differs.
		foreach (string n in new[] { "enemyLittleUFO", "enemyLittleUFORank30", "enemyLittleUFORank50" })
			Enemy(n, typeof(EnemyLittleUFO), go =>
			{
				Charge(go);
				ShooterAnimator(go);
			}, e => ((EnemyLittleUFO)e).bullet01Prefab = Get("Prefabs/bullet/enemyBulletPoison"));

		GameObject weak = Get("Prefabs/bullet/enemyBulletWeak"), clone = Get("Prefabs/VFX/cloneSkill");
		Action<EnemyBase> cat = e =>
		{
			EnemyBlackCat c = (EnemyBlackCat)e;
			c.bullet01Prefab = weak;
			c.CloneSkillVFXPrefab = clone;
			c.roarVFXPrefab = roar;
			c.roar2VFXPrefab = roar2;
			// The cat setter is shared, and the type test gives the dummy-skill effect only to
			// EnemyBlackCatClone objects.
			if (c is EnemyBlackCatClone cc)
				cc.DummySkillVFXPrefab = Get("Prefabs/VFX/dummySkill");
		};
		Action<GameObject> catParts = go =>
		{
			Charge(go);
			BlackCatAnimator(go);
		};
		// Only the black cat and its clone get skillRate 0.3, and only the clone gets
		// EnemyAIBlackCatClone; the dummy and the block take the defaults.
		Enemy("enemyBlackCat", typeof(EnemyBlackCat), catParts, cat, null, 0.3f);
		Enemy("enemyBlackCatClone", typeof(EnemyBlackCatClone), catParts, cat, typeof(EnemyAIBlackCatClone), 0.3f);
		Enemy("enemyBlackCatDummy", typeof(EnemyBlackCatDummy), catParts, cat);
		Enemy("enemyBlackCatBlock", typeof(EnemyBlackCatBlock), catParts, cat);

		// Built without Enemy, so the funnel has no model/body mesh, WayFinder or Rigidbody, and
		// its collider sets only the radius.
		Make("Prefabs/enemy/enemyFunnel", go =>
		{
			go.layer = IgnoreRaycast;
			Charge(go);
			Build.Go(go, "model/shadowsprite", false).AddComponent<SpriteRenderer>();
			Animator a = Build.Anim(go, "TriggerCharge>Charge", "TriggerHurt>Hurt");
			a.Play("Charge");
			// Hurt leaves for "Closed" at 0.5 s; no trigger registered here leads out of Closed.
			Host.AddExit(a, "Hurt", 0.5f, "Closed");
			go.AddComponent<CapsuleCollider>().radius = 4f;
			go.AddComponent<EnemyAIBossFunnel>();
			EnemyBossFunnel f = go.AddComponent<EnemyBossFunnel>();
			f.MoveSpeed = 10f;
			f.DieVFXPrefab = Get("Prefabs/VFX/enemyDie");
		});
		Boss("enemyBossUFO", typeof(EnemyBossUFO), typeof(EnemySimpleObject));
		Boss("enemyBossUFO1", typeof(EnemyBossUFO1), typeof(EnemySimpleObject1));
		Boss("enemyBossUFO2", typeof(EnemyBossUFO2), typeof(EnemySimpleObject2));
	}

	static List<Vector2> Track(params float[] xz)
	{
		List<Vector2> l = new List<Vector2>();
		// Reads the values as (x, z) pairs: Track(-20, 30, -30, 45) gives (-20, 30), (-30, 45). An
		// odd count throws on the last i + 1.
		for (int i = 0; i < xz.Length; i += 2)
			l.Add(new Vector2(xz[i], xz[i + 1]));
		return l;
	}

	// The three boss UFOs share one body: ring of four bumpers and four escorts (step 1), weak-point cover (step 2), funnels (step 3).
	static void Boss(string name, Type cls, Type bumper)
	{
		Make("Prefabs/enemy/" + name, go =>
		{
			go.layer = IgnoreRaycast;
			Build.Go(go, "BeamCharge/Core").AddComponent<ParticleSystem>();
			Build.Go(go, "BeamCharge/Absorption").AddComponent<ParticleSystem>();
			GameObject model = Build.Go(go, "model");
			model.AddComponent<Animator>();
			Build.Go(model, "shadowsprite").AddComponent<SpriteRenderer>();
			Build.Go(model, "leftHand", new Vector3(-8f, 6f, 4f));
			Build.Go(model, "rightHand", new Vector3(8f, 6f, 4f));
			// The first letter picks x (L is -10, R is 10) and the second picks z (A is -5, B is
			// 5), so "LB" sits at (-10, 7.2, 5).
			foreach (string d in new[] { "LA", "LB", "RA", "RB" })
				Build.Go(model, "ufoBoss:root/ufoBoss:device_" + d, new Vector3(d[0] == 'L' ? -10f : 10f, 7.2f, d[1] == 'A' ? -5f : 5f));
			GameObject cover = Build.Go(model, "ufoBoss:ufoBoss/ufoBoss:cover/Marker", new Vector3(0f, Common.BALL_HEIGHT, 16f));
			cover.AddComponent<CapsuleCollider>().radius = 3f;
			GameObject ring = Build.Go(model, "ufoBoss:ufoBoss/ufoBoss:aOnlyGrp");
			for (int i = 0; i < 4; i++)
			{
				// Bumpers sit at 90° steps on a radius-20 circle, and slots are offset by 45°. For
				// i = 1, the bumper is at (20, 0, 0) and the slot at about (14.1, 0, -14.1).
				float a = i * 90f * Mathf.Deg2Rad, s = a + 45f * Mathf.Deg2Rad;
				Build.Go(ring, "ufoBoss:ringJointGrp/slot" + (i + 1), new Vector3(Mathf.Sin(s) * 20f, 0f, Mathf.Cos(s) * 20f));
				GameObject b = Build.Go(ring, "ufoBoss:bumpeArGrp/Bumper" + (i + 1), new Vector3(Mathf.Sin(a) * 20f, 0f, Mathf.Cos(a) * 20f));
				b.AddComponent<MeshRenderer>().sharedMaterial = new Material();
				GameObject m = Build.Go(b, "Marker", new Vector3(0f, Common.BALL_HEIGHT, 0f));
				m.layer = IgnoreRaycast;
				m.AddComponent<CapsuleCollider>().radius = 4f;
				// The bumper markers carry an AI component that starts disabled.
				m.AddComponent<EnemyAIBase>().enabled = false;
				EnemyBase eb = (EnemyBase)m.AddComponent(bumper);
				// Type.GetField without flags finds only public fields, so the bumper type needs a
				// public "ring" field. Otherwise GetField returns null and SetValue throws.
				bumper.GetField("ring").SetValue(eb, b.transform);
				eb.DieVFXPrefab = Get("Prefabs/VFX/enemyDie");
			}
			for (int i = 1; i <= 4; i++)
			{
				// All four escorts share the local position (0, 3, 0) under model.
				GameObject e = Build.Go(model, "blackcatUfo" + i, new Vector3(0f, 3f, 0f));
				Charge(e);
				ShooterAnimator(e);
				e.AddComponent<EnemyAIBase>();
				e.AddComponent<EnemyLittleUFO>().bullet01Prefab = Get("Prefabs/bullet/enemyBulletPoison");
			}
			Animator an = Build.Anim(go, "TriggerAttack2>Attack2", "TriggerDie1>Idle2", "TriggerDie2>Transform3", "TriggerAttack3>Attack3");
			// The boss starts in Idle1, and the TriggerDie1/TriggerDie2 transitions lead it
			// through the later idle and transform states.
			an.Play("Idle1");
			Build.ClipEvent(an, "Attack2", 0.5f, "GenerateAttackBullet", 0);
			// Unlike the other exits, this one names no target state.
			Host.AddExit(an, "Attack2", 1.5f);
			Build.ClipEvent(an, "Transform3", 1f, "TakeoverFunnel");
			Host.AddExit(an, "Transform3", 2f, "Idle3");
			Build.ClipEvent(an, "Attack3", 1f, "LaunchHugeAttack");
			Host.AddExit(an, "Attack3", 2.5f, "Idle3");
			Build.ClipEvent(an, "Die", 2f, "Died");
			go.AddComponent<LineRenderer>();
			go.AddComponent<VFXBeam>();
			CapsuleCollider c = go.AddComponent<CapsuleCollider>();
			c.radius = 12f;
			c.height = 20f;
			c.center = new Vector3(0f, 6f, 0f);
			go.AddComponent<Rigidbody>();
			EnemyAIBase ai = go.AddComponent<EnemyAIBase>();
			ai.attackIntervalMin = 4f;
			ai.attackIntervalMax = 7f;
			EnemyBase boss = (EnemyBase)go.AddComponent(cls);
			boss.isBoss = true;
			boss.DieVFXPrefab = Get("Prefabs/VFX/enemyDie");
			// A single table serves the three boss classes, keyed by public field name.
			Dictionary<string, object> f = new Dictionary<string, object>
			{
				{ "bullet01Prefab", Get("Prefabs/bullet/enemyBullet") }, { "explosionVFX", Get("Prefabs/VFX/explosion") },
				{ "bumperHP", 60f }, { "liveRingColor", Color.green }, { "diedRingColor", Color.gray },
				{ "funnel1TrackPattern1", Track(-20, 30, -30, 45, -10, 55) }, { "funnel2TrackPattern1", Track(-10, 35, -25, 55, -5, 45) },
				{ "funnel3TrackPattern1", Track(10, 35, 25, 55, 5, 45) }, { "funnel4TrackPattern1", Track(20, 30, 30, 45, 10, 55) },
				{ "funnel1TrackPattern2", Track(-30, 30, -20, 50) }, { "funnel2TrackPattern2", Track(-15, 40, -25, 30) },
				{ "funnel3TrackPattern2", Track(15, 40, 25, 30) }, { "funnel4TrackPattern2", Track(30, 30, 20, 50) },
				{ "littleUfo1Track", Track(-25, 35, -15, 45) }, { "littleUfo2Track", Track(-20, 25, -30, 40) },
				{ "littleUfo3Track", Track(20, 25, 30, 40) }, { "littleUfo4Track", Track(25, 35, 15, 45) },
			};
			// The null-conditional skips a key whose field the boss class lacks, so one class can
			// take only the entries it declares.
			foreach (var kv in f)
				cls.GetField(kv.Key)?.SetValue(boss, kv.Value);
		});
	}

	static void DropItems()
	{
		Type[] kinds = { typeof(DIFever), typeof(DIHaste), typeof(DIPowerUp), typeof(DIRecover), typeof(DISp) };
		// Sized from kinds, so it holds five prefabs, in that order.
		ItemPrefabs = new GameObject[kinds.Length];
		for (int i = 0; i < kinds.Length; i++)
		{
			Type kind = kinds[i];
			// The path comes from the type name, for example "Prefabs/item/DIFever".
			ItemPrefabs[i] = Make("Prefabs/item/" + kind.Name, go =>
			{
				Build.Go(go, "shadowsprite").AddComponent<SpriteRenderer>();
				GameObject body = Build.Go(go, "body");
				Build.Go(body, "VFX_Item", false).AddComponent<ParticleSystem>();
				Animator a = Build.Anim(body, "Trigger_Get>Get");
				a.Play("Idle");
				Build.ClipEvent(a, "Get", 0.5f, "SpawnItemVFX");
				body.AddComponent<ItemAnimationReceiver>();
				// The item script sits on the root, while the animator and its receiver sit on
				// "body".
				go.AddComponent(kind);
			});
		}
		Make("Prefabs/Soul/motion", go =>
		{
			go.AddComponent<ParticleSystem>();
			Build.Go(go, "p").AddComponent<ParticleSystem>();
			go.AddComponent<SoulMotion>();
		});
		Make("Prefabs/Soul/ghost", go =>
		{
			Build.Go(go, "model").AddComponent<MeshRenderer>();
			go.AddComponent<GhostAnimation>();
		});
	}
}
