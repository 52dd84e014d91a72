// Scene builders of the menu screens: the home screen, HomeScene/UpgradeScene, the comic intro, the share screen.
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

public static partial class Scenes
{
	/// <summary>
	/// Each entry pairs a show or hide trigger with a panel name after "&gt;", and the names match
	/// panels built in BuildStageSelect (Config, Panel_catshop, Panel_transport, Resume, Rate).
	/// Renaming a panel there means changing its two entries here. The cat shop entry also names
	/// RefreshCatShopUI, the method the shop's turn clip events call.
	/// </summary>
	static readonly string[] PanelTriggers =
	{
		"Trigger_show_config>+Config", "Trigger_hide_config>-Config",
		"Trigger_show_cats>+Panel_catshop:RefreshCatShopUI", "Trigger_hide_cats>-Panel_catshop",
		"Trigger_show_transport>+Panel_transport", "Trigger_hide_transport>-Panel_transport@1.2",
		"Trigger_showResume>+Resume", "Trigger_hideResume>-Resume",
		"Trigger_show_rate>+Rate", "Trigger_hide_rate>-Rate@0.5",
	};

	public static void BuildStageSelect()
	{
		// The fader is made before the canvas, so it exists before any panel that a button handler
		// might leave the scene from.
		Build.Fading();
		GameObject canvas = Build.Canvas("Canvas");
		Header(canvas);
		GameObject panels = Build.Go(canvas, "Panels");
		// The triggers are registered on "Panels" before the panels they name are created below;
		// the pairing rests only on those child names.
		Build.Panels(panels, PanelTriggers);

		GameObject home = Build.Go(panels, "Home");
		Build.Img(home, "HomeCat").gameObject.AddComponent<HomeCatCtrl>();
		Build.Text(home, "HomeCat/Name");
		Text roadMap = Build.Text(home, "RoadMap/Wave");
		// The button on the same "Replay" path calls the ReplayCtrl captured here, so the button
		// and the controller stay tied even if more objects are added.
		ReplayCtrl replay = Build.Add<ReplayCtrl>(home, "Replay");
		Build.Btn(home, "Replay", () => replay.OnClickReplay());
		Build.Img(home, "Replay/StartImage");
		Build.Img(home, "Replay/RecordingImage");

		// The ball panel is built early because the Powerup manager and the footer's page list
		// both need the object it returns.
		GameObject ballPanel = BallPanel(panels);
		ConfigScript config = ConfigPanel(panels);
		// The lambdas capture the script instances returned by the helper builders, so a button's
		// target is fixed at build time, not looked up by name when clicked.
		Build.Btn(home, "ConfigButton", () => config.ShowPanel());
		Build.Btn(home, "LeaderboardButton", () => config.ShowLeadboard());

		GameObject tr = Build.Go(panels, "Panel_transport");
		EndlessTransport transport = tr.AddComponent<EndlessTransport>();
		foreach (string t in new[] { "CoinText", "WaveText", "Desc" })
			Build.Text(tr, t);
		// Each transport button calls one method on the same EndlessTransport, which the footer
		// also receives below.
		Build.Btn(tr, "Ok", () => transport.Jump());
		Build.Btn(tr, "Plus", () => transport.OnPlusButtonPressed());
		Build.Btn(tr, "Minus", () => transport.OnMinusButtonPressed());
		Build.Btn(tr, "Skip", () => transport.Skip());
		Build.Btn(tr, "Close", () => transport.Hide());

		CatShopScript shop = CatShop(panels);
		Build.Btn(home, "CatButton", () => shop.ShowPanel());

		GameObject res = Build.Go(panels, "Resume");
		EndlessResumeMenu resume = res.AddComponent<EndlessResumeMenu>();
		Build.Text(res, "Score/Current");
		Build.Text(res, "Score/Best");
		Build.Img(res, "FirstBall");
		Build.Img(res, "SecondBall");
		Build.Img(res, "Cat");
		Build.Text(res, "Desc");
		Build.Btn(res, "ResumeBtn", () => resume.Resume());
		Build.Btn(res, "DeleteBtn", () => resume.DeleteSave());
		Build.Btn(res, "CloseBtn", () => resume.Hide());

		GameObject rate = Build.Go(panels, "Rate");
		RateScript rs = rate.AddComponent<RateScript>();
		// The "RateActivate>Activate" string follows the trigger-to-state form that the other
		// animator setups in this file use.
		Build.Anim(rate, "RateActivate>Activate");
		Build.Text(rate, "Desc");
		Build.Btn(rate, "Yes", () => rs.OnClickYes());
		Build.Btn(rate, "No", () => rs.OnClickNo());

		UpgradeConfirm(panels);

		GameObject pw = Build.Go(panels, "Powerup");
		// The Powerup manager's ball selector is the BallSelectorPanelCtrl that BallPanel added,
		// so powerups act on the ball chosen in that panel.
		PowerupUIManager pum = Build.Script<PowerupUIManager>(pw, p => p.ballSelector = ballPanel.GetComponent<BallSelectorPanelCtrl>());
		foreach (string t in new[] { "Num", "Level", "Attack", "Coin", "Token", "Message" })
			Build.Text(pw, t);
		Build.Btn(pw, "Ok", () => pum.OnOkButtonPressed());
		Build.Btn(pw, "Close", () => pum.Hide());
		Build.Img(pw, "Plus").gameObject.AddComponent<PlusButtonScript>();
		Build.Img(pw, "Minus").gameObject.AddComponent<MinusButtonScript>();

		GameObject footer = Build.Go(canvas, "Footer");
		FooterScript fs = Build.Script<FooterScript>(footer, f =>
		{
			// Page order fixes the tab indexes: HomeTab calls ChangeTag(0) for home and BallTab
			// calls ChangeTag(1) for the ball panel. Reordering this array without the buttons
			// swaps the tabs.
			f.pages = new[] { home, ballPanel };
			f.transport = transport;
			f.resumeMenu = resume;
			f.roadMapWave = roadMap;
		});
		Build.Btn(footer, "HomeTab", () => fs.ChangeTag(0));
		Build.Btn(footer, "BallTab", () => fs.ChangeTag(1));
		Build.Btn(footer, "Play", () => fs.OnClickPlay());

		// Notification, Dialog and Processing are added to the canvas after Footer and Panels.
		// Later UI siblings draw on top, so these overlays cover everything built before them.
		Notification(canvas);
		GameObject dialog = Build.Go(canvas, "Dialog");
		DialogIndicator di = dialog.AddComponent<DialogIndicator>();
		Build.Text(dialog, "Panel/Title");
		Build.Text(dialog, "Panel/Message");
		Build.Btn(dialog, "Panel/Ok", () => di.OnClickOK());
		Build.Img(canvas, "Processing").gameObject.AddComponent<ProcessingPanel>();
		Build.Text(canvas, "Processing/Text");
	}

