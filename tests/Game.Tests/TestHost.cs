using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityHost;
using Xunit;

static class TestHost
{
	public const float Dt = 1f / 30f;
	// The PlayerPrefs file of the running test.
	public static string Prefs;

	// Resets the engine stand-in and gives PlayerPrefs a fresh empty file; returns its path.
	public static string Fresh()
	{
		Host.Reset();
		Host.PlayerPrefsPath = Prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".txt");
		PlayerPrefs.DeleteAll();
		return Prefs;
	}

	// A new player's save (edit changes it first, tutorialsDone skips every tutorial), seeded, then the scene
	// as the start loads it, run through its ready phase.
	public static PlayerData Open(string scene, int seed = 1, bool tutorialsDone = false, Action<PlayerData> edit = null)
	{
		Scenes.RegisterAll();
		Fresh();
		UnityEngine.Random.seed = seed;
		PlayerData pd = Game.instance.playerData;
		if (tutorialsDone)
			pd.tutorialDone = pd.tutorialDone.Select(t => true).ToArray();
		edit?.Invoke(pd);
		Game.instance.saveLocalUserData();
		Load(scene);
		return pd;
	}

	// Loads the scene and runs its ready phase (a battle's wave-1 intro lasts 8 s).
	public static void Load(string scene)
	{
		Program.Load(scene);
		if (scene == "GameScene" || scene == "StaffRoll")
			Host.RunSeconds(8f, Dt);
		else
			Host.RunFrames(3);
	}

	// A restart: every object gone, the save read again from its file; then the scene, if one is named.
	public static PlayerData Restart(string scene = null)
	{
		Host.Reset();
		Host.PlayerPrefsPath = Prefs;
		if (scene != null)
			Load(scene);
		return Game.instance.playerData;
	}

	// The text shown at the path, null when hidden.
	public static string Text(string path)
	{
		return Host.ActiveTexts().FirstOrDefault(t => t.Key == path).Value;
	}

	public static bool On(string path) => Host.Find(path).activeInHierarchy;

	public static void Click(string path, int frames = 1)
	{
		Assert.True(Host.Click(path), path);
		Host.RunFrames(frames);
	}

	// A start command (Program.Run); each field point (x, z) adds its screen x y as the top view shows it.
	public static void Do(string command, params Vector3[] field)
	{
		foreach (Vector3 f in field)
			command += " " + (int)(f.x * 1136f / 160f + 320f) + " " + (int)(f.z * 1136f / 160f + 568f);
		Program.Run(command.Split(' '));
	}
}
