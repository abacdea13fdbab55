using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game in-process as the start does, on a fresh prefs file, and steps frames unpaced.
/// </summary>
static class Boot
{
	static bool registered;

	/// <summary>An empty world with fresh prefs, no server (a closed local port) and no Facebook user.</summary>
	public static void Fresh()
	{
		Host.PrefsPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".json");
		Host.Reset();
		NetworkController.BASE_URL = "http://127.0.0.1:9/api/1/";
		FacebookAndroid.localUserId = FacebookAndroid.localUserName = FacebookAndroid.localAccessToken = FacebookAndroid.localFriends = "";
		if (!registered) Scenes.Register();
		registered = true;
	}

	/// <summary>Loads the first scene, as the start does.</summary>
	public static void Start()
	{
		Fresh();
		Application.LoadLevel("InitLoading");
	}

	public static void Frames(float seconds)
	{
		for (int i = Mathf.RoundToInt(seconds / Host.FrameTime); i > 0; i--) Host.Step();
	}

	/// <summary>Steps frames until the condition holds; false if it doesn't within the time.</summary>
	public static bool Until(Func<bool> condition, float seconds = 20)
	{
		for (int i = Mathf.RoundToInt(seconds / Host.FrameTime); i > 0; i--)
		{
			if (condition()) return true;
			Host.Step();
		}
		return condition();
	}

	/// <summary>One of the start's commands (tap, drag, back, wait ...), on unpaced frames.</summary>
	public static void Do(string command)
	{
		Program.Run(command, Host.Step);
	}

	public static GameObject Find(string name)
	{
		return Program.Find(name);
	}
}
