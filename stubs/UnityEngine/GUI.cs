// Stands in for the engine's immediate-mode GUI API: nothing is drawn; GUI.Button is pressed by a mouse-down inside it,
// a GUI text control that was clicked takes the characters typed this frame (Input.inputString).
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyle() { normal = new GUIStyleState(); }
		public GUIStyle(GUIStyle other) { normal = new GUIStyleState { textColor = other.normal.textColor }; fontSize = other.fontSize; alignment = other.alignment; }
		public GUIStyleState normal { get; set; }
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
	}

	public class GUIContent
	{
		public GUIContent() { text = ""; }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public string text { get; set; }
		public Texture image { get; set; }
		public static GUIContent none { get { return new GUIContent(); } }
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle toggle { get; set; } = new GUIStyle();
		public GUIStyle textField { get; set; } = new GUIStyle();
		public GUIStyle window { get; set; } = new GUIStyle();
	}

	public sealed class GUILayoutOption { }

	public class GUI
	{
		static readonly System.Collections.Generic.Stack<Vector2> s_groups = new System.Collections.Generic.Stack<Vector2>();
		static Rect s_focus;
		static Vector2 Offset { get { return s_groups.Count == 0 ? Vector2.zero : s_groups.Peek(); } }
		// GUI space has y down from the top of the screen
		static bool Pressed(Rect r)
		{
			Vector3 m = Input.mousePosition;
			r.position += Offset;
			return Input.GetMouseButtonDown(0) && r.Contains(new Vector2(m.x, Screen.height - m.y));
		}
		static string Edit(Rect r, string text)
		{
			if (Pressed(r)) s_focus = new Rect(r.position + Offset, r.size);
			if (s_focus != new Rect(r.position + Offset, r.size)) return text;
			foreach (char c in Input.inputString)
				text = c != '\b' ? text + c : text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
			return text;
		}
		public static GUISkin skin { get; set; } = new GUISkin();
		public static Color color { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, GUIContent content) { }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { }
		public static void Label(Rect position, Texture image) { }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, GUIContent content) { }
		public static bool Button(Rect position, string text) { return Pressed(position); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Pressed(position); }
		public static bool Button(Rect position, GUIContent content) { return Pressed(position); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Pressed(position); }
		public static bool Button(Rect position, Texture image) { return Pressed(position); }
		public static bool Toggle(Rect position, bool value, string text) { return Pressed(position) ? !value : value; }
		public static string TextField(Rect position, string text) { return Edit(position, text); }
		public static string TextField(Rect position, string text, int maxLength) { text = Edit(position, text); return text.Length > maxLength ? text.Substring(0, maxLength) : text; }
		public static string TextField(Rect position, string text, GUIStyle style) { return Edit(position, text); }
		public static string TextArea(Rect position, string text) { return Edit(position, text); }
		public static string TextArea(Rect position, string text, GUIStyle style) { return Edit(position, text); }
		public static void BeginGroup(Rect position) { s_groups.Push(Offset + position.position); }
		public static void BeginGroup(Rect position, string text) { BeginGroup(position); }
		public static void BeginGroup(Rect position, GUIStyle style) { BeginGroup(position); }
		public static void EndGroup() { if (s_groups.Count > 0) s_groups.Pop(); }
	}

	public class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(); }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Label(GUIContent content, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return value; }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return text; }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return text; }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void Space(float pixels) { }
	}

	public class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
	}

	public class TextEditor
	{
		public GUIContent content { get; set; } = new GUIContent();
		public string text { get { return content.text; } set { content.text = value; } }
		public void OnFocus() { }
		public void Copy() { GUIUtility.systemCopyBuffer = content.text; }
	}
}
