// Stand-in for Unity: Time, Input (one pointer), Screen and Camera, driven by the host's frames.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// Grows only by the host's frame steps in this stub, unlike Unity, where it follows the
		/// real clock.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		internal static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			realtimeSinceStartup += dt;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}

	public static class Input
	{
		static bool pressed, down, up;
		static Vector3 pos;
		static readonly Queue<KeyValuePair<int, Vector2>> events = new Queue<KeyValuePair<int, Vector2>>();

		internal static void Enqueue(int kind, Vector2 p) => events.Enqueue(new KeyValuePair<int, Vector2>(kind, p));

		// Applies queued pointer events; a press and a release never land in the same frame.
		internal static void BeginFrame()
		{
			down = up = false;
			while (events.Count > 0)
			{
				KeyValuePair<int, Vector2> e = events.Peek();
				if (e.Key != 0 && (down || up)) break;
				events.Dequeue();
				pos = e.Value;
				if (e.Key == 1 && !pressed) pressed = down = true;
				else if (e.Key == 2 && pressed) { pressed = false; up = true; }
			}
		}

		internal static void Reset()
		{
			events.Clear();
			pressed = down = up = false;
			pos = Vector3.zero;
		}

		public static Vector3 mousePosition => pos;
		/// <summary>
		/// Any button other than 0 reads false in this stub, unlike Unity, which reports the right
		/// and middle buttons too.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && pressed;
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 640 by 1136 unless the host sets it, unlike Unity, which reports the real
		/// display size.
		/// </summary>
		public static int width { get; internal set; } = 640;
		public static int height { get; internal set; } = 1136;
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, orthographicSize = 5f;
		public bool orthographic;
		float aspect => Screen.width / (float)Screen.height;

		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.FindAll<Camera>()) if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		Vector2 HalfExtent(float dist)
		{
			float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * dist;
			return new Vector2(h * aspect, h);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			float nx = p.x / Screen.width * 2f - 1f, ny = p.y / Screen.height * 2f - 1f;
			Vector2 e = HalfExtent(1f);
			Quaternion r = transform.rotation;
			if (orthographic) return new Ray(transform.position + r * new Vector3(nx * e.x, ny * e.y, nearClipPlane), r * Vector3.forward);
			Vector3 d = r * new Vector3(nx * e.x, ny * e.y, 1f);
			return new Ray(transform.position + d * nearClipPlane, d);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 e = HalfExtent(l.z);
			return new Vector3((l.x / e.x + 1f) * 0.5f * Screen.width, (l.y / e.y + 1f) * 0.5f * Screen.height, l.z);
		}
	}
}
