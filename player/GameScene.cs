// The start: the Game scene (a level). It creates what src expects placed there, with the inspector fields their code
// reads; the HUD, pause menu and popups are blank widgets. The prefabs a level loads are in GamePrefabs.cs.
using UnityEngine;

/// <summary>
/// Builds the Game scene entirely in code, so nothing depends on a saved scene file.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// Pairs the scene name "Game" with the Game builder and then registers the level's prefabs
	/// from GamePrefabs.
	/// </summary>
	public static void Register()
	{
		Host.RegisterScene("Game", Game);
		GamePrefabs.Register();
	}

	public static void Game()
	{
		// The camera: world units are pixels, the food at the origin.
		GameObject root = MainMenuScene.UI("Game Camera");
		// Camera.main finds the camera that MainMenuScene.UI just created and tagged "MainCamera",
		// so the shake lands on this scene's camera.
		Camera.main.gameObject.AddComponent<CameraShake>();
		// The level's music, as the menu has its own.
		new GameObject("MusicController").AddComponent<MusicController>().music = Resources.Load<AudioClip>("Music/" + Application.loadedLevelName);

		// The background layers (LevelLoader sets their sprite) and the plate under the food.
		new GameObject("GameBackground").AddComponent<SpriteRenderer>();
		// A second, separately named background renderer, so LevelLoader can find and set each one
		// on its own.
		new GameObject("GameBackgroundScaled").AddComponent<SpriteRenderer>();
		GameObject plate = new GameObject("Plate");
		plate.tag = "Plate";
		plate.AddComponent<SpriteRenderer>().sprite = GamePrefabs.Blank("Plate");
		GameObject plateFall = new GameObject("PlateFall");
		plateFall.tag = "PlateFall";
		// The fall animation starts inactive under PlateFall, to be turned on only when the plate
		// falls.
		Build.Child(plateFall, "PlateFallAnimation").SetActive(false);


		// Layers, bottom to top: taps on the ground, bugs, the food, flying bugs and loot, power-ups, the HUD.
		UIPanel ground = Build.Panel(root, "FingerTapPanel", 1);
		UIWidget area = Build.Add<UIWidget>(ground.gameObject, "FingerTapArea");
		area.width = Screen.width;
		area.height = Screen.height;
		Build.Collider(area.gameObject, Screen.width, Screen.height);
		area.gameObject.AddComponent<FingerTapArea>().fingerTapEffect = GamePrefabs.Effect("FingerTapEffect");
		Build.Panel(root, "BugsPanel", 2);
		Build.Panel(root, "BotPanel", 3).gameObject.AddComponent<BotPanel>();
		// The lambda builds an inactive object carrying a UILabel and a ScoreLabel, which becomes
		// the TopPanel's scoreLabel.
		Build.Panel(root, "TopPanel", 4).gameObject.AddComponent<TopPanel>().scoreLabel = Build.Once("ScoreLabel", () =>
		{
			GameObject label = new GameObject("ScoreLabel");
			label.AddComponent<UILabel>();
			label.AddComponent<ScoreLabel>();
			label.SetActive(false);
			return label;
		});
		Build.Panel(root, "TopBugsPanel", 5);
		UIPanel powerUps = Build.Panel(root, "PowerUpsPanel", 6);
		// The panel numbers 1 to 7 follow the bottom-to-top order above; the tutorial (25), pause
		// menu (30) and results popup (40) sit above the HUD.
		GameObject hud = Build.Panel(root, "Hud", 7).gameObject;

		UISprite alert = Build.Sprite(hud, "ALERT", "alert", 0, 0, 0);
		alert.width = Screen.width;
		alert.height = Screen.height;
		// The full-screen alert starts fully transparent.
		alert.alpha = 0f;
		// The pause button has no click target here; the PauseButton component added next is what
		// reacts to it.
		UIButton pause = Build.Button(hud, "Pause", null, null, -450, 330);
		pause.gameObject.AddComponent<PauseButton>();
		MainMenuScene.Dev(hud, 450, 330);

		// The objective bar: child 0 is the objectives' frame (hidden on boss levels).
		GameObject levelBar = Build.Child(hud, "LevelBar", 0, 330);
		Build.Sprite(levelBar, "LevelBarFrame", "level_bar");
		GameObject objectives = new GameObject("ObjectiveLoader");
		ObjectiveLoader objectiveLoader = objectives.AddComponent<ObjectiveLoader>();
		objectiveLoader.levelBar = levelBar;
		objectiveLoader.objectiveSlot = GamePrefabs.ObjectiveSlot();
		objectiveLoader.objectives = GamePrefabs.Objectives();

		ColoradoBucket bucket = Build.Sprite(hud, "ColoradoBucket", "colorado_bucket", 400, -450).gameObject.AddComponent<ColoradoBucket>();
		bucket.screenBorder = Build.Sprite(hud, "ScreenBorder", "screen_border", 0, 0, 0).gameObject;
		// The screen border starts hidden and is kept on ColoradoBucket so that component can show
		// it.
		bucket.screenBorder.SetActive(false);

		PowerUpButtons(powerUps.gameObject);

		// The tutorial panel: a full-screen blocker and a text, hidden until a tutorial shows.
		TutorialPanel tutorial = Build.Panel(root, "TutorialPanel", 25).gameObject.AddComponent<TutorialPanel>();
		tutorial.content = Build.Child(tutorial.gameObject, "TutorialContent");
		UISprite cover = Build.Sprite(tutorial.content, "TutorialPanelBackground", "tutorial_background", 0, 0, 0);
		cover.width = Screen.width;
		cover.height = Screen.height;
		Build.Collider(cover.gameObject, Screen.width, Screen.height);
		cover.gameObject.AddComponent<TutorialPanelBackground>();
		tutorial.label = Build.Label(tutorial.content, "TutorialText", "", 0, 200);
		// Only the content is hidden; the TutorialPanel object itself stays active.
		tutorial.content.SetActive(false);

		PauseMenu(root);
		GameObject winLose = WinLose(root);

		// The level and its loaders, generators and pools.
		LevelController level = new GameObject("LevelController").AddComponent<LevelController>();
		level.winLosePopup = winLose;
		level.saveMeScreen = GamePrefabs.SaveMe();
		level.winEffect = GamePrefabs.WinEffect();
		level.fatherObject = root;
		// levelId is fixed at 1 here.
		new GameObject("LevelLoader").AddComponent<LevelLoader>().levelId = 1;
		new GameObject("EventLoader").AddComponent<EventLoader>();
		new GameObject("EnvironmentLoader").AddComponent<EnvironmentLoader>().environments = GamePrefabs.Environments();
		new GameObject("CoverLoader").AddComponent<CoverLoader>().covers = GamePrefabs.Covers();
		new GameObject("WaterLoader").AddComponent<WaterLoader>().water = GamePrefabs.Waters();
		new GameObject("TutorialLoader").AddComponent<TutorialLoader>().tutorials = GamePrefabs.Tutorials();
		new GameObject("AvailabilityController").AddComponent<AvailabilityController>();
		new GameObject("SimplePoolManager").AddComponent<SimplePoolManager>();
		UIWidget waiter = Build.Add<UIWidget>(hud, "PoolWaiter");
		// PoolWaiter sits under the HUD on a plain UIWidget.
		waiter.gameObject.AddComponent<PoolWaiter>();

		LootGenerator loot = new GameObject("LootGenerator").AddComponent<LootGenerator>();
		loot.botLoot = GamePrefabs.BotLoot();
		loot.sprites = GamePrefabs.LootSprites();
		SplashGenerator splash = new GameObject("SplashGenerator").AddComponent<SplashGenerator>();
		splash.splash = GamePrefabs.Effect("Splash");
		splash.fingerTap = GamePrefabs.Effect("FingerTap");
		splash.water = GamePrefabs.Effect("WaterSplash");
		new GameObject("ExplosionGenerator").AddComponent<ExplosionGenerator>().explosion = GamePrefabs.Explosion();
		BurnedBugGenerator burned = new GameObject("BurnedBugGenerator").AddComponent<BurnedBugGenerator>();
		burned.burnedBug = GamePrefabs.SpriteObject("BurnedBug");
		burned.electricEffect = GamePrefabs.Effect("ElectricEffect");
		new GameObject("FreezeDeathGenerator").AddComponent<FreezeDeathGenerator>().freezeDeath = GamePrefabs.Effect("FreezeDeath");
		new GameObject("HintGenerator").AddComponent<HintGenerator>().hintPopup = GamePrefabs.Hint();
		new GameObject("BotBugObjectGenerator").AddComponent<BotBugObjectGenerator>().frozenBug = GamePrefabs.SpriteObject("FrozenBug");
		new GameObject("GameAnalyticsManager").AddComponent<GameAnalyticsManager>();
		// gameId is a fixed string passed to UnityAdsController.
		new GameObject("UnityAdsController").AddComponent<UnityAdsController>().gameId = "unity-ads-game";
	}

	// The power-up buttons under "PowerUpsPanel": the table power-ups in a row at the bottom, each with its slot. The panel is
	// at scale 0.5, as src reads it (it halves a button's local position into the world and doubles a world point into it).
	static void PowerUpButtons(GameObject panel)
	{
		// At scale 0.5, a button's local x of -960..960 maps to -480..480 in the world.
		panel.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		// The array index sets each button's x as -960 + 160*i. With 13 entries, Freeze sits at
		// -960, Mine (i=5) at -160 and Frog3 (i=12) at 960, and 140-wide buttons leave 20-unit
		// gaps.
		PowerUp[] order = { PowerUp.Freeze, PowerUp.Napalm, PowerUp.GodFinger, PowerUp.ThunderFinger, PowerUp.Katana, PowerUp.Mine,
			PowerUp.Shield, PowerUp.ElectricShield, PowerUp.SlowShield, PowerUp.RadarShield, PowerUp.Frog1, PowerUp.Frog2, PowerUp.Frog3 };
		PlatePowerUpSlot plate = Build.Add<PlatePowerUpSlot>(panel, "PlateSlot");
		plate.cover = Build.Texture(plate.gameObject, "Cover");
		plate.coverTop = Build.Texture(plate.gameObject, "CoverTop", 0, 0, 5);
		for (int i = 0; i < order.Length; i++)
		{
			PowerUp p = order[i];
			// The Frog check is a range test on the enum's values, so it only works while
			// Frog1..Frog3 stay consecutive in PowerUp.
			bool table = p == PowerUp.Mine || p >= PowerUp.Frog1 && p <= PowerUp.Frog3;
			UIButton button = Build.Button(panel, p + "Button", null, null, -960 + 160 * i, -680, 140, 140);
			PowerUpButton b = button.gameObject.AddComponent<PowerUpButton>();
			b.powerUp = p;
			b.IsTablePowerUp = table;
			// Only Mine is draggable.
			b.draggable = p == PowerUp.Mine;
			// Mine's activator is parented to the button itself; every other power-up gets a new
			// child named after it, such as "FreezeActivator".
			b.activator = GamePrefabs.Activator(p, p == PowerUp.Mine ? button.gameObject : Build.Child(button.gameObject, p + "Activator"));
			if (p >= PowerUp.Frog1 && p <= PowerUp.Frog3)
			{
				PowerUpSlot slot = Build.Add<PowerUpSlot>(panel, p + "Slot");
				// Enum subtraction gives 0, 1 or 2, so the three frog slots sit at x -300, 0 and
				// 300, all at y -250.
				slot.objectsPosition = new Vector3(-300 + 300 * (p - PowerUp.Frog1), -250, 0);
				b.slot = slot;
			}
			else if (p.ToString().Contains("Shield")) b.slot = plate;
			b.timer = Build.Sprite(button.gameObject, "Timer", "timer", 0, 0, 4).gameObject;
			b.amountLabel = Build.Label(button.gameObject, "Amount", "", 50, -50, 5);
			b.priceLabel = Build.Label(button.gameObject, "Price", "", 0, -80, 5);
			// Each button is given the result of its own GamePrefabs.MiniStore() call.
			b.miniStorePopup = GamePrefabs.MiniStore();
		}
	}

	// The pause menu: resume, restart, back to the map; the setup menu (a tap on the food) and the friendly-bug panel.
	static void PauseMenu(GameObject root)
	{
		// Built at panel number 30, above the tutorial panel.
		GameObject go = Build.Panel(root, "PauseMenu", 30).gameObject;
		PauseMenu menu = go.AddComponent<PauseMenu>();
		menu.menu = Build.Child(go, "PauseMenuContent");
		UISprite shade = Build.Sprite(menu.menu, "PauseBackground", "pause_background", 0, 0, 0);
		shade.width = Screen.width;
		shade.height = Screen.height;
		// The full-screen collider catches taps while the menu is open so they do not fall through
		// to the game below.
		Build.Collider(shade.gameObject, Screen.width, Screen.height);
		Build.Label(menu.menu, "PauseTitle", "lbl_pause", 0, 250);
		// The buttons name their handlers as strings on PauseMenu, so renaming those methods
		// breaks the wiring without a compile error.
		Build.Button(menu.menu, "Resume", menu, "OnResumeButtonClickEvent", 0, 100, 240, 90);
		Build.Button(menu.menu, "Restart", menu, "OnRestartButtonClickEvent", 0, -20, 240, 90);
		Build.Button(menu.menu, "Menu", menu, "OnMenuButtonClickEvent", 0, -140, 240, 90);
		menu.setupMenu = Build.Child(menu.menu, "SetupMenu", 0, -260);
		Build.Label(menu.setupMenu, "SetupTitle", "lbl_settings");
		menu.bugsPanel = Build.Child(menu.menu, "FriendlyBugsPanel", 0, 330);
		Build.Sprite(menu.bugsPanel, "FriendlyBugIcon", "FriendlyBug_icon");
		menu.bugsPanel.SetActive(false);
		// Hidden last, after all children are built, so PauseMenu starts with the content
		// inactive.
		menu.menu.SetActive(false);
	}

	// The results popup, placed in the scene (LevelController shows it): a win block (stars, score, rays, bonus field,
	// share) and a lose block (lives), both with restart and map buttons.
	static GameObject WinLose(GameObject root)
	{
		// Panel number 40 puts the results above the pause menu.
		GameObject go = Build.Panel(root, "WinLosePopup", 40).gameObject;
		Popup popup = go.AddComponent<Popup>();
		// The popup is neither destroyed nor freely closable, so LevelController can keep reusing
		// the same object.
		popup.destroyOnClose = false;
		popup.freeToClose = false;
		UISprite background = Build.Sprite(go, "WinLoseBackground", "popup_background", 0, 0, 0);
		background.width = Screen.width;
		background.height = Screen.height;
		Build.Collider(background.gameObject, Screen.width, Screen.height);
		PressableAvaibling press = go.AddComponent<PressableAvaibling>();
		WinLosePopup winLose = go.AddComponent<WinLosePopup>();
		winLose.pressableAvaibling = press;
		// A straight line from (0,0) to (1,1), so the tween runs at an even rate.
		winLose.tweenCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		winLose.fbShareScale = Vector3.one;
		// One clip serves all four sounds.
		winLose.starSound = winLose.highscoreSound = winLose.winSound = winLose.loseSound = Resources.Load<AudioClip>("Sounds/Win");

		GameObject win = winLose.win = Build.Child(go, "Win");
		winLose.title = Build.Label(win, "WinTitle", "", 0, 300);
		winLose.score = Build.Label(win, "WinScore", "", 0, 120);
		winLose.stars = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			// The three stars sit at x -120, 0 and 120, at y 220, and start disabled.
			winLose.stars[i] = Build.Sprite(win, "Star" + (i + 1), "star_big", -120 + 120 * i, 220);
			winLose.stars[i].enabled = false;
		}
		winLose.rays = Build.Texture(win, "Rays", 0, 220, 0);
		winLose.particleStars = Build.Child(win, "ParticleStars");
		GameObject bonus = winLose.bonusField = Build.Child(win, "BonusField", 0, 20);
		Build.Label(bonus, "BonusTitle", "lbl_bonus");
		Build.Label(bonus, "FriendlyBonus", "", 0, -30);
		UIWidget newPowerUp = Build.Add<UIWidget>(bonus, "NewPowerUp", -100, -60);
		Build.Sprite(newPowerUp.gameObject, "NewPowerUpIcon");
		Build.Label(newPowerUp.gameObject, "NewPowerUpLabel", "", 0, -40);
		UIWidget juice = Build.Add<UIWidget>(bonus, "Juice", 100, -60);
		Build.Label(juice.gameObject, "WinJuice");
		Build.Button(win, "RestartLevel", winLose, "OnRestartButtonClickEvent", -200, -300, 160, 90);
		GameObject border = Build.Panel(win, "SharePanel", 3).gameObject;
		UIButton share = Build.Button(border, "Share", winLose, "OnShareBestScoreEvent", 250, -180, 160, 90);
		share.gameObject.AddComponent<UIButtonScale>();
		winLose.share = share.gameObject;
		// share and fbShare point at the same object.
		winLose.fbShare = share.gameObject;
		// The last child of the win block: the button that pulses when the count-up ends (back to the map).
		UISprite next = Build.Sprite(win, "Continue", "Continue", 200, -300, 3);
		// The circle collider of radius 80 is what receives taps for this sprite-based button.
		next.gameObject.AddComponent<CircleCollider2D>().radius = 80;
		Build.On(next.gameObject.AddComponent<UIButton>().onClick, winLose, "OnMenuButtonClickEvent");
		next.gameObject.AddComponent<UIEventTrigger>();

		GameObject lose = winLose.lose = Build.Child(go, "Lose");
		winLose.titleLose = Build.Label(lose, "LoseTitle", "", 0, 300);
		winLose.scoreLose = Build.Label(lose, "LoseScore", "", 0, 120);
		winLose.loseBug = Build.Sprite(lose, "LoseBug", "lose_bug", 0, 220).gameObject;
		winLose.friendlyDead = Build.Sprite(lose, "FriendlyDead", "friendly_dead", 0, 220).gameObject;
		winLose.lives = new UISprite[5];
		// The five lives sit at x -160, -80, 0, 80 and 160, at y 20.
		for (int i = 0; i < 5; i++) winLose.lives[i] = Build.Sprite(lose, "Life" + (i + 1), "life", -160 + 80 * i, 20);
		Build.Button(lose, "RestartLevel", winLose, "OnRestartButtonClickEvent", -200, -300, 160, 90);
		Build.Button(lose, "MenuLevel", winLose, "OnMenuButtonClickEvent", 200, -300, 160, 90);
		winLose.LivesPopup = MenuPrefabs.GetLives();

		// The friends' scores for the level.
		LeaderboardsPopup board = Build.Add<LeaderboardsPopup>(go, "Leaderboards", 300, 0);
		winLose.leaderboards = board;
		// The leaderboard shares the popup's PressableAvaibling instance rather than having its
		// own.
		board.pressableAvaibling = press;
		board.friend = MenuPrefabs.Friend();
		UIPanel scroll = Build.Panel(board.gameObject, "FriendsScroll", 2);
		scroll.gameObject.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		board.grid = Build.Add<UIGrid>(scroll.gameObject, "Grid");
		UISprite you = Build.Sprite(board.grid.gameObject, "You", "friend_row_you");
		MenuPrefabs.FillFriend(you.gameObject, you.gameObject.AddComponent<Friend>());
		board.you = you.gameObject;
		board.spinner = Build.Sprite(board.gameObject, "Spinner", "spinner").gameObject;
		board.inviteButton = Build.Button(board.gameObject, "InviteFriends", board, "OnInviteFriendsEvent", 0, -150, 200, 60).gameObject;
		board.connectButton = Build.Button(board.gameObject, "Connect", board, "OnFacebookConnectEvent", 0, -150, 200, 60).gameObject;
		board.fbLablel = Build.Label(board.gameObject, "FacebookLabel", "", 0, 150);
		// Three blank 140x140 textures are given to the leaderboard as pics.
		board.pics = new Texture2D[] { new Texture2D(140, 140), new Texture2D(140, 140), new Texture2D(140, 140) };
		// The whole popup starts inactive and is returned for LevelController to show.
		go.SetActive(false);
		return go;
	}
}
