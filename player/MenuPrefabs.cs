// The start: the prefab assets the menu scenes' inspector fields hold (popups, map buttons, store rows, Bugopedia pages).
// Built once, on first use; prefab assets outlive scene loads. Art is blank.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the menu prefabs as object trees made in code. Each public method hands Build.Once a name
/// and a factory, and the factory makes a root through Build.Popup or Host.Prefab, adds the game's
/// components and fills their inspector fields with labels, sprites, textures and buttons. A button
/// is wired by passing a target component and a method name, and Build.On adds more handlers to an
/// existing click or change event. Prefabs hold each other by calling one another's methods:
/// MissionButton holds WelcomeScreen, which holds GetLives and Friend, and Dev holds RewardAd and
/// Congrat. Private helpers share layouts: Button, SelectionRow, SelectionList, FillFriend and
/// Card.
/// </summary>
public static class MenuPrefabs
{

	/// <summary>A ConfirmPopup: title, text, a yes button and (if `cancel`) a cancel button, each an icon or a text.</summary>
	public static GameObject Confirm(string name = "ConfirmPopup", bool cancel = true, Action<GameObject, ConfirmPopup> more = null)
	{
		// The lambda runs only inside the factory. `cancel` and `more` shape the tree that is
		// built under `name`, so Login and Connect each pass their own name.
		return Build.Once(name, () => Build.Popup<ConfirmPopup>(name, (root, popup) =>
		{
			popup.lblTitle = Build.Label(root, "Title", "", 0, 150);
			popup.lblText = Build.Label(root, "Text", "", 0, 50);
			// The Yes button moves aside only when a Cancel button shares the row. With `cancel`,
			// Yes sits at x=120 and Cancel at x=-120. Without it, Yes is centred at x=0.
			Button(root, popup, "Yes", "SM_OnYes", cancel ? 120 : 0, out popup.buttonYesIcon, out popup.buttonYesText);
			if (cancel) Button(root, popup, "Cancel", "SM_OnCancel", -120, out popup.buttonCancelIcon, out popup.buttonCancelText);
			// `more` runs after the stock children exist, so callers such as Login can reach
			// popup.lblText and the yes button.
			if (more != null) more(root, popup);
		}));
	}

	/// <summary>
	/// Makes a 200x80 button at (x, -120) that calls `method` on `popup`. It gives the caller both
	/// its icon sprite and its text holder, which carries a child "Label".
	/// </summary>
	static void Button(GameObject root, MonoBehaviour popup, string name, string method, float x, out GameObject icon, out GameObject text)
	{
		UIButton button = Build.Button(root, name, popup, method, x, -120, 200, 80);
		// The icon and the text are children of the button object. Login relies on this when it
		// takes the icon's parent as the button.
		icon = Build.Sprite(button.gameObject, name + "Icon").gameObject;
		text = Build.Child(button.gameObject, name + "Text");
		Build.Label(text, "Label");
	}

	public static GameObject RequestBlocker()
	{
		// The blocker's only child content is an empty "Message" label.
		return Build.Once("RequestBlocker", () => Build.Popup<RequestBlocker>("RequestBlocker", (root, blocker) => Build.Label(root, "Message"), 90));
	}

	/// <summary>The reward popup of an ad: its third child is the reward label (MissionMapView, DevPopup).</summary>
	public static GameObject RewardAd()
	{
		return Build.Once("RewardAdPopup", () => Build.Popup<Popup>("RewardAdPopup", (root, popup) =>
		{
			Build.Label(root, "Title", "lbl_watchVideo", 0, 150);
			// Keep Title before Reward: the child index in the summary depends on this build
			// order.
			Build.Label(root, "Reward", "", 0, 0);
			AdvertisementTrigger ad = root.AddComponent<AdvertisementTrigger>();
			// No parameter is set, so a finished video goes out as "OnRewardableAdViewed" with
			// this zone.
			ad.regionId = "rewardedVideo";
			// Watch calls ShowAd on the trigger, not on the popup.
			Build.Button(root, "Watch", ad, "ShowAd", 0, -120, 200, 80);
			// Close passes only a position, so its size comes from Build.Button's own defaults.
			Build.Button(root, "Close", popup, "SM_ClosePopup", 300, 200);
		}));
	}

