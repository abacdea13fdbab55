// The start: the MainMenu scene (and the plain InitLoading, Loading and LevelMenu scenes). It creates what src expects placed
// there, with the inspector fields their code reads; the views, buttons and popups are blank widgets.
using UnityEngine;

public static class MainMenuScene
{
	/// <summary>A camera with UICamera and a UIRoot holding a PopupStack; returns the UIRoot object.</summary>
	public static GameObject UI(string cameraName = "Main Camera")
	{
		GameObject cam = new GameObject(cameraName);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographicSize = Global.CameraSize;
		cam.AddComponent<UICamera>();
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		root.AddComponent<UIPanel>();
		PopupStack stack = root.AddComponent<PopupStack>();
		stack.UIRoot = root;
		stack.confirmPopup = MenuPrefabs.Confirm();
		stack.messagePopup = MenuPrefabs.Confirm("MessagePopup", false);
		stack.requestBlocker = MenuPrefabs.RequestBlocker();
		stack.desyncPopup = MenuPrefabs.Desync();
		return root;
	}

	// The first scene, loaded once: it also holds the shop, which lives across scenes (a copy of it disables and destroys
	// itself), and the ad trigger, which must be listening before the settings load on this scene's first frame.
	public static void InitLoading()
	{
		new GameObject("OBBDownloader").AddComponent<OBBDownloader>();
		GameObject shopObject = new GameObject("ShopManager");
		ShopManager shop = shopObject.AddComponent<ShopManager>();
		shop.config = Resources.Load<TextAsset>("ShopConfig");
		shop.congratPopup = MenuPrefabs.Congrat();
		shop.purchaseInitiatedAnalyticsTrigger = Trigger(shopObject, "PurchaseInitiated");
		shop.purchaseAnalyticsTrigger = Trigger(shopObject, "Purchase");
		shop.firstPurchaseAnalyticsTrigger = Trigger(shopObject, "FirstPurchase");
		Prime31.ChartboostTrigger chartboost = new GameObject("ChartboostTrigger").AddComponent<Prime31.ChartboostTrigger>();
		chartboost.androidAppID = chartboost.iOSAppID = "chartboost-app";
		chartboost.androidAppSignature = chartboost.iOSAppSignature = "chartboost-signature";
	}

	public static void Loading()
	{
		Build.Label(UI(), "Loading", "lbl_loading");
		new GameObject("Loading").AddComponent<Loading>();
	}

	// The old-UI scene: only DevPopup's "old UI" entry reaches it and no class of src belongs to it alone, so it holds
	// the screen and the objects that live across scenes, and nothing else.
	public static void LevelMenu()
	{
		Services();
		GameObject root = UI();
		Build.Label(root, "Title", "LevelMenu", 0, 300);
	}

	// The objects that live across scenes (each destroys its own copy when the scene is entered again).
	static void Services()
	{
		new GameObject("GameSettings").AddComponent<GameSettings>();
		new GameObject("MusicController").AddComponent<MusicController>().music = Resources.Load<AudioClip>("Music/" + Application.loadedLevelName);
		new GameObject("BackButtonController").AddComponent<BackButtonController>().backButtonSound = Resources.Load<AudioClip>("Sounds/Back");
	}

