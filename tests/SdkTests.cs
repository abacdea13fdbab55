using UnityEngine;
using Xunit;

/// <summary>The SDK stand-ins (MiniJSON, Messenger, billing, ads) under the game's own classes (issues 5 and 9).</summary>
public class SdkTests
{
	[Fact]
	public void LevelJsonGivesItsEventsAndActions()
	{
		LevelData level = new LevelData();
		level.FromJson(("{\"id\":7,\"food_type\":\"Pizza\",\"events\":[" +
			"{\"name\":\"start\",\"next_event\":\"boss\",\"actions\":[{\"name\":\"SmallBugSpawner\",\"limit\":8,\"spawn_delay\":1.5," +
				"\"face_food\":true,\"zones\":[{\"side\":\"top\"}],\"bugs\":[\"SmallBug\",\"HopperBug\"]}]}," +
			"{\"name\":\"boss\",\"when_left\":2,\"actions\":[{\"name\":\"Queen\",\"start_delay\":3}]}]}").hashtableFromJson());
		Assert.Equal(7, level.id);
		Assert.Equal("Pizza", level.foodType);
		Assert.Equal(new[] { "start", "boss" }, level.events.ConvertAll(e => e.name));
		Assert.Equal("boss", level.events[0].nextEvent);
		Assert.Equal(2, level.events[1].whenLeft);
		ActionData spawn = level.events[0].actions[0];
		Assert.Equal("SmallBugSpawner", spawn.name);
		Assert.Equal(8, spawn.limit);
		Assert.Equal(1.5f, spawn.spawnDelay);
		Assert.True(spawn.faceFood);
		Assert.Equal("top", spawn.zones[0].side);
		Assert.Equal(new[] { "SmallBug", "HopperBug" }, spawn.bugs);
		Assert.Equal(3f, level.events[1].actions[0].startDelay);
	}

	// GameSettings broadcasts "OnOptionChanged"; MusicController mutes its source.
	[Fact]
	public void MessengerBroadcastReachesTheMusic()
	{
		Boot.Start();
		Assert.True(Boot.Until(() => Application.loadedLevelName == "MainMenu" && MusicController.Instance != null));
		AudioSource music = MusicController.Instance.GetComponent<AudioSource>();
		Assert.False(music.mute);
		GameSettings.Instance.SetBoolOption(GameSettings.Options.MUSIC_MUTE, true);
		Assert.True(music.mute);
	}

	// Buy in the store: ShopManager -> ShopGoogle -> billing, which answers unpaid: the purchase fails, no juice.
	[Fact]
	public void StorePurchaseFailsWhileBillingAnswersUnpaid()
	{
		Boot.Start();
		Boot.Server();
		Assert.True(Boot.Until(() => Application.loadedLevelName == "MainMenu" && LoadingShader.Loaded));
		Boot.Frames(1);
		int juice = Inventory.Instance.Juice;
		bool failed = false, completed = false;
		Callback onFail = () => failed = true, onDone = () => completed = true;
		Messenger.AddListener("OnPurchaseFailed", onFail);
		Messenger.AddListener("OnPurchaseCompleted", onDone);
		try
		{
			// Opening the store fetches the catalogue again and has billing price it: buy once that is done.
			Boot.Do("tap StoreButton");
			Assert.True(Boot.Answered(() => NetworkController.Instance.GetComponent<Request>() == null));
			Boot.Frames(0.1f);
			Boot.Do("tap Buy");
			Assert.True(Boot.Answered(() => failed));
			Boot.Frames(1);
			Assert.False(completed);
			Assert.False(ShopManager.Instance.isWaitingResponse);
			Assert.Equal(juice, Inventory.Instance.Juice);
		}
		finally
		{
			Messenger.RemoveListener("OnPurchaseFailed", onFail);
			Messenger.RemoveListener("OnPurchaseCompleted", onDone);
		}
	}

	// Store, free juice tab, watch a video: the ad ends watched, Inventory grants the juice and the popup names it.
	[Fact]
	public void WatchingAVideoGrantsJuice()
	{
		Boot.Start();
		Assert.True(Boot.Until(() => Application.loadedLevelName == "MainMenu" && LoadingShader.Loaded));
		Boot.Frames(1);
		int juice = Inventory.Instance.Juice;
		Boot.Do("tap StoreButton");
		Boot.Do("tap FreeJuiceToggle");
		Boot.Do("tap WatchVideo");
		Boot.Frames(0.5f);
		Assert.Equal(juice + GameSettings.Data.adRewardJuice, Inventory.Instance.Juice);
		Assert.NotNull(PopupStack.CurrentPopup.GetComponent<CongratulationsPopup>());
		Assert.Contains("+" + GameSettings.Data.adRewardJuice, Boot.Find("Reward").GetComponent<UILabel>().text);

		// Quitting pauses the app first, as a device does, and Inventory saves the juice.
		Boot.Do("quit");
		Host.PrefsPath = Host.PrefsPath;
		Assert.Equal(juice + GameSettings.Data.adRewardJuice, PlayerPrefsExt.GetInt("Juice"));
	}

	// A catalogue product without an external price, reported bought by the internal shop: granted, and the purchase completes.
	[Fact]
	public void AnInternalPurchaseCompletes()
	{
		Boot.Fresh();
		PlayerPrefsExt.SetString("inventory_cached", "{\"d\":[{\"s\":\"juice_gift\",\"it\":[{\"s\":\"juice\",\"q\":50}],\"pr\":[],\"ct\":[\"juice\"]}]}");
		Application.LoadLevel("InitLoading");
		Assert.True(Boot.Until(() => Application.loadedLevelName == "MainMenu" && LoadingShader.Loaded));
		Boot.Frames(1);
		int juice = Inventory.Instance.Juice;
		bool completed = false;
		Callback onDone = () => completed = true;
		Messenger.AddListener("OnPurchaseCompleted", onDone);
		try
		{
			ShopManager.Instance.GetComponent<ShopInternal>().purchaseCompleteEvent("juice_gift");
			Assert.True(completed);
			Assert.Equal(juice + 50, Inventory.Instance.Juice);
		}
		finally { Messenger.RemoveListener("OnPurchaseCompleted", onDone); }
	}
}