	static void Header(GameObject canvas)
	{
		GameObject header = Build.Go(canvas, "Header");
		Build.Text(header, "CoinText").gameObject.AddComponent<HeaderCoinIndicator>();
		Build.Text(header, "StaminaText");
		Build.Anim(Build.Go(header, "ShopButton"));
		// Only one chest, Chest0, is built, which matches the one-element awardCount given to
		// TreasureChestControl below.
		GameObject chest = Build.Go(header, "Chests/Chest0");
		Build.Anim(chest, "Trigger_Scale>Scale", "Trigger_Close>Close");
		// Award0 to Award2 each get their own animator with the same clip events, so every award
		// plays the same ShowUp sequence.
		for (int i = 0; i < 3; i++)
		{
			GameObject award = Build.Go(chest, "Award" + i, false);
			award.AddComponent<Image>();
			Build.Text(award, "Num");
			award.AddComponent<AwardControl>();
			Animator a = Build.Anim(award, "Trigger_ShowUp>ShowUp");
			// The ShowUp clip fires ChestScale at 0.2 s and then ShowNumber at 0.4 s, so the chest
			// scales before the award's number shows.
			Build.ClipEvent(a, "ShowUp", 0.2f, "ChestScale");
			Build.ClipEvent(a, "ShowUp", 0.4f, "ShowNumber");
		}
		Build.Script<TreasureChestControl>(Build.Go(header, "Chests"), t => t.awardCount = new int[1]);
		header.AddComponent<HeaderUIManager>();
	}