	public static void MainMenu()
	{
		Services();

		GameObject data = new GameObject("DataLoader");
		data.AddComponent<DataLoader>().loadOnStart = true;

		GameObject fb = new GameObject("FacebookController");
		FacebookController facebook = fb.AddComponent<FacebookController>();
		facebook.defaultAvatarTexture = new Texture2D(140, 140);
		facebook.loginPopup = MenuPrefabs.Login();
		facebook.connectPopup = MenuPrefabs.Connect();
		facebook.congratLoginPopup = MenuPrefabs.Congrat(true);
		facebook.askFriendsPopup = MenuPrefabs.AskFriends();
		facebook.dailyPopup = MenuPrefabs.Daily();
		facebook.inviteFriendTrigger = Trigger(fb, "InviteFriend");
		facebook.loginTrigger = Trigger(fb, "Login");
		facebook.shareScoreTrigger = Trigger(fb, "ShareScore");
		facebook.sendGiftTrigger = Trigger(fb, "SendGift");
		facebook.askLivesTrigger = Trigger(fb, "AskLives");

		new GameObject("Inventory").AddComponent<Inventory>();
		new GameObject("LivesController").AddComponent<LivesController>();
		ProgressSyncer syncer = new GameObject("ProgressSyncer").AddComponent<ProgressSyncer>();
		syncer.getProgressDataUrl = "user/progress";
		syncer.setProgressDataUrl = "user/progress/update";

		GameObject notifications = new GameObject("LocalNotificationsManager");
		notifications.AddComponent<LocalNotificationsManager>();
		notifications.AddComponent<DailyReminderNotification>();
		notifications.AddComponent<LifeRestoredNotification>();
		notifications.AddComponent<RewardNotification>();
		new GameObject("FakeScoreController").AddComponent<FakeScoreController>();
		new GameObject("AchievementsManager").AddComponent<AchievementsManager>();
		new GameObject("TapjoyPluginController").AddComponent<TapjoyPluginController>();
		new GameObject("AnaliticsManager").AddComponent<AnaliticsManager>();
		new GameObject("RateUsAlertManager").AddComponent<RateUsAlertManager>().rateUsPopup = MenuPrefabs.RateUs();

		GameObject root = UI();
		PopupStack stack = root.GetComponent<PopupStack>();
		GameObject bugopedia = Bugopedia(root);

		GameObject views = Build.Child(root, "MainViewManager");
		MainViewManager manager = views.AddComponent<MainViewManager>();
		PressableAvaibling press = manager.pressableAvaibling = views.AddComponent<PressableAvaibling>();
		manager.mainMenuView = View(views, "MainMenuView");
		manager.missionMapView = View(views, "MissionMapView");
		manager.storeView = View(views, "StoreView");
		manager.creditsView = View(views, "CreditsView");
		manager.defaultView = manager.mainMenuView;
		manager.settingsPopup = Settings();

		// The main menu: play (the map), store, credits, settings, Bugopedia, Facebook, dev.
		GameObject menu = manager.mainMenuView;
		Build.Sprite(menu, "Logo", "logo", 0, 250);
		Build.Button(menu, "Play", manager, "OnMissionMapEvent", 0, 0, 300, 120);
		Build.Button(menu, "StoreButton", manager, "OnStoreEvent", -250, -200);
		Build.Button(menu, "Credits", manager, "OnCreditsEvent", 250, -200);
		Build.Button(menu, "SettingsButton", manager, "OnSettingsEvent", 450, 330);
		Build.On(Build.Button(menu, "BugopediaButton", null, null, -450, 330).onClick, stack, "OpenPopup", bugopedia);
		FacebookButton fbButton = Build.Add<FacebookButton>(menu, "FacebookButton", 0, -320);
		fbButton.fbButton = Build.Button(fbButton.gameObject, "Facebook", fbButton, "OnFacebookButtonEvent", 0, 0, 300, 80).gameObject;
		fbButton.fbButton.AddComponent<UIButtonScale>();
		Dev(menu, -450, -330);
		Build.Label(menu, "BuildVersion", "", 400, -360).color = new Color(1f, 1f, 1f, 0f);
		Build.Label(menu, "FPS", "", -400, 360).gameObject.AddComponent<FPSLabel>();

		MissionMap(manager.missionMapView, manager, stack, bugopedia);
		Store(manager.storeView, manager, press);

		Build.Label(manager.creditsView, "Credits", "lbl_credits", 0, 100);
		Build.Button(manager.creditsView, "Back", manager, "OnMainMenuEvent", -450, 330);

		// The overlay over everything until data, settings and Facebook are ready (child 0).
		GameObject shader = Build.Child(root, "LoadingShader");
		Build.Panel(shader, "Overlay", 100);
		UISprite cover = Build.Sprite(shader.transform.GetChild(0).gameObject, "LoadingCover", "loading", 0, 0, 0);
		cover.width = UnityEngine.Screen.width;
		cover.height = UnityEngine.Screen.height;
		Build.Collider(cover.gameObject, cover.width, cover.height);
		Build.Label(shader.transform.GetChild(0).gameObject, "LoadingLabel", "lbl_loading");
		shader.AddComponent<LoadingShader>();
	}

