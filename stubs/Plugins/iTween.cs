// Stand-in for the iTween plugin: the static calls the scripts make (Hash, MoveTo, ScaleTo, ValueTo, Stop),
// each adding an iTween component to the target that tweens over the host's frames and sends onupdate/oncomplete by name.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		/// <summary>
		/// Only linear and the expo, circ and back families exist here, unlike iTween, whose
		/// EaseType also has quad, cubic, sine, bounce, elastic, spring and other curves.
		/// </summary>
		linear, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, easeInBack, easeOutBack, easeInOutBack
	}

	string type;
	Hashtable args;
	Vector3 from, to;
	float fromValue, toValue, time, elapsed, lastRealTime;
	EaseType ease;
	bool isLocal, ignoreTimeScale, started;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, "move", args);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, "scale", args);
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, "value", args);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.enabled = false;
			Destroy(tween);
		}
	}

	static void Launch(GameObject target, string type, Hashtable raw)
	{
		Hashtable args = new Hashtable();
		foreach (DictionaryEntry entry in raw)
		{
			object value = entry.Value;
			if (value is int || value is double)
			{
				value = System.Convert.ToSingle(value);
			}
			args[entry.Key.ToString().ToLowerInvariant()] = value;
		}
		// As in iTween, a new move or scale replaces a running one of the same kind on the object.
		if (type != "value")
		{
			foreach (iTween running in target.GetComponents<iTween>())
			{
				if (running.type == type)
				{
					running.enabled = false;
					Destroy(running);
				}
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.args = args;
		// Keys such as delay, speed, looptype and onstart are not read here, unlike iTween, which
		// honours them.
		tween.time = args.Contains("time") ? (float)args["time"] : 1f;
		tween.ease = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		tween.isLocal = args.Contains("islocal") && (bool)args["islocal"];
		tween.ignoreTimeScale = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
		tween.lastRealTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		float dt = ignoreTimeScale ? Time.realtimeSinceStartup - lastRealTime : Time.deltaTime;
		lastRealTime = Time.realtimeSinceStartup;
		if (!started)
		{
			Begin();
			dt = 0f;
		}
		elapsed += dt;
		float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		float e = Ease(ease, p);
		if (type == "value")
		{
			float value = fromValue + (toValue - fromValue) * e;
			CallBack("onupdate", value);
		}
		else
		{
			Vector3 v = from + (to - from) * e;
			if (type == "scale")
			{
				transform.localScale = v;
			}
			else if (isLocal)
			{
				transform.localPosition = v;
			}
			else
			{
				transform.position = v;
			}
			CallBack("onupdate", null);
		}
		if (p >= 1f)
		{
			enabled = false;
			Destroy(this);
			CallBack("oncomplete", null);
		}
	}

	void Begin()
	{
		started = true;
		if (type == "value")
		{
			fromValue = (float)args["from"];
			toValue = (float)args["to"];
			return;
		}
		from = type == "scale" ? transform.localScale : isLocal ? transform.localPosition : transform.position;
		to = from;
		if (args.Contains(type == "scale" ? "scale" : "position"))
		{
			to = (Vector3)args[type == "scale" ? "scale" : "position"];
		}
		// Only x and y override the target here; a z key is ignored, unlike iTween, which also
		// reads z.
		if (args.Contains("x"))
		{
			to.x = (float)args["x"];
		}
		if (args.Contains("y"))
		{
			to.y = (float)args["y"];
		}
	}

	void CallBack(string key, object arg)
	{
		string method = args[key] as string;
		if (method == null)
		{
			return;
		}
		GameObject target = args[key + "target"] as GameObject ?? gameObject;
		if (arg == null)
		{
			target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			target.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	static float Ease(EaseType ease, float p)
	{
		if (ease == EaseType.linear)
		{
			return p;
		}
		int family = ((int)ease - 1) / 3;
		switch (((int)ease - 1) % 3)
		{
			case 0:
				return In(family, p);
			case 1:
				return 1f - In(family, 1f - p);
			default:
				return p < 0.5f ? In(family, 2f * p) / 2f : 1f - In(family, 2f - 2f * p) / 2f;
		}
	}

	// The ease-in curve of each family (expo, circ, back); out and in-out are mirrored from it.
	static float In(int family, float p)
	{
		switch (family)
		{
			case 0:
				return p <= 0f ? 0f : Mathf.Pow(2f, 10f * (p - 1f));
			case 1:
				return 1f - Mathf.Sqrt(1f - p * p);
			default:
				return p * p * (2.70158f * p - 1.70158f);
		}
	}
}
