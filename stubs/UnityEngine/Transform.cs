// Stand-in for Unity: Transform hierarchy (local/world placement) and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 lp;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;
		[NonSerialized] internal Transform parentRaw;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		internal void CopyPlacement(Transform o)
		{
			lp = o.lp; lr = o.lr; ls = o.ls;
			parentRaw = o.parentRaw;
			children = o.children;
			foreach (Transform c in children) c.parentRaw = this;
			if (parentRaw != null) parentRaw.children[parentRaw.children.IndexOf(o)] = this;
		}

		internal void Attach(Transform p)
		{
			parentRaw?.children.Remove(this);
			parentRaw = p;
			p?.children.Add(this);
		}

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => parentRaw == null ? lp : parentRaw.TransformPoint(lp);
			set => lp = parentRaw == null ? value : parentRaw.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentRaw == null ? lr : parentRaw.rotation * lr;
			set => lr = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value;
		}
		public Vector3 lossyScale => parentRaw == null ? ls : Vector3.Scale(parentRaw.lossyScale, ls);

		public Vector3 forward => rotation * Vector3.forward;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = lp + lr * Vector3.Scale(ls, p);
			return parentRaw == null ? v : parentRaw.TransformPoint(v);
		}
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(lr) * ((parentRaw == null ? p : parentRaw.InverseTransformPoint(p)) - lp);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public Transform parent { get => parentRaw; set => SetParent(value, true); }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 wp = position, sc = lossyScale;
			Quaternion wr = rotation;
			bool was = gameObject.activeInHierarchy;
			Attach(p);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(Div(sc.x, ps.x), Div(sc.y, ps.y), Div(sc.z, ps.z));
			}
			if (!gameObject.isAsset) Engine.ActiveChanged(gameObject, was);
		}

		internal Transform root { get { Transform t = this; while (t.parentRaw != null) t = t.parentRaw; return t; } }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		[Obsolete("FindChild has been deprecated. Use Find instead")]
		public Transform FindChild(string name) => Find(name);
		public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

		public void Rotate(float x, float y, float z) => lr = lr * Quaternion.Euler(x, y, z);
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
		}
	}

	public sealed class RectTransform : Transform
	{
		internal Vector2 sizeDelta = new Vector2(100, 100);
		internal Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition
		{
			get => new Vector2(localPosition.x, localPosition.y);
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
		/// <summary>
		/// Built only from sizeDelta and pivot in this stub; in Unity the anchors also count, so
		/// stretched rects differ.
		/// </summary>
		internal Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
	}
}