	static GameObject BallPanel(GameObject panels)
	{
		GameObject p = Build.Go(panels, "Panel_ball");
		// The number of ball buttons follows the rows of masterBallData. For example, 8 rows give
		// Ball0 to Ball7.
		int n = Game.instance.masterBallData.GetLength(0);
		BallSelectorPanelCtrl ctrl = p.AddComponent<BallSelectorPanelCtrl>();
		for (int i = 0; i < n; i++)
		{
			// The copy gives each lambda its own index. Capturing the shared loop variable i would
			// make every button select ball n.
			int id = i;
			Build.Btn(p, "Balls/Ball" + i, () => ctrl.SelectBall(id)).gameObject.AddComponent<Image>();
			Build.Text(p, "Balls/Ball" + i + "/Name");
			Build.Text(p, "Balls/Ball" + i + "/Level");
		}
		Build.Img(p, "First");
		Build.Img(p, "Second");
		Build.Text(p, "Detail/Name");
		Build.Text(p, "Detail/Desc");
		GameObject penta = Build.Go(p, "Penta");
		Transform[] v = new Transform[6];
		// Index 0 is the centre "C" at the origin. V1 to V5 sit on a circle of radius 100 at i ×
		// 72 degrees, measured from the up axis. For example, V1 at 72° is at (95.1, 30.9), and V5
		// at 360° is at (0, 100).
		for (int i = 0; i < 6; i++)
		{
			float a = i * 72f * Mathf.Deg2Rad;
			v[i] = Build.Go(penta, i == 0 ? "C" : "V" + i, i == 0 ? Vector3.zero : new Vector3(Mathf.Sin(a) * 100f, Mathf.Cos(a) * 100f, 0f)).transform;
		}
		MeshFilter mf = penta.AddComponent<MeshFilter>();
		ctrl.penta = Build.Script<Penta>(penta, t =>
		{
			t.TransC = v[0]; t.TransV1 = v[1]; t.TransV2 = v[2]; t.TransV3 = v[3]; t.TransV4 = v[4]; t.TransV5 = v[5];
			t.meshFilter = mf;
			t.newUV = new Vector2[6];
			// The triangles fan from the centre (index 0) around the rim: 0-1-2, 0-2-3, 0-3-4,
			// 0-4-5, and 0-5-1 closing back to V1. That makes five triangles over the six vertices
			// that newUV and the transforms count.
			t.newTriangles = new[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 5, 0, 5, 1 };
		});
		GameObject anim = Build.Go(p, "UpgradeAnim");
		// The five triggers map to the Upgrade, Stay, NewBall, LevelUp and End states that the
		// upgrade animation control drives.
		Build.Anim(anim, "Trigger_Ball_Upgrade>Upgrade", "Trigger_Ball_Stay>Stay", "Trigger_NewBall>NewBall", "Trigger_LevelUp>LevelUp", "Trigger_UpgradeEnd>End");
		ctrl.upgradeAnimation = anim.AddComponent<BallUpgradeAnimationControl>();
		Build.Btn(p, "FirstBtn", () => ctrl.OnClickFirst());
		Build.Btn(p, "SecondBtn", () => ctrl.OnClickSecond());
		Build.Btn(p, "UpgradeBtn", () => ctrl.OnClickUpgrade());
		Build.Btn(p, "PowerupBtn", () => ctrl.OnClickPowerup());
		return p;
	}

