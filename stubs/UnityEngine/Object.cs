// Stand-in for Unity: UnityEngine.Object (lifetime, Instantiate, Destroy) and the attributes scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		[NonSerialized] internal int id = ++nextId;
		[NonSerialized] internal bool destroyed;
		string objName = "";

		public virtual string name { get => objName; set => objName = value; }
		internal virtual bool IsDead => destroyed;

		public static implicit operator bool(Object o) => (object)o != null && !o.IsDead;
		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.IsDead, bn = (object)b == null || b.IsDead;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && IsDead);
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position, rotation);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null) return;
			Engine.pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Unlike Unity, which warns and does nothing for an object that is not a root, this
			// marks the root of the target's hierarchy to be kept across level loads.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	// Deep copy for Instantiate: GameObjects, components, field values remapped into the copy.
	static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(srcGo, null, map);
			root.name = srcGo.name + "(Clone)";
			foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
				if (kv.Key is Component c) CopyFields(c, kv.Value, map);
			root.transform.localPosition = pos ?? srcGo.transform.position;
			root.transform.localRotation = rot ?? srcGo.transform.rotation;
			Engine.Awaken(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.activeSelfRaw = src.activeSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null) go.transform.Attach(parent);
			foreach (Component c in src.components)
			{
				if (c is Transform || c.IsDead) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				map[c] = nc;
				go.AttachRaw(nc);
			}
			foreach (Transform child in src.transform.children) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static FieldInfo[] Fields(Type t)
		{
			if (fieldCache.TryGetValue(t, out FieldInfo[] fs)) return fs;
			List<FieldInfo> l = new List<FieldInfo>();
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly) l.Add(f);
			return fieldCache[t] = l.ToArray();
		}

		static readonly object Keep = new object();

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				object v = Remap(f.GetValue(src), map);
				if (v != Keep) f.SetValue(dst, v);
			}
		}

		static object Elem(object e, Dictionary<object, object> map)
		{
			object r = Remap(e, map);
			return r == Keep ? e : r;
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
			if (v is Delegate d)
			{
				Delegate res = null;
				foreach (Delegate one in d.GetInvocationList())
					res = Delegate.Combine(res, one.Target != null && map.TryGetValue(one.Target, out object nt)
						? Delegate.CreateDelegate(one.GetType(), nt, one.Method) : one);
				return res;
			}
			if (v is Array a)
			{
				Array na = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType || a.GetType().GetElementType().IsDefined(typeof(SerializableAttribute), false))
					for (int i = 0; i < a.Length; i++) na.SetValue(Elem(a.GetValue(i), map), i);
				return na;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(Elem(e, map));
				return nl;
			}
			if (!t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace != null && t.Namespace.StartsWith("System"))
				return t.IsValueType ? v : Keep;
			if (t.IsValueType) { CopyFields(v, v, map); return v; }
			// Going through the map keeps one shared copy of an instance that several fields
			// reference, while Unity's plain serialization gives each of those fields its own
			// copy.
			if (map.TryGetValue(v, out object done)) return done;
			object copy = Activator.CreateInstance(t, true);
			map[v] = copy;
			CopyFields(v, copy, map);
			return copy;
		}
	}
}