	/// <summary>Congratulations; after a Facebook sign-in (`login`) it also says the sign-in juice, which a returning player's
	/// (FirstLoginPopup.LoginSecondTime) leaves out.</summary>
	public static GameObject Congrat(bool login = false)
	{
		// The two variants get distinct names, so neither one is built with the other's `login`
		// flag.
		string name = login ? "CongratLoginPopup" : "CongratulationsPopup";
		return Build.Once(name, () => Build.Popup<Popup>(name, (root, popup) =>
		{
			CongratulationsPopup c = root.AddComponent<CongratulationsPopup>();
			// The login variant starts with an empty description. The plain one gets the
			// "lbl_congratulations" key.
			c.description = Build.Label(root, "Description", login ? "" : "lbl_congratulations", 0, 150);
			c.juicePic = Build.Sprite(root, "JuicePic", "juice");
			c.cakePic = Build.Sprite(root, "CakePic", "cake");
			c.rewardLabel = Build.Label(root, "Reward", "", 0, -60);
			GameObject raysHolder = Build.Child(root, "RaysHolder");
			c.rays = Build.Texture(raysHolder, "Rays");
			c.starsRq = Build.Child(raysHolder, "Stars").AddComponent<SetRenderQueue>();
			c.congratSound = Resources.Load<AudioClip>("Sounds/Congrat");
			UIButton ok = Build.Button(root, "Ok", popup, "SM_ClosePopup", 0, -150, 200, 80);
			if (login)
			{
				// FirstLoginPopup shares the description label and the Ok button with
				// CongratulationsPopup, so both components drive the same widgets.
				FirstLoginPopup first = root.AddComponent<FirstLoginPopup>();
				first.description = c.description;
				first.btn = ok.gameObject;
			}
		}));
	}

	public static GameObject GameCompleted()
	{
		return Build.Once("GameCompletedPopup", () => Build.Popup<GameCompletedPopup>("GameCompletedPopup", (root, popup) =>
		{
			Build.Label(root, "Title", "lbl_gameCompleted", 0, 150);
			popup.rays = Build.Texture(root, "Rays");
			popup.starsRq = Build.Child(root, "Stars").AddComponent<SetRenderQueue>();
			popup.congratSound = Resources.Load<AudioClip>("Sounds/Congrat");
			Build.Button(root, "Ok", popup, "SM_ClosePopup", 0, -150, 200, 80);
		}));
	}

	/// <summary>Get lives from the map or the level intro: a video for a life, or ask the friends for lives.</summary>
	public static GameObject GetLives()
	{
		return Build.Once("GetLivesPopup", () => Build.Popup<Popup>("GetLivesPopup", (root, popup) =>
		{
			// Close calls OnClose on this component instead of SM_ClosePopup.
			PressableAvaibling press = root.AddComponent<PressableAvaibling>();
			Build.Label(root, "Title", "lbl_getLives", 0, 200);
			AdvertisementTrigger ad = root.AddComponent<AdvertisementTrigger>();
			ad.regionId = "rewardedVideo";
			Build.Button(root, "WatchVideo", ad, "ShowAd", -150, -150, 200, 80);
			// The button is made with no target or method. Its click is wired on the next line to
			// an AskForLivesButton that sits on the button itself.
			UIButton ask = Build.Button(root, "AskFriends", null, null, 150, -150, 200, 80);
			Build.On(ask.onClick, ask.gameObject.AddComponent<AskForLivesButton>(), "AskForLives");
			Build.Button(root, "Close", press, "OnClose", 300, 200);
		}));
	}

