// Prefabs the code loads by path or that scenes hold as inspector references, with the animation events they rely on.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

public static partial class Prefabs
{
	/// <summary>
	/// Layer index set on the balls, enemies, bullets and bumper markers built here; in Unity,
	/// layer 2 is the built-in Ignore Raycast layer.
	/// </summary>
	public const int IgnoreRaycast = 2;
	static bool registered;
	static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();

	// Registers every prefab once (Host.Reset keeps registered resources).
	public static void RegisterAll()
	{
		if (registered)
			return;
		// The flag is set before any builder runs, so every later call returns at once and leaves
		// assets as it is.
		registered = true;
		// Order matters: Vfx runs first because the ball and enemy builders fetch effect prefabs
		// through Get, which throws for a path that Make has not stored yet.
		Vfx();
		Cats();
		Balls();
		Enemies();
		DropItems();
		Ui();
		Share();
	}

	public static GameObject Get(string path)
	{
		// The dictionary indexer throws KeyNotFoundException for an unregistered path; it never
		// returns null.
		return assets[path];
	}

	static GameObject Make(string path, Action<GameObject> build)
	{
		// The prefab is stored under the same path Host.Prefab receives, so a repeated path
		// replaces the earlier entry.
		return assets[path] = Host.Prefab(path, build);
	}

	static float ParseFloat(string s)
	{
		// Invariant culture makes a skill string such as "1.5" parse as 1.5 on every machine,
		// whatever its decimal separator.
		return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
	}

	// A particle effect; unscaled ones keep running while the game time stands still.
	static GameObject Effect(string path, bool unscaled = false)
	{
		return Make(path, go =>
		{
			go.AddComponent<ParticleSystem>();
			if (unscaled)
				go.AddComponent<unTimeScaledParticle>();
		});
	}

	static void Vfx()
	{
		Effect("Prefabs/VFX/hit");
		Effect("Prefabs/VFX/ballDie");
		Effect("Prefabs/VFX/enemyDie");
		Effect("Prefabs/VFX/explosion");
		Effect("Prefabs/VFX/roar");
		Effect("Prefabs/VFX/roar2");
		Effect("Prefabs/VFX/cloneSkill", true);
		Effect("Prefabs/VFX/dummySkill", true);
		// Makes fairySkill0..fairySkill2, the three paths SkillTables reads into
		// FairyBallCtrl.skillParticle.
		for (int i = 0; i < 3; i++)
			Effect("Prefabs/VFX/fairySkill" + i, true);
		// Makes bomb0..bomb5, the six paths SkillTables reads into BombBallCtrl.bombEffect.
		for (int i = 0; i < 6; i++)
			Make("Prefabs/VFX/bomb" + i, go =>
			{
				// The first call creates hemi_sphere; the second call finds it, so Quad ends up
				// beside Sphere.
				Build.Go(go, "hemi_sphere/Sphere");
				Build.Go(go, "hemi_sphere/Quad");
				Build.Go(go, "SmokeCircle").AddComponent<ParticleSystem>();
				Build.Go(go, "Smoke").AddComponent<ParticleSystem>();
				go.AddComponent<VFX_Explosion>();
				go.AddComponent<unTimeScaledParticle>();
			});
	}

	// The cats: WhiteCatCtrl with the intro animation whose event creates the first ball.
	static void Cats()
	{
		// Each name in masterCat gets its own prefab, and all of them are built the same way.
		foreach (string cat in Config.Instance.masterCat)
			Make("Prefabs/MainCharacter/" + cat, go =>
			{
				go.transform.position = new Vector3(0f, 0f, -58f);
				Build.Go(go, "model/whitecat").AddComponent<MeshRenderer>().sharedMaterial = new Material();
				GameObject soul = Build.Go(go, "VFX_GetSoul", false);
				soul.AddComponent<ParticleSystem>();
				Animator a = go.AddComponent<Animator>();
				a.Play("Entry");
				// Events on the Entry clip, in time order: DoorOpen at 0.3 s, HitBall at 0.9 s
				// with argument 0.5, then BallAnimationStart at 1 s.
				Build.ClipEvent(a, "Entry", 0.3f, "DoorOpen");
				Build.ClipEvent(a, "Entry", 0.9f, "HitBall", 0.5f);
				Build.ClipEvent(a, "Entry", 1f, "BallAnimationStart");
				go.AddComponent<PlayerAnimationEventReceiver>();
				go.AddComponent<WhiteCatCtrl>().VFXGetSoul = soul;
			});
	}

