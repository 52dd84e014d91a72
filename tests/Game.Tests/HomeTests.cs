/*
 * Goes through the home menu of StageSelectScene and the scenes reached from it: settings and
 * language, the leaderboard and staff roll, the cat shop, ball upgrades, transport, the saved-run
 * resume menu, wave bonuses, missions, the rate prompt, replay recording, and a few helper
 * components. Most tests open a scene through TestHost, with an optional change to the new save,
 * then click panels by path and read texts, sprites and active flags. Several tests read the
 * player data that Restart returns to check what was kept. Printed captures console output, where
 * the tests look for the links that were opened.
 */
using System;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;
using static TestHost;

public class HomeTests
{
	/// <summary>
	/// Path prefixes for the panels; each ends in a slash so that child names can be added straight
	/// on.
	/// </summary>
	const string HomePanel = "Canvas/Panels/Home/", ConfigPanel = "Canvas/Panels/Config/", ShopPanel = "Canvas/Panels/Panel_catshop/", Footer = "Canvas/Footer/";
	const string BallPanel = "Canvas/Panels/Panel_ball/", UpgradeContent = "Canvas/Panels/PanelUpgradeConfirm/Content/", TransportPanel = "Canvas/Panels/Panel_transport/", ResumePanel = "Canvas/Panels/Resume/";
	/// <summary>
	/// Opens the home scene, letting the caller change the new save before it loads.
	/// </summary>
	static PlayerData Home(Action<PlayerData> edit = null) => Open("StageSelectScene", edit: edit);

	// Clicks a button the code keeps hidden, as if it were shown.
	static void ClickHidden(string path, string button = "")
	{
		Host.Find(path).SetActive(true);
		Click(path + button);
	}

	static string Localized(string key) => LocalizationManager.dictionary[key];

	/// <summary>
	/// Asserts which scene is loaded now, by name.
	/// </summary>
	static void In(string scene) => Assert.Equal(scene, Application.loadedLevelName);
	static Sprite SpriteAt(string path) => Host.Find(path).GetComponent<Image>().sprite;

	/// <summary>
	/// Swaps Console.Out for a StringWriter while the action and the given seconds of frames run,
	/// then puts the old writer back and returns everything that was written.
	/// </summary>
	static string Printed(Action a, float seconds = 0f)
	{
		TextWriter old = Console.Out, w = new StringWriter();
		Console.SetOut(w);
		a();
		Host.RunSeconds(seconds);
		Console.SetOut(old);
		return w.ToString();
	}

	[Fact]
	public void Settings_SwitchesAndTutorialResetAreSaved_LogoutShowsProcessing()
	{
		// Logs in first so that the logout later has a login flag to clear.
		U8Controller.Instance.Login();
		PlayerData pd = Home();
		Click(HomePanel + "ConfigButton");
		// The first push click turns push off; the second turns it back on and must register local
		// pushes once more.
		Click(ConfigPanel + "SettingBtnPush");
		Assert.False(pd.settingPushOn);
		int pushes = LocalPush.registrations;
		Click(ConfigPanel + "SettingBtnPush");
		Assert.Equal(pushes + 1, LocalPush.registrations);
		Click(ConfigPanel + "SettingBtnSFX");
		Assert.Contains("sfx=True", AudioManager.Instance.ChannelSummary());
		// Resetting the tutorial lights up its label, and after that the button can't be clicked
		// again.
		Click(ConfigPanel + "SettingBtnTutorial");
		Assert.True(On(ConfigPanel + "SettingBtnTutorial/Text"));
		Assert.False(Host.Click(ConfigPanel + "SettingBtnTutorial"));
		Assert.Equal(Localized("logout"), Text(ConfigPanel + "ExitBtn/Label"));
		Assert.False(On("Canvas/Processing"));
		// Logout shows the processing overlay with its localized text and clears the login flag.
		Click(ConfigPanel + "ExitBtn");
		Assert.Equal(Localized("processing"), Text("Canvas/Processing/Text"));
		Assert.True(On("Canvas/Processing") && !U8Controller.hasLogined);
		Click(ConfigPanel + "CloseBtn");
		Assert.False(On(ConfigPanel));
		Assert.Empty(Host.Errors);
		// After the restart the saved settings are SFX off, push on and tutorial on.
		pd = Restart();
		Assert.False(pd.settingSfxOn);
		Assert.True(pd.settingPushOn);
		Assert.True(pd.settingTutorialOn);
	}

