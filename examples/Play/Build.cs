// Small helpers the scene and prefab builders share: objects by path, UI parts, animator wiring.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

public static class Build
{
	// Finds or makes the object at path under parent (null parent: a new root); UI parents give RectTransforms.
	public static GameObject Go(GameObject parent, string path, bool active = true)
	{
		GameObject cur = parent;
		foreach (string part in path.Split('/'))
		{
			Transform found = cur ? cur.transform.Find(part) : null;
			if (found)
			{
				cur = found.gameObject;
				continue;
			}
			GameObject go = cur && cur.transform is RectTransform ? new GameObject(part, typeof(RectTransform)) : new GameObject(part);
			if (cur)
				go.transform.SetParent(cur.transform, false);
			cur = go;
		}
		if (!active)
			cur.SetActive(false);
		return cur;
	}

	public static GameObject Go(GameObject parent, string path, Vector3 localPos)
	{
		GameObject go = Go(parent, path);
		go.transform.localPosition = localPos;
		return go;
	}

	public static T Add<T>(GameObject parent, string path) where T : Component
	{
		GameObject go = Go(parent, path);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	public static GameObject Canvas(string name)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.AddComponent<Canvas>();
		return go;
	}

	public static Text Text(GameObject parent, string path, string text = "")
	{
		Text t = Add<Text>(parent, path);
		t.text = text;
		return t;
	}

	public static Image Img(GameObject parent, string path)
	{
		return Add<Image>(parent, path);
	}

	public static Button Btn(GameObject parent, string path, Action handler)
	{
		Button b = Add<Button>(parent, path);
		b.onClick.AddListener(() => handler());
		return b;
	}

	// Animator with its transitions, each "Trigger>State".
	public static Animator Anim(GameObject go, params string[] transitions)
	{
		Animator a = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
		foreach (string t in transitions)
		{
			string[] p = t.Split('>');
			Host.AddTransition(a, p[0], p[1]);
		}
		return a;
	}

	public static Animator ClipEvent(Animator a, string state, float delay, string method, object arg = null)
	{
		Host.AddClipEvent(a, state, delay, method, arg);
		return a;
	}

	// An animator whose show/hide clips switch panels: "Trigger>+Child" shows, "Trigger>-Child" hides,
	// "@seconds" at the end = the clip's length before the switch.
	public static Animator Panels(GameObject go, params string[] map)
	{
		Animator a = Anim(go);
		if (!go.GetComponent<Relay>())
			go.AddComponent<Relay>();
		foreach (string m in map)
		{
			string[] p = m.Split('>', '@');
			Host.AddTransition(a, p[0], p[0]);
			Host.AddClipEvent(a, p[0], p.Length > 2 ? float.Parse(p[2], System.Globalization.CultureInfo.InvariantCulture) : 0f, p[1][0] == '+' ? "RelayShow" : "RelayHide", p[1].Substring(1));
		}
		return a;
	}

	public static T Script<T>(GameObject go, Action<T> set = null) where T : Component
	{
		T c = go.AddComponent<T>();
		set?.Invoke(c);
		return c;
	}

	// The PanelFading overlay every scene carries (the first one stays, later copies remove themselves).
	public static void Fading()
	{
		GameObject go = Canvas("Fading");
		go.AddComponent<Image>();
		go.AddComponent<PanelFading>();
	}

	// Runs once the scene is awake, as the scene's own start logic would.
	public static void AtStart(Action action)
	{
		new GameObject("SceneStart").AddComponent<StartAction>().action = action;
	}
}

// Stands in for animation clips: switches a panel on/off (through its ActivePanel/DeactivePanel if it has them) or calls a method.
public class Relay : MonoBehaviour
{
	public void RelayShow(string path)
	{
		Act(path, "ActivePanel", true);
	}

	public void RelayHide(string path)
	{
		Act(path, "DeactivePanel", false);
	}

	// "path:Method"
	public void Call(string arg)
	{
		string[] p = arg.Split(':');
		Invoke(Resolve(p[0]), p[1]);
	}

	GameObject Resolve(string path)
	{
		Transform t = transform;
		foreach (string part in path.Split('/'))
			t = part == ".." ? t.parent : part == "." || part == "" ? t : t.Find(part);
		return t.gameObject;
	}

	void Act(string path, string method, bool active)
	{
		string[] p = path.Split(':');
		GameObject go = Resolve(p[0]);
		if (!Invoke(go, method))
			go.SetActive(active);
		if (p.Length > 1)
			Invoke(go, p[1]);
	}

	static bool Invoke(GameObject go, string method)
	{
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m != null)
			{
				m.Invoke(mb, null);
				return true;
			}
		}
		return false;
	}
}

public class StartAction : MonoBehaviour
{
	public Action action;

	void Start()
	{
		action();
	}
}
