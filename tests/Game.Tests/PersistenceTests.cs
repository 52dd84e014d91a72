/*
 * Sets difficulty, audio mute and selected cat through SquaishPersistence. It then resets the host
 * onto the same PlayerPrefs file and checks that a new instance reads the values back.
 */
using UnityEngine;
using UnityHost;
using Xunit;

public class PersistenceTests
{
	[Fact]
	public void SettingsWrittenThroughPersistenceSurviveARestart()
	{
		string prefs = TestHost.Fresh();
		SquaishPersistence first = new GameObject("Persistence").AddComponent<SquaishPersistence>();
		first.SetDifficulty(2);
		// With the key deleted behind its back, setting the same value again must write nothing.
		PlayerPrefs.DeleteKey("difficulty");
		first.SetDifficulty(2);
		Assert.False(PlayerPrefs.HasKey("difficulty"));
		first.SetDifficulty(1);

		first.MuteBGM(true);
		first.MuteSFX(true);
		// AudioMute acts as a bit mask: BGM and SFX muted give 3, and unmuting BGM leaves 2.
		Assert.Equal(3, first.AudioMute);
		first.MuteBGM(false);
		Assert.Equal(2, first.AudioMute);
		first.SetSelectCatId(3);

		Host.Reset();
		Host.PlayerPrefsPath = prefs;
		SquaishPersistence second = new GameObject("Persistence").AddComponent<SquaishPersistence>();
		Assert.Equal(2, second.AudioMute);
		Assert.Equal(3, second.GetSelectCatId());
		Assert.Equal(1, PlayerPrefs.GetInt("difficulty"));
		second.MuteSFX(false);
		Assert.Equal(0, second.AudioMute);
	}
}
