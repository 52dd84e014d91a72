// Scene builders of the menu screens: the home screen, HomeScene/UpgradeScene, the comic intro, the share screen.
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

public static partial class Scenes
{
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
		B.Fading();
		GameObject canvas = B.Canvas("Canvas");
		Header(canvas);
		GameObject panels = B.Go(canvas, "Panels");
		B.Panels(panels, PanelTriggers);

		GameObject home = B.Go(panels, "Home");
		B.Img(home, "HomeCat").gameObject.AddComponent<HomeCatCtrl>();
		B.Text(home, "HomeCat/Name");
		Text roadMap = B.Text(home, "RoadMap/Wave");
		ReplayCtrl replay = B.Add<ReplayCtrl>(home, "Replay");
		B.Btn(home, "Replay", () => replay.OnClickReplay());
		B.Img(home, "Replay/StartImage");
		B.Img(home, "Replay/RecordingImage");

		GameObject ballPanel = BallPanel(panels);
		ConfigScript config = ConfigPanel(panels);
		B.Btn(home, "ConfigButton", () => config.ShowPanel());
		B.Btn(home, "LeaderboardButton", () => config.ShowLeadboard());

		GameObject tr = B.Go(panels, "Panel_transport");
		EndlessTransport transport = tr.AddComponent<EndlessTransport>();
		foreach (string t in new[] { "CoinText", "WaveText", "Desc" })
			B.Text(tr, t);
		B.Btn(tr, "Ok", () => transport.Jump());
		B.Btn(tr, "Plus", () => transport.OnPlusButtonPressed());
		B.Btn(tr, "Minus", () => transport.OnMinusButtonPressed());
		B.Btn(tr, "Skip", () => transport.Skip());
		B.Btn(tr, "Close", () => transport.Hide());

		CatShopScript shop = CatShop(panels);
		B.Btn(home, "CatButton", () => shop.ShowPanel());

		GameObject res = B.Go(panels, "Resume");
		EndlessResumeMenu resume = res.AddComponent<EndlessResumeMenu>();
		B.Text(res, "Score/Current");
		B.Text(res, "Score/Best");
		B.Img(res, "FirstBall");
		B.Img(res, "SecondBall");
		B.Img(res, "Cat");
		B.Text(res, "Desc");
		B.Btn(res, "ResumeBtn", () => resume.Resume());
		B.Btn(res, "DeleteBtn", () => resume.DeleteSave());
		B.Btn(res, "CloseBtn", () => resume.Hide());

		GameObject rate = B.Go(panels, "Rate");
		RateScript rs = rate.AddComponent<RateScript>();
		B.Anim(rate, "RateActivate>Activate");
		B.Text(rate, "Desc");
		B.Btn(rate, "Yes", () => rs.OnClickYes());
		B.Btn(rate, "No", () => rs.OnClickNo());

		UpgradeConfirm(panels);

		GameObject pw = B.Go(panels, "Powerup");
		PowerupUIManager pum = B.Script<PowerupUIManager>(pw, p => p.ballSelector = ballPanel.GetComponent<BallSelectorPanelCtrl>());
		foreach (string t in new[] { "Num", "Level", "Attack", "Coin", "Token", "Message" })
			B.Text(pw, t);
		B.Btn(pw, "Ok", () => pum.OnOkButtonPressed());
		B.Btn(pw, "Close", () => pum.Hide());
		B.Img(pw, "Plus").gameObject.AddComponent<PlusButtonScript>();
		B.Img(pw, "Minus").gameObject.AddComponent<MinusButtonScript>();

		GameObject footer = B.Go(canvas, "Footer");
		FooterScript fs = B.Script<FooterScript>(footer, f =>
		{
			f.pages = new[] { home, ballPanel };
			f.transport = transport;
			f.resumeMenu = resume;
			f.roadMapWave = roadMap;
		});
		B.Btn(footer, "HomeTab", () => fs.ChangeTag(0));
		B.Btn(footer, "BallTab", () => fs.ChangeTag(1));
		B.Btn(footer, "Play", () => fs.OnClickPlay());

