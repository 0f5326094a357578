// Stand-in for Unity's UnityEngine.Time, Debug, Application, Screen, SystemInfo, Input and PlayerPrefs:
// the player's services on a plain desktop machine, time driven by EngineLoop.RunFrame.
using System;
using System.Collections.Generic;
using System.IO;
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get { return time - Engine.s_LevelLoadTime; } }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print("[Log] ", message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Engine.Print("[Warning] ", message); }
		public static void LogError(object message) { Engine.Print("[Error] ", message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		/// <summary>
		/// This is internal here, so game code cannot call it, whereas Unity's Debug.LogException
		/// is public.
		/// </summary>
		internal static void LogException(Exception e) { Engine.Print("[Exception] ", e); }
	}

	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static string s_DataPath;
		/// <summary>
		/// These are fixed values. Unity reports the platform and editor state it actually runs in,
		/// while this stub always claims a Linux player outside the editor.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string version { get { return "1.0"; } }
		public static string identifier { get { return "com.game.app"; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static string persistentDataPath
		{
			get
			{
				if (s_DataPath == null)
				{
					var d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
					s_DataPath = string.IsNullOrEmpty(d) ? Path.Combine(Path.GetTempPath(), "game-data") : d;
					Directory.CreateDirectory(s_DataPath);
				}
				return s_DataPath;
			}
		}
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		/// <summary>
		/// This only logs the address; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit() { EngineLoop.QuitRequested = true; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// These are settable here and start at fixed sizes; in Unity they are read-only and give
		/// the real window size.
		/// </summary>
		public static int width { get; set; } = 765;
		public static int height { get; set; } = 1360;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public enum BatteryStatus { Unknown, Charging, Discharging, NotCharging, Full }

	public static class SystemInfo
	{
		/// <summary>
		/// Both are settable here; in Unity they are read-only and come from the device.
		/// </summary>
		public static float batteryLevel { get; set; } = -1f;
		public static BatteryStatus batteryStatus { get; set; } = BatteryStatus.Unknown;
	}

	public enum KeyCode { None = 0, Escape = 27, UpArrow = 273, DownArrow = 274, Mouse0 = 323 }

	// No keys or mouse buttons unless a caller (a test) sets them; Down/Up compare with the previous frame.
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Now = new HashSet<KeyCode>(), s_Last = new HashSet<KeyCode>();
		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get; set; }
		public static void SetKey(KeyCode key, bool down) { if (down) s_Now.Add(key); else s_Now.Remove(key); }
		internal static void EndFrame() { s_Last.Clear(); s_Last.UnionWith(s_Now); }
		public static bool GetKey(KeyCode key) { return s_Now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Now.Contains(key) && !s_Last.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !s_Now.Contains(key) && s_Last.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
	}

	// Kept in a JSON file under persistentDataPath.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_Data;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
		static Dictionary<string, string> Data
		{
			get
			{
				if (s_Data == null)
				{
					try { s_Data = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)); } catch { }
					if (s_Data == null) s_Data = new Dictionary<string, string>();
				}
				return s_Data;
			}
		}
		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static string GetString(string key, string defaultValue = "") { return Data.TryGetValue(key, out var v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Data[key] = value; }
		public static void Save() { File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(Data)); }
	}
}