	static ConfigScript ConfigPanel(GameObject panels)
	{
		GameObject c = Build.Go(panels, "Config");
		ConfigScript cs = Build.Script<ConfigScript>(c, s =>
		{
			// The config script gets white and gray for its on and off states.
			s.enabledColor = Color.white;
			s.disabledColor = Color.gray;
		});
		Build.Btn(c, "SettingBtnBGM", () => cs.SwitchBGM());
		Build.Btn(c, "SettingBtnSFX", () => cs.SwitchSFX());
		Build.Btn(c, "SettingBtnPush", () => cs.SwitchPush());
		// The names match the three toggle buttons above, "SettingBtn" + t, so each toggle also
		// gets its TurnOn/TurnOff animator and a label.
		foreach (string t in new[] { "BGM", "SFX", "Push" })
		{
			Build.Anim(Build.Go(c, "SettingBtn" + t), "TurnOn>On", "TurnOff>Off");
			Build.Text(c, "SettingBtn" + t + "/Label");
		}
		Build.Btn(c, "SettingBtnTutorial", () => cs.ResetTutorial());
		Build.Text(c, "SettingBtnTutorial/Label");
		Build.Text(c, "SettingBtnTutorial/Text");
		Build.Img(c, "SettingBtnTutorial/Image");
		Build.Text(c, "LanguageSelector/Label");
		Build.Btn(c, "LanguageSelector/Left", () => cs.OnClickLeftLanguage());
		Build.Btn(c, "LanguageSelector/Right", () => cs.OnClickRightLanguage());
		Build.Btn(c, "SupportBtn", () => cs.ShowCustomerSupportPanel());
		Build.Text(c, "SupportBtn/Label");
		Build.Btn(c, "StaffBtn", () => cs.TransitToStaffRoll());
		Build.Text(c, "StaffBtn/Label");
		Build.Img(c, "StaffBtn/Border");
		Build.Go(c, "StaffBtn/Notify");
		Build.Btn(c, "WeiboBtn", () => cs.OnClickWeiboBtn());
		Build.Text(c, "WeiboBtn/Label");
		Build.Btn(c, "SupportDetail/FacebookBtn", () => cs.OnClickFacebookBtn());
		Build.Text(c, "SupportDetail/FacebookBtn/Text");
		foreach (string t in new[] { "TextLine1", "TextLine2Left", "TextLine2", "TextLine2Right", "TextLine3Left", "TextLine3", "TextLine3Right" })
			Build.Text(c, "SupportDetail/WechatBtn/" + t);
		// The logout component and the ExitBtn button share one path; the button calls the
		// LogoutButton captured here.
		LogoutButton logout = Build.Add<LogoutButton>(c, "ExitBtn");
		Build.Btn(c, "ExitBtn", () => logout.Logout());
		Build.Text(c, "ExitBtn/Label");
		Build.Text(c, "Base/MenuName");
		Build.Btn(c, "CloseBtn", () => cs.HidePanel());
		return cs;
	}

	static CatShopScript CatShop(GameObject panels)
	{
		GameObject p = Build.Go(panels, "Panel_catshop");
		// The unlock colour is (99, 163, 201) / 255, about (0.39, 0.64, 0.79) in Unity's 0–1
		// colour range.
		CatShopScript cs = Build.Script<CatShopScript>(p, s => s.unlockColor = new Color(99f / 255f, 163f / 255f, 201f / 255f));
		GameObject horizon = Build.Go(p, "Base/Horizon");
		Animator turn = Build.Anim(horizon, "TriggerTurnLeft>TurnLeft", "TriggerTurnRight>TurnRight");
		horizon.AddComponent<Relay>();
		// At 0.3 s into either turn clip, a "Call" event goes through the Relay on Horizon. The
		// target "../.." climbs from Base/Horizon to Panel_catshop, where CatShopScript runs
		// RefreshCatShopUI while the icons turn.
		Build.ClipEvent(turn, "TurnLeft", 0.3f, "Call", "../..:RefreshCatShopUI");
		Build.ClipEvent(turn, "TurnRight", 0.3f, "Call", "../..:RefreshCatShopUI");
		for (int i = 1; i <= 5; i++)
		{
			Build.Img(horizon, "Icon" + i);
			Build.Go(horizon, "Icon" + i + "/Lock");
		}
		foreach (string t in new[] { "Unlock", "UnlockSpecial", "Name", "Desc" })
			Build.Text(p, "Frame/" + t);
		Build.Btn(p, "Frame/ButtonOK", () => cs.OnOkButtonPressed());
		Build.Btn(p, "Left", () => cs.HorizonTurnLeft());
		Build.Btn(p, "Right", () => cs.HorizonTurnRight());
		Build.Btn(p, "Close", () => cs.HidePanel());
		return cs;
	}

