// Stand-in for Unity: uGUI (Canvas, Text with a plain text layout, Image, Button, ScrollRect) and UnityEvent.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void Invoke()
		{
			foreach (UnityAction a in calls.ToArray())
				try { a(); } catch (Exception e) { Engine.LogException(e); }
		}
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> a in calls.ToArray())
				try { a(arg0); } catch (Exception e) { Engine.LogException(e); }
		}
	}
}

namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public float scaleFactor = 1f;
	}

	public struct UICharInfo
	{
		public Vector2 cursorPos;
	}

	public struct UIVertex
	{
		public Vector3 position;
	}

	// Plain monospace layout: one quad per character, lines broken at '\n', origin at the rect's top left.
	public sealed class TextGenerator
	{
		readonly List<UICharInfo> chars = new List<UICharInfo>();
		readonly List<UIVertex> vertList = new List<UIVertex>();
		internal string laidOut;
		public int characterCount => chars.Count;
		public IList<UICharInfo> characters => chars;
		public IList<UIVertex> verts => vertList;

		internal void Layout(string text, float size, Rect area, float scale)
		{
			laidOut = text;
			chars.Clear();
			vertList.Clear();
			float adv = size * 0.5f * scale, lh = size * 1.2f * scale, x0 = area.xMin * scale, x = x0, y = area.yMax * scale;
			foreach (char c in text)
			{
				float w = c == '\n' ? 0f : adv;
				chars.Add(new UICharInfo { cursorPos = new Vector2(x, y) });
				vertList.Add(new UIVertex { position = new Vector3(x, y, 0) });
				vertList.Add(new UIVertex { position = new Vector3(x + w, y, 0) });
				vertList.Add(new UIVertex { position = new Vector3(x + w, y - size * scale, 0) });
				vertList.Add(new UIVertex { position = new Vector3(x, y - size * scale, 0) });
				if (c == '\n') { x = x0; y -= lh; }
				else x += w;
			}
			chars.Add(new UICharInfo { cursorPos = new Vector2(x, y) });
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public Canvas canvas => GetComponentInParent<Canvas>();
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Text : Graphic
	{
		public string text = "";
		internal int fontSize = 14;
		[NonSerialized] TextGenerator generator;
		/// <summary>
		/// Lays out when read, and again only when the text string changes; Unity fills it when the
		/// graphic's mesh is rebuilt, so font size, rect or scale changes show there but not here.
		/// </summary>
		public TextGenerator cachedTextGenerator
		{
			get
			{
				generator = generator ?? new TextGenerator();
				if (generator.laidOut != text)
				{
					Rect r = rectTransform != null ? rectTransform.rect : new Rect(0, 0, 0, 0);
					Canvas c = canvas;
					generator.Layout(text ?? "", fontSize, r, c != null ? c.scaleFactor : 1f);
				}
				return generator;
			}
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		float fill = 1f;
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class ScrollRect : UIBehaviour
	{
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
	}
}
