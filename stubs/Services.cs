// Stand-in for the game engine's services (UnityEngine): Debug, Input (keys the host presses),
// PlayerPrefs (in memory), Resources (text files from Resources/ beside the program, blank
// placeholder clips and sprites named after the path, prefabs the host registers), Screen,
// Handheld (says what movie it would play).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Engine.log?.Invoke(message?.ToString()); }
		public static void LogWarning(object message) { Engine.log?.Invoke("warning: " + message); }
		public static void LogError(object message) { Engine.log?.Invoke("error: " + message); }
	}

	public enum KeyCode { None, Space, LeftArrow, RightArrow }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode k) => Engine.KeyDown(k);
		public static bool GetKeyUp(KeyCode k) => Engine.KeyUp(k);
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values last only while the program runs, unlike Unity, which keeps them on disk between
		/// runs.
		/// </summary>
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		// Every change, for a host that reports what a run stored.
		public static event Action<string, object> changed;

		static void Set(string key, object v) { values[key] = v; changed?.Invoke(key, v); }
		public static void SetInt(string key, int v) { Set(key, v); }
		public static void SetFloat(string key, float v) { Set(key, v); }
		public static void SetString(string key, string v) { Set(key, v); }
		public static int GetInt(string key, int d = 0) => values.TryGetValue(key, out object v) && v is int i ? i : d;
		public static float GetFloat(string key, float d = 0f) => values.TryGetValue(key, out object v) && v is float f ? f : d;
		public static string GetString(string key, string d = "") => values.TryGetValue(key, out object v) && v is string s ? s : d;
		public static void DeleteAll() { values.Clear(); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Sprite : Object
	{
		public Sprite() { }
		public Sprite(string name) { this.name = name; }
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public static class Resources
	{
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static void Clear() { prefabs.Clear(); loaded.Clear(); }

		public static void RegisterPrefab(string path, GameObject prefab) { prefabs[path] = Engine.MakePrefab(prefab); }

		// Untyped: the asset at the path whatever its type, a prefab or a sound under Audio/
		public static Object Load(string path) => Load(path, prefabs.ContainsKey(path) || !path.StartsWith("Audio/") ? typeof(GameObject) : typeof(AudioClip));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		static Object Load(string path, Type type)
		{
			if (type == typeof(GameObject)) return prefabs.TryGetValue(path, out GameObject p) ? p : null;
			string key = type.Name + ":" + path;
			if (loaded.TryGetValue(key, out Object o)) return o;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(TextAsset)) {
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
				foreach (string ext in new[] { ".xml", ".txt", ".json", "" })
					if (File.Exists(file + ext)) { o = new TextAsset { name = name, text = File.ReadAllText(file + ext) }; break; }
			} else if (type == typeof(AudioClip)) {
				// Every path gives a blank clip, even where no sound exists, where Unity returns
				// null for a missing asset; the sprite branch below does the same.
				o = new AudioClip { name = name };
			} else if (type == typeof(Sprite)) {
				o = new Sprite(name);
			}
			if (o != null) loaded[key] = o;
			return o;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed, writable values, where Unity reports the real screen size.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public static class Handheld
	{
		public static void PlayFullScreenMovie(string path, Color background, FullScreenMovieControlMode control, FullScreenMovieScalingMode scaling)
		{
			Debug.Log("[movie] " + path + " would play full screen here");
		}
	}
}
