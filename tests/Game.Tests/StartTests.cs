using UnityEngine;
using UnityHost;
using Xunit;

public class StartTests
{
	[Fact]
	public void EverySceneOpensAndRunsAndAClickReachesItsHandler()
	{
		Scenes.RegisterAll();
		foreach (string scene in new[] { "ComicScene", "StageSelectScene", "GameScene", "HomeScene", "UpgradeScene", "StaffRoll", "ShareScene" })
		{
			TestHost.Fresh();
			Host.LoadScene(scene);
			Host.RunSeconds(1f, 1f / 30f);
			Assert.True(Host.Errors.Count == 0, scene + ": " + string.Join("\n", Host.Errors));
			Assert.Equal(scene, Application.loadedLevelName);
			// The comic and the share screen show only pictures: a tap turns the comic on, the equipped balls stand.
			if (scene == "ComicScene")
			{
				Host.PointerDown(new Vector2(320, 568));
				Host.RunFrames(1);
				Host.PointerUp(new Vector2(320, 568));
				Host.RunFrames(2);
				Assert.True(Host.Find("Comic/BlackCat2").activeInHierarchy);
			}
			else if (scene == "ShareScene")
				Assert.True(Host.Find("Share/Balls/Catball1").transform.childCount > 0);
			else
				Assert.NotEmpty(Host.ActiveTexts());
		}
		Host.LoadScene("StageSelectScene");
		Host.RunFrames(2);
		Assert.False(Host.Find("Canvas/Panels/Config").activeInHierarchy);
		Assert.True(Host.Click("Canvas/Panels/Home/ConfigButton"));
		Host.RunFrames(2);
		Assert.True(Host.Find("Canvas/Panels/Config").activeInHierarchy);
		Assert.Empty(Host.Errors);
	}
}
