// The start: does the Unity player's part and no more. It reads its settings from the environment, registers the
// scene builders and prefabs, loads the first scene, runs the frames in real time and reads commands from standard input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double nextFrame;

	public static void Main(string[] args)
	{
		Configure();
		Scenes.Register();
		Application.LoadLevel("InitLoading");

		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		while (!Host.QuitRequested)
		{
			if (lines.TryTake(out string line, 0))
			{
				if (!Run(line, Frame)) return;
			}
			else if (lines.IsCompleted) return;
			else Frame();
		}
	}

	/// <summary>Settings from the environment: the server, the prefs file and the local Facebook user.</summary>
	public static void Configure()
	{
		NetworkController.BASE_URL = Setting("GAME_SERVER_URL", "http://127.0.0.1:8085/api/1/");
		Host.PrefsPath = Setting("GAME_PREFS", Host.PrefsPath);
		FacebookAndroid.localUserId = Setting("FB_USER_ID", "");
		FacebookAndroid.localUserName = Setting("FB_USER_NAME", "");
		FacebookAndroid.localAccessToken = Setting("FB_ACCESS_TOKEN", "");
		FacebookAndroid.localFriends = Setting("FB_FRIENDS", "");
	}

	static string Setting(string name, string fallback)
	{
		string value = System.Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}

	// One frame, paced to real time.
	static void Frame()
	{
		double wait = nextFrame - clock.Elapsed.TotalSeconds;
		if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
		nextFrame = Math.Max(nextFrame, clock.Elapsed.TotalSeconds - Host.FrameTime) + Host.FrameTime;
		Host.Step();
	}

	/// <summary>Runs one command; `frame` steps one frame (real time here, unpaced in tests). False on quit.</summary>
	public static bool Run(string line, Action frame)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		switch (words[0])
		{
			case "wait":
				for (int i = Mathf.RoundToInt(Number(words[1]) / Host.FrameTime); i > 0; i--) frame();
				break;
			case "tap":
				if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
					UICamera.TouchDown(new Vector3(x, Number(words[2]), 0));
				else
				{
					GameObject target = Find(string.Join(" ", words.Skip(1)));
					if (target == null) { Console.WriteLine("no active object named " + string.Join(" ", words.Skip(1))); break; }
					UICamera.TouchDown(target.transform.position, target);
				}
				frame();
				UICamera.TouchUp();
				frame();
				break;
			case "drag":
				GameObject dragged = Find(string.Join(" ", words.Skip(1).Take(words.Length - 3)));
				if (dragged == null) { Console.WriteLine("no active object named " + words[1]); break; }
				Vector3 from = dragged.transform.position, to = new Vector3(Number(words[^2]), Number(words[^1]), 0);
				UICamera.TouchDown(from, dragged);
				frame();
				for (int i = 1; i <= 6; i++)
				{
					UICamera.TouchMove(Vector3.Lerp(from, to, i / 6f));
					frame();
				}
				UICamera.TouchUp();
				frame();
				break;
			case "back":
				Host.KeyDown(KeyCode.Escape);
				frame();
				break;
			case "show":
				Console.Write(Show());
				break;
			case "background":
				Host.ApplicationPause(true);
				break;
			case "foreground":
				Host.ApplicationPause(false);
				break;
			case "quit":
				// A device pauses the app before it stops.
				Host.ApplicationPause(true);
				return false;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
		return true;
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>The active object named `name`, the topmost (last drawn) if several.</summary>
	public static GameObject Find(string name)
	{
		GameObject found = null;
		foreach (GameObject root in Host.Roots)
			foreach (Transform t in root.GetComponentsInChildren<Transform>())
				if (t.gameObject.activeInHierarchy && t.name == name && (found == null || Depth(t.gameObject) >= Depth(found)))
					found = t.gameObject;
		return found;
	}

	static int Depth(GameObject go)
	{
		UIWidget widget = go.GetComponent<UIWidget>();
		UIPanel panel = go.GetComponentInParent<UIPanel>();
		return (panel != null ? panel.depth * 1000 : 0) + (widget != null ? widget.depth : 0);
	}

	/// <summary>The screen as text: the scene, the open popups, the active labels and sprites, the live bugs.</summary>
	public static string Show()
	{
		StringBuilder text = new StringBuilder("scene: " + Application.loadedLevelName + "\n");
		foreach (GameObject root in Host.Roots)
			foreach (Popup popup in root.GetComponentsInChildren<Popup>())
				if (popup.gameObject.activeInHierarchy) text.Append("popup: " + popup.name + "\n");
		foreach (GameObject root in Host.Roots)
			foreach (Transform t in root.GetComponentsInChildren<Transform>())
			{
				if (!t.gameObject.activeInHierarchy) continue;
				UILabel label = t.GetComponent<UILabel>();
				if (label != null && label.enabled && !string.IsNullOrEmpty(label.text)) text.Append("  label " + t.name + ": " + label.text.Replace("\n", " ") + "\n");
				UISprite sprite = t.GetComponent<UISprite>();
				if (sprite != null && sprite.enabled) text.Append("  sprite " + t.name + ": " + sprite.spriteName + "\n");
			}
		foreach (Enemy bug in Enemy.enemies.Values)
			if (bug != null && bug.gameObject.activeInHierarchy && !bug.destroyed)
				text.Append(string.Format(CultureInfo.InvariantCulture, "  bug {0}: {1:0} {2:0}\n", bug.name, bug.transform.position.x, bug.transform.position.y));
		return text.ToString();
	}
}