	/// <summary>Ask friends for lives (FacebookController): a selection list whose child 4/0/2 is the lower splitter.</summary>
	public static GameObject AskFriends()
	{
		return Build.Once("AskFriendsPopup", () => Build.Popup<Popup>("AskFriendsPopup", (root, popup) =>
		{
			PressableAvaibling press = root.AddComponent<PressableAvaibling>();
			SelectionPopup selection = root.AddComponent<SelectionPopup>();
			AskFriendsPopup ask = root.AddComponent<AskFriendsPopup>();
			ask.pressableAvaibling = press;
			// The row prefab is built from SelectionRow with the AskedFriend component.
			ask.friend = Host.Prefab(() => SelectionRow<AskedFriend>("AskedFriend"));
			Build.Label(root, "Title", "lbl_askForLives", 0, 250);
			selection.button = Build.Button(root, "AskForALife", ask, "OnAskForALifeEvent", 0, -250, 200, 80).gameObject;
			// The SelectAll button calls SelectAllItems, and a UIToggle on the same object serves
			// as the popup's select-all state.
			selection.selectAllToggle = Build.Button(root, "SelectAll", selection, "SelectAllItems", -200, 200).gameObject.AddComponent<UIToggle>();
			// The list is built after Title and the two buttons. The summary's child path 4/0/2
			// counts on this order, so a child added earlier shifts it.
			SelectionList(root, selection);
			Build.Button(root, "Close", press, "OnClose", 300, 250);
		}));
	}

	/// <summary>A friend row of a selection list (AskedFriend or FriendDailyGift): name, avatar, a check box that a tap flips;
	/// it drags the list.</summary>
	static GameObject SelectionRow<T>(string name) where T : AskedFriend
	{
		UISprite row = Build.Sprite(null, name, "friend_row");
		// The 500x80 collider makes the row take touches. UIDragScrollView passes drags on it to
		// the enclosing scroll view.
		Build.Collider(row.gameObject, 500, 80);
		row.gameObject.AddComponent<UIDragScrollView>();
		SelectionItem item = row.gameObject.AddComponent<SelectionItem>();
		// The 60x60 box at x=200 calls ChangeState on the SelectionItem, and its UIToggle holds
		// the checked state.
		item.checkBox = Build.Button(row.gameObject, "CheckBox", item, "ChangeState", 200, 0, 60, 60).gameObject.AddComponent<UIToggle>();
		// T is constrained to AskedFriend, so name and avatar can be set the same way for
		// FriendDailyGift rows.
		T friend = row.gameObject.AddComponent<T>();
		friend.friendName = Build.Label(row.gameObject, "Name");
		friend.avatar = Build.Texture(row.gameObject, "Avatar", -200);
		return row.gameObject;
	}

	/// <summary>The scrolled list of a SelectionPopup: scroll/table/{grid, upper splitter, lower splitter}, and the scroll bar.</summary>
	static void SelectionList(GameObject root, SelectionPopup selection)
	{
		UIPanel scroll = Build.Panel(root, "FriendsScroll", 51);
		// The clip is 600 wide and 300 high, centred on the panel, so it spans x from -300 to 300.
		scroll.baseClipRegion = new Vector4(0, 0, 600, 300);
		selection.scrollView = scroll.gameObject.AddComponent<UIScrollView>();
		selection.scrollView.movement = UIScrollView.Movement.Vertical;
		// A list: a row (80 high) a line from the top of the view, the rows' centres on its middle.
		UITable list = Build.Add<UITable>(scroll.gameObject, "FriendsTable", -250, 150);
		// With one column the table stacks its children top to bottom: grid first, then up
		// splitter, then down splitter. The down splitter is therefore child 2 of the table.
		list.columns = 1;
		GameObject table = list.gameObject;
		UIGrid grid = Build.Add<UIGrid>(table, "FriendsGrid");
		grid.arrangement = UIGrid.Arrangement.Vertical;
		// Cell height 80 matches the 80-high row collider, so the rows stack without gaps.
		grid.cellHeight = 80;
		// SelectionPopup.table is the grid, not the UITable, and Daily builds its invite button
		// inside it.
		selection.table = grid.gameObject;
		selection.upSplitter = Build.Sprite(table, "UpSplitter", "splitter").gameObject;
		selection.downSplitter = Build.Sprite(table, "DownSplitter", "splitter").gameObject;
		// The bar sits at x=320, just right of the clip's edge at 300.
		selection.scrollBar = Build.Add<UISlider>(root, "ScrollBar", 320, 0);
	}

	public static GameObject Login()
	{
		// No cancel button, so Yes is centred and is the only answer besides the added Close.
		return Confirm("LoginPopup", false, (root, popup) =>
		{
			FirstLoginPopup login = root.AddComponent<FirstLoginPopup>();
			login.description = popup.lblText;
			// The yes icon's parent is the UIButton object that Button made.
			login.btn = popup.buttonYesIcon.transform.parent.gameObject;
			Build.Button(root, "Close", popup, "SM_ClosePopup", 300, 200);
		});
	}