	/// <summary>The developer button ("Dev") that opens the DevPopup (the main menu's, and a level's HUD).</summary>
	public static void Dev(GameObject parent, float x, float y)
	{
		DevButton dev = Build.Add<DevButton>(parent, "DevButton", x, y);
		dev.devPopup = MenuPrefabs.Dev();
		Build.Button(dev.gameObject, "Dev", dev, "OnDevPopup");
	}

	static AnaliticsEventTrigger Trigger(GameObject go, string eventName)
	{
		AnaliticsEventTrigger trigger = go.AddComponent<AnaliticsEventTrigger>();
		trigger.eventName = eventName;
		return trigger;
	}

	// A view of MainViewManager: a panel with an alpha tween, hidden until shown.
	static GameObject View(GameObject parent, string name)
	{
		GameObject view = Build.Panel(parent, name, 1).gameObject;
		view.AddComponent<TweenAlpha>().enabled = false;
		view.SetActive(false);
		return view;
	}

	static void MissionMap(GameObject view, MainViewManager manager, PopupStack stack, GameObject bugopedia)
	{
		MissionMapView map = view.AddComponent<MissionMapView>();
		map.missionButton = MenuPrefabs.MissionButton();
		map.levelPointer = MenuPrefabs.UserPointer("LevelPointer");
		map.getLivesPopup = MenuPrefabs.GetLives();
		map.congratPopup = MenuPrefabs.Congrat();
		map.rewardAdPopup = MenuPrefabs.RewardAd();
		map.gameCompletedPopup = MenuPrefabs.GameCompleted();
		map.tweenCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
		map.freeJuiceScale = new Vector3(1.1f, 1.1f, 1f);
		map.zoneId = "rewardedVideo";
		map.clickSound = Resources.Load<AudioClip>("Sounds/Click");

		// A swipe anywhere on the map scrolls it and folds the menu.
		UIWidget swipe = Build.Add<UIWidget>(view, "SwipeArea");
		swipe.width = UnityEngine.Screen.width;
		swipe.height = UnityEngine.Screen.height;
		Build.Collider(swipe.gameObject, swipe.width, swipe.height);
		swipe.gameObject.AddComponent<SwipeTrigger>().map = map;

		UIPanel scroll = Build.Panel(view, "MapScrollView", 2);
		map.scrollView = scroll.gameObject.AddComponent<UIMissionMapScrollView>();
		map.scrollView.movement = UIScrollView.Movement.Horizontal;
		scroll.gameObject.AddComponent<UIScrollViewSoftBorders>().offset = new RectOffset();
		swipe.gameObject.AddComponent<UIDragScrollView>().scrollView = map.scrollView;
		map.chaptersArray = new MissionMapChapter[2];
		for (int i = 0; i < map.chaptersArray.Length; i++)
		{
			MissionMapChapter chapter = Build.Add<MissionMapChapter>(scroll.gameObject, "Chapter" + (i + 1), 1024 * i, 0);
			chapter.chapterID = i + 1;
			UITexture background = Build.Texture(chapter.gameObject, "ChapterBackground", 0, 0, 0);
			background.width = 1024;
			background.height = 768;
			chapter.backgroundTextures.Add(background);
			Build.Label(chapter.gameObject, "ChapterTitle", "lbl_chapter" + (i + 1), 0, 330);
			chapter.gate = Build.Sprite(chapter.gameObject, "Gate", "gate", 500, 0, 2).gameObject;
			chapter.gateLabel = Build.Label(chapter.gate, "GateStars");
			map.chaptersArray[i] = chapter;
		}
		map.gameObject.AddComponent<ParticleController>().mapParticles = new GameObject[] { Build.Child(scroll.gameObject, "MapParticles") };

		// The top bar: juice, lives with the refill timer, back, store, settings, Bugopedia, free juice, more.
		GameObject hud = Build.Panel(view, "MapHud", 5).gameObject;
		map.juiceBg = Build.Sprite(hud, "JuiceBackground", "juice_bg", 300, 340);
		map.juice = Build.Label(hud, "Juice", "", 300, 340);
		map.lives = new UISprite[5];
		for (int i = 0; i < map.lives.Length; i++)
		{
			map.lives[i] = Build.Sprite(hud, "Life" + (i + 1), "life", -300 + 50 * i, 340);
			map.lives[i].enabled = false;
		}
		map.timer = Build.Child(hud, "LivesTimer", -300, 290);
		Build.Label(map.timer, "LivesTimerTime");
		Build.Button(hud, "Back", manager, "OnMainMenuEventFromMap", -450, 330);
		Build.Button(hud, "StoreButton", manager, "OnStoreEvent", 450, 330);
		Build.Button(hud, "SettingsButton", manager, "OnSettingsEvent", 450, -330);
		Build.On(Build.Button(hud, "BugopediaButton", null, null, 330, -330).onClick, stack, "OpenPopup", bugopedia);
		UIButton freeJuice = Build.Button(hud, "FreeJuice", map, "ShowRewardAdPopup", -450, -330);
		map.freeJucieBtn = freeJuice.gameObject;
		UIButton more = Build.Button(hud, "More", null, null, -330, -330);
		map.expandMenu = more.gameObject.AddComponent<ExpandMenu>();
		map.expandMenu.content = Build.Child(hud, "MoreMenu", -330, -210);
		Build.Button(map.expandMenu.content, "GetLives", map, "OnGetLivesPopupEvent", 0, 0);
		UIButton refreshButton = Build.Button(map.expandMenu.content, "RefreshLevels", null, null, 0, 110);
		RefreshLevelsButton refresh = refreshButton.gameObject.AddComponent<RefreshLevelsButton>();
		Build.On(refreshButton.onClick, refresh, "Refresh");
		refresh.loadingCover = Build.Sprite(hud, "RefreshCover", "loading").gameObject;
		refresh.loadingCover.SetActive(false);
	}

