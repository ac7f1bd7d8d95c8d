// Stand-in for UnityEngine.Application, PlayerPrefs, Screen, Resolution, QualitySettings, Debug, Input, KeyCode,
// Resources and TextAsset (engine core): settings held in statics, PlayerPrefs kept in a file under
// persistentDataPath, Resources read from the output's Resources/ folder, input state set by the caller.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>BUGACADEMY_DATA_PATH if set, else ~/.local/share/BugAcademy; the directory is created.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("BUGACADEMY_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "BugAcademy");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string version
		{
			// Fixed in this stub; Unity returns the version set in the project's player settings.
			get { return "1.0"; }
		}

		/// <summary>True once Quit was called (the stand-in does not end the process).</summary>
		public static bool quitRequested { get; private set; }

		public static void Quit()
		{
			quitRequested = true;
		}

		internal static void Reset()
		{
			quitRequested = false;
			Input.Reset();
			Screen.Reset();
			QualitySettings.Reset();
			PlayerPrefs.Unload();
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;
		static string s_path;

		static Dictionary<string, object> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (s_values == null || path != s_path)
				{
					s_path = path;
					s_values = new Dictionary<string, object>();
					if (File.Exists(path))
						foreach (string line in File.ReadAllLines(path))
						{
							string[] parts = line.Split('\t');
							if (parts.Length != 3)
								continue;
							string key = Unescape(parts[1]), value = Unescape(parts[2]);
							if (parts[0] == "i" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
								s_values[key] = i;
							else if (parts[0] == "f" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
								s_values[key] = f;
							else if (parts[0] == "s")
								s_values[key] = value;
						}
				}
				return s_values;
			}
		}

		/// <summary>
		/// Discards unsaved values: this stub writes preferences to disk only in Save, while Unity
		/// also writes them on quit.
		/// </summary>
		internal static void Unload()
		{
			s_values = null;
			s_path = null;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? "";
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		/// <summary>Writes every key to PlayerPrefs.txt under persistentDataPath.</summary>
		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(s_path, sb.ToString());
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
					sb.Append(s[i]);
			}
			return sb.ToString();
		}
	}

	public struct Resolution
	{
		public int width { get; set; }

		public int height { get; set; }

		public int refreshRate { get; set; }

		public override string ToString()
		{
			return width + " x " + height + " @ " + refreshRate + "Hz";
		}
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed list, all at 60 Hz; Unity lists the modes the display supports.
		/// </summary>
		static readonly int[,] s_sizes = { { 1280, 720 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 }, { 2560, 1440 } };
		static Resolution s_current = Make(1920, 1080);

		static Resolution Make(int w, int h)
		{
			return new Resolution { width = w, height = h, refreshRate = 60 };
		}

		public static Resolution[] resolutions
		{
			get
			{
				Resolution[] list = new Resolution[s_sizes.GetLength(0)];
				for (int i = 0; i < list.Length; i++)
					list[i] = Make(s_sizes[i, 0], s_sizes[i, 1]);
				return list;
			}
		}

		public static Resolution currentResolution
		{
			get { return s_current; }
		}

		public static bool fullScreen { get; set; } = true;

		public static int width
		{
			get { return s_current.width; }
		}

		public static int height
		{
			get { return s_current.height; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_current = Make(width, height);
			fullScreen = fullscreen;
		}

		internal static void Reset()
		{
			s_current = Make(1920, 1080);
			fullScreen = true;
		}
	}

	public static class QualitySettings
	{
		static int s_level = 2;

		public static string[] names
		{
			// Fixed names; Unity returns the quality levels set up for the project.
			get { return new[] { "Low", "Medium", "High" }; }
		}

		public static int vSyncCount { get; set; } = 1;

		public static int GetQualityLevel()
		{
			return s_level;
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
		{
			s_level = Math.Max(0, Math.Min(names.Length - 1, index));
		}

		internal static void Reset()
		{
			s_level = 2;
			vSyncCount = 1;
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Writes to standard output and standard error instead of Unity's console and player log.
		/// </summary>
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine("Exception: " + exception);
		}
	}

	/// <summary>Mouse state read per frame; mousePosition is set by the caller.</summary>
	public static class Input
	{
		static readonly HashSet<int> s_live = new HashSet<int>(), s_frame = new HashSet<int>(), s_previous = new HashSet<int>();
		const int MouseBase = 100000;

		/// <summary>
		/// Settable here by the caller; Unity's mousePosition is read-only and follows the pointer.
		/// </summary>
		public static Vector3 mousePosition { get; set; }

		public static bool GetMouseButtonDown(int button)
		{
			return s_frame.Contains(MouseBase + button) && !s_previous.Contains(MouseBase + button);
		}

		/// <summary>Called by the engine loop at the start of every frame.</summary>
		internal static void NextFrame()
		{
			s_previous.Clear();
			s_previous.UnionWith(s_frame);
			s_frame.Clear();
			s_frame.UnionWith(s_live);
		}

		internal static void Reset()
		{
			s_live.Clear();
			s_frame.Clear();
			s_previous.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public enum KeyCode
	{
		Return = 13, Escape = 27, Space = 32, E = 101, Q = 113, W = 119, LeftShift = 304
	}

	/// <summary>Text or bytes loaded from a Resources file.</summary>
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		internal TextAsset(byte[] bytes)
		{
			m_bytes = bytes;
		}

		public string text
		{
			get { return new UTF8Encoding(false).GetString(m_bytes).TrimStart('\uFEFF'); }
		}

		public override string ToString()
		{
			return text;
		}
	}

	/// <summary>Loads files from AppContext.BaseDirectory/Resources/&lt;path&gt;.&lt;any extension&gt;.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + "|" + path;
			if (s_loaded.TryGetValue(key, out Object cached) && cached)
				return cached;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = null;
			if (Directory.Exists(dir))
				foreach (string f in Directory.GetFiles(dir))
					if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
					{
						file = f;
						break;
					}
			if (file == null)
				return null;
			Object result = null;
			// A TextAsset holds the file's bytes; other types with a parameterless constructor
			// become blank instances that are not read from the file, and GameObject, components
			// and abstract types give null, whereas Unity loads prefabs and other assets of these
			// types.
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				result = new TextAsset(File.ReadAllBytes(file));
			else if (!systemTypeInstance.IsAbstract && !typeof(Component).IsAssignableFrom(systemTypeInstance) && systemTypeInstance != typeof(GameObject)
				&& systemTypeInstance.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				result = (Object)Activator.CreateInstance(systemTypeInstance, true);
			if (result != null)
			{
				result.name = Path.GetFileName(path);
				s_loaded[key] = result;
			}
			return result;
		}
	}
}