	[Fact]
	public void Settings_LanguageWrapsRelabelsOpenPanels_SupportAndLinks()
	{
		PlayerData pd = Home();
		Click(HomePanel + "ConfigButton");
		// The ball panel is opened too, so the test can see a language change relabel a panel that
		// is already open.
		Click(Footer + "BallTab");
		string ball = Text(BallPanel + "Detail/Name");
		// Left from English gives ZH_T, which the test name counts as a wrap; Right then brings EN
		// back and the ball name with it.
		ClickHidden(ConfigPanel + "LanguageSelector", "/Left");
		Assert.Equal("ZH_T", pd.settingLanguage);
		Assert.Equal(Localized("config_menu_name"), Text(ConfigPanel + "Base/MenuName"));
		Assert.NotEqual(ball, Text(BallPanel + "Detail/Name"));
		// The Weibo button's link is caught in the console output while the language is ZH_T.
		Assert.Contains("weibo.com", Printed(() => ClickHidden(ConfigPanel + "WeiboBtn")));
		ClickHidden(ConfigPanel + "LanguageSelector", "/Right");
		Assert.Equal("EN", pd.settingLanguage);
		Assert.Equal(ball, Text(BallPanel + "Detail/Name"));
		// Support changes the menu title, and its Facebook button opens a Facebook URL; closing
		// the config panel hides the support details as well.
		ClickHidden(ConfigPanel + "SupportBtn");
		Assert.Equal(Localized("config_support_menu_name"), Text(ConfigPanel + "Base/MenuName"));
		Assert.Contains("OpenURL: https://www.facebook.com/", Printed(() => Click(ConfigPanel + "SupportDetail/FacebookBtn")));
		Click(ConfigPanel + "CloseBtn");
		Assert.False(On(ConfigPanel + "SupportDetail"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Settings_LeaderboardDialog_StaffRollOnlyWhenUnlocked()
	{
		// 29 stages cleared, one short of the 30 at which the staff button leads to the staff
		// roll.
		PlayerData pd = Home(p => p.stageCleared[0] = 29);
		Click(HomePanel + "ConfigButton");
		// While the config panel is up, the leaderboard click shows no dialog; once the panel is
		// closed, it shows the placeholder message.
		Click(HomePanel + "LeaderboardButton");
		Assert.False(On("Canvas/Dialog/Panel"));
		// At 29 cleared the staff button leaves the scene as it is.
		Click(ConfigPanel + "StaffBtn", 30);
		In("StageSelectScene");
		Click(ConfigPanel + "CloseBtn");
		Click(HomePanel + "LeaderboardButton");
		Assert.Equal("制作中...", Text("Canvas/Dialog/Panel/Message"));
		Click("Canvas/Dialog/Panel/Ok");
		// At 30 cleared it loads StaffRoll and sets the staff stage as the active stage.
		pd.stageCleared[0] = 30;
		Click(HomePanel + "ConfigButton");
		Click(ConfigPanel + "StaffBtn", 30);
		In("StaffRoll");
		Assert.Equal(StageAccessor.STAFF_STAGE_ID, Game.instance.ActiveStageId);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CatShop_NeedsTwoVisibleCats_TurnsRefusesLockedAndSelects()
	{
		string[] secret = Config.Instance.secretCats;
		PlayerData pd = Home();
		// With these three cats made secret the shop has fewer than two visible cats and won't
		// open; the real list is put back right after the click.
		Config.Instance.secretCats = new[] { "punk", "robot", "dog" };
		Click(HomePanel + "CatButton");
		Config.Instance.secretCats = secret;
		Assert.False(On(ShopPanel));
		// Unlocking cat 1 gives a second visible cat, so the shop opens.
		pd.avatarUnlocked[1] = true;
		Click(HomePanel + "CatButton");
		Assert.Equal(Localized("avatar_name_normal"), Text(ShopPanel + "Frame/UnlockSpecial"));
		// Each turn clicks an arrow and then waits 0.4 s.
		Action<string> turn = dir => { Click(ShopPanel + dir); Host.RunSeconds(0.4f); };
		// One plain click and one turn to the right land on a cat shown as ??? with a black icon.
		Click(ShopPanel + "Right");
		turn("Right");
		Assert.Equal("???", Text(ShopPanel + "Frame/UnlockSpecial"));
		Assert.Equal(Color.black, Host.Find(ShopPanel + "Base/Horizon/Icon3").GetComponent<Image>().color);
		// Two turns left reach the punk cat's name; one more reaches a locked cat whose unlock
		// condition is 5, and OK can't be clicked there.
		turn("Left");
		turn("Left");
		Assert.Equal(Localized("avatar_name_punk"), Text(ShopPanel + "Frame/UnlockSpecial"));
		turn("Left");
		Assert.Equal(LocalizationManager.GetReplacableString("unlock_condition", "5"), Text(ShopPanel + "Frame/UnlockSpecial"));
		Assert.True(On(ShopPanel + "Base/Horizon/Icon3/Lock"));
		Assert.False(Host.Click(ShopPanel + "Frame/ButtonOK"));
		// Back right on the punk cat, OK closes the shop, the home cat becomes punk, and the
		// restart shows it saved as cat id 1.
		turn("Right");
		Click(ShopPanel + "Frame/ButtonOK");
		Assert.False(On(ShopPanel));
		Assert.Equal(Localized("avatar_name_punk"), Text(HomePanel + "HomeCat/Name"));
		Assert.Equal(AtlasManager.dictSprites["punk"], SpriteAt(HomePanel + "HomeCat"));
		Assert.Empty(Host.Errors);
		Assert.Equal(1, Restart().catId);
	}

	[Fact]
	public void UpgradePopup_PreviewCommitSpendsAndRaisesLevel_RefusedWhenShort()
	{
		// 1500 coins and 25 fragments of ball 1, enough for one upgrade that costs 1000 coins and
		// 20 fragments.
		PlayerData pd = Home(p => { p.coin = 1500; p.fragment[1] = 25; });
		Click(Footer + "BallTab");
		Click(BallPanel + "Balls/Ball1");
		Click(BallPanel + "UpgradeBtn");
		Assert.Equal(Localized("upgrade_ball"), Text(UpgradeContent + "Title"));
		Assert.Equal("1000", Text(UpgradeContent + "Coin"));
		Assert.Equal("20", Text(UpgradeContent + "Fragment"));
		Assert.True(On(UpgradeContent + "Stars/Star1") && !On(UpgradeContent + "Stars/Star2"));
		// Ok spends both: 1500 - 1000 = 500 coins and 25 - 20 = 5 fragments, and ball 1 shows Lv2.
		Click(UpgradeContent + "Ok");
		Assert.Equal(500, pd.coin);
		Assert.Equal(5, pd.fragment[1]);
		Assert.Equal("Lv2", Text(BallPanel + "Balls/Ball1/Level"));
		// The next preview shows its coin cost in red while only 500 coins are held, and Ok then
		// spends nothing.
		Click(BallPanel + "UpgradeBtn");
		Assert.Equal(Config.COLOR_RED, Host.Find(UpgradeContent + "Coin").GetComponent<UnityEngine.UI.Text>().color);
		Click(UpgradeContent + "Ok");
		Assert.Equal(500, pd.coin);
		// A ball not unlocked yet shows its unlock condition in place of its skill.
		Click(BallPanel + "Balls/Ball5");
		Click(BallPanel + "UpgradeBtn");
		Assert.Equal(LocalizationManager.GetReplacableString("ball_unlock_desc", Config.BALL_UNLOCK_CON[5].ToString()), Text(UpgradeContent + "Skill"));
		Assert.Empty(Host.Errors);
		// The upgrade has saved ball 1's skill exp as the value configured for ball 1.
		Assert.Equal(Config.Instance.ballSkillExp[1], Restart().ball[1].skillExp);
	}

	[Fact]
	public void Transport_StepsAndCost_JumpAndSkipIntoGame()
	{
		// 25 stages cleared, 500 coins, and the first tutorial marked done with tutorials switched
		// on.
		PlayerData pd = Home(p => { p.stageCleared[0] = 25; p.coin = 500; p.tutorialDone[0] = p.settingTutorialOn = true; });
		int stamina = pd.stamina;
		Click(Footer + "Play");
		// Transport opens at wave 21 at a cost of 600 coins, more than the 500 held, so Ok is
		// refused.
		Assert.Equal("21", Text(TransportPanel + "WaveText"));
		Assert.Equal("0600", Text(TransportPanel + "CoinText"));
		Assert.False(Host.Click(TransportPanel + "Ok"));
		// Plus stays at 21, the highest step here; Minus goes down by 10 to wave 11.
		Click(TransportPanel + "Plus");
		Assert.Equal("21", Text(TransportPanel + "WaveText"));
		Click(TransportPanel + "Minus");
		Assert.Equal("11", Text(TransportPanel + "WaveText"));
		// Starting at wave 11 costs 300 coins (500 to 200), clears both tutorial flags, and the
		// game begins at wave 11.
		Click(TransportPanel + "Ok", 80);
		In("GameScene");
		Assert.False(pd.tutorialDone[0] || pd.settingTutorialOn);
		Assert.Equal(200, pd.coin);
		Assert.Equal(11, StageManager.Instance.waveCnt);
		Load("StageSelectScene");
		Click(Footer + "Play");
		// Skip starts the game without spending coins; across both starts stamina has gone down by
		// 2.
		Click(TransportPanel + "Skip", 60);
		In("GameScene");
		Assert.Equal(200, pd.coin);
		Assert.Equal(stamina - 2, pd.stamina);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Writes a saved run (player HP 50; wave 9, ball 1 first and ball 0 second, 40 coins, every
	/// ability at level 0) under the two PlayerPrefs keys that the resume menu reads.
	/// </summary>
	static void SaveRun()
	{
		PlayerPrefs.SetString("PlayerSaveData", JsonMapper.ToJson(new PlayerSaveData { HP = 50 }));
		PlayerPrefs.SetString("StageSaveData", JsonMapper.ToJson(new StageSaveData
		{
			waveCnt = 9, firstBall = 1, secondBall = 0, coin = 40,
			abilityLevel = new int[Config.Instance.endlessAbilityCount]
		}));
	}

	[Fact]
	public void ResumeMenu_DeleteThenResume()
	{
		Home(p => p.stageCleared[0] = 12);
		SaveRun();
		Click(Footer + "Play");
		// With 12 stages cleared, the resume panel shows wave 9 as current, 12 as best, and ball 1
		// as the bomb ball.
		Assert.Equal("9", Text(ResumePanel + "Score/Current"));
		Assert.Equal("12", Text(ResumePanel + "Score/Best"));
		Assert.Equal(AtlasManager.dictSprites["BombBall"], SpriteAt(ResumePanel + "FirstBall"));
		// Delete removes the stage save and hides the score, so the next Play opens transport
		// instead.
		Click(ResumePanel + "DeleteBtn");
		Assert.False(PlayerPrefs.HasKey("StageSaveData") || On(ResumePanel + "Score"));
		Click(Footer + "Play");
		Assert.True(On(TransportPanel));
		Click(TransportPanel + "Close", 80);
		// Saved again, Resume enters the game at wave 9 with ball 1 first.
		SaveRun();
		Click(Footer + "Play");
		Click(ResumePanel + "ResumeBtn", 20);
		In("GameScene");
		Host.RunFrames(3);
		Assert.Equal(9, StageManager.Instance.waveCnt);
		Assert.Equal(1, Game.instance.playerData.firstBallId);
		Assert.Empty(Host.Errors);
	}

	const string WaveBonusPanel = "ScreenUI_Canvas/WaveBonus/";

	// A run at wave 5 (edit changes the save first), its wave cleared: the bonus panel is up.
	static PlayerData WaveBonus(Action<PlayerData> edit = null)
	{
		PlayerData pd = Open("GameScene", tutorialsDone: true, edit: p =>
		{
			edit?.Invoke(p);
			// This is set inside the edit, after the caller's own change, so the run starts at
			// wave 5.
			Game.instance.jumpLevel[0] = 5;
		});
		// Each enemy takes damage equal to its HP, which clears the wave; 3 s later the bonus
		// panel's Ok must be showing.
		foreach (EnemyBase e in StageManager.Instance.enemyList.Cast<GameObject>().Select(o => o.GetComponent<EnemyBase>()).ToArray())
			e.TakeDamage(e.HP, false, e.transform.position, e.transform.position);
		Host.RunSeconds(3f, Dt);
		Assert.True(On(WaveBonusPanel + "Ok"));
		return pd;
	}

	[Fact]
	public void WaveBonus_AfterTheFifthWaveSwapsABallAndGrowsAnAbility()
	{
		PlayerData pd = WaveBonus();
		// Clearing the wave has added exactly one ability level in total.
		Assert.Equal(1, Game.instance.endlessInGameAbilityLevel.Sum());
		// The ball under the slider (id 2) is not owned, so no swap is offered before a slide.
		Assert.False(Host.Click(WaveBonusPanel + "Button1/Button"));
		Assert.Equal(0, pd.firstBallId);
		// Owned, it is offered once the slider moves over it again.
		pd.ball[2] = new BallData(0, 0);
		Program.Run(new[] { "scroll", WaveBonusPanel + "BallSwitcher/Panel", "0", "130" });
		// After the first scroll Button1 is not interactable; scrolling back by -130 brings the
		// slider onto ball 2 again.
		Assert.False(Host.Find(WaveBonusPanel + "Button1/Button").GetComponent<Button>().interactable);
		Program.Run(new[] { "scroll", WaveBonusPanel + "BallSwitcher/Panel", "0", "-130" });
		// The swap makes ball 2 the first ball; the switcher then shows ChaosBall in slot 1 and
		// the ball swapped out in the slider.
		Click(WaveBonusPanel + "Button1/Button", 60);
		Assert.Equal(2, pd.firstBallId);
		Assert.Equal(AtlasManager.dictSprites["ChaosBall"], SpriteAt(WaveBonusPanel + "BallSwitcher/Ball1"));
		Assert.Equal(AtlasManager.dictSprites["Ball"], SpriteAt(WaveBonusPanel + "BallSwitcher/Panel/Content/NewBall1"));
		// The other button then swaps in the ball just swapped out, which the slider now shows.
		Click(WaveBonusPanel + "Button2/Button", 60);
		Assert.Equal(2, pd.firstBallId);
		Assert.Equal(0, pd.secondBallId);
		// Ok closes the panel, puts the ChaosBall into play as the first ball, and moves on to
		// wave 6.
		Click(WaveBonusPanel + "Ok", 30);
		Assert.False(On(WaveBonusPanel + "Ok"));
		Assert.StartsWith("ChaosBall", PlayerCtrl.Instance.balls[0].name);
		Assert.Equal(6, StageManager.Instance.waveCnt);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WaveBonus_AOneBallRunShowsOneBallAndCanFillTheSecondSlot()
	{
		// No second ball (id -1), and ball 2 owned.
		PlayerData pd = WaveBonus(p => { p.secondBallId = -1; p.ball[2] = new BallData(0, 0); });
		Assert.False(On(WaveBonusPanel + "BallSwitcher/Ball2"));
		// Sliding onto ball 2 and pressing the second button fills the empty slot and shows
		// ChaosBall there.
		Program.Run(new[] { "scroll", WaveBonusPanel + "BallSwitcher/Panel", "0", "130" });
		Click(WaveBonusPanel + "Button2/Button", 60);
		Assert.Equal(2, pd.secondBallId);
		Assert.True(On(WaveBonusPanel + "BallSwitcher/Ball2"));
		Assert.Equal(AtlasManager.dictSprites["ChaosBall"], SpriteAt(WaveBonusPanel + "BallSwitcher/Ball2"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Missions_RoundStatsReachTiersGiveRewardsAndNotices()
	{
		PlayerData pd = Open("GameScene");
		StagePlayData d = Game.instance.stagePlayData;
		// 55000 points and 12 skills reach the score tiers at 10000 and 50000 and the skill tier
		// of 10.
		d.StageScore = 55000;
		d.StageSkillCount = 12;
		// Expected totals: current coins plus the round's coins plus 400 from missions, and item 5
		// plus the round's souls plus 2.
		int coin = pd.coin + d.StageCoin + 400, tokens = pd.item[5] + d.StageSoul + 2;
		StageManager.Instance.Lose();
		Host.RunSeconds(3.5f, Dt);
		In("StageSelectScene");
		// Mission 1 is done and mission 2 is not.
		Assert.True(pd.mission[1].isDone && !pd.mission[2].isDone);
		Assert.Equal(coin, pd.coin);
		Assert.Equal(tokens, pd.item[5]);
		string n = "Canvas/Notification/";
		// Three notices come in order, each closed with Ok: the 10000 score tier, the 50000 tier,
		// then the skill count.
		Assert.Equal(LocalizationManager.GetReplacableString("mission_notice", "Score 10000 points in total"), Text(n + "Desc"));
		Click(n + "Ok");
		Assert.Contains("50000", Text(n + "Desc"));
		Click(n + "Ok");
		Assert.Contains("Use skills 10", Text(n + "Desc"));
		Click(n + "Ok");
		Assert.False(On(n));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RatePrompt_ShownWhenDue_YesAndNoSaved()
	{
		// 2 free coins taken, 4 plays and 10 stages cleared; with this save the prompt comes due.
		Home(p => { p.freeCoinCount = 2; p.playCount = 4; p.stageCleared[0] = 10; });
		// Closes every notice first, clicking until no Ok can be clicked.
		while (Host.Click("Canvas/Notification/Ok")) { }
		string r = "Canvas/Panels/Rate/";
		// The prompt is checked 1.2 s after each new load of the scene.
		Host.LoadScene("StageSelectScene");
		Host.RunSeconds(1.2f);
		Assert.Equal(Localized("rate_description"), Text(r + "Desc"));
		// Yes opens an itms-apps link and saves rateFlag as 1, after which the prompt no longer
		// appears.
		Assert.Contains("OpenURL: itms-apps://", Printed(() => Click(r + "Yes"), 0.5f));
		PlayerData pd = Restart();
		Assert.Equal(1, pd.rateFlag);
		Host.LoadScene("StageSelectScene");
		Host.RunSeconds(1.2f);
		Assert.False(On(r));
		// With the flag cleared the prompt comes back, and No also saves the flag as 1.
		pd.rateFlag = 0;
		Host.LoadScene("StageSelectScene");
		Host.RunSeconds(1.2f);
		Click(r + "No");
		Assert.Equal(1, Restart().rateFlag);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Replay_RecordsBlinkingThenStops()
	{
		Home();
		Click(HomePanel + "Replay");
		Assert.True(Replayer.IsRecording());
		int rec = 0;
		// Over 60 frames the recording image must be on for 20 to 40 of them, as it blinks.
		for (int i = 0; i < 60; i++, Host.RunFrames(1))
			rec += On(HomePanel + "Replay/RecordingImage") ? 1 : 0;
		Assert.InRange(rec, 20, 40);
		Click(HomePanel + "Replay");
		Assert.False(Replayer.IsRecording());
		Assert.True(On(HomePanel + "Replay/StartImage") && !On(HomePanel + "Replay/RecordingImage"));
	}

	[Fact]
	public void ShareScene_ShowsTheTwoBallsAndEnemies()
	{
		Open("ShareScene");
		// Gives the first child of a slot under Share.
		Func<string, Transform> child = p => Host.Find("Share/" + p).transform.GetChild(0);
		Assert.Equal("Ball(Clone)", child("Balls/Catball1").name);
		Assert.Equal("BombBall(Clone)", child("Balls/Catball4").name);
		Transform boss = child("Enemies/Enemy2");
		// The boss copy is only for show: its enemy script is off, its UFO part is hidden, and its
		// animator uses the share controller.
		Assert.False(boss.GetComponent<EnemyBase>().enabled);
		Assert.False(boss.Find("model/blackcatUfo1").gameObject.activeSelf);
		Assert.Same(Resources.Load("ShareAnimation/BossUFOEnemyControl2"), boss.Find("model").GetComponent<Animator>().runtimeAnimatorController);
		Assert.NotNull(child("Enemies/Enemy1").Find("model").GetComponent<Animator>().runtimeAnimatorController);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Comic_TapsAdvanceItThenHome()
	{
		Open("ComicScene");
		for (int i = 0; i < 8; i++)
		{
			// The first wait is 0.2 s and each later one 4 s; BlackCat2 shows from the third round
			// on, and T5 replaces T1 only on the last of the 8 rounds.
			Host.RunSeconds(i == 0 ? 0.2f : 4f, Dt);
			In("ComicScene");
			Assert.Equal(i > 1, On("Comic/BlackCat2"));
			Assert.Equal(i == 7, On("Comic/touches/T5") && !On("Comic/touches/T1"));
			Do("tap 320 568");
		}
		// Half a second after the eighth tap the home scene is back.
		Host.RunSeconds(0.5f);
		In("StageSelectScene");
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ButtonScript_SceneButtons()
	{
		Open("HomeScene");
		// Cat3 opens the upgrade scene with cat 3 selected.
		Click("Canvas/Buttons/Cat3", 20);
		In("UpgradeScene");
		Assert.Equal(3, SquaishPersistence.Instance.GetSelectCatId());
		Click("Canvas/Buttons/Back", 20);
		In("HomeScene");
		Click("Canvas/Buttons/Campaign", 20);
		In("StageSelectScene");
		Host.LoadScene("UpgradeScene");
		Click("Canvas/Buttons/Play", 20);
		In("GameScene");
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Writes an 8-byte temp file and returns it as a file URL; each call gets its own file, so
	/// each URL is new.
	/// </summary>
	static string NewImageUrl()
	{
		string f = Path.GetTempFileName();
		File.WriteAllBytes(f, new byte[8]);
		return new Uri(f).AbsoluteUri;
	}

	[Fact]
	public void WWWImage_LoadsFileUrlsOneAtATimeAndCaches()
	{
		Fresh();
		Image[] img = new Image[3];
		WWWImage[] w = new WWWImage[3];
		for (int i = 0; i < 3; i++)
			w[i] = (img[i] = new GameObject("I" + i).AddComponent<Image>()).gameObject.AddComponent<WWWImage>();
		string a = NewImageUrl();
		w[0].SetImage(a);
		w[1].SetImage(NewImageUrl());
		// Polls for up to 10 real seconds, stepping frames; image 1 may have a sprite only once
		// image 0 has one, so the loads go one at a time and in order.
		for (DateTime end = DateTime.Now.AddSeconds(10); w[1].IsLoading && DateTime.Now < end; System.Threading.Thread.Sleep(1))
		{
			Assert.True(img[1].sprite == null || img[0].sprite != null);
			Host.RunFrames(1);
		}
		Assert.NotNull(img[1].sprite);
		// Asking again for URL a gives the very same sprite object within one frame.
		w[2].SetImage(a);
		Host.RunFrames(1);
		Assert.Same(img[0].sprite, img[2].sprite);

		// A download cut off by deactivation lets the others load, and starts again on activation.
		Sprite old = img[0].sprite;
		w[0].SetImage(NewImageUrl());
		img[0].gameObject.SetActive(false);
		w[1].SetImage(NewImageUrl());
		Loaded(w[1]);
		img[0].gameObject.SetActive(true);
		Loaded(w[0]);
		// The restarted load replaces image 0's old sprite.
		Assert.NotSame(old, img[0].sprite);
	}

	/// <summary>
	/// Steps frames until the load ends or 10 real seconds pass, then fails if it is still loading.
	/// </summary>
	static void Loaded(WWWImage w)
	{
		for (DateTime end = DateTime.Now.AddSeconds(10); w.IsLoading && DateTime.Now < end; System.Threading.Thread.Sleep(1))
			Host.RunFrames(1);
		Assert.False(w.IsLoading);
	}

	[Fact]
	public void InstanceUtility_PlacesCopiesUnderParent()
	{
		Scenes.RegisterAll();
		Fresh();
		Transform parent = new GameObject("Parent").transform;
		// The parent sits at x 5, yet the label's local position is zero, so it is placed relative
		// to its parent.
		parent.position = new Vector3(5f, 0f, 0f);
		UnityEngine.UI.Text label = InstanceUtility.LoadInstance<UnityEngine.UI.Text>("UI/DamageLabel", parent);
		Assert.Same(parent, label.transform.parent);
		Assert.Equal(Vector3.zero, label.transform.localPosition);
		// A ball prefab has no Image, so the call gives null, yet the copy is still made as the
		// parent's second child with the given local position and scale.
		Assert.Null(InstanceUtility.GetInstance<Image>(Prefabs.Get("Prefabs/Ball/powerup/Ball"), parent, Vector3.up, Vector3.one * 2f, Vector3.zero));
		Transform copy = parent.GetChild(1);
		Assert.Equal(Vector3.one * 2f, copy.localScale);
		Assert.Equal(Vector3.up, copy.localPosition);
	}

	[Fact]
	public void Credentials_TwoArgumentFormHasUnknownType()
	{
		// The two-argument constructor leaves the type as Unknown and keeps the name and password
		// as given.
		BestHTTP.Authentication.Credentials c = new BestHTTP.Authentication.Credentials("cat", "pw");
		Assert.Equal(BestHTTP.Authentication.AuthenticationTypes.Unknown, c.Type);
		Assert.Equal("cat:pw", c.UserName + ":" + c.Password);
	}
}