	/// <summary>
	/// id selects a row of masterBallData. ctrl is added through the BallCtrl cast below, so it has
	/// to be BallCtrl or a subclass, or the cast throws.
	/// </summary>
	static GameObject Ball(string path, int id, Type ctrl)
	{
		return Make(path, go =>
		{
			go.layer = IgnoreRaycast;
			go.transform.position = new Vector3(0f, Common.BALL_HEIGHT, -46f);
			Build.Go(go, "ball").AddComponent<MeshRenderer>();
			foreach (string t in new[] { "tail", "speedTail", "attackTail" })
				Build.Go(go, t).AddComponent<TrailRenderer>().enabled = t == "tail";
			Build.Go(go, "BallAura").AddComponent<ParticleSystem>();
			Build.Go(go, "VFX_SkillCharge", false).AddComponent<ParticleSystem>();
			GameObject release = Build.Go(go, "VFX_SkillRelease");
			release.AddComponent<ParticleSystem>();
			release.AddComponent<unTimeScaledParticle>();
			GameObject strike = Build.Go(go, "VFX_StrikeBall");
			strike.AddComponent<ParticleSystem>();
			strike.AddComponent<VFXBallStrike>();
			Build.Go(go, "VFX_SpeedUp").AddComponent<ParticleSystem>();
			Build.Go(go, "VFX_SpeedUp/SpeedUpAura").AddComponent<ParticleSystem>();
			Build.Go(go, "shadow", false);
			go.AddComponent<SphereCollider>().radius = 3f;
			go.AddComponent<Rigidbody>();
			Build.Anim(go).Play("Init");
			go.AddComponent<BallFXControl>().isPaused = true;
			BallCtrl b = (BallCtrl)go.AddComponent(ctrl);
			b.ballId = id;
			b.vfx_hit = Get("Prefabs/VFX/hit");
			b.dieVFX = Get("Prefabs/VFX/ballDie");
			// The column-1 value of the ball's master row picks its property list, one row per
			// level.
			List<Config.CatballProperties> rows = Config.Instance._catballProperties[Config.Instance.masterBallData[id, 1]];
			// Writes rows.Count entries into arrays this code does not allocate, so each array
			// must be at least that long.
			for (int i = 0; i < rows.Count; i++)
			{
				b.atkTableMin[i] = rows[i].attackDown;
				b.atkTableMax[i] = rows[i].attackUp;
				b.criticalRat[i] = rows[i].critical;
			}
			SkillTables(go, b, rows);
		});
	}

