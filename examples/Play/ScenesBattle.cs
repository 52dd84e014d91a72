// Scene builder of the battle (GameScene, and StaffRoll on stage 65534).
// Field: x -40..40, z -75..75 at the ball height 5.4; an orthographic top view shows z -80..80 over the
// screen height, so screen (x, y) -> world (x - 320, y - 568) * 160 / 1136; the reference line z -30 is y 355.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	public static void BuildGame()
	{
		// Build.Fading makes the fade overlay the first object the battle scene creates.
		Build.Fading();

		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		Camera camera = cam.AddComponent<Camera>();
		// With orthographicSize 80, the view's half-height is 80 world units, which gives the z
		// -80..80 span.
		camera.orthographic = true;
		camera.orthographicSize = 80f;
		cam.transform.position = new Vector3(0f, 100f, 0f);
		cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		Build.Script<CameraWork>(cam, c =>
		{
			// Copies the transform that was set just above, so the camera's position has to be set
			// before this call.
			c.gamePosition = cam.transform.position;
			c.gameEulerAngles = new Vector3(90f, 0f, 0f);
		});

		GameObject field = new GameObject("Field");
		// A 200 × 1 × 200 box centred at y -1 spans -100..100 on x and z, wider than the field.
		Build.Go(field, "Ground", new Vector3(0f, -1f, 0f)).AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
		GameObject wall = Build.Go(field, "RightWall", new Vector3(40f, Common.BALL_HEIGHT, -150f));
		wall.transform.localScale = new Vector3(1f, 1f, 150f);
		// Placed at z -30, like Reference; by the header's mapping, (y - 568) * 160 / 1136 = -30
		// gives screen y 355.
		GameObject zone = Build.Go(field, "BattingZone", new Vector3(0f, Common.BALL_HEIGHT, -30f));
		// The zone's children start inactive.
		Build.Go(zone, "Zone", false);
		Build.Go(zone, "SpecialWall", false);
		Build.Go(zone, "BuffIcons/SpeedUp", false);
		Build.Go(zone, "BuffIcons/PowerUp", false);
		zone.AddComponent<BattingZone>();

		GameObject ctrl = new GameObject("MainGameCtrl");
		ctrl.AddComponent<LineRenderer>();
		Build.Script<MainGameCtrl>(ctrl, m =>
		{
			m.mainCamera = camera;
			m.tranRightWall = wall.transform;
			m.tranReference = Build.Go(field, "Reference", new Vector3(0f, Common.BALL_HEIGHT, -30f)).transform;
			m.tranBackWall = Build.Go(field, "BackWall", new Vector3(0f, Common.BALL_HEIGHT, 75f)).transform;
			m.tranAvailableRegion = Build.Go(field, "AvailableRegion", new Vector3(0f, Common.BALL_HEIGHT, 0f)).transform;
			// StartPos at z -46 matches the position the ball prefabs are built at.
			m.transStartPos = Build.Go(field, "StartPos", new Vector3(0f, Common.BALL_HEIGHT, -46f)).transform;
			m.transOutOfBoundPos = Build.Go(field, "OutOfBoundPos", new Vector3(0f, Common.BALL_HEIGHT, -90f)).transform;
			m.transEnemyRegionTopPos = Build.Go(field, "EnemyRegionTop", new Vector3(0f, 0f, 70f)).transform;
			m.transEnemyRegionBottomPos = Build.Go(field, "EnemyRegionBottom", new Vector3(0f, 0f, 0f)).transform;
			m.whiteGroundWidth = 40f;
			m.whiteGroundHeight = -30f;
		});
		new GameObject("Player");
		// A standalone object that carries only the charge and release transitions.
		Build.Anim(new GameObject("Character_Skill_Charge_VFX"), "TRIGGER_CHARGE>Charge", "TRIGGER_RELEASE>Release");

		GameObject[] backgrounds = new GameObject[3];
		// Three backgrounds are built; Background leaves only index 0 active.
		for (int i = 0; i < 3; i++)
			backgrounds[i] = Background(i);

		GameObject canvas = Build.Canvas("ScreenUI_Canvas");
		Hud(canvas);
		// Revive is created before StageManager, so the setter can hand it over.
		GameObject revive = Build.Go(canvas, "Revive");
		GameObject sm = new GameObject("StageManager");
		StageManager stage = Build.Script<StageManager>(sm, s =>
		{
			s.backgrounds = backgrounds;
			s.revivePanel = revive;
			s.soulPrefab = Prefabs.Get("Prefabs/Soul/motion");
		});
		// These buttons are wired after the StageManager exists, and the closures call that
		// instance.
		Labeled(revive, "Continue", () => stage.Continue());
		Labeled(revive, "GiveUp", () => stage.GiveUp());
		Build.Script<SoulManager>(sm, s =>
		{
			s.soulPrefabs = new[] { Prefabs.Get("Prefabs/Soul/ghost") };
			// One prefab paired with one rate value; the two arrays have the same length.
			s.soulRates = new[] { 30 };
		});
		// ItemPrefabs is filled during Prefabs.RegisterAll, which Scenes.RegisterAll calls before
		// any scene is built.
		Build.Script<DropItemManager>(new GameObject("DropItemManager"), d => d.itemPrefabs = Prefabs.ItemPrefabs);
	}

	static GameObject Background(int i)
	{
		GameObject bg = new GameObject("Background" + i);
		Build.Go(bg, "background_front/Light_1");
		Build.Go(bg, "background_front/Light_2");
		Build.Go(bg, "background_front/cat_head_blue");
		Build.Go(bg, "background_front/cat_head_red", false);
		// Two triggers switch the background between its Fever and Normal states.
		Build.Anim(bg, "Trigger_FeverStart>Fever", "Trigger_FeverEnd>Normal");
		bg.AddComponent<FeverBackgroundAnimation>();
		GameObject ground = Build.Go(bg, "ground");
		ground.AddComponent<SpriteRenderer>();
		ground.AddComponent<FeverAdjustment>().feverColor = new Color(0.7f, 0.5f, 0.9f);
		GameObject decor = Build.Go(bg, "decor");
		// part_1..part_3 are placed at x 30, 60 and 90, at y 60.
		for (int p = 1; p <= 3; p++)
			Build.Go(decor, "part_" + p, new Vector3(p * 30f, 60f, 0f));
		Build.Script<BackgroundMovementAnimation>(decor, m =>
		{
			m.leftBound = -120f;
			m.rightBound = 120f;
			m.downBound = 50f;
			m.upBound = 70f;
			m.speedMin = 8f;
			m.speedMax = 12f;
		});
		GameObject elec = Build.Go(bg, "electricity");
		Build.Go(elec, "light");
		Build.Go(elec, "electricity");
		elec.AddComponent<ElectricityEffect>();
		Build.Go(bg, "aura").AddComponent<SpriteRenderer>().gameObject.AddComponent<AuraVFX>();
		// Deactivated last, after all of its children and scripts have been added.
		bg.SetActive(i == 0);
		return bg;
	}

	static void Hud(GameObject canvas)
	{
		GameObject fieldUi = Build.Go(canvas, "FieldUI");
		GameObject aim = Build.Go(fieldUi, "AimMark");
		Build.Anim(aim, "Trigger_LockOn>LockOn", "Trigger_Unlock>Unlock");
		AimingMark mark = aim.AddComponent<AimingMark>();

		// The player HUD holds three bars, two texts and the PlayerIndicator that FieldUIManager
		// receives.
		GameObject ph = Build.Go(canvas, "PlayerHUD", new Vector3(-200f, -520f, 0f));
		foreach (string n in new[] { "HPBar", "ShellBar", "SPBar" })
			Build.Img(ph, n);
		Build.Text(ph, "HPText");
		Build.Text(ph, "SPText");
		PlayerIndicator pi = ph.AddComponent<PlayerIndicator>();
		// FieldUIManager gets the clone prefabs made in Prefabs.Ui, plus the single aiming mark
		// built above.
		Build.Script<FieldUIManager>(fieldUi, f =>
		{
			f.PlayerIndicator = pi;
			f.labelPrefab = Prefabs.Get("UI/DamageLabel");
			f.enemyIndicatorPrefab = Prefabs.Get("UI/EnemyIndicator");
			f.bossIndicatorPrefab = Prefabs.Get("UI/BossIndicator");
			f.aimingMarks = new[] { mark };
		});

		GameObject combo = Build.Go(canvas, "ComboHUD");
		Build.Text(combo, "Combo/Text");
		Build.Text(combo, "SpeedUp");
		combo.AddComponent<ComboIndicator>();
		GameObject fever = Build.Go(canvas, "FeverHUD");
		Build.Img(fever, "Gauge");
		Build.Text(fever, "Text");
		fever.AddComponent<FeverIndicator>();
		Build.Text(canvas, "RallyHUD/Text").transform.parent.gameObject.AddComponent<RallyIndicator>();
		Build.Text(canvas, "CoinHUD/Text").transform.parent.gameObject.AddComponent<CoinIndicator>();
		Build.Text(canvas, "SoulHUD/Text").transform.parent.gameObject.AddComponent<SoulIndicator>();
		Build.Text(canvas, "TimeHUD/Text").transform.parent.gameObject.AddComponent<TimeIndicator>();

		GameObject tut = Build.Go(canvas, "Tutorial");
		Build.Text(tut, "Panel/Text");
		Build.Img(tut, "Panel/Pointer");
		Build.Img(tut, "Panel/Pointer2");
		TutorialManager tm = tut.AddComponent<TutorialManager>();
		Build.Btn(tut, "Panel/Close", () => tm.OnClickClose());

		GameObject result = Build.Go(canvas, "Result");
		// words is indexed like the ShowType values 0..2; each letter gets its own Text, so "TIME
		// OUT" makes L0..L7, with L4 holding the space.
		string[] words = { "WIN", "LOSE", "TIME OUT" };
		Build.Script<ResultBanner>(result, r =>
		{
			r.showObjects = new System.Collections.Generic.List<GameObject>();
			r.typeOfObjects = new System.Collections.Generic.List<ResultBanner.ShowType>();
			for (int i = 0; i < 3; i++)
			{
				GameObject w = Build.Go(result, ((ResultBanner.ShowType)i).ToString());
				for (int k = 0; k < words[i].Length; k++)
					Build.Text(w, "L" + k, words[i][k].ToString());
				w.AddComponent<WinLoseLetters>();
				r.showObjects.Add(w);
				r.typeOfObjects.Add((ResultBanner.ShowType)i);
			}
		});

		GameObject touch = Build.Go(canvas, "TouchVFX");
		// Five marks, Mark0..Mark4, each with an Icon image that has a Show trigger.
		for (int i = 0; i < 5; i++)
			Build.Anim(Build.Img(touch, "Mark" + i + "/Icon").gameObject, "Trigger_ShowTouchIcon>Show");
		touch.AddComponent<VFXTouchControl>();

		GameObject sw = Build.Go(canvas, "BallSwitch");
		Build.Img(sw, "Gauge");
		// Build.Btn finds the "BallSwitch" object created just above, so the button and the
		// indicator end up on the Gauge's parent.
		Build.Btn(canvas, "BallSwitch", () => BallSwitchIndicator.Instance.OnClickSwitch()).gameObject.AddComponent<BallSwitchIndicator>();
		GameObject dialog = Build.Go(canvas, "CharacterDialog");
		// The bubble Text is created inside the setter, right after CharacterDialogControl is
		// added.
		Build.Script<CharacterDialogControl>(dialog, d => d.bubble = Build.Text(dialog, "Bubble").gameObject);

		GameObject score = Build.Go(canvas, "Score");
		Build.Anim(Build.Text(score, "Latest").gameObject, "Show>Show");
		Build.Text(score, "Text");
		score.AddComponent<ScoreIndicator>();

		GameObject wave = Build.Go(canvas, "WaveIndicator");
		Build.Text(wave, "WaveCnt");
		Build.Img(wave, "Red");
		Build.Anim(Build.Img(wave, "Icon").gameObject, "MoveTrigger>Move", "ClearTrigger>Clear");
		wave.AddComponent<EndlessWaveIndicator>();
		WaveBonus(canvas);

		Build.Anim(Build.Img(canvas, "FeverBanner").gameObject, "TRIGGER_FEVER>Fever").gameObject.AddComponent<FeverAnimation>();
		Notification(canvas);
	}

	static void WaveBonus(GameObject canvas)
	{
		GameObject wb = Build.Go(canvas, "WaveBonus");
		string[] parts = { "BallSwitcher", "Button1", "Button2", "Ok" };
		// The first half shows the parts on Trigger_In and the second half hides them on
		// Trigger_Hide; for example, "Trigger_In>+BallSwitcher" and "Trigger_Hide>-Ok".
		string[] map = new string[parts.Length * 2];
		for (int i = 0; i < parts.Length; i++)
		{
			// Each part starts inactive and appears only through the relay on Trigger_In.
			Build.Go(wb, parts[i], false);
			map[i] = "Trigger_In>+" + parts[i];
			map[parts.Length + i] = "Trigger_Hide>-" + parts[i];
		}
		// Each map entry adds a transition from its trigger to a state of the same name, plus a
		// relay event that receives the child path.
		Build.Panels(wb, map);
		// Build.Anim reuses the Animator that Panels set up, so ChangeCat is added alongside the
		// panel triggers.
		Build.Anim(wb, "Trigger_ChangeCat>ChangeCat");
		EndlessWaveBonusScript bonus = wb.AddComponent<EndlessWaveBonusScript>();
		Build.Img(wb, "BallSwitcher/Ball1");
		Build.Img(wb, "BallSwitcher/Ball2");
		RectTransform content = (RectTransform)Build.Go(wb, "BallSwitcher/Panel/Content").transform;
		// Content starts at y -670 inside the ball switcher panel.
		content.anchoredPosition = new Vector2(0f, -670f);
		// NewBall1..NewBall6 are placed under the Content object created above.
		for (int i = 1; i <= 6; i++)
			Build.Img(wb, "BallSwitcher/Panel/Content/NewBall" + i);
		// Build.Add finds the Panel object that already exists on the content path and adds the
		// ScrollRect there.
		ScrollRect sr = Build.Add<ScrollRect>(wb, "BallSwitcher/Panel");
		sr.content = content;
		// Every scroll change calls OnSliding, and the new value is ignored.
		sr.onValueChanged.AddListener(v => bonus.OnSliding());
		Build.Btn(wb, "Button1/Button", () => bonus.SwitchBall(0));
		Build.Btn(wb, "Button2/Button", () => bonus.SwitchBall(1));
		Labeled(wb, "Ok", () => bonus.Hide());
	}
}
