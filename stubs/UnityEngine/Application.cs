// Stands in for the engine's API: Application, Screen, SystemInfo and the device settings, with the folders the host sets.
using System;
using System.Collections;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum UserAuthorization { WebCam = 1, Microphone = 2 }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
	public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }

	public class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		static LogCallback s_handler;
		public static event LogCallback logMessageReceived;

		public static string dataPath { get; internal set; }
		public static string persistentDataPath { get; internal set; }
		public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }
		/// <summary>
		/// Unity reports the platform the player is actually running on; this stub always answers
		/// LinuxPlayer, so platform switches in callers always take that branch.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; }
		public static string version { get { return "1.0"; } }
		public static string identifier { get { return "com.program.client"; } }
		public static string productName { get { return "Program"; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static bool isQuitting { get; internal set; }

		static Application()
		{
			dataPath = AppContext.BaseDirectory;
			persistentDataPath = Path.Combine(Path.GetTempPath(), "program-data");
		}

		[Obsolete] public static void RegisterLogCallback(LogCallback handler) { s_handler = handler; }
		internal static void CallLogCallbacks(string condition, string stack, LogType type)
		{
			if (s_handler != null) s_handler(condition, stack, type);
			if (logMessageReceived != null) logMessageReceived(condition, stack, type);
		}

		public static void Quit() { EngineHost.Quit(); }
		/// <summary>
		/// Unity opens the URL in the system's browser or handler app; this stub only logs it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		/// <summary>
		/// Unity writes a screenshot file under the given name; both overloads here write nothing.
		/// </summary>
		public static void CaptureScreenshot(string filename) { }
		public static void CaptureScreenshot(string filename, int superSize) { }
		public static bool HasUserAuthorization(UserAuthorization mode) { return false; }
		public static void LoadLevel(string name) { PlayerLoop.LoadLevel(); }
		public static void LoadLevel(int index) { PlayerLoop.LoadLevel(); }
		public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return NextFrame(); }
		public static AsyncOperation LoadLevelAsync(int index) { LoadLevel(index); return NextFrame(); }
		// As in the engine, a level loaded in the background is in no sooner than the next frame.
		static AsyncOperation NextFrame() { int frame = Time.frameCount; return new AsyncOperation { m_isDone = () => Time.frameCount > frame }; }
	}


	public sealed class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
		public static int sleepTimeout { get; set; }
		static Screen() { width = 1280; height = 720; }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
		public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public sealed class SystemInfo
	{
		// A device's identifier: a long one that stays the same on each start of one machine, made from its name.
		public static string deviceUniqueIdentifier { get { return new Guid(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToString(); } }
		public static int systemMemorySize { get { return 4096; } }
		public static bool supportsImageEffects { get { return false; } }
	}

	public sealed class Handheld
	{
		public static void Vibrate() { }
	}

	public sealed class Caching
	{
		public static long maximumAvailableDiskSpace { get; set; }
		public static bool CleanCache() { return true; }
	}

	public sealed class QualitySettings
	{
		static int s_level;
		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int GetQualityLevel() { return s_level; }
		public static void SetQualityLevel(int index) { s_level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_level = index; }
	}
}
