using System;
using System.IO;
using UnityEngine;
using UnityHost;

static class TestHost
{
	// Resets the engine stand-in and gives PlayerPrefs a fresh empty file; returns its path.
	public static string Fresh()
	{
		Host.Reset();
		string path = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".txt");
		Host.PlayerPrefsPath = path;
		PlayerPrefs.DeleteAll();
		return path;
	}
}
