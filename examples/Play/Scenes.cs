// Registers a builder for every scene the code loads by name, plus the comic intro and the share screen.
using UnityEngine;
using UnityHost;

public static partial class Scenes
{
	// Nothing loads the comic by name: it is the scene the game starts with; its last tap opens the home screen.
	public const string First = "ComicScene";

	public static void RegisterAll()
	{
		Prefabs.RegisterAll();
		Host.RegisterScene("ComicScene", BuildComic);
		Host.RegisterScene("StageSelectScene", BuildStageSelect);
		Host.RegisterScene("GameScene", BuildGame);
		// The staff roll is the battle on stage 65534, which the one loading it sets (Program.Load).
		Host.RegisterScene("StaffRoll", BuildGame);
		Host.RegisterScene("HomeScene", BuildHomeScene);
		Host.RegisterScene("UpgradeScene", BuildUpgradeScene);
		Host.RegisterScene("ShareScene", BuildShare);
	}
}
