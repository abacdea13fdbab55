using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The engine stand-in doing the engine's part under the game's own classes (issue 3).</summary>
public class EngineTests
{
	// Test-only script: records the messages it gets, and what its builder had set when Awake ran.
	class Order : MonoBehaviour
	{
		public static List<string> log = new List<string>();
		public string field;
		void Awake() { log.Add("Awake " + field); }
		void Start() { log.Add("Start"); }
		void Update() { log.Add("Update"); }
	}

	[Fact]
	public void SceneObjectsGetAwakeThenStartThenUpdate()
	{
		Boot.Fresh();
		Order.log.Clear();
		Host.RegisterScene("OrderTest", () => new GameObject("Order").AddComponent<Order>().field = "set");
		Application.LoadLevel("OrderTest");
		Boot.Frames(3 * Host.FrameTime);
		Assert.Equal("OrderTest", Application.loadedLevelName);
		Assert.Equal(new[] { "Awake set", "Start", "Update", "Update" }, Order.log.GetRange(0, 4));
	}

	[Fact]
	public void DestroyedObjectIsNullFromTheNextFrame()
	{
		Boot.Fresh();
		GameObject go = new GameObject("Doomed");
		Object.Destroy(go);
		Assert.True(go != null);
		Host.Step();
		Assert.True(go == null);
		Assert.False(go);
	}

	// ShopManager's restore waits 13 s (WaitForSeconds) for billing, then ends the restore itself.
	[Fact]
	public void CoroutineResumesAfterItsWaitForSeconds()
	{
		Boot.Start();
		Assert.True(Boot.Until(() => Application.loadedLevelName == "MainMenu" && ShopManager.Instance != null));
		Boot.Frames(1);
		bool ended = false;
		Callback onEnd = () => ended = true;
		Messenger.AddListener("OnRestoreActionCompleted", onEnd);
		try
		{
			ShopManager.Instance.RestorePurchase();
			Boot.Frames(12.5f);
			Assert.False(ended);
			Boot.Frames(1f);
			Assert.True(ended);
		}
		finally { Messenger.RemoveListener("OnRestoreActionCompleted", onEnd); }
	}

	// Level 1: small bugs walk from the top to the burger; the first to reach its trigger bites it.
	[Fact]
	public void BugReachingTheFoodTriggerBitesIt()
	{
		Boot.Start();
		Assert.True(Boot.Until(() => Application.loadedLevelName == "MainMenu" && LoadingShader.Loaded));
		if (Boot.Find("Level 1") == null) Boot.Do("tap Play");
		Boot.Do("tap Level 1");
		Boot.Do("tap Play");
		Assert.True(Boot.Until(() => Application.loadedLevelName == "Game" && Food.Instance != null));
		int full = Food.Instance.Health;
		Assert.True(Boot.Until(() => Food.Instance.Health < full, 40));
	}

	[Fact]
	public void PrefsSurviveASecondLoadFromTheSameFile()
	{
		Boot.Fresh();
		string file = Host.PrefsPath;
		PlayerPrefs.SetInt("Juice", 77);
		PlayerPrefs.SetString("Stars for levels", "{\"1\":\"3\"}");
		Host.PrefsPath = Path.Combine(Path.GetTempPath(), "game-test-other-" + System.Guid.NewGuid().ToString("N") + ".json");
		Assert.False(PlayerPrefs.HasKey("Juice"));
		Host.PrefsPath = file;
		Assert.Equal(77, PlayerPrefs.GetInt("Juice"));
		Assert.Equal("{\"1\":\"3\"}", PlayerPrefs.GetString("Stars for levels"));
	}
}
