/*
 * Tests the game's sound through the UI: the BGM and SFX switches on the settings panel, how they
 * fade and how they last across a restart, and the fever tune that takes over from the battle
 * tune. Each test drives input through the TestHost helpers Open, Click and Do, and steps the host
 * clock. It finds playing sources by clip name among AudioManager's components and ends by
 * asserting that no errors were logged.
 */
using System.Linq;
using UnityEngine;
using UnityHost;
using Xunit;
using static TestHost;

public class AudioTests
{
	static AudioSource Playing(string clip)
	{
		// Matches on the end of the clip name and gives null when no such source is playing, so a
		// stopped or faded-out tune reads as null.
		return AudioManager.Instance.GetComponents<AudioSource>().FirstOrDefault(s => s.isPlaying && s.clip.name.EndsWith(clip));
	}

	static void Settings()
	{
		Click("Canvas/Panels/Home/ConfigButton", 0);
		Host.RunSeconds(1f, Dt);
	}

	static void Switch(string setting)
	{
		Click("Canvas/Panels/Config/SettingBtn" + setting, 0);
	}

	// The hint closed and a strike.
	static void Battle()
	{
		Click("ScreenUI_Canvas/Tutorial/Panel/Close", 0);
		Do("swipe 320 241 320 441");
		Host.RunFrames(2);
	}

	[Fact]
	public void BgmSwitchFadesOutMutesAndTheSecondPressSurvivesARestart()
	{
		Open("StageSelectScene");
		Settings();
		Assert.Equal(1f, Playing("BGM_UI_1").volume);
		Switch("BGM");
		// At 0.15 s into the switch the volume must be between 0.1 and 0.9, so the fade is under
		// way; 0.3 s later the source must have stopped and BGM reads as muted.
		Host.RunSeconds(0.15f, Dt);
		AudioSource bgm = Playing("BGM_UI_1");
		Assert.InRange(bgm.volume, 0.1f, 0.9f);
		Host.RunSeconds(0.3f, Dt);
		Assert.False(bgm.isPlaying);
		Assert.True(AudioManager.Instance.BGMMuted);

		Restart("StageSelectScene");
		Settings();
		Assert.Null(Playing("BGM_UI_1"));
		// After the restart BGM is still muted, so this second press starts the tune again from
		// near silence (0 to 0.2 after one frame), and 0.4 s later it is at full volume.
		Switch("BGM");
		Host.RunFrames(1);
		Assert.InRange(Playing("BGM_UI_1").volume, 0f, 0.2f);
		Host.RunSeconds(0.4f, Dt);
		Assert.Equal(1f, Playing("BGM_UI_1").volume);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SfxSwitchKeepsBattleSoundsSilent()
	{
		Open("StageSelectScene");
		Settings();
		Switch("SFX");
		Load("GameScene");
		Battle();
		// With SFX off, the battle tune must be the only source playing after the strike.
		Assert.Same(Playing("bgm_battle_0"), Assert.Single(AudioManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FeverBgmReplacesAndThenRestoresTheBattleBgm()
	{
		Open("GameScene");
		Battle();
		AudioSource battle = Playing("bgm_battle_0");
		// Filling the fever gauge to its maximum swaps the tunes; 1 s later the battle source has
		// stopped, and 7 s after that the same source object is playing again at full volume.
		FeverIndicator.Instance.FeverChange(FeverIndicator.Instance.maxFever);
		Host.RunSeconds(1f, Dt);
		Assert.False(battle.isPlaying);
		Assert.NotNull(Playing("bgm_fever_0"));
		Host.RunSeconds(7f, Dt);
		Assert.Null(Playing("bgm_fever_0"));
		Assert.Same(battle, Playing("bgm_battle_0"));
		Assert.Equal(1f, battle.volume);
		Assert.Empty(Host.Errors);
	}
}
