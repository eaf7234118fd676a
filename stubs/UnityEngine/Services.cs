// Stand-in for the Unity engine (UnityEngine): time, application, screen, input, player prefs,
// logging, resources, attributes and enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt;
			time += deltaTime;
			// Advances by the simulated step, where Unity's realtimeSinceStartup follows the wall
			// clock.
			realtimeSinceStartup += dt;
		}
		internal static void Reset() { deltaTime = time = realtimeSinceStartup = 0; frameCount = 0; }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English, Korean }
	public enum RuntimePlatform { Android }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum KeyCode { Escape }

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static void LoadLevel(string name) { Engine.LoadLevelLater(name); }
		public static string loadedLevelName { get { return Engine.LoadedScene; } }
		public static void Quit() { Engine.QuitRequested = true; }
		/// <summary>
		/// Only logs the address, where Unity opens it with the platform's browser or handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static NetworkReachability internetReachability { get { return Engine.Reachability; } }
		public static SystemLanguage systemLanguage { get { return Engine.Language; } }
		/// <summary>
		/// A fixed value here and in version below, where Unity reports the running platform and
		/// the project's version.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string version { get { return "1.0.0"; } }
		/// <summary>The folder of saved data: PERSISTENT_DATA_PATH, or a folder under the user's data.</summary>
		public static string persistentDataPath
		{
			get
			{
				var p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "match3-game");
				Directory.CreateDirectory(p);
				return p;
			}
		}
	}

	public static class Screen
	{
		public static bool fullScreen = true;
		/// <summary>
		/// Fixed at 1280, where Unity gives the current height of the screen in pixels.
		/// </summary>
		public static int height { get { return 1280; } }
	}

	/// <summary>Keys pressed by the host last for one frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static void Press(KeyCode key) { down.Add(key); }
		internal static void EndFrame() { down.Clear(); }
		internal static void Reset() { down.Clear(); }
	}

	/// <summary>Saved to one file, PlayerPrefs.txt, under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (System.IO.File.Exists(File))
					foreach (var line in System.IO.File.ReadAllLines(File))
					{
						var parts = line.Split('\t');
						if (parts.Length == 2) values[Unescape(parts[0])] = Unescape(parts[1]);
					}
				return values;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Values.TryGetValue(key, out v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
		}
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string v;
			return Values.TryGetValue(key, out v) && v.StartsWith("i:") ? int.Parse(v.Substring(2), CultureInfo.InvariantCulture) : defaultValue;
		}
		public static void SetString(string key, string value) { Values[key] = "s:" + value; }
		public static void SetInt(string key, int value) { Values[key] = "i:" + value.ToString(CultureInfo.InvariantCulture); }
		public static void Save()
		{
			System.IO.File.WriteAllLines(File, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
		}
		internal static void Unload() { values = null; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Resources
	{
		static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }
		static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml" };

		/// <summary>Text files load from the Resources folder beside the build; any other path gives a
		/// blank prefab carrying the project script named like its last part (or that plus "Handler").</summary>
		public static Object Load(string path)
		{
			var text = LoadText(path);
			return text != null ? (Object)text : Engine.Prefab(path);
		}
		/// <summary>
		/// The type argument is ignored, where Unity loads only an asset of that type.
		/// </summary>
		public static Object Load(string path, Type type) { return Load(path); }
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(TextAsset)) return LoadText(path) as T;
			if (typeof(T) == typeof(GameObject)) return Engine.Prefab(path) as T;
			if (typeof(Component).IsAssignableFrom(typeof(T))) return Engine.Prefab(path).GetComponent<T>();
			var o = (T)Activator.CreateInstance(typeof(T), true);
			o.name = path.Split('/').Last();
			return o;
		}
		static TextAsset LoadText(string path)
		{
			foreach (var ext in TextExtensions)
			{
				var f = Path.Combine(Folder, path + ext);
				if (System.IO.File.Exists(f)) return new TextAsset(System.IO.File.ReadAllText(f)) { name = path.Split('/').Last() };
			}
			return null;
		}
	}

	public class TextAsset : Object
	{
		readonly string m_Text;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Text = text; }
		public string text { get { return m_Text; } }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public static class GUI
	{
		/// <summary>
		/// Draws nothing, where Unity draws the text in the given rectangle.
		/// </summary>
		public static void Label(Rect position, string text) { }
	}

	public static class GUILayout
	{
		/// <summary>True in the frame in which the host presses the button with this label.</summary>
		public static bool Button(string text) { return Engine.PressedGuiButton != null && Engine.PressedGuiButton.Trim() == text.Trim(); }
	}
}

namespace UnityEngine.iOS
{
	/// <summary>Imported by the scripts; nothing of it is used.</summary>
	public static class Device { }
}