	public static GameObject Connect()
	{
		// The text label gets a UILocalize with the connect key, while the title stays empty.
		return Confirm("ConnectPopup", true, (root, popup) => popup.lblText.gameObject.AddComponent<UILocalize>().key = "lbl_connectToFacebook");
	}

	/// <summary>The daily popup: in-game friends to send gifts to, then the invite button, in a selection list whose child 3/0/2 is the lower splitter.</summary>
	public static GameObject Daily()
	{
		return Build.Once("DailyPopup", () => Build.Popup<Popup>("DailyPopup", (root, popup) =>
		{
			DailyPopup daily = root.AddComponent<DailyPopup>();
			root.AddComponent<PressableAvaibling>();
			SelectionPopup selection = root.AddComponent<SelectionPopup>();
			// Gift rows use SelectionRow with FriendDailyGift. Invitable friends use a Friend row
			// built under its own name.
			daily.ingamefriend = Host.Prefab(() => SelectionRow<FriendDailyGift>("IngameFriend"));
			daily.invitablefriend = Friend("InvitableFriend");
			Build.Label(root, "Title", "lbl_dailyGift", 0, 250);
			// The popup and its SelectionPopup share one select-all toggle.
			daily.selectAllToggle = selection.selectAllToggle = Build.Button(root, "SelectAll", selection, "SelectAllItems", -200, 200).gameObject.AddComponent<UIToggle>();
			SelectionList(root, selection);
			// The invite button is a child of the grid, so it is laid out with the friend rows.
			daily.inviteFriendsBtn = Build.Button(selection.table, "InviteFriends", daily, "OnInviteFriendsEvent", 0, 0, 200, 80).gameObject;
			selection.button = Build.Button(root, "SendGifts", daily, "OnSendGiftsEvent", 0, -250, 200, 80).gameObject;
			Build.Button(root, "Close", popup, "SM_ClosePopup", 300, 200);
		}));
	}

	/// <summary>Local or cloud progress (PopupStack opens it on "DesyncProgress"): each side's level and juice.</summary>
	public static GameObject Desync()
	{
		return Build.Once("DesyncPopup", () => Build.Popup<DesyncPopup>("DesyncPopup", (root, popup) =>
		{
			// A choice is needed: the back key doesn't close it.
			popup.freeToClose = false;
			popup.description = Build.Label(root, "Description", "", 0, 200);
			popup.localLevel = Build.Label(root, "LocalLevel", "", -200, 50);
			popup.localJuice = Build.Label(root, "LocalJuice", "", -200, -20);
			popup.cloudLevel = Build.Label(root, "CloudLevel", "", 200, 50);
			popup.cloudJuice = Build.Label(root, "CloudJuice", "", 200, -20);
			// Local is on the left at x=-200 and cloud on the right at x=200, matching the label
			// columns above.
			Build.Button(root, "Local", popup, "Local", -200, -150, 200, 80);
			Build.Button(root, "Cloud", popup, "Cloud", 200, -150, 200, 80);
		}));
	}

	/// <summary>Rate us (RateUsAlertManager opens it on the map after a won level): a bug that turns into a splash, rate or close.</summary>
	public static GameObject RateUs()
	{
		return Build.Once("RateUsPopup", () => Build.Popup<Popup>("RateUsPopup", (root, popup) =>
		{
			RateUsPopup rate = root.AddComponent<RateUsPopup>();
			rate.description = Build.Label(root, "Description", "lbl_rateUs", 0, 200);
			rate.bug = Build.Sprite(root, "Bug", "bug").gameObject;
			rate.splash = Build.Sprite(root, "Splash", "splash").gameObject;
			// The splash starts hidden and the bug sprite shows first.
			rate.splash.SetActive(false);
			Build.Button(root, "RateUs", rate, "RateUs", 0, -150, 200, 80);
			// Close gets two click handlers: SM_ClosePopup on the popup, plus Close on RateUsPopup
			// added by Build.On.
			Build.On(Build.Button(root, "Close", popup, "SM_ClosePopup", 300, 200).onClick, rate, "Close");
		}));
	}

