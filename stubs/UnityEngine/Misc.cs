// Stand-in for the Unity engine (UnityEngine): time, touch input, player prefs, log, application, resources,
// attributes and the scene's root objects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now;
		internal static int frameCount;

		public static float deltaTime { get; internal set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	public static class Input
	{
		internal static Touch[] current = new Touch[0];

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static int touchCount { get { return current.Length; } }
	}

	public class Gyroscope
	{
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application
	{
		public static void Quit() => FrameLoop.QuitRequested = true;
	}

	public static class Resources
	{
		// The art is missing: a new blank asset of that name.
		public static T Load<T>(string path) where T : Object
		{
			var asset = (T)Activator.CreateInstance(typeof(T), true);
			asset.name = path.Substring(path.LastIndexOf('/') + 1);
			return asset;
		}
	}

	// In memory; where the environment variable PLAYERPREFS names a file, read from it at first use and
	// written to it by Save. File lines: type TAB key TAB value, with \ TAB CR LF escaped.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;

		static Dictionary<string, object> Data
		{
			get
			{
				if (data == null)
					Load();
				return data;
			}
		}

		static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS"); } }

		public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

		public static float GetFloat(string key, float defaultValue) => Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

		public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

		public static void SetInt(string key, int value) { Data[key] = value; }
		public static void SetFloat(string key, float value) { Data[key] = value; }
		public static void SetString(string key, string value) { Data[key] = value; }

		public static void Save()
		{
			if (string.IsNullOrEmpty(FilePath))
				return;
			var sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Data)
			{
				string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
		}

		// Forgets what is in memory; the file (if any) is read again at the next use.
		internal static void Forget() => data = null;

		static void Load()
		{
			data = new Dictionary<string, object>();
			if (string.IsNullOrEmpty(FilePath) || !File.Exists(FilePath))
				return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3)
					continue;
				string key = Unescape(p[1]), value = Unescape(p[2]);
				if (p[0] == "int")
					data[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (p[0] == "float")
					data[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else
					data[key] = value;
			}
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");

		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length)
				{
					sb.Append(s[i]);
					continue;
				}
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'r' ? '\r' : c == 'n' ? '\n' : c);
			}
			return sb.ToString();
		}
	}

	public sealed class HideInInspector : Attribute
	{
	}

	public sealed class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height)
		{
		}
	}

	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	// AddComponent adds the required component first when the object lacks it.
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;

		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		// The live objects without a parent, in the order they were made.
		public GameObject[] GetRootGameObjects()
		{
			var roots = new List<GameObject>();
			foreach (GameObject go in Engine.objects)
				if (go.transform.parent == null)
					roots.Add(go);
			return roots.ToArray();
		}
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene();
	}
}
