// Stand-in for Unity: the engine's bookkeeping (object registry, messages, life cycle, frame loop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static int assetDepth, loadingDepth;
		// per (type, message name): its methods with no parameter (arg null) or one of type arg
		static readonly Dictionary<(Type, string), (MethodInfo m, Type arg)[]> methodCache = new Dictionary<(Type, string), (MethodInfo, Type)[]>();

		internal static void Register(GameObject go)
		{
			if (assetDepth > 0) go.isAsset = true;
			else objects.Add(go);
		}

		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Debug.LogException(e);
		}

		// ---- messages ----
		static (MethodInfo m, Type arg)[] Methods(Type t, string name)
		{
			if (methodCache.TryGetValue((t, name), out (MethodInfo, Type)[] ms)) return ms;
			List<(MethodInfo, Type)> l = new List<(MethodInfo, Type)>();
			for (Type b = t; b != null && b != typeof(MonoBehaviour) && l.Count == 0; b = b.BaseType)
				foreach (MethodInfo m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length <= 1) l.Add((m, ps.Length == 1 ? ps[0].ParameterType : null));
				}
			return methodCache[(t, name)] = l.ToArray();
		}

		internal static object Call(MonoBehaviour target, string name, object arg, bool hasArg, out bool found)
		{
			MethodInfo pick = null;
			object[] args = null;
			foreach ((MethodInfo m, Type pt) in Methods(target.GetType(), name))
			{
				if (pt != null && (hasArg || pick == null))
				{
					object a = arg;
					if (a != null && !pt.IsInstanceOfType(a))
					{
						if (!(a is IConvertible) || !typeof(IConvertible).IsAssignableFrom(pt)) continue;
						try { a = Convert.ChangeType(a, pt); } catch (Exception) { continue; }
					}
					if (a == null && pt.IsValueType) a = Activator.CreateInstance(pt);
					pick = m; args = new[] { a };
					if (hasArg) break;
				}
				else if (pt == null && (!hasArg || pick == null)) { pick = m; args = null; if (!hasArg) break; }
			}
			found = pick != null;
			if (pick == null) return null;
			try { return pick.Invoke(target, args); }
			catch (Exception e) { LogException(e); return null; }
		}

		// Calls the message; a returned IEnumerator runs as a coroutine. True if the behaviour has the method.
		internal static bool Message(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
		{
			object r = Call(mb, name, arg, hasArg, out bool found);
			// Any message that returns an IEnumerator starts a coroutine here, Update and Awake
			// included. Unity runs only some messages, such as Start, as coroutines and rejects a
			// coroutine Update.
			if (r is IEnumerator e && !mb.IsDead && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
			return found;
		}

		internal static void Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
		{
			bool any = false;
			if (go.activeInHierarchy)
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && !mb.IsDead) any |= Message(mb, name, arg, hasArg);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- life cycle ----
		internal static void Awaken(GameObject go, Component c)
		{
			if (go.isAsset || loadingDepth > 0 || !go.activeInHierarchy) return;
			AwakeOne(c);
			EnableOne(c);
		}

		internal static void Awaken(GameObject go)
		{
			if (go.isAsset || loadingDepth > 0 || !go.activeInHierarchy) return;
			Activate(go);
		}

		static void AwakeOne(Component c)
		{
			if (c.awoken || c.IsDead) return;
			c.awoken = true;
			c.EngineAwake();
			if (c is MonoBehaviour mb) Message(mb, "Awake");
		}

		static void EnableOne(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.onState || !mb.enabled || mb.IsDead || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
			mb.onState = true;
			Message(mb, "OnEnable");
		}

		static void DisableOne(Component c)
		{
			if (!c.onState) return;
			c.onState = false;
			Message((MonoBehaviour)c, "OnDisable");
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				AwakeOne(c);
				EnableOne(c);
			}
			foreach (Transform ch in go.transform.children.ToArray())
				if (ch.gameObject.activeSelf && go.activeInHierarchy) Activate(ch.gameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				DisableOne(c);
				StopCoroutines(c);
			}
			foreach (Transform ch in go.transform.children.ToArray())
				if (ch.gameObject.activeSelf) Deactivate(ch.gameObject);
		}

		static void StopCoroutines(Component c)
		{
			foreach (Coroutine co in coroutines) if (co.owner == (object)c) co.done = true;
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			if (go.isAsset || loadingDepth > 0) return;
			bool now = go.activeInHierarchy;
			if (now && !was) Activate(go);
			else if (was && !now) Deactivate(go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour) || b.go == null || b.go.isAsset) return;
			if (b.enabled) EnableOne(b);
			else DisableOne(b);
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			if (o is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go);
				SendDestroy(go);
				go.transform.Attach(null);
				MarkDead(go);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (o is Component c)
			{
				DisableOne(c);
				if (c.awoken && c is MonoBehaviour mb) Message(mb, "OnDestroy");
				StopCoroutines(c);
				c.destroyed = true;
				c.go?.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void SendDestroy(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c.awoken && c is MonoBehaviour mb && !mb.destroyed) Message(mb, "OnDestroy");
			foreach (Transform ch in go.transform.children.ToArray()) SendDestroy(ch.gameObject);
		}

		static void MarkDead(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components)
			{
				c.destroyed = true;
				StopCoroutines(c);
			}
			foreach (Transform ch in go.transform.children) MarkDead(ch.gameObject);
		}

		internal static void DestroyAll(bool keepDontDestroy)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parentRaw == null && !(keepDontDestroy && go.keepOnLoad)) DestroyNow(go);
			if (!keepDontDestroy)
			{
				objects.Clear();
				coroutines.Clear();
				pendingDestroy.Clear();
			}
		}

		// ---- frame ----
		static readonly string[] FrameMessages = { "Update", "LateUpdate", "FixedUpdate", "OnGUI" };

		internal static void Frame(float dt)
		{
			Time.Advance(dt);
			Input.BeginFrame();
			try { UnityHost.Host.RaiseBeforeUpdate(); } catch (Exception e) { LogException(e); }
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components) if (c is MonoBehaviour mb && mb.onState) list.Add(mb);
			foreach (MonoBehaviour mb in list)
				if (mb.onState && !mb.IsDead && !mb.started) { mb.started = true; Message(mb, "Start"); }
			// Each frame sends Update, LateUpdate, FixedUpdate and OnGUI once each and in that
			// order. Unity differs: it runs FixedUpdate before Update on a fixed timestep, zero or
			// more times per frame, and may call OnGUI several times per frame.
			foreach (string msg in FrameMessages)
				foreach (MonoBehaviour mb in list)
					if (mb.onState && mb.started && !mb.IsDead) Message(mb, msg);
			// Coroutines step only after all the frame messages, so a coroutine that waits one
			// frame resumes after LateUpdate here. Unity resumes it after Update and before
			// LateUpdate.
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || !co.owner) continue;
				if (co.startFrame == Time.frameCount || !co.Ready()) continue;
				co.Step();
			}
			coroutines.RemoveAll(co => co.done || !co.owner);
			foreach (Animator a in FindAll<Animator>()) a.Tick();
			// Unity runs physics before Update: what Update destroyed is gone before the next triggers.
			FlushDestroy();
			Physics.Tick();
			FlushDestroy();
		}

		static void FlushDestroy()
		{
			foreach (KeyValuePair<Object, float> kv in pendingDestroy.ToArray())
				if (kv.Value <= Time.time)
				{
					pendingDestroy.Remove(kv);
					DestroyNow(kv.Key);
				}
		}

		internal static List<T> FindAll<T>() where T : Component
		{
			List<T> l = new List<T>();
			foreach (GameObject go in objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components) if (c is T t && !c.destroyed) l.Add(t);
			return l;
		}
	}
}
