// Scene builder of the battle (GameScene, and StaffRoll on stage 65534).
// Field: x -40..40, z -75..75 at the ball height 5.4; an orthographic top view shows z -80..80 over the
// screen height, so screen (x, y) -> world (x - 320, y - 568) * 160 / 1136; the reference line z -30 is y 355.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	public static void BuildGame()
	{
		B.Fading();

		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 80f;
		cam.transform.position = new Vector3(0f, 100f, 0f);
		cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		B.Script<CameraWork>(cam, c =>
		{
			c.gamePosition = cam.transform.position;
			c.gameEulerAngles = new Vector3(90f, 0f, 0f);
		});

		GameObject field = new GameObject("Field");
		B.Go(field, "Ground", new Vector3(0f, -1f, 0f)).AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
		GameObject wall = B.Go(field, "RightWall", new Vector3(40f, 5.4f, -150f));
		wall.transform.localScale = new Vector3(1f, 1f, 150f);
		GameObject zone = B.Go(field, "BattingZone", new Vector3(0f, 5.4f, -30f));
		B.Go(zone, "Zone", false);
		B.Go(zone, "SpecialWall", false);
		B.Go(zone, "BuffIcons/SpeedUp", false);
		B.Go(zone, "BuffIcons/PowerUp", false);
		zone.AddComponent<BattingZone>();

		GameObject ctrl = new GameObject("MainGameCtrl");
		ctrl.AddComponent<LineRenderer>();
		B.Script<MainGameCtrl>(ctrl, m =>
		{
			m.mainCamera = camera;
			m.tranRightWall = wall.transform;
			m.tranReference = B.Go(field, "Reference", new Vector3(0f, 5.4f, -30f)).transform;
			m.tranBackWall = B.Go(field, "BackWall", new Vector3(0f, 5.4f, 75f)).transform;
			m.tranAvailableRegion = B.Go(field, "AvailableRegion", new Vector3(0f, 5.4f, 0f)).transform;
			m.transStartPos = B.Go(field, "StartPos", new Vector3(0f, 5.4f, -46f)).transform;
			m.transOutOfBoundPos = B.Go(field, "OutOfBoundPos", new Vector3(0f, 5.4f, -90f)).transform;
			m.transEnemyRegionTopPos = B.Go(field, "EnemyRegionTop", new Vector3(0f, 0f, 70f)).transform;
			m.transEnemyRegionBottomPos = B.Go(field, "EnemyRegionBottom", new Vector3(0f, 0f, 0f)).transform;
			m.whiteGroundWidth = 40f;
			m.whiteGroundHeight = -30f;
		});
		new GameObject("Player");
		B.Anim(new GameObject("Character_Skill_Charge_VFX"), "TRIGGER_CHARGE>Charge", "TRIGGER_RELEASE>Release");

		GameObject[] backgrounds = new GameObject[3];
		for (int i = 0; i < 3; i++)
			backgrounds[i] = Background(i);

		GameObject canvas = B.Canvas("ScreenUI_Canvas");
		Hud(canvas);
		GameObject revive = B.Go(canvas, "Revive");
		GameObject sm = new GameObject("StageManager");
		StageManager stage = B.Script<StageManager>(sm, s =>
		{
			s.backgrounds = backgrounds;
			s.revivePanel = revive;
			s.soulPrefab = Prefabs.Get("Prefabs/Soul/motion");
		});
		Labeled(revive, "Continue", () => stage.Continue());
		Labeled(revive, "GiveUp", () => stage.GiveUp());
		B.Script<SoulManager>(sm, s =>
		{
			s.soulPrefabs = new[] { Prefabs.Get("Prefabs/Soul/ghost") };
			s.soulRates = new[] { 30 };
		});
		B.Script<DropItemManager>(new GameObject("DropItemManager"), d => d.itemPrefabs = Prefabs.ItemPrefabs);
	}

	static GameObject Background(int i)
	{
		GameObject bg = new GameObject("Background" + i);
		B.Go(bg, "background_front/Light_1");
		B.Go(bg, "background_front/Light_2");
		B.Go(bg, "background_front/cat_head_blue");
		B.Go(bg, "background_front/cat_head_red", false);
		B.Anim(bg, "Trigger_FeverStart>Fever", "Trigger_FeverEnd>Normal");
		bg.AddComponent<FeverBackgroundAnimation>();
		GameObject ground = B.Go(bg, "ground");
		ground.AddComponent<SpriteRenderer>();
		ground.AddComponent<FeverAdjustment>().feverColor = new Color(0.7f, 0.5f, 0.9f);
		GameObject decor = B.Go(bg, "decor");
		for (int p = 1; p <= 3; p++)
			B.Go(decor, "part_" + p, new Vector3(p * 30f, 60f, 0f));
		B.Script<BackgroundMovementAnimation>(decor, m =>
		{
			m.leftBound = -120f;
			m.rightBound = 120f;
			m.downBound = 50f;
			m.upBound = 70f;
			m.speedMin = 8f;
			m.speedMax = 12f;
		});
		GameObject elec = B.Go(bg, "electricity");
		B.Go(elec, "light");
		B.Go(elec, "electricity");
		elec.AddComponent<ElectricityEffect>();
		B.Go(bg, "aura").AddComponent<SpriteRenderer>().gameObject.AddComponent<AuraVFX>();
		bg.SetActive(i == 0);
		return bg;
	}

	static void Hud(GameObject canvas)
	{
		GameObject fieldUi = B.Go(canvas, "FieldUI");
		GameObject aim = B.Go(fieldUi, "AimMark");
		B.Anim(aim, "Trigger_LockOn>LockOn", "Trigger_Unlock>Unlock");
		AimingMark mark = aim.AddComponent<AimingMark>();

		GameObject ph = B.Go(canvas, "PlayerHUD", new Vector3(-200f, -520f, 0f));
		foreach (string n in new[] { "HPBar", "ShellBar", "SPBar" })
			B.Img(ph, n);
		B.Text(ph, "HPText");
		B.Text(ph, "SPText");
		PlayerIndicator pi = ph.AddComponent<PlayerIndicator>();
		B.Script<FieldUIManager>(fieldUi, f =>
		{
			f.PlayerIndicator = pi;
			f.labelPrefab = Prefabs.Get("UI/DamageLabel");
			f.enemyIndicatorPrefab = Prefabs.Get("UI/EnemyIndicator");
			f.bossIndicatorPrefab = Prefabs.Get("UI/BossIndicator");
			f.aimingMarks = new[] { mark };
		});

		GameObject combo = B.Go(canvas, "ComboHUD");
		B.Text(combo, "Combo/Text");
		B.Text(combo, "SpeedUp");
		combo.AddComponent<ComboIndicator>();
		GameObject fever = B.Go(canvas, "FeverHUD");
		B.Img(fever, "Gauge");
		B.Text(fever, "Text");
		fever.AddComponent<FeverIndicator>();
		B.Text(canvas, "RallyHUD/Text").transform.parent.gameObject.AddComponent<RallyIndicator>();
		B.Text(canvas, "CoinHUD/Text").transform.parent.gameObject.AddComponent<CoinIndicator>();
		B.Text(canvas, "SoulHUD/Text").transform.parent.gameObject.AddComponent<SoulIndicator>();
		B.Text(canvas, "TimeHUD/Text").transform.parent.gameObject.AddComponent<TimeIndicator>();

		GameObject tut = B.Go(canvas, "Tutorial");
		B.Text(tut, "Panel/Text");
		B.Img(tut, "Panel/Pointer");
		B.Img(tut, "Panel/Pointer2");
		TutorialManager tm = tut.AddComponent<TutorialManager>();
		B.Btn(tut, "Panel/Close", () => tm.OnClickClose());

		GameObject result = B.Go(canvas, "Result");
		string[] words = { "WIN", "LOSE", "TIME OUT" };
		B.Script<ResultBanner>(result, r =>
		{
			r.showObjects = new System.Collections.Generic.List<GameObject>();
			r.typeOfObjects = new System.Collections.Generic.List<ResultBanner.ShowType>();
			for (int i = 0; i < 3; i++)
			{
				GameObject w = B.Go(result, ((ResultBanner.ShowType)i).ToString());
				for (int k = 0; k < words[i].Length; k++)
					B.Text(w, "L" + k, words[i][k].ToString());
				w.AddComponent<WinLoseLetters>();
				r.showObjects.Add(w);
				r.typeOfObjects.Add((ResultBanner.ShowType)i);
			}
		});

		GameObject touch = B.Go(canvas, "TouchVFX");
		for (int i = 0; i < 5; i++)
			B.Anim(B.Img(touch, "Mark" + i + "/Icon").gameObject, "Trigger_ShowTouchIcon>Show");
		touch.AddComponent<VFXTouchControl>();

		GameObject sw = B.Go(canvas, "BallSwitch");
		B.Img(sw, "Gauge");
		B.Btn(canvas, "BallSwitch", () => BallSwitchIndicator.Instance.OnClickSwitch()).gameObject.AddComponent<BallSwitchIndicator>();
		GameObject dialog = B.Go(canvas, "CharacterDialog");
		B.Script<CharacterDialogControl>(dialog, d => d.bubble = B.Text(dialog, "Bubble").gameObject);

		GameObject score = B.Go(canvas, "Score");
		B.Anim(B.Text(score, "Latest").gameObject, "Show>Show");
		B.Text(score, "Text");
		score.AddComponent<ScoreIndicator>();

		GameObject wave = B.Go(canvas, "WaveIndicator");
		B.Text(wave, "WaveCnt");
		B.Img(wave, "Red");
		B.Anim(B.Img(wave, "Icon").gameObject, "MoveTrigger>Move", "ClearTrigger>Clear");
		wave.AddComponent<EndlessWaveIndicator>();
		WaveBonus(canvas);

		B.Anim(B.Img(canvas, "FeverBanner").gameObject, "TRIGGER_FEVER>Fever").gameObject.AddComponent<FeverAnimation>();
		Notification(canvas);
	}

	static void WaveBonus(GameObject canvas)
	{
		GameObject wb = B.Go(canvas, "WaveBonus");
		string[] parts = { "BallSwitcher", "Button1", "Button2", "Ok" };
		string[] map = new string[parts.Length * 2];
		for (int i = 0; i < parts.Length; i++)
		{
			B.Go(wb, parts[i], false);
			map[i] = "Trigger_In>+" + parts[i];
			map[parts.Length + i] = "Trigger_Hide>-" + parts[i];
		}
		B.Panels(wb, map);
		B.Anim(wb, "Trigger_ChangeCat>ChangeCat");
		EndlessWaveBonusScript bonus = wb.AddComponent<EndlessWaveBonusScript>();
		B.Img(wb, "BallSwitcher/Ball1");
		B.Img(wb, "BallSwitcher/Ball2");
		RectTransform content = (RectTransform)B.Go(wb, "BallSwitcher/Panel/Content").transform;
		content.anchoredPosition = new Vector2(0f, -670f);
		for (int i = 1; i <= 6; i++)
			B.Img(wb, "BallSwitcher/Panel/Content/NewBall" + i);
		ScrollRect sr = B.Add<ScrollRect>(wb, "BallSwitcher/Panel");
		sr.content = content;
		sr.onValueChanged.AddListener(v => bonus.OnSliding());
		B.Btn(wb, "Button1/Button", () => bonus.SwitchBall(0));
		B.Btn(wb, "Button2/Button", () => bonus.SwitchBall(1));
		Labeled(wb, "Ok", () => bonus.Hide());
	}
}
