using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu's jobs (JOBS.md 1-4, 14-20, 22-25), driven through the start's scenes and commands.
/// </summary>
public class MenuTests
{
	// ---- helpers ----

	/// <summary>Boots on a fresh prefs file that `seed` fills first, and waits until the main menu shows.</summary>
	static void Open(Action seed = null)
	{
		Boot.Fresh();
		NewProcess();
		if (seed != null) seed();
		Application.LoadLevel("InitLoading");
		Ready();
	}

	/// <summary>The app sent to the background, killed and started again on the same prefs file (a new session).</summary>
	static void Restart()
	{
		Host.ApplicationPause(true);
		Host.Reset();
		NewProcess();
		Application.LoadLevel("InitLoading");
		Ready();
	}

	// What a new process starts without: the ad trigger's once-per-process mark, a chosen language.
	static void NewProcess()
	{
		typeof(Prime31.ChartboostTrigger).GetField("created", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		Localization.language = "en";
	}

	static void Ready()
	{
		Assert.True(Served(() => Application.loadedLevelName == "MainMenu" && Boot.Find("LoadingCover") == null), Program.Show());
		Boot.Frames(0.5f);
	}

	/// <summary>Unpaced frames, then frames on the wall clock: a request to the server is answered in real time.</summary>
	static bool Served(Func<bool> condition, float seconds = 20) { return Boot.Until(condition, seconds) || Boot.Answered(condition); }

	static bool Shown(string name) { return Boot.Find(name) != null; }

	static string Text(string name) { return Boot.Find(name).GetComponent<UILabel>().text; }

	static string Popup() { GameObject p = PopupStack.CurrentPopup; return p == null ? null : p.name.Replace("(Clone)", ""); }

	static bool Locked(int level) { return Boot.Find("Level " + level).GetComponent<MissionButton>().Locked; }

	static int LivesShown() { return Enumerable.Range(1, 5).Count(i => Boot.Find("Life" + i).GetComponent<UISprite>().enabled); }

	static void Stars(string json) { PlayerPrefs.SetString("Stars for levels", json); }

	/// <summary>Signs the server's Facebook user in at start, as a returning player (a stored token).</summary>
	static void SignedIn() { PlayerPrefs.SetString("token", Boot.FacebookToken); }

	/// <summary>From the main menu (the first view) to the map.</summary>
	static void ToMap() { Boot.Do("tap Play"); Boot.Frames(0.5f); Assert.True(Shown("MissionMapView")); }

	// ---- 1 Start ----

	[Fact]
	public void Start_OverlayHoldsUntilLoaded_ThenTheMenuAndMapShow()
	{
		Boot.Start();
		Assert.Equal("InitLoading", Application.loadedLevelName);
		Assert.True(Boot.Until(() => Application.loadedLevelName == "MainMenu"));
		Assert.True(Shown("LoadingCover"));
		Assert.True(Boot.Until(() => !Shown("LoadingCover")));
		Assert.True(GameSettings.Instance.loaded);
		Assert.True(DataLoader.Instance.loaded);
		Assert.True(MusicController.Instance.GetComponent<AudioSource>().isPlaying);
		Boot.Frames(0.5f);
		Assert.True(Shown("MainMenuView"));

		ToMap();
		Assert.True(Shown("Chapter1") && Shown("Chapter2"));
		Assert.False(Locked(1));
		Assert.True(Locked(2));
		Assert.Equal(5, LivesShown());
		Assert.Equal("300", Text("Juice"));
	}

	// ---- 2 Back key ----

	[Fact]
	public void BackKey_ClosesThePopup_LeavesTheMap_AsksToQuit()
	{
		Open();
		ToMap();
		Boot.Do("tap SettingsButton");
		Assert.Equal("SettingsPopup", Popup());
		Boot.Do("back");
		Assert.Null(Popup());
		Assert.False(Shown("SettingsPopup"));
		Assert.True(Shown("MissionMapView"));

		Boot.Do("back");
		Boot.Frames(0.5f);
		Assert.True(Shown("MainMenuView"));
		Assert.False(Shown("MissionMapView"));
		Boot.Do("back");
		Assert.Equal("ConfirmPopup", Popup());
		Assert.Contains("Quit the game?", Program.Show());
		Boot.Do("back");
		Assert.Null(Popup());
		Assert.False(Host.QuitRequested);

		Boot.Do("back");
		Boot.Do("tap Yes");
		Assert.True(Host.QuitRequested);
		// The app was paused before it stopped, as on a device: the notifications are scheduled.
		Assert.NotEmpty(LocalNotificationsManager.Instance.scheduled);
	}

	// ---- 3 Mission map ----

	[Fact]
	public void MissionMap_ProgressOpensTheNextLevel_StarGateHoldsTheChapter()
	{
		Open(() => Stars("{\"1\":\"3\"}"));
		ToMap();
		Assert.False(Locked(1));
		Assert.False(Locked(2));
		Assert.True(Locked(3));
		Assert.Equal(3, Boot.Find("Level 1").GetComponentsInChildren<UISprite>().Count(s => s.name.StartsWith("Star") && s.enabled));

		// All of chapter 1 done with one star each: too few stars for its gate, so chapter 2 stays shut.
		Open(() => Stars("{\"1\":\"1\",\"2\":\"1\",\"3\":\"1\",\"4\":\"1\",\"5\":\"1\"}"));
		ToMap();
		Assert.Equal("5/" + GameSettings.Data.chapterGateStarsUnlock[0], Text("GateStars"));
		Assert.True(Locked(6));

		// Chapter 1 done with every star: the gate opens, chapter 2 is played up to level 7.
		Open(() => Stars("{\"1\":\"3\",\"2\":\"3\",\"3\":\"3\",\"4\":\"3\",\"5\":\"3\",\"6\":\"3\",\"7\":\"2\"}"));
		ToMap();
		Assert.False(Shown("Gate"));
		Assert.False(Locked(8));
		Assert.True(Locked(9));
	}

	// ---- 4 Level intro ----

	[Fact]
	public void LevelIntro_ShowsObjectives_PlayFadesMusicIntoLoadingThenGame()
	{
		Open(() => PlayerPrefs.SetString("Score for levels", "{\"1\":\"1200\"}"));
		ToMap();
		Boot.Do("tap Level 1");
		Assert.Equal("WelcomeScreenPopup", Popup());
		Assert.Equal("LEVEL 1", Text("Title"));
		Assert.Equal("Best score: 1200", Text("BestScore"));
		Assert.Equal("Squash 8 bugs", Text("Counter"));

		AudioSource music = MusicController.Instance.GetComponent<AudioSource>();
		Boot.Do("tap Play");
		List<string> scenes = new List<string> { Application.loadedLevelName };
		int menuFrames = 0;
		float volumeAtLeave = -1;
		for (int i = 0; i < 300 && Application.loadedLevelName != "Game"; i++)
		{
			Host.Step();
			if (scenes[^1] != Application.loadedLevelName) scenes.Add(Application.loadedLevelName);
			if (Application.loadedLevelName == "MainMenu") menuFrames++;
			else if (volumeAtLeave < 0) volumeAtLeave = music.volume;
		}
		Assert.Equal(new[] { "MainMenu", "Loading", "Game" }, scenes);
		// The scene changes only once the music has faded out (its fade lasts a second).
		Assert.Equal(0f, volumeAtLeave);
		Assert.InRange(menuFrames, 25, 40);
		Assert.Equal(1, Global.LevelId);
	}

	[Fact]
	public void LevelIntro_WithNoLives_PlayOpensGetLives()
	{
		Open(() => { PlayerPrefs.SetInt("Lives Count", 0); PlayerPrefs.SetString("Restore Timer Start", DateTime.Now.ToString()); });
		ToMap();
		Assert.Equal(0, LivesShown());
		Boot.Do("tap Level 1");
		Boot.Frames(0.5f);
		Boot.Do("tap Play");
		Boot.Frames(2);
		Assert.Equal("GetLivesPopup", Popup());
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	// ---- 14 Lives ----

	[Fact]
	public void Lives_ALostLifeRefillsAfterTheRefillTime()
	{
		Open(() =>
		{
			PlayerPrefs.SetInt("Lives Count", 3);
			PlayerPrefs.SetString("Restore Timer Start", DateTime.Now.AddSeconds(-GameSettings.Data.lifeRefillTime - 60).ToString());
		});
		ToMap();
		Assert.Equal(4, LivesController.Instance.LivesCount);
		Assert.Equal(4, LivesShown());
		Assert.True(Shown("LivesTimer"));
		// The 60 s past the refill count toward the next life.
		Assert.StartsWith("28:", Text("LivesTimerTime"));

		// Restarted on the same prefs: the refill was saved, the clock restarted from it.
		Restart();
		Assert.Equal(4, LivesController.Instance.LivesCount);
		Assert.Equal(4, PlayerPrefs.GetInt("Lives Count"));
	}

	// ---- 15 Juice store ----

	[Fact]
	public void Store_ShowsTheServersCatalogue()
	{
		Open(() => Boot.Server());
		Boot.Do("tap StoreButton");
		Boot.Frames(1);
		Assert.True(Shown("StoreView"));
		StoreItem[] rows = Boot.Find("StoreGrid").GetComponentsInChildren<StoreItem>();
		Assert.Equal(new[] { "+100", "+550", "+1200", "No ads" }, rows.Select(r => r.title.text));
		Assert.Equal("300", Text("StoreJuice"));
	}

	// ---- 16 Free juice ----

	[Fact]
	public void FreeJuice_LikeUsAndRateUsPayOnce()
	{
		Open();
		Boot.Do("tap StoreButton");
		Boot.Do("tap FreeJuiceToggle");
		Assert.True(Shown("LikeUs") && Shown("RateUs"), Program.Show());
		Boot.Do("tap LikeUs");
		Assert.Equal(350, Inventory.Instance.Juice);
		Assert.False(Shown("LikeUs"));
		Boot.Frames(3);
		Assert.Equal("CongratulationsPopup", Popup());
		Boot.Do("tap Ok");
		Boot.Do("tap RateUs");
		Assert.Equal(400, Inventory.Instance.Juice);
		Assert.False(Shown("RateUs"));

		Restart();
		Boot.Do("tap StoreButton");
		Boot.Do("tap FreeJuiceToggle");
		Assert.False(Shown("LikeUs"));
		Assert.False(Shown("RateUs"));
		Assert.Equal(400, Inventory.Instance.Juice);
	}

	// ---- 17 Settings ----

	[Fact]
	public void Settings_ChangesSurviveARestart()
	{
		Open();
		Boot.Do("tap SettingsButton");
		Boot.Do("tap Sound");
		Boot.Do("tap Music");
		Boot.Do("tap Language");
		Assert.True(MusicController.Instance.GetComponent<AudioSource>().mute);
		Assert.Equal("Einstellungen", Text("SettingsTitle"));

		Restart();
		Assert.True(MusicController.Instance.GetComponent<AudioSource>().mute);
		Boot.Do("tap SettingsButton");
		Boot.Frames(0.5f);
		Assert.False(Boot.Find("Sound").GetComponent<Toggle>().thumb);
		Assert.False(Boot.Find("Music").GetComponent<Toggle>().thumb);
		Assert.True(Boot.Find("Notifications").GetComponent<Toggle>().thumb);
		Assert.Equal("Deutsch", Text("LanguageName"));
		Assert.Equal("Einstellungen", Text("SettingsTitle"));
		Boot.Do("back");
		ToMap();
		Assert.Contains("ChapterTitle: Kapitel 1", Program.Show());
	}

	[Fact]
	public void Settings_ResetProgressWipesTheMapAndRefills()
	{
		Open(() => { Stars("{\"1\":\"3\",\"2\":\"2\"}"); PlayerPrefs.SetInt("Juice", 20); PlayerPrefs.SetInt("Lives Count", 1); });
		Boot.Do("tap SettingsButton");
		Boot.Do("tap ResetProgress");
		Assert.Equal("ResetProgressPopup", Popup());
		Boot.Do("tap Yes");
		Assert.True(Boot.Until(() => Application.loadedLevelName == "Loading"));
		Ready();
		// The reload comes back to the map, now with only level 1 open.
		Assert.True(Shown("MissionMapView"));
		Assert.True(Locked(2));
		Assert.Equal(300, Inventory.Instance.Juice);
		Assert.Equal(5, LivesController.Instance.LivesCount);
	}

	// ---- 18 Facebook ----

	[Fact]
	public void Facebook_DailyPopupOnTheMapListsTheFriendsToGift()
	{
		try
		{
			Open(() => { Boot.Server(); SignedIn(); });
			Assert.True(Boot.Until(() => FacebookController.IsAuthenticated && FacebookController.Instance.ingameFriends.Count == 1));
			ToMap();
			// The map checks the connection (a request, in real time) and waits two seconds of frames for it.
			Assert.True(Boot.Answered(() => Popup() == "DailyPopup"), Program.Show());
			Assert.Single(PopupStack.CurrentPopup.GetComponentsInChildren<FriendDailyGift>());
			Assert.True(Shown("SendGifts"));
		}
		finally { SignedOut(); }
	}

	// The plugin's session and the game's signed-in flag are statics: later tests start signed out.
	static void SignedOut()
	{
		FacebookAndroid.logout();
		FacebookController.IsAuthenticated = false;
	}

	// ---- 19 Cloud save ----

	[Fact]
	public void CloudSave_AConflictOpensTheDesyncPopup()
	{
		try
		{
			// Another device signs in first and uploads its progress (levels 1-3).
			Open(() => { Boot.Server(); SignedIn(); Stars("{\"1\":\"3\",\"2\":\"3\",\"3\":\"3\"}"); });
			Assert.True(Boot.Until(() => FacebookController.IsAuthenticated));
			Boot.Answered(() => ProgressSyncer.Instance.currentUserId != -1);

			Assert.Equal(1, ProgressSyncer.Instance.currentUserId);
			// This device has level 1 done and has never linked the account: local and cloud differ.
			Open(() => { Boot.Server(true); SignedIn(); Stars("{\"1\":\"3\"}"); });
			Assert.True(Boot.Until(() => FacebookController.IsAuthenticated));
			Assert.True(Served(() => Host.Live<DesyncPopup>().Any(p => p.gameObject.activeInHierarchy), 5), Program.Show());
		}
		finally { SignedOut(); }
	}

	// ---- 20 Bugopedia ----

	[Fact]
	public void Bugopedia_PagesAndIndicatorMoveTogether()
	{
		Open();
		Boot.Do("tap BugopediaButton");
		Boot.Frames(0.5f);
		Assert.Equal("Bugopedia", Popup());
		UIToggle[] dots = Boot.Find("HintsTabIndicator").GetComponentsInChildren<UIToggle>();
		Assert.Equal(3, dots.Length);
		Assert.True(dots[0].value);
		Assert.False(Shown("PreviousPage"), Program.Show());

		Boot.Do("tap NextPage");
		Boot.Frames(0.5f);
		Assert.True(dots[1].value);
		Assert.False(dots[0].value);
		Assert.True(Shown("PreviousPage") && Shown("NextPage"));
		Boot.Do("tap NextPage");
		Boot.Frames(0.5f);
		Assert.True(dots[2].value);
		Assert.False(Shown("NextPage"));

		Vector3 first = dots[0].transform.position;
		Boot.Do(FormattableString.Invariant($"tap {first.x} {first.y}"));
		Boot.Frames(0.5f);
		Assert.True(dots[0].value);
		Assert.False(Shown("PreviousPage"));

		// A swipe to the left on the page in view turns to the next one.
		UICamera.TouchDown(Vector3.zero);
		Host.Step();
		for (int i = 1; i <= 6; i++)
		{
			UICamera.TouchMove(new Vector3(-80 * i, 0, 0));
			Host.Step();
		}
		UICamera.TouchUp();
		Boot.Frames(0.5f);
		Assert.True(dots[1].value);
		Assert.True(Shown("PreviousPage") && Shown("NextPage"));

		Boot.Do("tap Bugs");
		Boot.Frames(0.5f);
		Assert.False(Shown("HintsTab"));
		Assert.True(Shown("BugsTab"));
		Assert.Equal(3, Boot.Find("BugsTabPages").transform.childCount);
	}

	// ---- 22 Notifications ----

	[Fact]
	public void Notifications_GoingToTheBackgroundSchedulesThem_ComingBackClears()
	{
		Open(() => { PlayerPrefs.SetInt("Lives Count", 3); PlayerPrefs.SetString("Restore Timer Start", DateTime.Now.ToString()); });
		Boot.Do("background");
		Dictionary<int, LocalNotificationData> scheduled = LocalNotificationsManager.Instance.scheduled;
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, scheduled.Keys.OrderBy(k => k));
		Assert.InRange(scheduled[1].delay, 86400, 3 * 86400);
		Assert.InRange(scheduled[4].delay, 1, 2 * 86400);
		Assert.InRange(scheduled[5].delay, 2 * 1800 - 60, 2 * 1800);
		Boot.Do("foreground");
		Assert.Empty(scheduled);

		// Switched off in the settings: nothing is scheduled.
		Boot.Do("tap SettingsButton");
		Boot.Do("tap Notifications");
		Boot.Do("background");
		Assert.Empty(LocalNotificationsManager.Instance.scheduled);
	}

	[Fact]
	public void GameCompleted_OpensOnTheMapAfterTheLastLevel_NotBefore()
	{
		Open(() => Stars("{\"1\":\"3\",\"2\":\"3\",\"3\":\"3\",\"4\":\"3\",\"5\":\"3\",\"6\":\"3\",\"7\":\"3\",\"8\":\"3\",\"9\":\"3\"}"));
		Won(10);
		Assert.NotEqual("GameCompletedPopup", Popup());
		Won(11);
		Assert.Equal("GameCompletedPopup", Popup());
	}

	// ---- 23 Ads ----

	[Fact]
	public void Ads_InterstitialAfterEnoughSessions_NoneBeforeTheStartDelay_NoneOnceNoAdsIsOwned()
	{
		int shown = 0;
		Callback count = () => shown++;
		// Levels 1-4 won, two games played since the last interstitial.
		Open(() => { Stars("{\"1\":\"3\",\"2\":\"3\",\"3\":\"3\",\"4\":\"3\"}"); PlayerPrefs.SetInt("ChartboostGamesPlayed", 2); });
		Restart();
		Restart();
		// A won level's rate-us popup opens on the map and is closed, which is when an interstitial may come.
		Action<int> wonAndRateUsClosed = id =>
		{
			Won(id);
			Assert.Equal("RateUsPopup", Popup());
			Boot.Do("tap Close");
			Boot.Frames(0.5f);
		};
		Messenger.AddListener("ShowChartboost", count);
		try
		{
			// Third session (more than chartboostAdSessionShow): level 5 (the rate-us gate) won as the third game
			// opens the rate-us popup on the map, and closing it brings an interstitial.
			wonAndRateUsClosed(5);
			Assert.Equal(1, shown);

			// The next session, one game played and the start delay still running: neither rule lets one through.
			Restart();
			wonAndRateUsClosed(6);
			Assert.Equal(1, shown);

			// No-ads owned (a purchase can't succeed here; ShopManager sets this on the grant): the next won level's
			// rate-us popup, in a new session, brings none.
			PlayerPrefs.SetInt("ChartboostGamesPlayed", 2);
			PlayerPrefs.SetInt("NoAdsBought", 1);
			Restart();
			wonAndRateUsClosed(7);
			Assert.Equal(1, shown);
		}
		finally { Messenger.RemoveListener("ShowChartboost", count); }
	}

	// Only the kept copies of the services start: a return from a level loads no settings again (which would push the
	// interstitial's time back each time).
	[Fact]
	public void Ads_TheSettingsLoadOnceALaunch_NotOnEachReturnFromALevel()
	{
		int loaded = 0;
		Callback count = () => loaded++;
		GameSettings.OnGameSettingsLoaded += count;
		try
		{
			Open();
			Assert.Equal(1, loaded);
			Won(1);
			Assert.Equal(1, loaded);
		}
		finally { GameSettings.OnGameSettingsLoaded -= count; }
	}

	/// <summary>From the main menu, level `id` played from the map and won (its objectives completed, as the dev popup's FinishLevel
	/// does), then back to the map.</summary>
	static void Won(int id)
	{
		ToMap();
		Boot.Do("tap Level " + id);
		Boot.Do("tap Play");
		Assert.True(Boot.Until(() => Application.loadedLevelName == "Game" && LevelController.Instance != null && LevelEvent.events.Count > 0));
		// A level's first power-up hint holds it until closed.
		if (Boot.Until(() => Boot.Find("HintPopup(Clone)") != null, 0.5f)) Boot.Do("tap Close");
		Objective.CompleteAll();
		Assert.True(Boot.Until(() => Shown("WinLosePopup")));
		Boot.Frames(5);
		Boot.Do("tap Continue");
		Boot.Frames(2);
		Boot.Do("tap Continue");
		Assert.True(Boot.Until(() => Application.loadedLevelName == "MainMenu" && Shown("MissionMapView")));
		Boot.Frames(1);
	}

	// ---- 24 Developer tools ----

	[Fact]
	public void DevPopup_UnlocksAllLevels_AndRestoresLives()
	{
		Open(() => PlayerPrefs.SetInt("Lives Count", 1));
		Boot.Do("tap Dev");
		Assert.Equal("DevPopup", Popup());
		Boot.Do("tap RestoreLives");
		Assert.Equal(5, LivesController.Instance.LivesCount);
		Boot.Do("tap OnUnlockAllEvent");
		Assert.True(Boot.Until(() => Application.loadedLevelName == "Loading"));
		Ready();
		Assert.True(Shown("MissionMapView"));
		Assert.False(Locked(11));
		Assert.False(Shown("Gate"));
	}

	// ---- 25 Main menu views ----

	[Fact]
	public void Views_SwitchAndComeBack()
	{
		Open();
		MainViewManager views = MainViewManager.Instance;
		Assert.Equal(views.mainMenuView, views.currentView);
		Boot.Do("tap Credits");
		Boot.Frames(0.5f);
		Assert.True(Shown("CreditsView"));
		Assert.False(Shown("MainMenuView"));
		Boot.Do("tap Back");
		Boot.Frames(0.5f);
		Assert.Equal(views.mainMenuView, views.currentView);

		ToMap();
		Boot.Do("tap StoreButton");
		Boot.Frames(0.5f);
		Assert.True(Shown("StoreView"));
		Assert.False(Shown("MissionMapView"));
		Boot.Do("tap Back");
		Boot.Frames(0.5f);
		Assert.Equal(views.missionMapView, views.currentView);
		Assert.True(Shown("MissionMapView") && !Shown("StoreView"));
		Boot.Do("tap Back");
		Boot.Frames(0.5f);
		Assert.True(Shown("MainMenuView") && !Shown("MissionMapView"));
	}

	// ---- Menu popups and lists, at the points they lie on the screen ----

	static bool OnScreen(Vector3 p) { return Mathf.Abs(p.x) < Screen.width / 2 && Mathf.Abs(p.y) < Screen.height / 2; }

	static void Tap(Vector3 p) { Boot.Do(FormattableString.Invariant($"tap {p.x} {p.y}")); }

	[Fact]
	public void Settings_AFreshCopyAfterSigningInFromIt_ShowsLogoutAndTheName_UntilLogout()
	{
		try
		{
			Open(() => Boot.Server());
			Boot.Do("tap SettingsButton");
			Assert.True(Shown("Login") && !Shown("FacebookName"));
			Boot.Do("tap Login");
			Boot.Do("tap Yes");
			Assert.True(Served(() => Popup() == "CongratLoginPopup"), Program.Show());
			Boot.Do("tap Ok");
			Boot.Do("tap SettingsButton");
			Assert.True(Shown("Logout") && !Shown("Login"));
			Assert.Equal(Boot.FacebookUserName.Split(' ')[0], Text("FacebookName"));
			Boot.Do("tap Logout");
			Assert.True(Shown("Login") && !Shown("FacebookName"));
		}
		finally { SignedOut(); }
	}

	[Fact]
	public void Settings_ADragThatEndsPastTheMiddleFlipsASwitch()
	{
		Open();
		Boot.Do("tap SettingsButton");
		Boot.Frames(0.5f);
		Toggle sound = Boot.Find("Sound").GetComponent<Toggle>();
		Boot.Do("drag Sound 60 40");
		Assert.False(sound.thumb);
		Assert.True(GameSettings.Instance.GetBoolOption(GameSettings.Options.SOUND_MUTE));
		Boot.Do("drag Sound 240 40");
		Assert.True(sound.thumb);
		Assert.False(GameSettings.Instance.GetBoolOption(GameSettings.Options.SOUND_MUTE));
		// Left on the side it was on: no change.
		Boot.Do("drag Sound 200 40");
		Assert.True(sound.thumb);
		Assert.False(GameSettings.Instance.GetBoolOption(GameSettings.Options.SOUND_MUTE));
	}

	[Fact]
	public void Facebook_GiftsAndAsksForLivesGoOnlyToTheFriendsLeftChecked()
	{
		string sent = null;
		Action<string> heard = url => sent = url;
		FacebookManager.dialogCompletedWithUrlEvent += heard;
		try
		{
			Open(() => { Boot.Server(); FacebookAndroid.localFriends = "1002:Friend Two;1003:Friend Three"; SignedIn(); });
			Assert.True(Boot.Until(() => FacebookController.IsAuthenticated && FacebookController.Instance.ingameFriends.Count == 2));
			ToMap();
			Assert.True(Boot.Answered(() => Popup() == "DailyPopup"), Program.Show());
			SelectionItem[] rows = PopupStack.CurrentPopup.GetComponentsInChildren<SelectionItem>();
			Tap(rows[0].checkBox.transform.position);
			Boot.Do("tap SendGifts");
			Assert.True(Boot.Until(() => sent != null));
			Assert.EndsWith("&to%5B0%5D=1003", sent);

			// The get-lives popup asks the friends (signed in without the friends permission, the first ask grants it).
			Boot.Do("tap More");
			Boot.Do("tap GetLives");
			Boot.Do("tap AskFriends");
			Boot.Frames(1);
			Boot.Do("tap AskFriends");
			Assert.True(Boot.Until(() => Popup() == "AskFriendsPopup"), Program.Show());
			rows = PopupStack.CurrentPopup.GetComponentsInChildren<SelectionItem>();
			Assert.Equal(2, rows.Length);
			Boot.Do("tap SelectAll");
			Assert.False(Shown("AskForALife"));
			Boot.Do("tap SelectAll");
			Tap(rows[1].checkBox.transform.position);
			sent = null;
			Boot.Do("tap AskForALife");
			Assert.True(Boot.Until(() => sent != null));
			Assert.EndsWith("&to%5B0%5D=1002", sent);
		}
		finally
		{
			FacebookManager.dialogCompletedWithUrlEvent -= heard;
			SignedOut();
		}
	}

	[Fact]
	public void Store_RowsLieInAListOnScreen_APointTapOnBuyStartsThatPurchase()
	{
		string bought = null;
		ShopManager.ProductPurchasedAction heard = product => bought = product.sku;
		ShopManager.OnProductNameChanged += heard;
		try
		{
			Open(() => Boot.Server());
			Boot.Do("tap StoreButton");
			Boot.Frames(1);
			Vector3 buy = Boot.Find("StoreGrid").GetComponentsInChildren<StoreItem>()[1].transform.Find("Buy").position;
			Assert.True(OnScreen(buy), buy.ToString());
			Tap(buy);
			Assert.True(Boot.Answered(() => bought != null));
			Assert.Equal("juice_medium", bought);
		}
		finally { ShopManager.OnProductNameChanged -= heard; }
	}

	[Fact]
	public void FreeJuice_ItemsLieInAListOnScreen_APointTapDoesThatItem()
	{
		Open();
		Boot.Do("tap StoreButton");
		Boot.Do("tap FreeJuiceToggle");
		Vector3 like = Boot.Find("LikeUs").transform.position;
		Assert.True(OnScreen(like) && OnScreen(Boot.Find("GameOffer").transform.position));
		Assert.NotEqual(like, Boot.Find("RateUs").transform.position);
		Tap(like);
		Assert.Equal(350, Inventory.Instance.Juice);
		Assert.False(Shown("LikeUs"));
		// The list closes up: rate us now lies where like us was.
		Assert.Equal(like, Boot.Find("RateUs").transform.position);
		Boot.Frames(3);
		Boot.Do("tap Ok");
		Tap(like);
		Assert.Equal(400, Inventory.Instance.Juice);
		Assert.False(Shown("RateUs"));
	}

	// ---- Menus and popups at their edges ----

	[Fact]
	public void Bugopedia_AOnePageTab_ShowsNeitherArrow()
	{
		List<string> powerUps = KeysForBugopediaObject.Instance.GetPowerUps();
		List<string> all = powerUps.ToList();
		try
		{
			powerUps.RemoveRange(1, powerUps.Count - 1);
			Open();
			Boot.Do("tap BugopediaButton");
			Boot.Do("tap PowerUps");
			Boot.Frames(0.5f);
			Assert.True(Shown("PowerUpsTab"));
			Assert.False(Shown("PreviousPage"));
			Assert.False(Shown("NextPage"));
		}
		finally
		{
			powerUps.Clear();
			powerUps.AddRange(all);
		}
	}

	[Fact]
	public void Bugopedia_APageWithNoBugIcon_LoadsItsText()
	{
		Boot.Fresh();
		InfoPage page = UnityEngine.Object.Instantiate(MenuPrefabs.Page<InfoPage>("InfoPage")).GetComponent<InfoPage>();
		page.bugIcon = null;
		page.Init("Juice");
		Assert.Equal(Localization.Get("Hint_Juice_Title").ToUpper(), page.title.text);
	}

	[Fact]
	public void Leaderboards_SignedInWithNoConnection_TheIntroShowsTheGridAfterTheTimeout()
	{
		try
		{
			Open(() => { Boot.Server(); SignedIn(); });
			Assert.True(Boot.Until(() => FacebookController.IsAuthenticated));
			// The connection goes: the intro's check finds no server.
			NetworkController.BASE_URL = "http://127.0.0.1:9/api/1/";
			ToMap();
			Boot.Do("tap Level 1");
			Boot.Frames(6);
			Assert.Equal("WelcomeScreenPopup", Popup());
			Assert.False(Shown("Spinner"));
			Assert.True(Shown("You"));
		}
		finally { SignedOut(); }
	}

	[Fact]
	public void Views_ADisableDuringAFade_LeavesTheManagerWorking()
	{
		Open();
		MainViewManager views = MainViewManager.Instance;
		Boot.Do("tap Play");
		Assert.True(views.IsViewChanging);
		views.enabled = false;
		Boot.Frames(0.5f);
		views.enabled = true;
		Boot.Frames(0.5f);
		Assert.True(Shown("MainMenuView"));
		ToMap();
	}

	[Fact]
	public void LoadingOverlay_StaysHidden_WhenBlockersComeAndGoAfterLoading()
	{
		Open();
		GameObject first = new GameObject("FirstBlocker"), second = new GameObject("SecondBlocker");
		LoadingShader.AddBlocker(first);
		LoadingShader.AddBlocker(second);
		LoadingShader.RemoveBlocker(first);
		LoadingShader.RemoveBlocker(second);
		Assert.False(Shown("LoadingCover"));
		Assert.True(LoadingShader.Loaded);
	}

	[Fact]
	public void ConfirmPopup_ATimeoutWithOnlyACancelHandler_CancelsAndCloses()
	{
		Open();
		int cancelled = 0;
		PopupStack.Instance.ShowConfirm("lbl_quitApplication", "btn_No", "btn_Yes", () => cancelled++, null);
		PopupStack.CurrentPopup.GetComponent<ConfirmPopup>().Lifetime = 0.5f;
		Assert.True(Boot.Answered(() => cancelled > 0));
		Boot.Frames(0.5f);
		Assert.Equal(1, cancelled);
		Assert.Null(Popup());
	}

	[Fact]
	public void CloudSave_TheDesyncPopupShowsTheLocalSide_WithNoCloudAnswerHeld()
	{
		try
		{
			// Signed in with nothing in the cloud: the local progress is uploaded, and no cloud answer is kept.
			Open(() => { Boot.Server(); SignedIn(); Stars("{\"1\":\"3\",\"2\":\"3\"}"); });
			Assert.True(Boot.Until(() => FacebookController.IsAuthenticated));
			Assert.True(Boot.Answered(() => ProgressSyncer.Instance.currentUserId != -1));
			Messenger.Broadcast("DesyncProgress");
			Boot.Frames(0.5f);
			Assert.Equal("DesyncPopup", Popup());
			Assert.Equal("2", Text("LocalLevel"));
		}
		finally { SignedOut(); }
	}
}
