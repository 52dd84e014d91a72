// Stand-in for Unity: the host's side (scenes, assets, frames, pointer, UI access); not part of Unity's API.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityHost
{
	public static class Host
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string prefsPath;

		public static List<string> Errors { get; } = new List<string>();
		public static event Action BeforeUpdate;
		public static string ResourcesFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string PlayerPrefsPath
		{
			get => prefsPath ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
			set { prefsPath = value; PlayerPrefs.Open(PlayerPrefsPath); }
		}

		internal static void RaiseBeforeUpdate() => BeforeUpdate?.Invoke();
		internal static void AddError(string message)
		{
			Errors.Add(message);
			Console.Error.WriteLine(message);
		}

		public static void SetScreen(int w, int h)
		{
			Screen.width = w;
			Screen.height = h;
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
			if (!Application.levels.Contains(name)) Application.levels.Add(name);
		}

		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.DestroyAll(true);
			Application.loadedLevelName = name;
			Engine.loadingDepth++;
			try { build(); }
			catch (Exception e) { Engine.LogException(e); }
			finally { Engine.loadingDepth--; }
			foreach (GameObject go in Engine.objects.ToArray())
				if (!go.destroyed && go.transform.parentRaw == null) Engine.Awaken(go);
			int index = Application.levels.IndexOf(name);
			foreach (GameObject go in Engine.objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && !mb.IsDead) Engine.Message(mb, "OnLevelWasLoaded", index, true);
		}

		public static GameObject Prefab(string path, Action<GameObject> build)
		{
			GameObject root;
			Engine.assetDepth++;
			try
			{
				root = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
				build(root);
			}
			finally { Engine.assetDepth--; }
			Resources.registered[path] = root;
			return root;
		}

		public static void RegisterResource(string path, UnityEngine.Object asset) => Resources.registered[path] = asset;

		public static void RunFrames(int n, float dt = 1f / 60f)
		{
			for (int i = 0; i < n; i++) Engine.Frame(dt);
		}
		public static void RunSeconds(float seconds, float dt = 1f / 60f) => RunFrames((int)Math.Ceiling(seconds / dt - 1e-4), dt);

		public static void PointerDown(Vector2 screenPos) => Input.Enqueue(1, screenPos);
		public static void PointerMove(Vector2 screenPos) => Input.Enqueue(0, screenPos);
		public static void PointerUp(Vector2 screenPos) => Input.Enqueue(2, screenPos);

		public static GameObject Find(string path)
		{
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.destroyed || go.transform.parentRaw != null || go.name != first) continue;
				if (slash < 0) return go;
				Transform t = go.transform.Find(path.Substring(slash + 1));
				if (t != null) return t.gameObject;
			}
			return null;
		}

		public static string PathOf(GameObject go)
		{
			string p = go.name;
			for (Transform t = go.transform.parentRaw; t != null; t = t.parentRaw) p = t.name + "/" + p;
			return p;
		}

		public static bool Click(string path)
		{
			GameObject go = Find(path);
			Button b = go != null && go.activeInHierarchy ? go.GetComponent<Button>() : null;
			if (b == null || !b.enabled || !b.interactable) return false;
			b.onClick.Invoke();
			return true;
		}

		// A drag on a ScrollRect: moves its content by delta and raises onValueChanged.
		public static bool Scroll(string path, Vector2 delta)
		{
			GameObject go = Find(path);
			ScrollRect sr = go != null && go.activeInHierarchy ? go.GetComponent<ScrollRect>() : null;
			if (sr == null) return false;
			// The content moves by the whole delta, with no bounds, inertia or movement type,
			// unlike a drag on Unity's ScrollRect.
			sr.content.anchoredPosition += delta;
			sr.onValueChanged.Invoke(sr.content.anchoredPosition);
			return true;
		}

		static bool Pointer(string path, Action<Component, PointerEventData> call)
		{
			GameObject go = Find(path);
			if (go == null || !go.activeInHierarchy) return false;
			PointerEventData data = new PointerEventData(null);
			// Every component on this object that implements the handler gets the call, disabled
			// ones too. Unity's event system skips behaviours that are not active and enabled, and
			// looks up the parents for a handler.
			foreach (Component c in go.components.ToArray())
				try { call(c, data); } catch (Exception e) { Engine.LogException(e); }
			return true;
		}
		public static void Press(string path) => Pointer(path, (c, d) => (c as IPointerDownHandler)?.OnPointerDown(d));
		public static void Release(string path) => Pointer(path, (c, d) =>
		{
			(c as IPointerUpHandler)?.OnPointerUp(d);
			(c as IPointerExitHandler)?.OnPointerExit(d);
		});

		public static List<KeyValuePair<string, string>> ActiveTexts()
		{
			List<KeyValuePair<string, string>> l = new List<KeyValuePair<string, string>>();
			foreach (Text t in Engine.FindAll<Text>()) if (t.enabled) l.Add(new KeyValuePair<string, string>(PathOf(t.gameObject), t.text));
			return l;
		}

		public static void AddTransition(Animator a, string trigger, string toState) => a.transitions.Add(new Animator.Transition { trigger = trigger, toState = toState });
		public static void AddClipEvent(Animator a, string state, float delay, string method, object arg = null)
			=> a.clipEvents.Add(new Animator.ClipEvent { state = state, delay = delay, method = method, arg = arg });
		// exit-time transition: after time s in state, go to toState (null = back to the state it came from)
		public static void AddExit(Animator a, string state, float time, string toState = null) => a.exits.Add(new Animator.Exit { state = state, time = time, toState = toState });

		public static void Reset()
		{
			Engine.DestroyAll(false);
			Errors.Clear();
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			Application.loadedLevelName = "";
		}
	}
}
