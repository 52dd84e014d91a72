/*
 * Opens each listed scene on a new save, runs it for 1 s and requires no logged errors and the
 * right loaded name. It then checks that clicking the config button in StageSelectScene activates
 * the config panel.
 */
using UnityEngine;
using UnityHost;
using Xunit;
using static TestHost;

public class StartTests
{
	[Fact]
	public void EverySceneOpensAndRunsAndAClickReachesItsHandler()
	{
		foreach (string scene in new[] { "ComicScene", "StageSelectScene", "GameScene", "HomeScene", "UpgradeScene", "StaffRoll", "ShareScene" })
		{
			Open(scene);
			Host.RunSeconds(1f, Dt);
			Assert.True(Host.Errors.Count == 0, scene + ": " + string.Join("\n", Host.Errors));
			Assert.Equal(scene, Application.loadedLevelName);
		}
		// Load, not Open, so the host and save stay as the scene loop left them.
		Load("StageSelectScene");
		Assert.False(On("Canvas/Panels/Config"));
		Click("Canvas/Panels/Home/ConfigButton", 2);
		Assert.True(On("Canvas/Panels/Config"));
		Assert.Empty(Host.Errors);
	}
}