	public static void Store(GameObject view, MainViewManager manager, PressableAvaibling press)
	{
		StoreScreen store = view.AddComponent<StoreScreen>();
		store.storeItem = MenuPrefabs.StoreItem();
		store.congratPopup = MenuPrefabs.Congrat();
		store.title = Build.Label(view, "StoreTitle", "", 0, 330);
		store.description = Build.Label(view, "StoreDescription", "", 0, 280);
		store.score = Build.Label(view, "StoreJuice", "", 400, 330);
		Build.Button(view, "Back", manager, "OnBackFromStoreEvent", -450, 330);

		UIPanel scroll = Build.Panel(view, "StoreScrollView", 2, 0, -40);
		scroll.baseClipRegion = new Vector4(0, 0, 800, 560);
		scroll.gameObject.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		store.storeTab = scroll.gameObject;
		// A list: one row a line, the rows' centres on the view's middle.
		UITable grid = Build.Add<UITable>(scroll.gameObject, "StoreGrid", -300);
		grid.columns = 1;
		store.grid = grid.gameObject;
		store.lastEmptyItem = Build.Child(store.grid, "LastEmptyItem");

		// The free juice tab: watch a video (juice only), like us, rate us, offers.
		UITable freeTable = Build.Add<UITable>(view, "FreeJuiceTab", -300, 200);
		freeTable.columns = 1;
		GameObject free = store.freeJuiceTab = freeTable.gameObject;
		WatchVideoItem video = FreeItem<WatchVideoItem>(free, "WatchVideo", "WatchVideo", store, press);
		AdvertisementTrigger ad = video.gameObject.AddComponent<AdvertisementTrigger>();
		ad.regionId = "rewardedVideo";
		ad.parameter = "onlyJuice";
		FreeItem<LikeUsItem>(free, "LikeUs", "LikeUs", store, press);
		FreeItem<RateUsItem>(free, "RateUs", "RateUs", store, press);
		UIButton offerButton = Build.Button(free, "GameOffer", null, null, 0, 0, 600, 100);
		Build.On(offerButton.onClick, offerButton.gameObject.AddComponent<GameOfferItem>(), "GameOffer");

		store.storeToggle = Tab(view, "StoreToggle", store, "StoreTab", -150, true);
		store.freeJuiceToggle = Tab(view, "FreeJuiceToggle", store, "FreeJuiceTab", 150, false);
		store.overlay = Build.Sprite(view, "StoreOverlay", "overlay", 0, 0, 10).gameObject;
		Build.Collider(store.overlay, UnityEngine.Screen.width, UnityEngine.Screen.height);
	}

