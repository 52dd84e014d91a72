// Stand-in for Unity: Resources, TextAsset, Application, PlayerPrefs (kept in a file), WWW and Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		static Object Load(string path, Type systemTypeInstance)
		{
			if (registered.TryGetValue(path, out Object o) && o)
			{
				if (systemTypeInstance.IsInstanceOfType(o)) return o;
				if (o is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
			}
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in new[] { ".txt", ".json", ".bytes" })
				{
					string f = Path.Combine(UnityHost.Host.ResourcesFolder, path + ext);
					if (!File.Exists(f)) continue;
					byte[] data = File.ReadAllBytes(f);
					// A new TextAsset is read from disk on each call, whereas Unity returns the
					// same loaded asset for repeated loads of one path.
					return new TextAsset { name = Path.GetFileName(path), text = Encoding.UTF8.GetString(data) };
				}
			Type t = systemTypeInstance;
			// A missing Sprite, Texture2D, Texture or AudioClip path gives a cached placeholder (a
			// 1 by 1 texture, or a clip of 44100 samples at 44100 Hz, so one second long) instead
			// of the null Unity returns, so a misspelled path passes a null check.
			if (t != typeof(Sprite) && t != typeof(Texture2D) && t != typeof(Texture) && t != typeof(AudioClip)) return null;
			string key = t.Name + ":" + path;
			if (!placeholders.TryGetValue(key, out Object ph))
			{
				if (t == typeof(Sprite)) ph = Sprite.Create(new Texture2D(1, 1) { name = path }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
				else if (t == typeof(AudioClip)) ph = AudioClip.Create(path, 44100, 1, 44100, false);
				else ph = new Texture2D(1, 1);
				ph.name = path;
				placeholders[key] = ph;
			}
			return ph;
		}
	}

	public static class Application
	{
		internal static readonly List<string> levels = new List<string>();
		public static string loadedLevelName { get; internal set; } = "";
		public static void LoadLevel(string name) => UnityHost.Host.LoadScene(name);
		/// <summary>
		/// This only prints the address to the console, where Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
	}

	public static class SystemInfo
	{
		public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, KeyValuePair<char, string>> store = new Dictionary<string, KeyValuePair<char, string>>();
		static string file;
		static Dictionary<string, KeyValuePair<char, string>> entries { get { if (file == null) Open(UnityHost.Host.PlayerPrefsPath); return store; } }
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;

		internal static void Open(string path)
		{
			file = path;
			store.Clear();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] p = line.Split('\t');
				if (p.Length == 3 && p[1].Length == 1) store[Unescape(p[0])] = new KeyValuePair<char, string>(p[1][0], Unescape(p[2]));
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		/// <summary>
		/// Each change is written to the file at once, where Unity holds changes until Save is
		/// called or the application quits.
		/// </summary>
		static void Put(string key, char type, string value) { entries[key] = new KeyValuePair<char, string>(type, value); Save(); }
		static string Get(string key, char type) => entries.TryGetValue(key, out KeyValuePair<char, string> v) && v.Key == type ? v.Value : null;

		public static void SetInt(string key, int value) => Put(key, 'i', value.ToString(inv));
		public static void SetString(string key, string value) => Put(key, 's', value ?? "");
		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v != null ? int.Parse(v, inv) : defaultValue; }
		public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
		public static bool HasKey(string key) => entries.ContainsKey(key);
		public static void DeleteKey(string key) { if (entries.Remove(key)) Save(); }
		public static void DeleteAll() { entries.Clear(); Save(); }
		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<char, string>> kv in entries)
				b.Append(Escape(kv.Key)).Append('\t').Append(kv.Value.Key).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
			File.WriteAllText(file, b.ToString());
		}
	}

	public sealed class WWW
	{
		static readonly HttpClient http = new HttpClient();
		readonly Task<byte[]> task;
		Texture2D tex;

		public WWW(string url)
		{
			Uri u = new Uri(url);
			task = u.IsFile ? Task.Run(() => File.ReadAllBytes(u.LocalPath)) : http.GetByteArrayAsync(u);
		}

		public bool isDone => task.IsCompleted;
		public string error => task.IsFaulted ? task.Exception.GetBaseException().Message : task.IsCanceled ? "canceled" : null;
		byte[] bytes => isDone && error == null ? task.Result : new byte[0];
		public Texture2D texture
		{
			get
			{
				if (tex == null && isDone) { tex = new Texture2D(8, 8); tex.LoadImage(bytes); }
				return tex ?? new Texture2D(8, 8);
			}
		}
	}

	public static class Debug
	{
		public static void LogError(object message) => UnityHost.Host.AddError("Error: " + message);
		public static void LogException(Exception exception) => UnityHost.Host.AddError(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
	}
}