	static void UpgradeConfirm(GameObject panels)
	{
		GameObject p = Build.Go(panels, "PanelUpgradeConfirm");
		// Content is created before Build.Panels, so the ShowUpgrade and HideUpgrade entries name
		// a child that already exists.
		GameObject c = Build.Go(p, "Content", false);
		Animator a = Build.Panels(p, "ShowUpgrade>+Content", "HideUpgrade>-Content");
		PanelUpgradeConfirm pu = p.AddComponent<PanelUpgradeConfirm>();
		pu.animator = a;
		pu.titleText = Build.Text(c, "Title");
		pu.coinText = Build.Text(c, "Coin");
		pu.fragmentText = Build.Text(c, "Fragment");
		pu.attackText = Build.Text(c, "Attack");
		pu.criticalText = Build.Text(c, "Critical");
		pu.speedText = Build.Text(c, "Speed");
		pu.skillText = Build.Text(c, "Skill");
		pu.nextAttackText = Build.Text(c, "NextAttack");
		pu.nextCriticalText = Build.Text(c, "NextCritical");
		pu.nextSpeedText = Build.Text(c, "NextSpeed");
		pu.nextSkillText = Build.Text(c, "NextSkill");
		Build.Img(c, "IconBg");
		pu.iconImage = Build.Img(c, "IconBg/Icon");
		Build.Img(c, "NameBg");
		pu.nameText = Build.Text(c, "NameBg/Name");
		pu.fragmentImage = Build.Img(c, "FragmentIcon");
		pu.starsRoot = Build.Go(c, "Stars").transform;
		// Star1 to Star6 are built under the Stars transform, which is handed to the panel as
		// starsRoot.
		for (int i = 1; i <= 6; i++)
			Build.Img(c, "Stars/Star" + i);
		pu.skillArrows = new Text[4];
		// Array slot i holds the text named Arrow(i + 1), so Arrow1 is skillArrows[0] and Arrow4
		// is skillArrows[3].
		for (int i = 0; i < 4; i++)
			pu.skillArrows[i] = Build.Text(c, "Arrow" + (i + 1));
		pu.rareIconBgs = new Sprite[5];
		pu.rareNameBgs = new Sprite[5];
		// Rarity sprites load as rareIconBg0 to rareIconBg4 and rareNameBg0 to rareNameBg4. A
		// missing sprite leaves a null in its slot, since Resources.Load returns null when nothing
		// is found.
		for (int i = 0; i < 5; i++)
		{
			pu.rareIconBgs[i] = Resources.Load<Sprite>("Sprite/rareIconBg" + i);
			pu.rareNameBgs[i] = Resources.Load<Sprite>("Sprite/rareNameBg" + i);
		}
		Build.Btn(c, "Ok", () => pu.OnOK());
		Build.Btn(c, "No", () => pu.OnNO());
	}

	static void Notification(GameObject canvas)
	{
		GameObject n = Build.Go(canvas, "Notification");
		NotificationCtrl nc = n.AddComponent<NotificationCtrl>();
		Build.Text(n, "Desc");
		Build.Btn(n, "Ok", () => nc.OnClickOK());
	}

	public static void BuildHomeScene()
	{
		Build.Fading();
		// The Persistence object is made before the buttons, in both this scene and
		// BuildUpgradeScene.
		new GameObject("Persistence").AddComponent<SquaishPersistence>();
		GameObject bs = Build.Go(Build.Canvas("Canvas"), "Buttons");
		ButtonScript s = bs.AddComponent<ButtonScript>();
		Labeled(bs, "Campaign", () => s.OnClick_Compaign());
		Labeled(bs, "Cat1", () => s.OnClick_SelectDummyCat01());
		Labeled(bs, "Cat2", () => s.OnClick_SelectDummyCat02());
		Labeled(bs, "Cat3", () => s.OnClick_SelectDummyCat03());
		Labeled(bs, "Cat4", () => s.OnClick_SelectDummyCat04());
	}

	/// <summary>
	/// Each button gets a child "Text" label holding its own name, for example "Cat1" on the Cat1
	/// button.
	/// </summary>
	static void Labeled(GameObject parent, string name, System.Action handler)
	{
		Build.Btn(parent, name, handler);
		Build.Text(parent, name + "/Text", name);
	}

	public static void BuildUpgradeScene()
	{
		Build.Fading();
		new GameObject("Persistence").AddComponent<SquaishPersistence>();
		GameObject bs = Build.Go(Build.Canvas("Canvas"), "Buttons");
		ButtonScript s = bs.AddComponent<ButtonScript>();
		Labeled(bs, "Back", () => s.OnClick_BackToHome());
		Labeled(bs, "Play", () => s.OnClick_Stage02());
		Labeled(bs, "Upgrade", () => s.OnClick_Upgrade());
		Labeled(bs, "CatSelect", () => s.OnClick_CatSelect());
	}