	static T FreeItem<T>(GameObject table, string name, string method, StoreScreen store, PressableAvaibling press) where T : FreeJuiceItem
	{
		UIButton button = Build.Button(table, name, null, null, 0, 0, 600, 100);
		T item = button.gameObject.AddComponent<T>();
		Build.On(button.onClick, item, method);
		item.bonusJuice = Build.Label(button.gameObject, "Bonus", "", 200);
		item.storeScreen = store.gameObject;
		item.pressAvaible = press;
		return item;
	}

	// A tab toggle (of a group of its own) calling target.method(value) on each change.
	static UIToggle Tab(GameObject parent, string name, MonoBehaviour target, string method, float x, bool on, int group = 1)
	{
		UIButton button = Build.Button(parent, name, null, null, x, 250, 200, 60);
		UIToggle toggle = button.gameObject.AddComponent<UIToggle>();
		toggle.group = group;
		toggle.startsActive = on;
		Build.On(toggle.onChange, target, method, toggle, "value");
		return toggle;
	}

	// A switch of the settings popup: a slider with the game's Toggle and its Thumb; a tap flips it, and so does a drag that
	// ends past the middle (Thumb), each telling the popup through Toggle.onChange.
	static Toggle Switch(GameObject parent, string name, SettingsPopup settings, string method, float y)
	{
		UIButton button = Build.Button(parent, name, null, null, 150, y, 160, 60);
		UISlider slider = button.gameObject.AddComponent<UISlider>();
		Toggle toggle = button.gameObject.AddComponent<Toggle>();
		toggle.background = Build.Sprite(button.gameObject, name + "Background", "switch_bg", 0, 0, 2);
		button.gameObject.AddComponent<Thumb>().slider = slider;
		Build.On(button.onClick, toggle, "ExecOnChange");
		Build.On(button.onClick, toggle, "Click");
		Build.On(toggle.onChange, settings, method);
		Build.Label(parent, name + "Label", "lbl_" + name.ToLower(), -150, y);
		return toggle;
	}

	// The settings popup, a prefab: each open is a fresh copy, which reads the settings and the sign-in as it starts. The
	// Facebook name and avatar are in the logout block, shown only while signed in.
	static GameObject Settings()
	{
		return Build.Once("SettingsPopup", () => Build.Popup<Popup>("SettingsPopup", Settings, 20));
	}

