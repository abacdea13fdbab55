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
		// The same draws every run: spawn zones, loot and bug choices are random.
		UnityEngine.Random.InitState(1);
		NetworkController.BASE_URL = "http://127.0.0.1:9/api/1/";
		FacebookAndroid.localUserId = FacebookAndroid.localUserName = FacebookAndroid.localAccessToken = FacebookAndroid.localFriends = "";
		// A device's sign-in lives in statics that outlive a reset.
		FacebookAndroid.logout();
		FacebookController.IsAuthenticated = false;
		if (!registered) Scenes.Register();
		registered = true;
	}

	/// <summary>Loads the first scene, as the start does.</summary>
	public static void Start()
	{
		Fresh();
		Application.LoadLevel("InitLoading");
	}

	/// <summary>
	/// From the start, level `id` loaded as the intro's Play loads it (SceneLoader.LoadLevel) once the map's data is in;
	/// returns when the level has started (its events are built and "start" has run). `before` runs on the map first (e.g. to stock
	/// the inventory as a purchase would).
	/// </summary>
	public static void Level(int id, Action before = null)
	{
		Start();
		if (!Until(() => Application.loadedLevelName == "MainMenu")) throw new Exception("no main menu");
		Frames(3);
		// A player who has seen the power-up hints (a test of one deletes its key in `before`).
		foreach (PowerUp p in Enum.GetValues(typeof(PowerUp))) PlayerPrefs.SetInt(p + "HintUsed", 1);
		if (before != null) before();
		SceneLoader.LoadLevel(id);
		if (!Until(() => Application.loadedLevelName == "Game" && LevelController.Instance != null && LevelEvent.events.Count > 0))
			throw new Exception("level " + id + " did not start");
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

	/// <summary>Frames paced to real time, up to 10 s, for what waits on a request to the server (it runs on the wall clock).</summary>
	public static bool Answered(Func<bool> condition)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		while (!condition() && clock.Elapsed.TotalSeconds < 10)
		{
			Host.Step();
			System.Threading.Thread.Sleep(TimeSpan.FromSeconds(Host.FrameTime));
		}
		return condition();
	}

	public const string FacebookToken = "test-facebook-token", FacebookUserName = "Test Player";
	static GameServer server;
	static int port;

	/// <summary>
	/// After Start/Fresh: the game's server on a free loopback port (a new one, or the running one if `same`), known to the
	/// game, and a signed-out local Facebook user that the server knows, as it knows his friend 1002 ("friend-token").
	/// </summary>
	public static void Server(bool same = false)
	{
		if (!same || server == null)
		{
			if (server != null) server.Stop();
			System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			probe.Start();
			port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			// The server reads the Facebook user it knows from the environment at Start.
			string[] names = { "FB_ACCESS_TOKEN", "FB_USER_ID", "FB_USER_NAME", "FB_FRIENDS", "FB_USERS" };
			string[] values = { FacebookToken, "1001", FacebookUserName, "1002:Friend Two", "friend-token:1002:Friend Two" };
			for (int i = 0; i < names.Length; i++) System.Environment.SetEnvironmentVariable(names[i], values[i]);
			server = GameServer.Start(port);
			foreach (string name in names) System.Environment.SetEnvironmentVariable(name, null);
		}
		NetworkController.BASE_URL = "http://127.0.0.1:" + port + "/api/1/";
		FacebookAndroid.localAccessToken = FacebookToken;
		FacebookAndroid.localUserId = "1001";
		FacebookAndroid.localUserName = FacebookUserName;
		FacebookAndroid.localFriends = "1002:Friend Two";
		// The plugin's session and the game's signed-in flag are statics: a new device starts signed out.
		FacebookAndroid.logout();
		FacebookController.IsAuthenticated = false;
	}
}
