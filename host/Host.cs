// The start: plays the engine's part for the boot scene. It points the engine stand-in at its
// folders, loads the first scene (its object with GameCore.GameLogical), runs frames in real
// time, and reads the screen and touch commands on standard input:
//   show | click PATH | type PATH TEXT | key NAME | wait SECONDS | quit
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using System.Threading;
using UnityEngine;

static class Host
{
	static readonly ConcurrentQueue<string> s_commands = new ConcurrentQueue<string>();
	static double s_waitUntil;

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
			while (now >= s_waitUntil && s_commands.TryDequeue(out command)) Run(command.Trim(), now);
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
				go = GameObject.Find(rest.Substring(0, end));
				if (go != null) parts = new[] { parts[0], rest.Substring(0, end), end < rest.Length ? rest.Substring(end + 1) : string.Empty };
			}
		}
		switch (parts[0])
		{
			case "show":
				foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
					if (t.parent == null) Show(t, string.Empty);
				Console.WriteLine(".");
				break;
			case "click":
				if (go == null) { Console.WriteLine("no active object at " + parts[1]); break; }
				UICamera.Notify(go, "OnPress", true);
				UICamera.Notify(go, "OnPress", false);
				UICamera.Notify(go, "OnClick", null);
				break;
			case "type":
				UIInput input = go != null ? go.GetComponent<UIInput>() : null;
				if (input == null) { Console.WriteLine("no input at " + (parts.Length > 1 ? parts[1] : string.Empty)); break; }
				input.value = parts.Length > 2 ? parts[2] : string.Empty;
				input.Submit();
				break;
			case "key":
				KeyCode key;
				if (parts.Length < 2 || !Enum.TryParse(parts[1], true, out key)) { Console.WriteLine("no key " + command); break; }
				EngineHost.SetKey(key, true);
				EngineHost.RunFrame(0f);
				EngineHost.SetKey(key, false);
				break;
			case "wait":
				s_waitUntil = now + (parts.Length > 1 ? double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 0);
				break;
			case "quit":
				EngineHost.Quit();
				break;
			default:
				Console.WriteLine("commands: show, click PATH, type PATH TEXT, key NAME, wait SECONDS, quit");
				break;
		}
	}

	// Each active object of the UI with its path, its label text and what can be touched on it.
	static void Show(Transform t, string parent)
	{
		if (!t.gameObject.activeSelf) return;
		string path = parent + "/" + t.name;
		StringBuilder line = new StringBuilder();
		UILabel label = t.GetComponent<UILabel>();
		if (label != null) line.Append(" \"").Append(label.text).Append('"');
		if (t.GetComponent<UIButton>() != null || t.GetComponent<UIEventListener>() != null) line.Append(" [button]");
		if (t.GetComponent<UIInput>() != null) line.Append(" [input]");
		UIToggle toggle = t.GetComponent<UIToggle>();
		if (toggle != null) line.Append(toggle.value ? " [toggle on]" : " [toggle off]");
		if (line.Length > 0 || t.GetComponent<UIWidget>() != null) Console.WriteLine(path + line);
		for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), path);
	}
}
