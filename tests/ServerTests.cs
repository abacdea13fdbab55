using System;
using System.Net.Http;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>The game's server stand-in answering src's own requests (issues 9 and 12).</summary>
public class ServerTests
{
	static void MainMenu()
	{
		Assert.True(Boot.Until(() => Application.loadedLevelName == "MainMenu" && LoadingShader.Loaded));
		Boot.Frames(1);
	}

	// The Facebook button, the login popup, the plugin, then user/facebook: a first sign-in (201).
	[Fact]
	public void SignInStoresTheAuthtokenAndAuthenticates()
	{
		Boot.Start();
		Boot.Server();
		MainMenu();
		int juice = Inventory.Instance.Juice;
		if (Boot.Find("Facebook") == null) Boot.Do("tap Back");
		Boot.Do("tap Facebook");
		Boot.Do("tap Yes");
		Assert.True(Boot.Answered(() => FacebookController.IsAuthenticated));
		Assert.NotEqual("", PlayerPrefsExt.GetString("authtoken"));
		Assert.Equal(Boot.FacebookUserName, FacebookController.Instance.UserName);
		Assert.Equal(juice + GameSettings.Data.juiceOnSignIn, Inventory.Instance.Juice);
	}

	// A device with these stars signs in and uploads them; returns the user id it is then linked to.
	static int Upload(string stars)
	{
		Boot.Start();
		Boot.Server();
		PlayerPrefs.SetString("Stars for levels", stars);
		MainMenu();
		FacebookController.Instance.LoginWithPlugin();
		Assert.True(Boot.Answered(() => PlayerPrefsExt.GetInt("UserId", -1) != -1));
		return PlayerPrefsExt.GetInt("UserId", -1);
	}

	// One device signs in and uploads its stars; a fresh device signing in as the same user gets them.
	[Fact]
	public void ProgressGoesUpFromOneDeviceAndDownToAnother()
	{
		const string stars = "{\"1\":\"3\",\"2\":\"2\"}";
		Upload(stars);

		Boot.Start();
		Boot.Server(true);
		MainMenu();
		Assert.Equal("", PlayerPrefs.GetString("Stars for levels"));
		FacebookController.Instance.LoginWithPlugin();
		Assert.True(Boot.Answered(() => PlayerPrefs.GetString("Stars for levels") == stars));
	}

	// A request without an authtoken (and no Facebook user to sign in again) and one with a bad signature.
	[Fact]
	public void RequestsWithoutAuthtokenOrWithABadSignatureAreRefused()
	{
		Boot.Start();
		Boot.Server();
		FacebookAndroid.localAccessToken = "";
		MainMenu();
		ProgressDataResponse answer = null;
		Request request = NetworkController.Instance.CreateRequest();
		NetworkController.Instance.GenericSend<ProgressDataResponse>(request, NetworkController.BASE_URL + "user/progress", r => answer = r, null);
		Assert.True(Boot.Answered(() => answer != null));
		Assert.Equal(Response.CODE_AUTHREQUIRED, answer.code);
		Assert.Null(answer.progressData);

		using HttpClient http = new HttpClient();
		string form = "sr=" + Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes("token=" + Boot.FacebookToken))) + "&rs=AAAA";
		string text = http.PostAsync(NetworkController.BASE_URL + "user/facebook",
			new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;
		Assert.Equal(Response.CODE_AUTHFAILURE, (int)text.hashtableFromJson()["c"]);
	}

	// A friend signs in on his device and posts his scores; the player's device then shows him on the map at his furthest
	// level and in the level 1 intro's leaderboard, and the player only in his own "You" row.
	[Fact]
	public void FriendsSeeWhatAFriendPosted()
	{
		Boot.Start();
		Boot.Server();
		FacebookAndroid.localAccessToken = "friend-token";
		FacebookAndroid.localUserId = "1002";
		PlayerPrefs.SetString("Score for levels", "{\"1\":\"330\",\"2\":\"482\"}");
		MainMenu();
		// The map brings up LevelsSettings, which posts the stored scores at sign-in.
		Boot.Do("tap Play");
		FacebookController.Instance.LoginWithPlugin();
		Assert.True(Boot.Answered(() => FacebookController.IsAuthenticated && FacebookController.Instance.GetComponents<Request>().Length == 0));

		Boot.Start();
		Boot.Server(true);
		PlayerPrefs.SetString("Score for levels", "{\"1\":\"400\"}");
		MainMenu();
		FacebookController.Instance.LoginWithPlugin();
		Assert.True(Boot.Answered(() => FacebookController.IsAuthenticated));
		Boot.Do("tap Play");
		Assert.True(Boot.Answered(() => Boot.Find("Level 2").GetComponentInChildren<UserPointer>() != null), Program.Show());
		Assert.Null(Boot.Find("Level 1").GetComponentInChildren<UserPointer>());
		Boot.Do("tap Level 1");
		Assert.True(Boot.Answered(() => Boot.Find("Leaderboards").GetComponentsInChildren<Friend>().Length > 1), Program.Show());
		Friend[] rows = Boot.Find("Leaderboards").GetComponentsInChildren<Friend>();
		Assert.Equal(2, rows.Length);
		Assert.Equal("330", Assert.Single(rows, f => f.name != "You").score.text);
		Assert.NotNull(Boot.Find("InviteFriends"));
		Assert.Null(Boot.Find("Connect"));
	}

	// A device linked to another account signs in with nothing done locally: it takes this account's cloud copy, as at a
	// first sign-in.
	[Fact]
	public void ADeviceLinkedToAnotherAccountTakesThisAccountsProgress()
	{
		const string stars = "{\"1\":\"3\"}";
		int id = Upload(stars);

		Boot.Start();
		Boot.Server(true);
		PlayerPrefsExt.SetInt("UserId", id + 1);
		MainMenu();
		FacebookController.Instance.LoginWithPlugin();
		Assert.True(Boot.Answered(() => PlayerPrefs.GetString("Stars for levels") == stars));
		Assert.Equal(id, PlayerPrefsExt.GetInt("UserId", -1));
	}

	// The friends' map is refused while signed out; signing in afterwards fetches it and completes.
	[Fact]
	public void ARefusedFriendMapIsFetchedAgainAtSignIn()
	{
		Boot.Start();
		Boot.Server();
		FacebookAndroid.localAccessToken = "";
		MainMenu();
		FacebookController.Instance.fetchLeaderboardsForFriendMap();
		Assert.True(Boot.Answered(() => FacebookController.Instance.GetComponent<Request>() == null));
		FacebookAndroid.localAccessToken = Boot.FacebookToken;
		FacebookController.Instance.LoginWithPlugin();
		Assert.True(Boot.Answered(() => FacebookController.IsAuthenticated));
		Assert.True(Boot.Answered(() => FacebookController.Instance.GetComponent<Request>() == null));
		Assert.NotNull(FacebookController.Instance.friendmapLeaderboards);
	}

	// On a first launch a shop made on first use, with no catalogue cached or configured, fetches the server's.
	[Fact]
	public void AShopMadeOnFirstUseFetchesTheCatalogue()
	{
		Boot.Fresh();
		Boot.Server();
		Assert.True(Boot.Answered(() => ShopManager.Instance.Find("juice_small") != null));
	}
}
