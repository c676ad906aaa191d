// The start: plays the engine's part for the boot scene. It points the engine stand-in at its
// folders, loads the first scene (its object with GameCore.GameLogical), runs frames in real
// time, and reads the screen and touch commands on standard input:
//   show | click PATH | type PATH TEXT | key NAME [SECONDS] | pause [off] | offline [off] | wait SECONDS | quit
// A PATH is "/A/B/C"; a name that siblings repeat is written with its place among them ("B#2").
// press X Y | chars TEXT: the mouse pressed at a screen point, and characters typed (the boot scene's GUI).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;

static class Host
{
	static readonly ConcurrentQueue<string> s_commands = new ConcurrentQueue<string>();
	static double s_waitUntil;
	static string[] s_online;
	static KeyCode? s_held;

	static void Main(string[] args)
	{
		string url = args.Length > 0 ? args[0].TrimEnd('/') : "http://127.0.0.1:5000";
		EngineHost.SetFolders(AppContext.BaseDirectory, System.IO.Path.Combine(AppContext.BaseDirectory, "persistent"), null);
		NetworkFrame.NetworkInitializer.LoginURL = url;
		StreamLoad.DownLoadUrl.ResBaseURL = url;
		// The first scene: the object with GameCore.GameLogical, the cameras and the avatar scene.
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/Boot")).name = "GameCore";

		new Thread(() => { string line; while ((line = Console.ReadLine()) != null) s_commands.Enqueue(line); }) { IsBackground = true }.Start();
		Stopwatch clock = Stopwatch.StartNew();
		double last = 0;
		while (!Application.isQuitting)
		{
			double now = clock.Elapsed.TotalSeconds;
			EngineHost.RunFrame((float)(now - last));
			last = now;
			string command;
			// A held key is let go when its time is up; the next frame sees it released.
			bool released = s_held.HasValue && now >= s_waitUntil;
			if (released) { EngineHost.SetKey(s_held.Value, false); s_held = null; }
			while (!released && now >= s_waitUntil && s_commands.TryDequeue(out command)) Run(command.Trim(), now);
			Thread.Sleep(15);
		}
	}

