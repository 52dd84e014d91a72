// Stand-in for Unity: textures, sprites, materials, meshes, renderers, particles and audio; they keep their data and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int w = 1, h = 1;
		public virtual int width { get => w; set => w = value; }
		public virtual int height { get => h; set => h = value; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { w = width; h = height; }
		public bool LoadImage(byte[] data)
		{
			// Only the width and height are read from the image header, and no pixels are decoded
			// or kept, where Unity decodes the image; as in Unity, data it cannot read leaves an 8
			// by 8 texture and returns false.
			if (!ImageHeader.TryRead(data, out w, out h)) { w = h = 8; return false; }
			return true;
		}
	}

	static class ImageHeader
	{
		internal static bool TryRead(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null) return false;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				return true;
			}
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
			for (int i = 2; i + 8 < d.Length;)
			{
				if (d[i] != 0xFF) { i++; continue; }
				int m = d[i + 1];
				if (m == 0xFF || m == 0x01 || (m >= 0xD0 && m <= 0xD9)) { i += 2; continue; }
				int len = d[i + 2] << 8 | d[i + 3];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
				{
					h = d[i + 5] << 8 | d[i + 6];
					w = d[i + 7] << 8 | d[i + 8];
					return true;
				}
				i += 2 + len;
			}
			return false;
		}
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		/// <summary>
		/// The rect, pivot and pixels per unit are dropped here, while Unity keeps them on the
		/// sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
			=> new Sprite { texture = texture, name = texture != null ? texture.name : "" };
	}

	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();
		public Material() { }
		internal Material(Material source) { name = source.name; props = new Dictionary<string, object>(source.props); }
		public Color color { get => props.TryGetValue("_Color", out object v) && v is Color c ? c : Color.white; set => SetColor("_Color", value); }
		public Texture mainTexture { get => props.TryGetValue("_MainTex", out object v) ? v as Texture : null; set => props["_MainTex"] = value; }
		public void SetColor(string propertyName, Color c) => props[propertyName] = c;
		public void SetFloat(string propertyName, float f) => props[propertyName] = f;
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[NonSerialized] bool own;
		public Mesh mesh
		{
			get
			{
				if (!own && sharedMesh != null) { sharedMesh = (Mesh)Instantiate(sharedMesh); own = true; }
				return sharedMesh;
			}
			set { sharedMesh = value; own = true; }
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		internal Material[] sharedMaterials = new Material[0];
		public int sortingOrder;
		[NonSerialized] bool own;
		public Material sharedMaterial
		{
			get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
			set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
		}
		public Material[] materials
		{
			get
			{
				if (sharedMaterials.Length == 0) sharedMaterials = new[] { new Material { name = name } };
				// Copies are made once on first access, as in Unity, but keep the source name
				// without the " (Instance)" suffix Unity adds.
				if (!own) { for (int i = 0; i < sharedMaterials.Length; i++) sharedMaterials[i] = sharedMaterials[i] != null ? new Material(sharedMaterials[i]) : null; own = true; }
				return sharedMaterials;
			}
			set { sharedMaterials = value; own = true; }
		}
		public Material material { get => materials[0]; set => sharedMaterial = value; }
	}

	public sealed class MeshRenderer : Renderer { }
	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
	public sealed class TrailRenderer : Renderer
	{
		public float time = 5f, startWidth = 1f, endWidth = 1f;
	}
	public sealed class LineRenderer : Renderer
	{
		internal Vector3[] positions = new Vector3[2];
		internal float startWidth = 1f, endWidth = 1f;
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
		[Obsolete("Use startWidth, endWidth or widthCurve instead.")]
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public sealed class ParticleSystem : Component
	{
		public float time;
		[NonSerialized] bool playing, paused;
		[Obsolete] public bool enableEmission { get; set; } = true;
		[Obsolete] public float startSize { get; set; } = 1f;
		[Obsolete] public Color startColor { get; set; } = Color.white;
		[Obsolete] public float startSpeed { get; set; } = 5f;
		[Obsolete] public float startLifetime { get; set; } = 5f;
		[Obsolete] public float emissionRate { get; set; } = 10f;
		public bool isPlaying => playing && !paused;
		public bool isPaused => paused;
		internal override void EngineAwake() { playing = true; }

		IEnumerable<ParticleSystem> Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		public void Play(bool withChildren = true) { foreach (ParticleSystem p in Tree(withChildren)) { p.playing = true; p.paused = false; } }
		public void Stop(bool withChildren = true) { foreach (ParticleSystem p in Tree(withChildren)) { p.playing = false; p.paused = false; p.time = 0f; } }
		public void Pause(bool withChildren = true) { foreach (ParticleSystem p in Tree(withChildren)) p.paused = true; }
		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			foreach (ParticleSystem p in Tree(withChildren)) { p.time = restart ? t : p.time + t; p.playing = true; p.paused = true; }
		}
	}

	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		internal static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
			=> new AudioClip { name = name, length = frequency > 0 ? lengthSamples / (float)frequency : 0f };
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop;
		public int priority = 128;
		[NonSerialized] bool playing, paused;
		[NonSerialized] float startAt, pausedAt;

		/// <summary>
		/// Elapsed time is real time since startup and ignores pitch, so a clip stops counting as
		/// playing after its length in seconds at any pitch, while Unity plays faster or slower
		/// with pitch.
		/// </summary>
		float Elapsed => (paused ? pausedAt : Time.realtimeSinceStartup) - startAt;
		public bool isPlaying => playing && !paused && (loop || clip == null || Elapsed <= clip.length);
		public float time => playing ? Math.Max(0f, Elapsed) : 0f;
		internal override void EngineAwake() { if (clip != null) Play(); }
		public void Play() { if (paused) UnPause(); else PlayDelayed(0f); }
		public void PlayDelayed(float delay) { playing = true; paused = false; startAt = Time.realtimeSinceStartup + delay; }
		public void Stop() { playing = false; paused = false; }
		public void Pause() { if (playing && !paused) { paused = true; pausedAt = Time.realtimeSinceStartup; } }
		public void UnPause() { if (paused) { paused = false; startAt += Time.realtimeSinceStartup - pausedAt; } }
	}

}