	/// <summary>A leaderboard/friend row (Friend).</summary>
	public static GameObject Friend(string name = "Friend")
	{
		return Build.Once(name, () => Host.Prefab(() =>
		{
			UISprite row = Build.Sprite(null, name, "friend_row");
			// The height of 80 matches the selection rows' cell height.
			row.height = 80;
			Friend f = row.gameObject.AddComponent<Friend>();
			FillFriend(row.gameObject, f);
			return row.gameObject;
		}));
	}

	/// <summary>
	/// Public so that WelcomeScreen lays out its "You" row with the same children as every Friend
	/// row.
	/// </summary>
	public static void FillFriend(GameObject row, Friend f)
	{
		f.indexLbl = Build.Label(row, "Index", "", -200);
		f.avatar = Build.Texture(row, "Avatar", -120);
		f.friendName = Build.Label(row, "Name", "", 0);
		f.score = Build.Label(row, "Score", "", 150);
		// Gift and Invite overlap at x=220, call the same method and both start hidden.
		f.giftIcon = Build.Button(row, "Gift", f, "OnInviteFriendEvent", 220, 0, 60, 60).gameObject;
		f.inviteIcon = Build.Button(row, "Invite", f, "OnInviteFriendEvent", 220, 0, 60, 60).gameObject;
		f.giftIcon.SetActive(false);
		f.inviteIcon.SetActive(false);
	}

	public static GameObject UserPointer(string name)
	{
		// Each pointer name is built as its own prefab.
		return Build.Once(name, () => Host.Prefab(() =>
		{
			GameObject root = new GameObject(name);
			UserPointer pointer = root.AddComponent<UserPointer>();
			pointer.background = Build.Sprite(root, "PointerBackground", "pointer").gameObject;
			pointer.avatar = Build.Texture(root, "Avatar", 0, 10, 2);
			return root;
		}));
	}

	/// <summary>A level's button on the map: number, three stars, lock; a tap opens the level's welcome popup.</summary>
	public static GameObject MissionButton()
	{
		return Build.Once("MissionButton", () => Host.Prefab(() =>
		{
			UISprite sprite = Build.Sprite(null, "MissionButton", "level_button", 0, 0, 3);
			Build.Collider(sprite.gameObject, 100, 100);
			MissionButton button = sprite.gameObject.AddComponent<MissionButton>();
			button.levelLabel = Build.Label(sprite.gameObject, "Number", "", 0, 0, 4);
			button.stars = new UISprite[3];
			// The stars step 40 apart along y=-50: Star1 at x=-40, Star2 at 0, Star3 at 40.
			for (int i = 0; i < 3; i++) button.stars[i] = Build.Sprite(sprite.gameObject, "Star" + (i + 1), "star", -40 + 40 * i, -50, 4);
			button.lockIcon = Build.Sprite(sprite.gameObject, "Lock", "lock", 0, 0, 4).gameObject;
			// Every mission button gets whatever WelcomeScreen returns, so all of them point to
			// the welcome popup built under one name.
			button.welcomeScreenPopup = WelcomeScreen();
			button.friendPointer = UserPointer("FriendPointer");
			return sprite.gameObject;
		}));
	}

