// Stands in for the engine's API: Input, with key, mouse and touch state that the host sets for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchType { Direct, Indirect, Stylus }
	public enum IMECompositionMode { Auto, On, Off }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchType type { get; set; }
		public float pressure { get; set; }
	}


	public class Input
	{
		static readonly HashSet<KeyCode> s_next = new HashSet<KeyCode>(), s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
		static Touch[] s_nextTouches = new Touch[0], s_touches = new Touch[0];
		static string s_nextString = "";

		public static Vector3 mousePosition { get; internal set; }
		public static string inputString { get; private set; }
		/// <summary>
		/// Always zero here, unlike Unity, which reports the device accelerometer.
		/// </summary>
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_touches[index]; }

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(Parse(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(Parse(name)); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		/// <summary>
		/// Always false whatever the name, while Unity returns the input manager button's state and
		/// throws for a button that is not set up.
		/// </summary>
		public static bool GetButton(string name) { return false; }

		/// <summary>
		/// An unknown key name gives KeyCode.None and so false, where Unity throws an
		/// ArgumentException.
		/// </summary>
		static KeyCode Parse(string name)
		{
			KeyCode k;
			return System.Enum.TryParse(name.Replace(" ", ""), true, out k) ? k : KeyCode.None;
		}

		internal static void SetKey(KeyCode key, bool held) { if (held) s_next.Add(key); else s_next.Remove(key); }
		internal static void SetTouches(Touch[] touches) { s_nextTouches = touches ?? new Touch[0]; }
		internal static void SetInputString(string s) { s_nextString = s ?? ""; }
		internal static void NextFrame()
		{
			s_down.Clear(); s_up.Clear();
			foreach (KeyCode k in s_next) if (!s_held.Contains(k)) s_down.Add(k);
			foreach (KeyCode k in s_held) if (!s_next.Contains(k)) s_up.Add(k);
			s_held.Clear(); s_held.UnionWith(s_next);
			s_touches = s_nextTouches;
			s_nextTouches = new Touch[0];
			inputString = s_nextString;
			s_nextString = "";
		}
	}
}