	public static void BuildComic()
	{
		Build.Fading();
		GameObject comic = Build.Canvas("Comic");
		// The main comic animator maps seven triggers to states. The clip events below fire at set
		// times inside those states to hand control back to StepAnimationCtrl.
		Animator main = Build.Anim(comic, "bgFadeIn>FadeIn", "fireOn>FireOn", "blackCatDialogOn>BlackDialog", "startWaveAnim>Wave",
			"startCatDialogAnim>CatDialog", "FinalLoop>FinalLoop", "BlackCatRaise>BlackCatRaise");
		Build.ClipEvent(main, "FadeIn", 1f, "FadeInEnd");
		Build.ClipEvent(main, "FireOn", 1f, "FireOnEnd");
		// BlackDialog fires two events, BlackAnimationEnd at 1 s and WhiteAnimationEnd at 2 s, so
		// the clip must last at least 2 s for both to fire. CatDialog likewise fires at 0.5 s and
		// 2 s.
		Build.ClipEvent(main, "BlackDialog", 1f, "BlackAnimationEnd");
		Build.ClipEvent(main, "BlackDialog", 2f, "WhiteAnimationEnd");
		Build.ClipEvent(main, "Wave", 1.5f, "ReadyGotoStep3");
		Build.ClipEvent(main, "CatDialog", 0.5f, "CatMoveUpAnimationEnd");
		Build.ClipEvent(main, "CatDialog", 2f, "CatDialogAnimationInStep3End");
		for (int i = 1; i <= 5; i++)
			Build.Img(comic, "touches/T" + i);
		GameObject white = Build.Go(comic, "1-step/whitecat");
		Build.Anim(white);
		for (int i = 0; i < 3; i++)
			Build.Img(white, "C" + i);
		Image black1 = Build.Img(comic, "BlackCat1");
		Build.Anim(black1.gameObject);
		Build.Img(comic, "BlackCat1/A");
		Build.Img(comic, "BlackCat1/B");
		Image black2 = Build.Img(comic, "BlackCat2");
		// BlackCat2 starts hidden and is handed to StepAnimationCtrl, which holds it for later
		// steps.
		black2.gameObject.SetActive(false);
		GameObject cat = Build.Go(comic, "Cat");
		Build.Script<StepAnimationCtrl>(comic, s =>
		{
			s.mainAnimator = main;
			// The cat's animator and the three Step3 images are created inside the initialiser, so
			// only StepAnimationCtrl holds references to them.
			s.catAnimator = Build.Anim(cat);
			s.imgBlackCat1 = black1;
			s.imgBlackCat2 = black2;
			s.imgCatInStep3 = Build.Img(comic, "Step3Cat");
			s.imgBlackCatDialogInStep3 = Build.Img(comic, "Step3BlackDialog");
			s.imgWhiteCatDialogInStep3 = Build.Img(comic, "Step3WhiteDialog");
		});
	}

	public static void BuildShare()
	{
		Build.Fading();
		GameObject root = new GameObject("Share");
		ShareSceneCatballControl balls = Build.Add<ShareSceneCatballControl>(root, "Balls");
		for (int i = 1; i <= 4; i++)
			Build.Go(root, "Balls/Catball" + i, new Vector3(i * 10f - 25f, 0f, 0f));
		ShareSceneEnemyControl enemies = Build.Add<ShareSceneEnemyControl>(root, "Enemies");
		Build.Go(root, "Enemies/Enemy1", new Vector3(-15f, 0f, 30f));
		Build.Go(root, "Enemies/Enemy2", new Vector3(15f, 0f, 30f));
		// The balls and enemy are set from player data once the scene starts, not while building.
		Build.AtStart(() =>
		{
			PlayerData pd = Game.instance.playerData;
			balls.SetCatBalls(pd.firstBallId, pd.secondBallId);
			// Mathf.Max makes a cat with no cleared stages (0) show wave 1. Otherwise the wave
			// matches the stages that cat has cleared.
			WaveDTO wave = Config.Instance.GetWave(Mathf.Max(1, pd.stageCleared[pd.catId]));
			enemies.SetEnemy(wave.enemies[0], "enemyBossUFO");
		});
	}
}