	/// <summary>The level intro: title, stars, best score, objective cards, the friends' leaderboard and Play.</summary>
	public static GameObject WelcomeScreen()
	{
		return Build.Once("WelcomeScreenPopup", () => Build.Popup<Popup>("WelcomeScreenPopup", (root, popup) =>
		{
			PressableAvaibling press = root.AddComponent<PressableAvaibling>();
			WelcomeScreenPopup welcome = root.AddComponent<WelcomeScreenPopup>();
			welcome.pressableAvaibling = press;
			welcome.title = Build.Label(root, "Title", "", 0, 300);
			welcome.stars = new UISprite[3];
			// The big stars sit at x=-100, 0 and 100 on y=220, and start disabled.
			for (int i = 0; i < 3; i++)
			{
				welcome.stars[i] = Build.Sprite(root, "Star" + (i + 1), "star_big", -100 + 100 * i, 220);
				welcome.stars[i].enabled = false;
			}
			welcome.bestScore = Build.Label(root, "BestScore", "", 0, 150);
			welcome.getLivesPopup = GetLives();
			welcome.PlayBtn = Build.Button(root, "Play", welcome, "OnPlayButtonClickEvent", 0, -300, 240, 100).gameObject;
			// Close goes through the shared PressableAvaibling, which the leaderboard also gets.
			Build.Button(root, "Close", press, "OnClose", 400, 300);

			WelcomeScreenObjectiveLoader objectives = root.AddComponent<WelcomeScreenObjectiveLoader>();
			objectives.levelBar = Build.Child(root, "LevelBar", 0, 50);
			// An objective slot is a background sprite with a counter label 60 below it.
			objectives.objectiveSlot = Host.Prefab(() =>
			{
				GameObject slot = new GameObject("ObjectiveSlot");
				Build.Sprite(slot, "SlotBackground", "objective_slot");
				Build.Label(slot, "Counter", "", 0, -60);
				return slot;
			});
			// Three card prefabs in this order, one per objective component.
			objectives.objectives = new GameObject[]
			{
				Host.Prefab(() => Card<BugsObjectiveWelcome>("BugsObjectiveWelcome")),
				Host.Prefab(() => Card<SurviveObjectiveWelcome>("SurviveObjectiveWelcome")),
				Host.Prefab(() => Card<BossObjectiveWelcome>("BossObjectiveWelcome"))
			};

			GameObject board = Build.Child(root, "Leaderboards", 0, -120);
			LeaderboardsPopup leaderboards = board.AddComponent<LeaderboardsPopup>();
			welcome.leaderboards = leaderboards;
			leaderboards.pressableAvaibling = press;
			// Leaderboard rows use the default "Friend" row prefab.
			leaderboards.friend = Friend();
			UIPanel scroll = Build.Panel(board, "FriendsScroll", 2);
			scroll.baseClipRegion = new Vector4(0, 0, 600, 240);
			UIScrollView view = scroll.gameObject.AddComponent<UIScrollView>();
			view.movement = UIScrollView.Movement.Vertical;
			leaderboards.grid = Build.Add<UIGrid>(scroll.gameObject, "Grid");
			// The player's own row is built inside the grid, with its own sprite and the same
			// children as a friend row.
			UISprite you = Build.Sprite(leaderboards.grid.gameObject, "You", "friend_row_you");
			you.height = 80;
			FillFriend(you.gameObject, you.gameObject.AddComponent<Friend>());
			leaderboards.you = you.gameObject;
			leaderboards.spinner = Build.Sprite(board, "Spinner", "spinner").gameObject;
			// Invite and Connect share the spot (0, -150).
			leaderboards.inviteButton = Build.Button(board, "InviteFriends", leaderboards, "OnInviteFriendsEvent", 0, -150, 200, 60).gameObject;
			leaderboards.connectButton = Build.Button(board, "Connect", leaderboards, "OnFacebookConnectEvent", 0, -150, 200, 60).gameObject;
			leaderboards.fbLablel = Build.Label(board, "FacebookLabel", "", 0, 150);
			// Three blank 140x140 textures.
			leaderboards.pics = new Texture2D[] { new Texture2D(140, 140), new Texture2D(140, 140), new Texture2D(140, 140) };
		}, 40));
	}

	static GameObject Card<T>(string name) where T : ObjectiveWelcome
	{
		GameObject card = new GameObject(name);
		// A card is only its objective component and an "Icon" texture.
		card.AddComponent<T>();
		Build.Texture(card, "Icon");
		return card;
	}

	/// <summary>A store row: picture, price, title, description, best-value and hot-deal marks, the juice can; tap buys.</summary>
	public static GameObject StoreItem()
	{
		return Build.Once("StoreItem", () => Host.Prefab(() =>
		{
			UISprite row = Build.Sprite(null, "StoreItem", "store_row");
			row.height = 120;
			StoreItem item = row.gameObject.AddComponent<StoreItem>();
			item.pic = Build.Sprite(row.gameObject, "Pic", "", -250);
			item.title = Build.Label(row.gameObject, "Title", "", -100, 20);
			item.description = Build.Label(row.gameObject, "Description", "", -100, -20);
			item.price = Build.Label(row.gameObject, "Price", "", 200);
			item.currency = Build.Label(row.gameObject, "Currency", "", 260);
			// BestValue and HotDeal share (-300, 50).
			item.bestValue = Build.Sprite(row.gameObject, "BestValue", "best_value", -300, 50);
			item.hotDeal = Build.Sprite(row.gameObject, "HotDeal", "hot_deal", -300, 50);
			item.banka = Build.Sprite(row.gameObject, "Can", "juice_can", -180).gameObject;
			Build.Button(row.gameObject, "Buy", item, "OnBuyProductEvent", 230, 0, 160, 80);
			return row.gameObject;
		}));
	}

