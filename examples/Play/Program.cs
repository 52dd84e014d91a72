// The start: does the host's part (scenes, prefabs, frames, pointer) and reads commands from stdin.
using System;
using System.Globalization;
using UnityEngine;
using UnityHost;

public static class Program
{
	/// <summary>
	/// Index of the next Host.Errors entry to print. If the list has shrunk below it, it goes back
	/// to 0 so that newer errors still get printed.
	/// </summary>
	static int errorsShown;

	public static int Main(string[] args)
	{
		string prefs = Environment.GetEnvironmentVariable("PLAY_PREFS");
		// A non-empty PLAY_PREFS replaces the PlayerPrefs path; if it is unset or empty, Host
		// keeps its own.
		if (!string.IsNullOrEmpty(prefs))
			Host.PlayerPrefsPath = prefs;
		Scenes.RegisterAll();
		// The first argument names the starting scene; with no arguments, the comic scene loads.
		Load(args.Length > 0 ? args[0] : Scenes.First);
		// One frame runs so that the scene's start logic and its errors come before the first
		// command is read.
		Host.RunFrames(1);
		ShowErrors();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with "#" are skipped.
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			try
			{
				// A null separator splits on any whitespace and drops empty entries, so "tap  10
				// 20" becomes ["tap", "10", "20"].
				Run(line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
			}
			catch (Exception e)
			{
				// A failing command, such as a missing word or a bad number, prints an error and
				// the loop goes on to the next line.
				Console.WriteLine("error: " + line + ": " + e.Message);
			}
			ShowErrors();
		}
		return 0;
	}

	static float ParseFloat(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static Vector2 Point(string[] words, int at)
	{
		// Reads words at and at + 1; too few words throws IndexOutOfRangeException, which Main
		// catches.
		return new Vector2(ParseFloat(words[at]), ParseFloat(words[at + 1]));
	}

	// Loads a scene; the staff roll is entered as the settings' staff button does (ConfigScript.TransitToStaffRoll).
	public static void Load(string scene)
	{
		// StaffRoll uses the battle builder, so the stage has to be set to the staff stage before
		// the scene loads.
		if (scene == "StaffRoll")
		{
			Game.instance.InitOnePlayData();
			Game.instance.ActiveStageId = StageAccessor.STAFF_STAGE_ID;
		}
		Host.LoadScene(scene);
	}

	public static void Run(string[] words)
	{
		switch (words[0])
		{
			case "down": Host.PointerDown(Point(words, 1)); break;
			case "move": Host.PointerMove(Point(words, 1)); break;
			case "up": Host.PointerUp(Point(words, 1)); break;
			// Down, one frame, then up at the same point; Run then adds its usual trailing frame.
			case "tap":
				Host.PointerDown(Point(words, 1));
				Host.RunFrames(1);
				Host.PointerUp(Point(words, 1));
				break;
			case "swipe":
				Vector2 from = Point(words, 1), to = Point(words, 3);
				Host.PointerDown(from);
				// One step per 20 units, with at least 5. A 300-unit swipe gives 15 moves; a
				// 50-unit swipe gives 2, which is raised to 5.
				int steps = Mathf.Max(5, (int)((to - from).magnitude / 20f));
				for (int i = 1; i <= steps; i++)
				{
					Host.RunFrames(1);
					Host.PointerMove(Vector2.Lerp(from, to, (float)i / steps));
				}
				Host.RunFrames(1);
				Host.PointerUp(to);
				break;
			case "click":
				// A false return from Host.Click is reported as an error, not thrown.
				if (!Host.Click(words[1]))
					Console.WriteLine("error: cannot click " + words[1]);
				break;
			case "scroll":
				if (!Host.Scroll(words[1], Point(words, 2)))
					Console.WriteLine("error: cannot scroll " + words[1]);
				break;
			case "press": Host.Press(words[1]); break;
			case "release": Host.Release(words[1]); break;
			case "wait": Host.RunSeconds(ParseFloat(words[1])); break;
			// Runs N - 1 frames here, and the trailing frame makes N, so "frames 1" runs exactly
			// one. Zero or a negative number still runs one.
			case "frames": Host.RunFrames(Math.Max(0, int.Parse(words[1]) - 1)); break;
			case "scene": Load(words[1]); break;
			case "print": Print(); break;
			// An unknown command returns before the trailing frame, so no time passes.
			default: Console.WriteLine("error: unknown command " + words[0]); return;
		}
		// Every recognised command advances at least this one frame.
		Host.RunFrames(1);
	}

	public static void Print()
	{
		Console.WriteLine("scene: " + Application.loadedLevelName);
		// Newlines in text values are escaped, so each text stays on one output line.
		foreach (var t in Host.ActiveTexts())
			Console.WriteLine(t.Key + " = " + t.Value.Replace("\n", "\\n"));
		// The battle line is printed only when both the game controller and the player exist.
		if (MainGameCtrl.instance && PlayerCtrl.Instance)
			Console.WriteLine(BattleState());
		Console.WriteLine("audio: " + AudioManager.Instance.ChannelSummary());
	}

	public static string BattleState()
	{
		PlayerCtrl p = PlayerCtrl.Instance;
		string s = string.Format(CultureInfo.InvariantCulture, "battle: state {0} hp {1} sp {2:0.#}", MainGameCtrl.instance.state, p.hp, p.sp);
		// Null balls are skipped; each line reports the ball's x and z and its speed, with skill
		// time and mesh scale only while a skill is running.
		foreach (BallCtrl b in p.balls)
			if (b)
				s += string.Format(CultureInfo.InvariantCulture, " | ball {0} at ({1:0.#},{2:0.#}) speed {3:0.#}", b.name, b.tr.position.x, b.tr.position.z, b.ballVelocity.magnitude)
					+ (b.skillTimeLeft > 0f ? string.Format(CultureInfo.InvariantCulture, " skill {0:0.#}s size {1:0.#}", b.skillTimeLeft, b.tr.Find("ball").localScale.x) : "");
		if (ComboIndicator.Instance)
			s += " | combo " + ComboIndicator.Instance.getCombo();
		StageManager sm = StageManager.Instance;
		if (sm)
		{
			s += " | wave " + sm.waveCnt + " | enemies";
			foreach (object o in sm.enemyList)
			{
				GameObject e = o as GameObject;
				EnemyBase eb = e ? e.GetComponent<EnemyBase>() : null;
				// enemyList holds objects, so entries that are not GameObjects or have no
				// EnemyBase are left out.
				if (eb)
					s += string.Format(CultureInfo.InvariantCulture, " {0}:{1:0}", e.name, eb.HP);
			}
		}
		return s;
	}

	static void ShowErrors()
	{
		// Runs after every command, printing each new Host error once, with newlines turned into "
		// | ".
		if (errorsShown > Host.Errors.Count)
			errorsShown = 0;
		for (; errorsShown < Host.Errors.Count; errorsShown++)
			Console.WriteLine("error: " + Host.Errors[errorsShown].Replace("\n", " | "));
	}
}
