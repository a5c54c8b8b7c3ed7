// Stand-in for the Unity engine (headless): Application, Screen, Input, PlayerPrefs, Debug
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, Android = 11, NaCl = 12, LinuxPlayer = 13, FlashPlayer = 15,
		LinuxEditor = 16, WebGLPlayer = 17, MetroPlayerX86 = 18, WP8Player = 20, BlackBerryPlayer = 22,
	}

	public static class Application
	{
		static string s_DataPath, s_PersistentDataPath;

		/// <summary>
		/// These are fixed values: the platform is always LinuxPlayer, never the editor or a mobile
		/// player, and both version strings are constants, where Unity reports the running build.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static bool isMobilePlatform => false;
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string version => "1.0";
		public static string unityVersion => "4.6.0";
		public static int loadedLevel => 0;
		public static string loadedLevelName => "";

		public static string dataPath
		{
			get => s_DataPath ??= FindAssets();
			set => s_DataPath = value;
		}
		public static string persistentDataPath
		{
			get
			{
				// Unity uses a per-application folder in the user's data directory; this stub uses
				// one folder under the system temp path and creates it again on every read.
				s_PersistentDataPath ??= Path.Combine(Path.GetTempPath(), "GamePersistentData");
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			set => s_PersistentDataPath = value;
		}
		public static string streamingAssetsPath => dataPath + "/StreamingAssets";
		public static string temporaryCachePath => persistentDataPath + "/Cache";

		// the repository's Assets folder: the folder holding Game.slnx, searched upwards
		static string FindAssets()
		{
			foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "Game.slnx"))) return Path.Combine(d.FullName, "Assets").Replace('\\', '/');
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets").Replace('\\', '/');
		}

		public static void Quit() => Player.Quit();
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1136;
		public static int height { get; private set; } = 640;
		public static bool fullScreen { get; set; }
		public static float dpi => 160;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Menu = 319,
	}

	// nothing is pressed unless a test or the start sets it
	public static class Input
	{
		static readonly bool[] s_Buttons = new bool[3];
		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; }
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount => touches.Length;
		/// <summary>
		/// Keys, axes, buttons and mouse-button down or up events always give false or 0 here,
		/// where Unity reads the devices; only held mouse buttons set through SetMouseButton, and
		/// the assigned touches and mousePosition, carry input.
		/// </summary>
		public static bool anyKey => false;
		public static bool anyKeyDown => false;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetMouseButton(int button) => s_Buttons[button];
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;
		public static void SetMouseButton(int button, bool down) => s_Buttons[button] = down;
		public static bool GetKey(KeyCode key) => false;
		public static bool GetKeyDown(KeyCode key) => false;
		public static bool GetKeyUp(KeyCode key) => false;
		public static bool GetKey(string name) => false;
		public static bool GetKeyDown(string name) => false;
		public static bool GetKeyUp(string name) => false;
		public static float GetAxis(string axisName) => 0;
		public static bool GetButton(string name) => false;
		public static bool GetButtonDown(string name) => false;
		public static bool GetButtonUp(string name) => false;
		internal static void Reset()
		{
			Array.Clear(s_Buttons, 0, s_Buttons.Length);
			mousePosition = Vector3.zero;
			touches = new Touch[0];
		}
	}

	// kept in persistentDataPath/PlayerPrefs.txt, one "type<TAB>key<TAB>value" a line
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static string s_File;

		static Dictionary<string, object> Values
		{
			get
			{
				var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (s_Values != null && file == s_File) return s_Values;
				s_File = file;
				s_Values = new Dictionary<string, object>();
				if (File.Exists(file))
					foreach (var line in File.ReadAllLines(file, Encoding.UTF8))
					{
						var p = line.Split('\t');
						if (p.Length != 3) continue;
						string k = Unescape(p[1]), v = Unescape(p[2]);
						s_Values[k] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
					}
				return s_Values;
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Every change rewrites the whole file at once, where Unity keeps changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		static void Set(string key, object v) { Values[key] = v; Save(); }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }

		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string val = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(val)).Append('\n');
			}
			File.WriteAllText(s_File, sb.ToString(), Encoding.UTF8);
		}

		internal static void Reload() => s_Values = null;
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static bool isDebugBuild => true;
		static void Write(string kind, object message) => Console.WriteLine(kind + (message == null ? "Null" : message.ToString()));
		public static void Log(object message) => Write("", message);
		public static void Log(object message, Object context) => Write("", message);
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogWarning(object message, Object context) => Write("Warning: ", message);
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogError(object message, Object context) => Write("Error: ", message);
		public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
		public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
		public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
		public static void LogException(Exception exception) => LogException(exception, null);
		public static void LogException(Exception exception, Object context)
		{
			var st = exception.StackTrace;
			string at = "";
			if (!string.IsNullOrEmpty(st))
			{
				var first = st.Split('\n')[0].Trim();
				at = " (" + first + ")";
			}
			Write("Exception: ", exception.GetType().Name + ": " + exception.Message + at);
		}
		// Unity draws these lines in the editor's scene view only: nothing to show here
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void Break() { }
	}
}
