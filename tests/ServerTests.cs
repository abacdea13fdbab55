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

	// One device signs in and uploads its stars; a fresh device signing in as the same user gets them.
	[Fact]
	public void ProgressGoesUpFromOneDeviceAndDownToAnother()
	{
		const string stars = "{\"1\":\"3\",\"2\":\"2\"}";
		Boot.Start();
		Boot.Server();
		PlayerPrefs.SetString("Stars for levels", stars);
		MainMenu();
		FacebookController.Instance.LoginWithPlugin();
		Assert.True(Boot.Answered(() => PlayerPrefsExt.GetInt("UserId", -1) != -1));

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
}
