using System.Linq;
using UnityEngine;
using UnityHost;
using Xunit;

public class AudioTests
{
	const float DT = 1f / 30f;

	static AudioSource Playing(string clip)
	{
		return AudioManager.Instance.GetComponents<AudioSource>().FirstOrDefault(s => s.isPlaying && s.clip.name.EndsWith(clip));
	}

	static void Home()
	{
		Host.LoadScene("StageSelectScene");
		Host.RunFrames(2);
		Assert.True(Host.Click("Canvas/Panels/Home/ConfigButton"));
		Host.RunSeconds(1f, DT);
	}

	static void Switch(string setting)
	{
		Assert.True(Host.Click("Canvas/Panels/Config/SettingBtn" + setting));
	}

	static void Battle()
	{
		Host.LoadScene("GameScene");
		Host.RunSeconds(8f, DT);
		Assert.True(Host.Click("ScreenUI_Canvas/Tutorial/Panel/Close"));
		Host.PointerDown(new Vector2(320, 241));
		for (int i = 1; i <= 5; i++)
		{
			Host.RunFrames(1);
			Host.PointerMove(new Vector2(320, 241 + 40 * i));
		}
		Host.PointerUp(new Vector2(320, 441));
		Host.RunFrames(3);
	}

	[Fact]
	public void BgmSwitchFadesOutMutesAndTheSecondPressSurvivesARestart()
	{
		Scenes.RegisterAll();
		string prefs = TestHost.Fresh();
		Home();
		Assert.Equal(1f, Playing("BGM_UI_1").volume);
		Switch("BGM");
		Host.RunSeconds(0.15f, DT);
		AudioSource bgm = Playing("BGM_UI_1");
		Assert.InRange(bgm.volume, 0.1f, 0.9f);
		Host.RunSeconds(0.3f, DT);
		Assert.False(bgm.isPlaying);
		Assert.True(AudioManager.Instance.BGMMuted);

		Host.Reset();
		Host.PlayerPrefsPath = prefs;
		Home();
		Assert.Null(Playing("BGM_UI_1"));
		Switch("BGM");
		Host.RunFrames(1);
		Assert.InRange(Playing("BGM_UI_1").volume, 0f, 0.2f);
		Host.RunSeconds(0.4f, DT);
		Assert.Equal(1f, Playing("BGM_UI_1").volume);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SfxSwitchKeepsBattleSoundsSilent()
	{
		Scenes.RegisterAll();
		TestHost.Fresh();
		Home();
		Switch("SFX");
		Battle();
		Assert.True(PlayerCtrl.Instance.balls[0].ballVelocity.z > 0f);
		Assert.Same(Playing("bgm_battle_0"), Assert.Single(AudioManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FeverBgmReplacesAndThenRestoresTheBattleBgm()
	{
		Scenes.RegisterAll();
		TestHost.Fresh();
		Battle();
		AudioSource battle = Playing("bgm_battle_0");
		FeverIndicator.Instance.FeverChange(FeverIndicator.Instance.maxFever);
		Host.RunSeconds(1f, DT);
		Assert.False(battle.isPlaying);
		Assert.NotNull(Playing("bgm_fever_0"));
		Host.RunSeconds(7f, DT);
		Assert.Null(Playing("bgm_fever_0"));
		Assert.Same(battle, Playing("bgm_battle_0"));
		Assert.Equal(1f, battle.volume);
		Assert.Empty(Host.Errors);
	}
}