	/// <summary>A Bugopedia page (InfoPage, or PowerUpPage for the power-ups tab); a swipe on it drags its tab's pages.</summary>
	public static GameObject Page<T>(string name) where T : InfoPage
	{
		return Build.Once(name, () => Host.Prefab(() =>
		{
			GameObject root = new GameObject(name);
			// The 400x400 collider and UIDragScrollView let a swipe on the page drag its tab's
			// scroll view.
			Build.Collider(root, 400, 400);
			root.AddComponent<UIDragScrollView>();
			T page = root.AddComponent<T>();
			page.title = Build.Label(root, "Title", "", 0, 200);
			page.textBody = Build.Label(root, "Body", "", 0, -100);
			page.pic = Build.Texture(root, "Pic", 0, 60);
			page.bugIcon = Build.Texture(root, "BugIcon", -200, 200);
			// Only PowerUpPage types get the extra background, icon and lock widgets. Plain
			// InfoPages keep the four common fields.
			PowerUpPage power = page as PowerUpPage;
			if (power != null)
			{
				power.bg = Build.Sprite(root, "PageBackground", "page_bg", 0, 0, 0);
				power.powerUpIcon = Build.Sprite(root, "Icon", "", -200, 200);
				power.locker = Build.Sprite(root, "Locker", "locker", -200, 200, 3);
				// The locker and the lock text start disabled.
				power.locker.enabled = false;
				power.lockText = Build.Label(root, "LockText", "", 0, -250);
				power.lockText.enabled = false;
			}
			return root;
		}));
	}

	/// <summary>A page dot of a Bugopedia tab: a toggle that centres its page.</summary>
	public static GameObject PageIndicator()
	{
		return Build.Once("PageIndicator", () => Host.Prefab(() =>
		{
			UISprite dot = Build.Sprite(null, "PageIndicator", "page_dot");
			// The 30x30 dot and its collider have the same size, so the whole dot takes taps.
			dot.width = dot.height = 30;
			Build.Collider(dot.gameObject, 30, 30);
			UIToggle toggle = dot.gameObject.AddComponent<UIToggle>();
			IndexOfIndicator index = dot.gameObject.AddComponent<IndexOfIndicator>();
			// The toggle's change event is wired to ToPage on the indicator, with the toggle and
			// its "value" passed to Build.On.
			Build.On(toggle.onChange, index, "ToPage", toggle, "value");
			return dot.gameObject;
		}));
	}

	/// <summary>The developer popup: unlock all levels, lives, old UI, dev labels, reward ad.</summary>
	public static GameObject Dev()
	{
		return Build.Once("DevPopup", () => Build.Popup<DevPopup>("DevPopup", (root, dev) =>
		{
			// The dev popup holds the reward-ad popup and the plain congratulations popup.
			dev.rewardAdPopup = RewardAd();
			dev.congratPopup = Congrat();
			string[] calls = { "OnUnlockAllEvent", "RestoreLives", "OnOldUIEvent", "TurnDevLabels", "ShowRewardAdPopup", "OpenLeaderboard", "ResetAchievements", "FinishLevel" };
			// Each name is both the button's name and the DevPopup method it calls. The rows step
			// down by 80 from y=280, so the eighth (i=7) sits at y=-280, and 70-high buttons leave
			// 10 between rows.
			for (int i = 0; i < calls.Length; i++) Build.Button(root, calls[i], dev, calls[i], 0, 280 - 80 * i, 300, 70);
			Build.Button(root, "Close", dev, "SM_ClosePopup", 400, 300);
		}));
	}
}