	static void Run(string command, double now)
	{
		// A path may hold spaces ("/UI Root/..."): it is the longest start of the rest that names an
		// active object, and what follows it is the text.
		string[] parts = command.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) return;
		GameObject go = null;
		if (parts.Length > 1)
		{
			string rest = parts[1];
			for (int end = rest.Length; end > 0 && go == null; end = rest.LastIndexOf(' ', end - 1))
			{
				go = Find(rest.Substring(0, end));
				if (go != null) parts = new[] { parts[0], rest.Substring(0, end), end < rest.Length ? rest.Substring(end + 1) : string.Empty };
			}
		}
		switch (parts[0])
		{
			case "show":
				List<Transform> roots = Roots();
				foreach (Transform t in roots) Show(t, roots, string.Empty);
				Console.WriteLine(".");
				break;
			case "click":
				if (go == null) { Console.WriteLine("no active object at " + parts[1]); break; }
				UICamera.Notify(go, "OnPress", true);
				UICamera.Notify(go, "OnPress", false);
				UICamera.Notify(go, "OnClick", null);
				break;
			case "type":
				UIPopupList popup = go != null ? go.GetComponent<UIPopupList>() : null;
				if (popup != null) { popup.value = parts.Length > 2 ? parts[2] : string.Empty; break; }
				UIInput input = go != null ? go.GetComponent<UIInput>() : null;
				if (input == null) { Console.WriteLine("no input at " + (parts.Length > 1 ? parts[1] : string.Empty)); break; }
				input.value = parts.Length > 2 ? parts[2] : string.Empty;
				input.Submit();
				break;
			case "key":
				// key NAME: pressed for one frame; key NAME SECONDS: held while the frames of that time run
				KeyCode key;
				string[] keyArgs = parts.Length < 2 ? new string[0] : parts[1].Split(' ');
				if (keyArgs.Length == 0 || !Enum.TryParse(keyArgs[0], true, out key)) { Console.WriteLine("no key " + command); break; }
				EngineHost.SetKey(key, true);
				if (keyArgs.Length > 1)
				{
					s_held = key;
					s_waitUntil = now + double.Parse(keyArgs[1], System.Globalization.CultureInfo.InvariantCulture);
					break;
				}
				EngineHost.RunFrame(0f);
				EngineHost.SetKey(key, false);
				EngineHost.RunFrame(0f);
				break;
			case "pause":
				EngineHost.Pause(parts.Length < 2 || parts[1] != "off");
				break;
			case "offline":
				// The connection to the server lost, and back with `off`: the client's server addresses
				// point at a port of this machine that nothing listens on.
				if (parts.Length < 2 || parts[1] != "off")
				{
					if (s_online == null) s_online = new[] { NetworkFrame.NetworkInitializer.LoginURL, NetworkFrame.NetworkInitializer.GameURL };
					NetworkFrame.NetworkInitializer.LoginURL = NetworkFrame.NetworkInitializer.GameURL = "http://127.0.0.1:9";
				}
				else if (s_online != null)
				{
					NetworkFrame.NetworkInitializer.LoginURL = s_online[0];
					NetworkFrame.NetworkInitializer.GameURL = s_online[1];
					s_online = null;
				}
				break;
			case "press":
				// Mouse button 0 down and up at a screen point, x from the left and y from the bottom (Input.mousePosition).
				float x, y;
				string[] point = command.Split(' ');
				if (point.Length < 3 || !float.TryParse(point[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
					|| !float.TryParse(point[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) { Console.WriteLine("no point " + command); break; }
				EngineHost.SetMousePosition(new Vector3(x, y, 0));
				EngineHost.SetKey(KeyCode.Mouse0, true);
				EngineHost.RunFrame(0f);
				EngineHost.SetKey(KeyCode.Mouse0, false);
				EngineHost.RunFrame(0f);
				break;
			case "chars":
				// The characters typed in one frame (Input.inputString), the rest of the line as it is.
				EngineHost.SetInputString(command.Length > 6 ? command.Substring(6) : string.Empty);
				EngineHost.RunFrame(0f);
				break;
			case "wait":
				s_waitUntil = now + (parts.Length > 1 ? double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 0);
				break;
			case "quit":
				EngineHost.Quit();
				break;
			default:
				Console.WriteLine("commands: show, click PATH, type PATH TEXT, key NAME [SECONDS], press X Y, chars TEXT, pause [off], offline [off], wait SECONDS, quit");
				break;
		}
	}

	static List<Transform> Roots()
	{
		List<Transform> roots = new List<Transform>();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			if (t.parent == null) roots.Add(t);
		return roots;
	}

	static List<Transform> Children(Transform t)
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < t.childCount; i++) children.Add(t.GetChild(i));
		return children;
	}

	// An object's name in a path: a name that its siblings repeat takes its place among them (Name#2).
	static string Segment(Transform t, List<Transform> siblings)
	{
		List<Transform> same = siblings.FindAll(s => s.name == t.name);
		return same.Count > 1 ? t.name + "#" + (same.IndexOf(t) + 1) : t.name;
	}

	// The active object at a path as `show` prints it ("/A/B#2/C"): a plain name is the first active
	// sibling of that name.
	static GameObject Find(string path)
	{
		if (!path.StartsWith("/")) return GameObject.Find(path);
		List<Transform> siblings = Roots();
		Transform found = null;
		foreach (string part in path.Substring(1).Split('/'))
		{
			string name = part;
			int place = 0, hash = part.LastIndexOf('#');
			if (hash > 0 && int.TryParse(part.Substring(hash + 1), out place)) name = part.Substring(0, hash);
			List<Transform> same = siblings.FindAll(s => s.name == name && (place > 0 || s.gameObject.activeSelf));
			found = place > 0 ? (place <= same.Count ? same[place - 1] : null) : (same.Count > 0 ? same[0] : null);
			if (found == null) return null;
			siblings = Children(found);
		}
		return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
	}

	// Each active object of the UI with its path, its label text, its sprite's or texture's name and what can be touched on it.
	static void Show(Transform t, List<Transform> siblings, string parent)
	{
		if (!t.gameObject.activeSelf) return;
		string path = parent + "/" + Segment(t, siblings);
		StringBuilder line = new StringBuilder();
		// A widget that is turned off is not drawn: its text and its line are left out, unless it can be touched.
		UIWidget widget = t.GetComponent<UIWidget>();
		UILabel label = t.GetComponent<UILabel>();
		if (label != null && label.enabled) line.Append(" \"").Append(label.text).Append('"');
		UISprite sprite = t.GetComponent<UISprite>();
		if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) line.Append(" <").Append(sprite.spriteName).Append('>');
		UITexture texture = t.GetComponent<UITexture>();
		if (texture != null && texture.enabled && texture.mainTexture != null) line.Append(" <").Append(texture.mainTexture.name).Append('>');
		UIButton button = t.GetComponent<UIButton>();
		if (button != null || t.GetComponent<UIEventListener>() != null) line.Append(button != null && !button.isEnabled ? " [button off]" : " [button]");
		if (t.GetComponent<UIInput>() != null) line.Append(" [input]");
		UIToggle toggle = t.GetComponent<UIToggle>();
		if (toggle != null) line.Append(toggle.value ? " [toggle on]" : " [toggle off]");
		if (line.Length > 0 || (widget != null && widget.enabled)) Console.WriteLine(path + line);
		List<Transform> children = Children(t);
		foreach (Transform c in children) Show(c, children, path);
	}
}