	// The skill numbers of the master data per skill level, into each ball class's inspector arrays.
	static void SkillTables(GameObject go, BallCtrl b, List<Config.CatballProperties> rows)
	{
		// Col(k) parses column k of every row's skill strings; for example, skill[0] values "10",
		// "12", "15" give {10, 12, 15}.
		int n = rows.Count;
		float[] Col(int k)
		{
			float[] r = new float[n];
			for (int i = 0; i < n; i++)
				r[i] = ParseFloat(rows[i].skill[k]);
			return r;
		}
		// A plain BallCtrl matches none of these branches and gets no skill tables.
		if (b is BombBallCtrl bomb)
		{
			bomb.SP_SKILL_LEVEL_RADIUS = Col(0);
			bomb.SP_SKILL_LEVEL_POWER_MIN = Col(1);
			bomb.SP_SKILL_LEVEL_POWER_MAX = Col(2);
			// The lasting time is a zero-filled array with one entry per level, not read from the
			// master data.
			bomb.SP_SKILL_LASTING_TIME = new float[n];
			bomb.bombEffect = new GameObject[6];
			for (int i = 0; i < 6; i++)
				bomb.bombEffect[i] = Get("Prefabs/VFX/bomb" + i);
		}
		else if (b is ChaosBallCtrl chaos)
		{
			chaos.SP_SKILL_LASTING_TIME = Col(0);
			// Both fields get column 0, and each Col call returns a separate array.
			chaos.SP_SKILL_EFFECT_TIME = Col(0);
		}
		else if (b is CloneBallCtrl ninja)
		{
			// The cast to int truncates, so 2.9 becomes 2 balls.
			ninja.SP_SKILL_LEVEL_BALL_COUNT = Array.ConvertAll(Col(0), x => (int)x);
			ninja.SP_SKILL_LASTING_TIME = Col(1);
		}
		else if (b is FighterBallCtrl fighter)
		{
			fighter.SP_SKILL_LASTING_TIME = Col(0);
			// The fighter's mesh is scaled by 1.5, and it gets a nested "ball/ball" object with
			// its own animator and a flame on each hand.
			go.transform.Find("ball").localScale = Vector3.one * 1.5f;
			GameObject inner = Build.Go(go, "ball/ball");
			Build.Anim(inner).Play("Init");
			Build.Go(inner, "hand_L/flame").AddComponent<ParticleSystem>();
			Build.Go(inner, "hand_R/flame").AddComponent<ParticleSystem>();
		}
		else if (b is FairyBallCtrl fairy)
		{
			fairy.SKILL_LEVEL_RANGE = Col(0);
			fairy.aoeSkillLevelLimit = 1;
			fairy.charmLevelLimit = 2;
			fairy.skillParticle = new GameObject[3];
			for (int i = 0; i < 3; i++)
				fairy.skillParticle[i] = Get("Prefabs/VFX/fairySkill" + i);
			Build.Anim(Build.Go(go, "VFXSkill/anim"), "Trigger_Skill>Skill");
		}
	}

	static void Balls()
	{
		string[,] master = Config.Instance.masterBallData;
		Type[] classes = { typeof(BallCtrl), typeof(BombBallCtrl), typeof(ChaosBallCtrl), typeof(CloneBallCtrl), typeof(FighterBallCtrl), typeof(FairyBallCtrl), typeof(BallCtrl), typeof(BallCtrl) };
		// classes is indexed by row: 0 plain, 1 bomb, 2 chaos, 3 clone, 4 fighter, 5 fairy, 6 and
		// 7 plain. A ninth row would run past the array and throw.
		for (int id = 0; id < master.GetLength(0); id++)
			Ball("Prefabs/Ball/" + master[id, 0], id, classes[id]);
		// ninjaBall1..3 reuse row 3, the CloneBallCtrl row, so they get its master tables.
		for (int i = 1; i <= 3; i++)
			Ball("Prefabs/Ball/ninjaBall" + i, 3, typeof(CloneBallCtrl));
	}

	// The two balls and enemies of the share screen: models only.
	static void Share()
	{
		// The share-screen balls hold only a mesh under "ball".
		foreach (string n in new[] { "Ball", "BombBall", "SlowBall", "DrillBall", "RocketBall", "FairyBall", "MagnetBall", "FighterBall" })
			Make("Prefabs/Ball/powerup/" + n, go => Build.Go(go, "ball").AddComponent<MeshRenderer>());
		// Registers two controllers per name, for example "ShareAnimation/TankEnemyControl1" and
		// "...2". They go through Host directly, not Make, so Get cannot find them.
		foreach (string n in new[] { "TankEnemyControl", "RobotEnemyControl", "UFOEnemyControl", "BlackCatEnemyControl", "BossUFOEnemyControl" })
			for (int i = 1; i <= 2; i++)
				Host.RegisterResource("ShareAnimation/" + n + i, new RuntimeAnimatorController(n + i));
	}

	// Battle UI prefabs FieldUIManager clones: damage labels and enemy gauges.
	static void Ui()
	{
		Make("UI/DamageLabel", go => go.AddComponent<Text>());
		// The two indicators differ only in follow, which is true only for EnemyIndicator.
		foreach (string n in new[] { "UI/EnemyIndicator", "UI/BossIndicator" })
			Make(n, go =>
			{
				Build.Img(go, "HP");
				Build.Img(go, "SP");
				go.AddComponent<EnemyIndicator>().follow = n == "UI/EnemyIndicator";
			});
		// Runs after the loop has stored BossIndicator, and moves the registered prefab itself.
		Get("UI/BossIndicator").transform.localPosition = new Vector3(0f, 480f, 0f);
	}
}