		Notification(canvas);
		GameObject dialog = B.Go(canvas, "Dialog");
		DialogIndicator di = dialog.AddComponent<DialogIndicator>();
		B.Text(dialog, "Panel/Title");
		B.Text(dialog, "Panel/Message");
		B.Btn(dialog, "Panel/Ok", () => di.OnClickOK());
		B.Img(canvas, "Processing").gameObject.AddComponent<ProcessingPanel>();
		B.Text(canvas, "Processing/Text");
	}

	static void Header(GameObject canvas)
	{
		GameObject header = B.Go(canvas, "Header");
		B.Text(header, "CoinText").gameObject.AddComponent<HeaderCoinIndicator>();
		B.Text(header, "StaminaText");
		B.Anim(B.Go(header, "ShopButton"));
		GameObject chest = B.Go(header, "Chests/Chest0");
		B.Anim(chest, "Trigger_Scale>Scale", "Trigger_Close>Close");
		for (int i = 0; i < 3; i++)
		{
			GameObject award = B.Go(chest, "Award" + i, false);
			award.AddComponent<Image>();
			B.Text(award, "Num");
			award.AddComponent<AwardControl>();
			Animator a = B.Anim(award, "Trigger_ShowUp>ShowUp");
			B.Ev(a, "ShowUp", 0.2f, "ChestScale");
			B.Ev(a, "ShowUp", 0.4f, "ShowNumber");
		}
		B.Script<TreasureChestControl>(B.Go(header, "Chests"), t => t.awardCount = new int[1]);
		header.AddComponent<HeaderUIManager>();
	}

	static GameObject BallPanel(GameObject panels)
	{
		GameObject p = B.Go(panels, "Panel_ball");
		int n = Game.instance.masterBallData.GetLength(0);
		BallSelectorPanelCtrl ctrl = p.AddComponent<BallSelectorPanelCtrl>();
		for (int i = 0; i < n; i++)
		{
			int id = i;
			B.Btn(p, "Balls/Ball" + i, () => ctrl.SelectBall(id)).gameObject.AddComponent<Image>();
			B.Text(p, "Balls/Ball" + i + "/Name");
			B.Text(p, "Balls/Ball" + i + "/Level");
		}
		B.Img(p, "First");
		B.Img(p, "Second");
		B.Text(p, "Detail/Name");
		B.Text(p, "Detail/Desc");
		GameObject penta = B.Go(p, "Penta");
		Transform[] v = new Transform[6];
		for (int i = 0; i < 6; i++)
		{
			float a = i * 72f * Mathf.Deg2Rad;
			v[i] = B.Go(penta, i == 0 ? "C" : "V" + i, i == 0 ? Vector3.zero : new Vector3(Mathf.Sin(a) * 100f, Mathf.Cos(a) * 100f, 0f)).transform;
		}
		MeshFilter mf = penta.AddComponent<MeshFilter>();
		ctrl.penta = B.Script<Penta>(penta, t =>
		{
			t.TransC = v[0]; t.TransV1 = v[1]; t.TransV2 = v[2]; t.TransV3 = v[3]; t.TransV4 = v[4]; t.TransV5 = v[5];
			t.meshFilter = mf;
			t.newUV = new Vector2[6];
			t.newTriangles = new[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 5, 0, 5, 1 };
		});
		GameObject anim = B.Go(p, "UpgradeAnim");
		B.Anim(anim, "Trigger_Ball_Upgrade>Upgrade", "Trigger_Ball_Stay>Stay", "Trigger_NewBall>NewBall", "Trigger_LevelUp>LevelUp", "Trigger_UpgradeEnd>End");
		ctrl.upgradeAnimation = anim.AddComponent<BallUpgradeAnimationControl>();
		B.Btn(p, "FirstBtn", () => ctrl.OnClickFirst());
		B.Btn(p, "SecondBtn", () => ctrl.OnClickSecond());
		B.Btn(p, "UpgradeBtn", () => ctrl.OnClickUpgrade());
		B.Btn(p, "PowerupBtn", () => ctrl.OnClickPowerup());
		return p;
	}

	static ConfigScript ConfigPanel(GameObject panels)
	{
		GameObject c = B.Go(panels, "Config");
		ConfigScript cs = B.Script<ConfigScript>(c, s =>
		{
			s.enabledColor = Color.white;
			s.disabledColor = Color.gray;
		});
		B.Btn(c, "SettingBtnBGM", () => cs.SwitchBGM());
		B.Btn(c, "SettingBtnSFX", () => cs.SwitchSFX());
		B.Btn(c, "SettingBtnPush", () => cs.SwitchPush());
		foreach (string t in new[] { "BGM", "SFX", "Push" })
		{
			B.Anim(B.Go(c, "SettingBtn" + t), "TurnOn>On", "TurnOff>Off");
			B.Text(c, "SettingBtn" + t + "/Label");
		}
		B.Btn(c, "SettingBtnTutorial", () => cs.ResetTutorial());
		B.Text(c, "SettingBtnTutorial/Label");
		B.Text(c, "SettingBtnTutorial/Text");
		B.Img(c, "SettingBtnTutorial/Image");
		B.Text(c, "LanguageSelector/Label");
		B.Btn(c, "LanguageSelector/Left", () => cs.OnClickLeftLanguage());
		B.Btn(c, "LanguageSelector/Right", () => cs.OnClickRightLanguage());
		B.Btn(c, "SupportBtn", () => cs.ShowCustomerSupportPanel());
		B.Text(c, "SupportBtn/Label");
		B.Btn(c, "StaffBtn", () => cs.TransitToStaffRoll());
		B.Text(c, "StaffBtn/Label");
		B.Img(c, "StaffBtn/Border");
		B.Go(c, "StaffBtn/Notify");
		B.Btn(c, "WeiboBtn", () => cs.OnClickWeiboBtn());
		B.Text(c, "WeiboBtn/Label");
		B.Btn(c, "SupportDetail/FacebookBtn", () => cs.OnClickFacebookBtn());
		B.Text(c, "SupportDetail/FacebookBtn/Text");
		foreach (string t in new[] { "TextLine1", "TextLine2Left", "TextLine2", "TextLine2Right", "TextLine3Left", "TextLine3", "TextLine3Right" })
			B.Text(c, "SupportDetail/WechatBtn/" + t);
		LogoutButton logout = B.Add<LogoutButton>(c, "ExitBtn");
		B.Btn(c, "ExitBtn", () => logout.Logout());
		B.Text(c, "ExitBtn/Label");
		B.Text(c, "Base/MenuName");
		B.Btn(c, "CloseBtn", () => cs.HidePanel());
		return cs;
	}

	static CatShopScript CatShop(GameObject panels)
	{
		GameObject p = B.Go(panels, "Panel_catshop");
		CatShopScript cs = B.Script<CatShopScript>(p, s => s.unlockColor = new Color(99f / 255f, 163f / 255f, 201f / 255f));
		GameObject horizon = B.Go(p, "Base/Horizon");
		Animator turn = B.Anim(horizon, "TriggerTurnLeft>TurnLeft", "TriggerTurnRight>TurnRight");
		horizon.AddComponent<Relay>();
		B.Ev(turn, "TurnLeft", 0.3f, "Call", "../..:RefreshCatShopUI");
		B.Ev(turn, "TurnRight", 0.3f, "Call", "../..:RefreshCatShopUI");
		for (int i = 1; i <= 5; i++)
		{
			B.Img(horizon, "Icon" + i);
			B.Go(horizon, "Icon" + i + "/Lock");
		}
		foreach (string t in new[] { "Unlock", "UnlockSpecial", "Name", "Desc" })
			B.Text(p, "Frame/" + t);
		B.Btn(p, "Frame/ButtonOK", () => cs.OnOkButtonPressed());
		B.Btn(p, "Left", () => cs.HorizonTurnLeft());
		B.Btn(p, "Right", () => cs.HorizonTurnRight());
		B.Btn(p, "Close", () => cs.HidePanel());
		return cs;
	}

	static void UpgradeConfirm(GameObject panels)
	{
		GameObject p = B.Go(panels, "PanelUpgradeConfirm");
		GameObject c = B.Go(p, "Content", false);
		Animator a = B.Panels(p, "ShowUpgrade>+Content", "HideUpgrade>-Content");
		PanelUpgradeConfirm pu = p.AddComponent<PanelUpgradeConfirm>();
		pu.animator = a;
		pu.titleText = B.Text(c, "Title");
		pu.coinText = B.Text(c, "Coin");
		pu.fragmentText = B.Text(c, "Fragment");
		pu.attackText = B.Text(c, "Attack");
		pu.criticalText = B.Text(c, "Critical");
		pu.speedText = B.Text(c, "Speed");
		pu.skillText = B.Text(c, "Skill");
		pu.nextAttackText = B.Text(c, "NextAttack");
		pu.nextCriticalText = B.Text(c, "NextCritical");
		pu.nextSpeedText = B.Text(c, "NextSpeed");
		pu.nextSkillText = B.Text(c, "NextSkill");
		B.Img(c, "IconBg");
		pu.iconImage = B.Img(c, "IconBg/Icon");
		B.Img(c, "NameBg");
		pu.nameText = B.Text(c, "NameBg/Name");
		pu.fragmentImage = B.Img(c, "FragmentIcon");
		pu.starsRoot = B.Go(c, "Stars").transform;
		for (int i = 1; i <= 6; i++)
			B.Img(c, "Stars/Star" + i);
		pu.skillArrows = new Text[4];
		for (int i = 0; i < 4; i++)
			pu.skillArrows[i] = B.Text(c, "Arrow" + (i + 1));
		pu.rareIconBgs = new Sprite[5];
		pu.rareNameBgs = new Sprite[5];
		for (int i = 0; i < 5; i++)
		{
			pu.rareIconBgs[i] = Resources.Load<Sprite>("Sprite/rareIconBg" + i);
			pu.rareNameBgs[i] = Resources.Load<Sprite>("Sprite/rareNameBg" + i);
		}
		B.Btn(c, "Ok", () => pu.OnOK());
		B.Btn(c, "No", () => pu.OnNO());
	}

	static void Notification(GameObject canvas)
	{
		GameObject n = B.Go(canvas, "Notification");
		NotificationCtrl nc = n.AddComponent<NotificationCtrl>();
		B.Text(n, "Desc");
		B.Btn(n, "Ok", () => nc.OnClickOK());
	}

	public static void BuildHomeScene()
	{
		B.Fading();
		new GameObject("Persistence").AddComponent<SquaishPersistence>();
		GameObject bs = B.Go(B.Canvas("Canvas"), "Buttons");
		ButtonScript s = bs.AddComponent<ButtonScript>();
		Labeled(bs, "Campaign", () => s.OnClick_Compaign());
		Labeled(bs, "Cat1", () => s.OnClick_SelectDummyCat01());
		Labeled(bs, "Cat2", () => s.OnClick_SelectDummyCat02());
		Labeled(bs, "Cat3", () => s.OnClick_SelectDummyCat03());
		Labeled(bs, "Cat4", () => s.OnClick_SelectDummyCat04());
	}

	static void Labeled(GameObject parent, string name, System.Action handler)
	{
		B.Btn(parent, name, handler);
		B.Text(parent, name + "/Text", name);
	}

	public static void BuildUpgradeScene()
	{
		B.Fading();
		new GameObject("Persistence").AddComponent<SquaishPersistence>();
		GameObject bs = B.Go(B.Canvas("Canvas"), "Buttons");
		ButtonScript s = bs.AddComponent<ButtonScript>();
		Labeled(bs, "Back", () => s.OnClick_BackToHome());
		Labeled(bs, "Play", () => s.OnClick_Stage02());
		Labeled(bs, "Upgrade", () => s.OnClick_Upgrade());
		Labeled(bs, "CatSelect", () => s.OnClick_CatSelect());
	}

	public static void BuildComic()
	{
		B.Fading();
		GameObject comic = B.Canvas("Comic");
		Animator main = B.Anim(comic, "bgFadeIn>FadeIn", "fireOn>FireOn", "blackCatDialogOn>BlackDialog", "startWaveAnim>Wave",
			"startCatDialogAnim>CatDialog", "FinalLoop>FinalLoop", "BlackCatRaise>BlackCatRaise");
		B.Ev(main, "FadeIn", 1f, "FadeInEnd");
		B.Ev(main, "FireOn", 1f, "FireOnEnd");
		B.Ev(main, "BlackDialog", 1f, "BlackAnimationEnd");
		B.Ev(main, "BlackDialog", 2f, "WhiteAnimationEnd");
		B.Ev(main, "Wave", 1.5f, "ReadyGotoStep3");
		B.Ev(main, "CatDialog", 0.5f, "CatMoveUpAnimationEnd");
		B.Ev(main, "CatDialog", 2f, "CatDialogAnimationInStep3End");
		for (int i = 1; i <= 5; i++)
			B.Img(comic, "touches/T" + i);
		GameObject white = B.Go(comic, "1-step/whitecat");
		B.Anim(white);
		for (int i = 0; i < 3; i++)
			B.Img(white, "C" + i);
		Image black1 = B.Img(comic, "BlackCat1");
		B.Anim(black1.gameObject);
		B.Img(comic, "BlackCat1/A");
		B.Img(comic, "BlackCat1/B");
		Image black2 = B.Img(comic, "BlackCat2");
		black2.gameObject.SetActive(false);
		GameObject cat = B.Go(comic, "Cat");
		B.Script<StepAnimationCtrl>(comic, s =>
		{
			s.mainAnimator = main;
			s.catAnimator = B.Anim(cat);
			s.imgBlackCat1 = black1;
			s.imgBlackCat2 = black2;
			s.imgCatInStep3 = B.Img(comic, "Step3Cat");
			s.imgBlackCatDialogInStep3 = B.Img(comic, "Step3BlackDialog");
			s.imgWhiteCatDialogInStep3 = B.Img(comic, "Step3WhiteDialog");
		});
	}

	public static void BuildShare()
	{
		B.Fading();
		GameObject root = new GameObject("Share");
		ShareSceneCatballControl balls = B.Add<ShareSceneCatballControl>(root, "Balls");
		for (int i = 1; i <= 4; i++)
			B.Go(root, "Balls/Catball" + i, new Vector3(i * 10f - 25f, 0f, 0f));
		ShareSceneEnemyControl enemies = B.Add<ShareSceneEnemyControl>(root, "Enemies");
		B.Go(root, "Enemies/Enemy1", new Vector3(-15f, 0f, 30f));
		B.Go(root, "Enemies/Enemy2", new Vector3(15f, 0f, 30f));
		B.AtStart(() =>
		{
			PlayerData pd = Game.instance.playerData;
			balls.SetCatBalls(pd.firstBallId, pd.secondBallId);
			WaveDTO wave = Config.Instance.GetWave(Mathf.Max(1, pd.stageCleared[pd.catId]));
			enemies.SetEnemy(wave.enemies[0], "enemyBossUFO");
		});
	}
}