	static void Settings(GameObject go, Popup popup)
	{
		SettingsPopup settings = go.AddComponent<SettingsPopup>();
		Build.Label(go, "SettingsTitle", "lbl_settings", 0, 300);
		Build.Button(go, "Close", popup, "SM_ClosePopup", 400, 300);
		settings.languageLabel = Build.Label(Build.Button(go, "Language", settings, "ChangeLanguage", 150, 200, 200, 60).gameObject, "LanguageName");
		settings.musToggle = Switch(go, "Music", settings, "SwitchMusTheme", 120).gameObject;
		settings.soundToggle = Switch(go, "Sound", settings, "SwitchSound", 40);
		settings.notificationsToggle = Switch(go, "Notifications", settings, "SwitchNotifications", -40);
		settings.fbLoginBlock = Build.Child(go, "FacebookLogin", 150, -140);
		Build.Button(settings.fbLoginBlock, "Login", settings, "OnFacebookLoginEvent", 0, 0, 200, 60);
		settings.fbLogoutBlock = Build.Child(go, "FacebookLogout", 150, -140);
		Build.Button(settings.fbLogoutBlock, "Logout", settings, "OnFacebookLogoutEvent", 0, 0, 200, 60);
		settings.textureMyAvatar = Build.Texture(settings.fbLogoutBlock, "MyAvatar", -400);
		settings.labelFbName = Build.Label(settings.fbLogoutBlock, "FacebookName", "", -250);
		Build.Button(go, "RestorePurchases", settings, "OnRestorePurchase", -150, -240, 240, 60);
		Build.Button(go, "ResetProgress", settings, "ShowConfirm", 150, -240, 240, 60);
		settings.resetProgressPopup = MenuPrefabs.Confirm("ResetProgressPopup");
		settings.devPopup = MenuPrefabs.Dev();
		settings.overlay = Build.Sprite(go, "SettingsOverlay", "overlay", 0, 0, 10).gameObject;
		Build.Collider(settings.overlay, UnityEngine.Screen.width, UnityEngine.Screen.height);
	}

	// Bugopedia: three tabs of pages (hints, power-ups, bugs), each a scroll view whose child 0 is the grid of pages,
	// with a row of page toggles and the arrows.
	static GameObject Bugopedia(GameObject root)
	{
		GameObject go = Build.Panel(root, "Bugopedia", 20).gameObject;
		Popup popup = go.AddComponent<Popup>();
		popup.destroyOnClose = false;
		Bugopedia bugopedia = go.AddComponent<Bugopedia>();
		bugopedia.infoPrefab = MenuPrefabs.Page<InfoPage>("InfoPage");
		bugopedia.powerUpPrefab = MenuPrefabs.Page<PowerUpPage>("PowerUpPage");
		bugopedia.pageIndicatorPrefab = MenuPrefabs.PageIndicator();
		Build.Sprite(go, "BugopediaBackground", "popup_background", 0, 0, 0);
		Build.Button(go, "Close", popup, "SM_ClosePopup", 400, 300);
		bugopedia.hintsTab = Pages(go, "HintsTab", out bugopedia.hintsIndicator);
		bugopedia.powerUpsTab = Pages(go, "PowerUpsTab", out bugopedia.powerUpsIndicator);
		bugopedia.bugsTab = Pages(go, "BugsTab", out bugopedia.bugsIndicator);
		bugopedia.leftArrow = Build.Button(go, "PreviousPage", bugopedia, "PreviousPage", -420, 0).gameObject;
		bugopedia.rightArrow = Build.Button(go, "NextPage", bugopedia, "NextPage", 420, 0).gameObject;
		Tab(go, "Hints", bugopedia, "HintsTab", -250, true, 5);
		Tab(go, "PowerUps", bugopedia, "PowerUpsTab", 0, false, 5);
		Tab(go, "Bugs", bugopedia, "BugsTab", 250, false, 5);
		go.SetActive(false);
		return go;
	}

	static GameObject Pages(GameObject parent, string name, out GameObject indicator)
	{
		UIPanel panel = Build.Panel(parent, name, 21);
		panel.baseClipRegion = new Vector4(0, 0, 700, 500);
		panel.gameObject.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Horizontal;
		// A page a view's width apart, so a page's collider stays clear of the arrows when it is beside the view.
		UIGrid grid = Build.Add<UIGrid>(panel.gameObject, name + "Pages");
		grid.cellWidth = 700;
		grid.gameObject.AddComponent<UICenterOnChild>();
		indicator = Build.Add<UITable>(parent, name + "Indicator", 0, -300).gameObject;
		return panel.gameObject;
	}
}
