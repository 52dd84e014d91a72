/*
 * Tests player data as seen through the home screens: the save made on first run and its coin
 * count, settings and language that last across a restart, and the powerup panel's coin cost and
 * level cap. The tests click through the panels with the TestHost helpers and reach and step the
 * powerup count with OpenPowerup and Plus. They check the results by reading labels, PlayerPrefs
 * and the live player data.
 */
using UnityEngine;
using UnityHost;
using Xunit;
using static TestHost;

public class DataTests
{
	static void OpenPowerup()
	{
		Click("Canvas/Footer/BallTab");
		Host.RunSeconds(0.5f, Dt);
		Click("Canvas/Panels/Panel_ball/PowerupBtn", 2);
	}

	// One step of the long-press "+" (it fires once past 0.1 s, then at most every 0.3 s).
	static void Plus()
	{
		Host.Press("Canvas/Panels/Powerup/Plus");
		// The button is held for 0.3 s, so it fires once at 0.1 s, and the next fire would come at
		// 0.4 s; each call adds exactly one.
		Host.RunSeconds(0.3f, Dt);
		Host.Release("Canvas/Panels/Powerup/Plus");
		Host.RunSeconds(0.2f, Dt);
	}

	[Fact]
	public void FirstRunMakesANewPlayerAndHomeShowsHisCoins()
	{
		Open("StageSelectScene");
		Assert.Equal("300", Text("Canvas/Header/CoinText"));
		// The new player is saved in PlayerPrefs as JSON that holds 300 coins.
		Assert.Contains("\"coin\":300", PlayerPrefs.GetString("PlayerData"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SettingAndLanguageChosenAreShownAfterARestart()
	{
		Open("StageSelectScene");
		Click("Canvas/Panels/Home/ConfigButton", 2);
		// BGM is switched off here, and after the restart its button must show the Off state.
		Click("Canvas/Panels/Config/SettingBtnBGM", 0);
		Assert.Equal("Music", Text("Canvas/Panels/Config/SettingBtnBGM/Label"));
		// The selector's "Right" button handler (ConfigScript keeps the selector hidden).
		Host.Find("Canvas/Panels/Config").GetComponent<ConfigScript>().OnClickRightLanguage();
		Host.RunFrames(2);
		Assert.Equal("音乐", Text("Canvas/Panels/Config/SettingBtnBGM/Label"));

		Restart("StageSelectScene");
		// After the restart the home cat's name is shown in the language chosen, and BGM is still
		// muted.
		Assert.Equal("白猫", Text("Canvas/Panels/Home/HomeCat/Name"));
		Assert.True(AudioManager.Instance.BGMMuted);
		Assert.True(Host.Find("Canvas/Panels/Config/SettingBtnBGM").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Off"));
		Assert.True(Host.Find("Canvas/Panels/Config/SettingBtnSFX").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("On"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PowerupSpendsCoinsAndIsRefusedWhenCoinsFallShort()
	{
		Open("StageSelectScene", edit: p => { p.exp = 100; p.coin = 150; });
		OpenPowerup();
		Plus();
		// With 150 coins, one step shows the cost as 150 going to 50, so a step costs 100; Ok
		// spends it and item 5 then reads 4.
		Assert.Equal("150 > 50", Text("Canvas/Panels/Powerup/Coin"));
		Click("Canvas/Panels/Powerup/Ok", 0);
		Host.RunSeconds(1.5f, Dt);
		Assert.Equal("50", Text("Canvas/Header/CoinText"));
		Assert.Equal(4, Game.instance.playerData.item[5]);

		// A second step would need 100 coins but only 50 are left, so it is refused, the count
		// stays 0 and Ok can't be clicked.
		Plus();
		Assert.Equal("Not enough coins.", Text("Canvas/Panels/Powerup/Message"));
		Assert.Equal("0", Text("Canvas/Panels/Powerup/Num"));
		Assert.False(Host.Click("Canvas/Panels/Powerup/Ok"));
		Assert.Equal(50, Game.instance.playerData.coin);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LevelsFromExpAtTheTableBoundaries()
	{
		// With player exp 99 and ball 0 at exp 4, the step is refused by the player-level cap;
		// once player exp is 100 the same step is allowed and takes the ball from level 1 to 2.
		Open("StageSelectScene", edit: p => { p.exp = 99; p.ball[0].exp = 4; });
		OpenPowerup();
		Plus();
		Assert.Equal("A ball can't pass your own level.", Text("Canvas/Panels/Powerup/Message"));
		Assert.Equal("0", Text("Canvas/Panels/Powerup/Num"));

		Game.instance.playerData.exp = 100;
		Plus();
		Assert.Equal("1", Text("Canvas/Panels/Powerup/Num"));
		Assert.Equal("1 > 2", Text("Canvas/Panels/Powerup/Level"));
		Assert.Empty(Host.Errors);
	}
}
