// The stand-in's own entry points for the host program and the tests (not part of the engine's API):
// folders, one frame at a time, input for the next frame, pause and quit.
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Sets Application.dataPath, persistentDataPath and the folder Resources loads from.</summary>
		public static void SetFolders(string dataPath, string persistentDataPath, string resourcesPath)
		{
			if (dataPath != null) Application.dataPath = dataPath;
			if (persistentDataPath != null) { Application.persistentDataPath = persistentDataPath; Directory.CreateDirectory(persistentDataPath); }
			if (resourcesPath != null) Resources.s_root = resourcesPath;
		}
		/// <summary>Runs one frame: time advances by deltaTime, then Starts, Update, coroutines, LateUpdate, end of frame, destroys.</summary>
		public static void RunFrame(float deltaTime) { PlayerLoop.RunFrame(deltaTime); }
		/// <summary>Holds (or releases) a key from the next frame on; mouse buttons are KeyCode.Mouse0..6.</summary>
		public static void SetKey(KeyCode key, bool held) { Input.SetKey(key, held); }
		public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }
		/// <summary>The touches of the next frame only.</summary>
		public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }
		public static void SetInputString(string typed) { Input.SetInputString(typed); }
		public static void SetScreen(int width, int height) { Screen.SetResolution(width, height, false); }
		/// <summary>Sends OnApplicationPause(paused) and OnApplicationFocus(!paused) to every awoken behaviour.</summary>
		public static void Pause(bool paused)
		{
			PlayerLoop.Broadcast("OnApplicationPause", paused);
			PlayerLoop.Broadcast("OnApplicationFocus", !paused);
		}
		/// <summary>Sends OnApplicationQuit once and marks Application.isQuitting; the host stops running frames.</summary>
		public static void Quit()
		{
			if (Application.isQuitting) return;
			Application.isQuitting = true;
			PlayerLoop.Broadcast("OnApplicationQuit", null);
		}
	}
}
