/*
 * Connects the game to Facebook through the Prime31 Android plugin and to the game server's
 * Facebook endpoints. A single persistent instance subscribes to plugin events. When a session
 * opens, FacebookMe posts the token to the server, and OnLogin stores the returned ids and tokens,
 * marks the user authenticated, loads the avatar, and fetches leaderboards, friend-map scores and
 * friends. Actions that need a login park a callback in actionAfterLogin, which OnLogin runs once
 * and then clears. Invites, gifts and shares open plugin dialogs, and Logout with LocalCleanup
 * drops all cached and stored data. The classes at the end parse server JSON into leaderboard and
 * level data.
 */
using Prime31;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class FacebookController : MonoBehaviour
{
	/// <summary>
	/// These are relative endpoint paths; every request appends one to NetworkController.BASE_URL.
	/// </summary>
	public const string METHOD_FACEBOOK = "user/facebook";
	public const string METHOD_LEADERBOARDS = "leaderboard/facebook";
	public const string METHOD_LEADERBOARD_UPDATE = "leaderboard/update";
	public const string METHOD_LEADERBOARDS_FRIENDMAP = "leaderboard/facebook/friendmap";
	
	/// <summary>
	/// Sent as object_id in both the "send" and "askfor" life requests, so both dialogs refer to
	/// the same object.
	/// </summary>
	public readonly static string FacebookObjectIdLife = "YOUR_FACEBOOK_LIFE_OBJECT_ID";
	static FacebookController _instance;
	/// <summary>
	/// Lazy singleton: creating the component runs Awake at once, which registers it as _instance,
	/// keeps it across scenes and adds the loading blocker.
	/// </summary>
	public static FacebookController Instance
	{
		get
		{
			if(_instance == null)
			{
				GameObject  go = new GameObject("FacebookController");
		   		_instance = go.AddComponent<FacebookController>();
		  	}
			
			return _instance;
		}
	}

	static bool authenticated;
	/// <summary>
	/// The setter broadcasts "OnAuthentication" only when the value actually changes, so setting
	/// the same value again is silent.
	/// </summary>
	public static bool IsAuthenticated
	{
		get { return authenticated; }
		set
		{
			if(authenticated != value)
			{
				authenticated = value;
				Messenger.Broadcast<bool>("OnAuthentication", authenticated);
			}
		}
	}
	
	Texture2D myAvatarTexture;
	/// <summary>
	/// Falls back to defaultAvatarTexture until a profile image arrives; only the setter broadcasts
	/// "UserAvatarChanged".
	/// </summary>
	public Texture2D MyAvatarTexture
	{
		get
		{
			if(myAvatarTexture != null)
				return myAvatarTexture;
			
			return defaultAvatarTexture;
		}
		private set 
		{ 
			myAvatarTexture = value;
			Messenger.Broadcast("UserAvatarChanged");
		}
		}
	
	public Texture2D defaultAvatarTexture;
	
	public GameObject loginPopup;
	public GameObject askFriendsPopup;
	public GameObject connectPopup;
	public GameObject dailyPopup;
	public GameObject congratLoginPopup;

	public AnaliticsEventTrigger inviteFriendTrigger;
	public AnaliticsEventTrigger loginTrigger;
	public AnaliticsEventTrigger shareScoreTrigger;
	public AnaliticsEventTrigger sendGiftTrigger;
	public AnaliticsEventTrigger askLivesTrigger;
	
	/// <summary>
	/// Base for the Open Graph object URLs built in the share dialogs.
	/// </summary>
	public string OperGraphsUrl = NetworkController.BASE_URL + "opengraph/";
	
	public string UserName = string.Empty;
	/// <summary>
	/// Keyed by level id; OnLeaderbords overwrites only the levels present in each response.
	/// </summary>
	public Dictionary<int, List<PlayerInfo>> leaderboards = new Dictionary<int, List<PlayerInfo>>();
	public List<LevelInfo> friendmapLeaderboards = new List<LevelInfo>();
	public List<FacebookFriend> ingameFriends = new List<FacebookFriend>();
	public Dictionary<string, Texture2D> cachedLeaderboardsAvatars = new Dictionary<string, Texture2D>();
	
	/// <summary>
	/// Holds "askfor" requests answered by sending a life; they are deleted on Facebook only after
	/// the send dialog completes, and dropped if it fails.
	/// </summary>
	List<UserRequest> askMessagesToDelete = new List<UserRequest>();
	public List<UserRequest> userRequests = new List<UserRequest>();

	/// <summary>
	/// Pending work for the next successful server login; OnLogin runs it at most once and clears
	/// it, and OnLoginFailed also clears it.
	/// </summary>
	public Callback actionAfterLogin;
	public Callback actionAfterReauthorization;
	/// <summary>
	/// Set only by LoginWithPlugin, so the congratulation popup appears for user-started logins and
	/// not for the automatic login in Start.
	/// </summary>
	bool showCongratLogin = false;
	

	/// <summary>
	/// The first instance persists and holds a loading blocker until CloseBlocker or Start releases
	/// it; any later copy destroys its own GameObject.
	/// </summary>
	void Awake()
	{
		if(_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
			LoadingShader.AddBlocker(this);
		}
		else
		    Destroy(gameObject);
	}
	
#region Unity Messengers

	void Start()
	{
		FacebookAndroid.init(true);
		
		// Logs in automatically when a token exists and the network is up; otherwise no login
		// response will come, so the blocker is released here.
		if(!string.IsNullOrEmpty(GetFacebookToken()) && DeviceUtils.IsNetworkReachable) facebookLogin();
		else LoadingShader.RemoveBlocker(this);
	}
	
	private void OnEnable()
	{
		// Listen to all impoertant events to be notified of success or failure
		FacebookManager.sessionOpenedEvent += facebookLogin;
		FacebookManager.loginFailedEvent += facebookLoginFailed;
		FacebookManager.dialogCompletedWithUrlEvent += dialogCompletedWithUrlEvent;
		FacebookManager.dialogFailedEvent += dialogFailedEvent;
		FacebookManager.reauthorizationSucceededEvent += reauthorizationSucceeded;
		FacebookManager.reauthorizationFailedEvent += reauthorizationFailed;
		
		// Handlers are attached before the FacebookManager component is created.
		new  GameObject("FacebookManager").AddComponent<FacebookManager>();
	}
	
	
	private void OnDisable()
	{
		// Remove all the event handlers
		FacebookManager.sessionOpenedEvent -= facebookLogin;
		FacebookManager.loginFailedEvent -= facebookLoginFailed;
		FacebookManager.dialogCompletedWithUrlEvent -= dialogCompletedWithUrlEvent;
		FacebookManager.dialogFailedEvent -= dialogFailedEvent;
		FacebookManager.reauthorizationSucceededEvent -= reauthorizationSucceeded;
		FacebookManager.reauthorizationFailedEvent -= reauthorizationFailed;
	}
	
#endregion
	
#region Request-Response pattern
	
	//Login
	
	public void Login()
	{
		// The default path shows the login popup, and confirming it starts plugin login with the
		// congratulation flag set.
		Login(new Callback(LoginWithPlugin));
	}
	
	public void Login(Callback handler)
	{
		if(!this.isNetworkReachable()) return;
		
			// loginPopupWasSeen is set by a successful OnLogin; after that, the popup also
			// receives the "LoginSecondTime" message.
			if(PlayerPrefsExt.GetInt("loginPopupWasSeen") == 0)
				ShowLoginPopup(handler);
			else
			{
				GameObject go = ShowLoginPopup(handler);
				go.SendMessage("LoginSecondTime");
			}
	}
	
	private GameObject ShowLoginPopup(Callback handler)
	{
		// If the settings popup is on top, it is closed first so the login popup replaces it.
		if(PopupStack.CurrentPopup != null && PopupStack.CurrentPopup.GetComponent<SettingsPopup>() != null)
			PopupStack.Instance.ClosePopup(); //close settings popup
		
		GameObject go = NGUITools.AddChild(PopupStack.Instance.UIRoot, loginPopup);
		// Confirming closes the popup before running the handler, so the handler may open another
		// popup on a clean stack.
		go.GetComponent<Popup>().onChoice1 = ()=>{ 
			PopupStack.Instance.ClosePopup(); 
			handler(); 
		};
		PopupStack.Instance.OpenPopup(go);
		return go;
	}
	
	public void ConnectToFacebook()
	{
		Messenger.Broadcast("FacebookConnectOpened");
		
		GameObject go = NGUITools.AddChild(PopupStack.Instance.UIRoot, connectPopup);
		go.GetComponent<Popup>().onChoice1 = ()=>{ 
			PopupStack.Instance.ClosePopup(); 
			LoginWithPlugin(); 
		};
		PopupStack.Instance.OpenPopup(go);
	}
	
	public void LoginWithPlugin()
	{
		LoginWithPluginAction();
		showCongratLogin = true;
	}
	
	private void LoginWithPluginAction()
	{
		// Only the user_friends read permission is requested; a successful session raises
		// sessionOpenedEvent, which leads to FacebookMe.
		FacebookAndroid.setSessionLoginBehavior(FacebookSessionLoginBehavior.SSO_WITH_FALLBACK);
		FacebookAndroid.loginWithReadPermissions(new string[]{"user_friends"});
	}
	
	/// <summary>
	/// Prefers the token saved by OnLogin, then the plugin's current access token, else an empty
	/// string. For example, after LocalCleanup deletes "token", this returns whatever the plugin
	/// still holds.
	/// </summary>
	public string GetFacebookToken()
	{
		string authToken = PlayerPrefsExt.GetString("token");
		if(string.IsNullOrEmpty(authToken))
		{
			authToken = FacebookAndroid.getAccessToken();
			if(string.IsNullOrEmpty(authToken))
				authToken = string.Empty;
		}
		return authToken; 
	}
	
	void facebookLogin()
	{
		FacebookMe();
	}
	
	void facebookLoginFailed( P31Error error )
	{
		Debug.Log("Facebook login failed: " + error );
	}
	
	void facebookDidLogoutEvent()
	{
	}

	/// <summary>
	/// Completing any dialog deletes every queued "askfor" request; the queue is cleared
	/// immediately, while each deletion finishes asynchronously.
	/// </summary>
	void dialogCompletedWithUrlEvent( string url )
	{
		foreach(UserRequest request in askMessagesToDelete)
			RemoveRequest(request);
		
		askMessagesToDelete.Clear();
	}
	
	/// <summary>
	/// On failure the queue is discarded, so those requests stay on Facebook and can be answered
	/// again.
	/// </summary>
	void dialogFailedEvent( P31Error error )
	{
		Debug.Log("dialogFailedEvent: " + error);
		if(askMessagesToDelete.Count > 0) 
			askMessagesToDelete.Clear();
	}
	
	void reauthorizationSucceeded()
	{
		if(actionAfterReauthorization != null) 
			actionAfterReauthorization();
	}
	
	void reauthorizationFailed( P31Error error )
	{
		Debug.Log("reauthorizationFailed: " + error);
		actionAfterReauthorization = null;
	}
	
	public Request loginRequest;

	public void FacebookMe()
	{		
		// Each call adds a new Request component; loginRequest is kept so that CloseBlocker()
		// without arguments can close its blocker.
		Request req = gameObject.AddComponent<Request>();
		loginRequest = req;
		
		if(LoadingShader.Loaded) req.blockerMessage = "msg_SigningIn";
		
		req.UseToken();
		req.AddField("token", GetFacebookToken());
		// A server reply goes to OnLogin and a network failure goes to OnLoginFailed, and both
		// release the blockers.
		NetworkController.Instance.GenericSend<AuthResponse>(req, NetworkController.BASE_URL + FacebookController.METHOD_FACEBOOK, new Callback<AuthResponse>(OnLogin), new Callback(OnLoginFailed));
	}
	
	void CloseBlocker()
	{
		CloseBlocker(null);
	}
	
	/// <summary>
	/// Releases the loading blocker from Awake and the request blocker, using loginRequest when no
	/// request is given.
	/// </summary>
	void CloseBlocker(Request req)
	{
		LoadingShader.RemoveBlocker(this);
		
		if(req == null) PopupStack.Instance.CloseRequestBlocker(loginRequest);
		else PopupStack.Instance.CloseRequestBlocker(req); 
	}
	
	void OnLoginFailed()
	{
		// Dropping the pending action keeps a stale share from firing on some later login.
		actionAfterLogin = null;
		CloseBlocker();
		PopupStack.Instance.ShowError(Localization.Get("error_internetNotReachable"));
	}
	
	void OnLogin(AuthResponse response)
	{
		CloseBlocker(response.request);
		loginTrigger.TriggerEvent();
		
		// An empty authtoken leaves the previously stored value in place.
		if(!string.IsNullOrEmpty(response.authtoken))
			PlayerPrefsExt.SetString("authtoken", response.authtoken);
		
		PlayerPrefsExt.Save();
		
		// CODE_CREATED marks a new account, which gets the one-time sign-in juice; the new total
		// is persisted at once.
		if(response.code == Response.CODE_CREATED)
		{
			Inventory.Instance.AddJuice(GameSettings.Data.juiceOnSignIn);
			PlayerPrefsExt.SetInt("Juice", Inventory.Instance.Juice);
			PlayerPrefsExt.Save();
		 }
		
		// Both created and OK count as success; any other code falls through to Logout, which
		// wipes local state.
		if(response.code == Response.CODE_CREATED || response.code == Response.CODE_OK)
		{
			PlayerPrefsExt.SetInt("user_id", response.userId);
			PlayerPrefsExt.SetString("token", response.facebookToken);
			PlayerPrefsExt.SetInt("loginPopupWasSeen", 1);
			PlayerPrefsExt.Save();
			
			//show congrats popup
			if(showCongratLogin)
			{
				GameObject go = NGUITools.AddChild(PopupStack.Instance.UIRoot, congratLoginPopup);
				PopupStack.Instance.OpenPopup(go);
				if(response.code != Response.CODE_CREATED) go.SendMessage("LoginSecondTime");
				showCongratLogin = false;
			}
			
			// The avatar loads asynchronously, and the property setter broadcasts when it arrives.
			Facebook.instance.fetchProfileImageForUserId(response.facebook_id, (tex2d)=>{ MyAvatarTexture = tex2d; });		
			
			// Data fetches start before IsAuthenticated turns true, so "OnAuthentication"
			// listeners run while these requests are in flight.
			FetchInfo();
			
			UserName = response.userName;
			IsAuthenticated = true;
			
			if(actionAfterLogin != null) actionAfterLogin();
		}
		else
		{
			Logout();
		}
		
		actionAfterLogin = null;
	}
	
	/// <summary>
	/// Fetches only collections that are still empty, so later logins reuse cached data until
	/// LocalCleanup replaces them with empty ones.
	/// </summary>
	public void FetchInfo()
	{
		if(leaderboards.Count == 0) fetchAllLeaderboards();
		if(friendmapLeaderboards.Count == 0) fetchLeaderboardsForFriendMap();
		if(ingameFriends.Count == 0) fetchIngameFriends();
	}
	
	void fetchAllLeaderboards()
	{
		Request req = gameObject.AddComponent<Request>();
		req.UseToken();
		NetworkController.Instance.GenericSend<LeaderboardsResponse>(req, NetworkController.BASE_URL + FacebookController.METHOD_LEADERBOARDS, new Callback<LeaderboardsResponse>(OnLeaderbords));
	}
	
	/// <summary>
	/// Same endpoint as the full fetch, narrowed by "n"; id 7 sends "level_7", and the reply merges
	/// through OnLeaderbords.
	/// </summary>
	public void fetchLeaderboardsForLevel(int id)
	{
		Request req = gameObject.AddComponent<Request>();
		req.UseToken();
		req.AddField("n", "level_" + id);
		NetworkController.Instance.GenericSend<LeaderboardsResponse>(req, NetworkController.BASE_URL + FacebookController.METHOD_LEADERBOARDS, new Callback<LeaderboardsResponse>(OnLeaderbords));
	}
	
	/// <summary>
	/// Responses that are not OK are ignored without a broadcast, and existing entries stay as they
	/// were.
	/// </summary>
	void OnLeaderbords(LeaderboardsResponse response)
	{
		if(response.code == Response.CODE_OK)
		{
			foreach(LevelInfo lvl in response.levels)
				leaderboards[lvl.levelId] = lvl.players;
			
			Messenger.Broadcast("OnLeaderboardsUpdated");
		}
	}

	public void UpdateUserScore(int levelId, int score)
	{
		Request req = gameObject.AddComponent<Request>();
		req.UseToken();
		
		// Example: levelId 12 and score 3400 send sc = {"level_12":3400}; no response callback is
		// registered.
		Dictionary<string, object> scores = new Dictionary<string, object>();
		scores[ "level_" + levelId] = score;
		req.AddField("sc", MiniJsonExtensions.toJson(scores));
		
		NetworkController.Instance.GenericSend<Response>(req, NetworkController.BASE_URL + METHOD_LEADERBOARD_UPDATE);
	}
	
	public void UpdateUserScoresForLevels(Dictionary<string, object> scores)
	{
		Request req = gameObject.AddComponent<Request>();
		req.UseToken();
		
		// Sends the whole dictionary as a single sc JSON field, covering several levels in one
		// request.
		req.AddField("sc", MiniJsonExtensions.toJson(scores));
		
		NetworkController.Instance.GenericSend<Response>(req, NetworkController.BASE_URL + METHOD_LEADERBOARD_UPDATE);
	}
	
	public void fetchLeaderboardsForFriendMap()
	{
		Request req = gameObject.AddComponent<Request>();
		req.UseToken();
		NetworkController.Instance.GenericSend<LeaderboardsResponse>(req, NetworkController.BASE_URL + METHOD_LEADERBOARDS_FRIENDMAP, new Callback<LeaderboardsResponse>(OnFriendmapLeaderbords));
	}
	
	void OnFriendmapLeaderbords(LeaderboardsResponse response)
	{
		// Replaces the whole list; a null levels value keeps the previous one.
		if(response.code == Response.CODE_OK && response.levels != null)
		{
			friendmapLeaderboards = response.levels;
			Messenger.Broadcast("OnFriendmapLeaderboardsUpdated");
		}
	}
	
	/// <summary>
	/// Both bounds are inclusive: start 1 and end 10 return levels 1 through 10 in stored list
	/// order.
	/// </summary>
	public List<LevelInfo> GetFriendsRange(int start, int end)
	{
		List<LevelInfo> range = new List<LevelInfo>();
		
		if(friendmapLeaderboards != null)
		{
			foreach(LevelInfo level in friendmapLeaderboards)
			{
				if(start <= level.levelId && level.levelId <= end )
				{
					range.Add(level);
				}
			}
		}
		
		return range;
	}
	
	public void SharePowerupStory(string powerup)
	{
		if(!this.isNetworkReachable()) return;
			
		Callback action = () => {
			OpenPowerupStoryPopup(powerup);
		};
		
		// When logged out, confirming the popup starts plugin login without the congratulation
		// flag and parks the share in actionAfterLogin for OnLogin.
		if(IsAuthenticated) action();
		else Login(new Callback(()=>{ 
			LoginWithPluginAction();
			actionAfterLogin = new Callback(()=>{ 
				OpenPowerupStoryPopup(powerup);
			}); 
		}));
	}
	
	void OpenPowerupStoryPopup(string powerup)
	{
		// The Open Graph property is a page URL carrying the escaped powerup name and the build
		// number, wrapped as JSON in action_properties.
		Dictionary<string, object> properties =  new Dictionary<string, object>()
		{
			{"powerup", OperGraphsUrl + "powerup?name="+WWW.EscapeURL(powerup)+"&build="+Version.BuildNumber}
		};
		Dictionary<string, string> parameters = new Dictionary<string, string>()
		{
			{"action_type", "bugjamadventure:unlocked"},
			{"action_properties", MiniJsonExtensions.toJson(properties)}
		};
		
		FacebookAndroid.showDialog("share_open_graph", parameters);
	}
	
	public void ShareBestScoreStory(int level, int score)
	{		
		if(!this.isNetworkReachable()) return;
		
		Callback action = () => {
			OpenBestScoreStoryPopup(level, score);
		};
		
		if(IsAuthenticated) action();
		else Login(new Callback(()=>{ 
			LoginWithPluginAction();
			actionAfterLogin = new Callback(()=>{ 
				OpenBestScoreStoryPopup(level, score);
			}); 
		}));
	}
	
	void OpenBestScoreStoryPopup(int level, int score)
	{
		// The analytics event fires when the dialog opens, whether or not the user posts.
		shareScoreTrigger.TriggerEvent();
		
		Dictionary<string, object> properties =  new Dictionary<string, object>()
		{
			{"level", OperGraphsUrl + "level?lid="+WWW.EscapeURL(level.ToString())+"&score="+WWW.EscapeURL(score.ToString())+"&build="+Version.BuildNumber}
		};
		Dictionary<string, string> parameters = new Dictionary<string, string>()
		{
			{"action_type", "bugjamadventure:beat"},
			{"action_properties", MiniJsonExtensions.toJson(properties)}
		};
		
		FacebookAndroid.showDialog("share_open_graph", parameters);
	}
	
	public void AskForExtraLife()
	{
		// When logged out, this only starts login; the user has to ask again afterwards.
		if(!IsAuthenticated)
		{
			Login();
			return;
		}
		
		// Added under PopupStack's object directly instead of through OpenPopup.
		NGUITools.AddChild(PopupStack.Instance.gameObject, askFriendsPopup, Vector3.zero);
	}
	
	public void fetchIngameFriends()
	{              
		//Request imported users of app
		Facebook.instance.graphRequest("me/friends?fields=id,name,picture.width(140).height(140),first_name&limit=25", HTTPVerb.GET, onIngameFriends);
	}
	
	void onIngameFriends(string error, object result)
	{
		if(error != null) 
		{
			Debug.LogError(error);
		}
		else
		{
			ParseFacebookFriendsResponse(result, ingameFriends);
		}
	}

	/// <summary>
	/// Clears the target list first. Each entry is turned back into text and reparsed by MiniJson;
	/// an entry that fails to parse still adds a default FacebookFriend.
	/// </summary>
	void ParseFacebookFriendsResponse(object result, List<FacebookFriend> friends)
	{
		friends.Clear();
		
		IDictionary resultDictionary = result as IDictionary; 
		IList dataList = resultDictionary["data"] as IList;
		
		foreach(object data in dataList)
		{
			FacebookFriend friend = new FacebookFriend();
			Hashtable dataHt = MiniJsonExtensions.hashtableFromJson(data.ToString());
			if(dataHt != null) friend.FromJson(dataHt);

			friends.Add(friend);
		}
	}
	
	public void InviteFriend(string id)
	{
		if(!this.isNetworkReachable()) return;
			
		if(!IsAuthenticated)
		{
			Login();
			return;
		}
		
		inviteFriendTrigger.TriggerEvent();
		
		Dictionary<string, string> parameters = new Dictionary<string, string>()
		{
			{"to", id},
			{"message", Localization.Get("msg_invite")},
			{"title", Helper.Truncate(Localization.Get("msg_inviteTitle"), 50)}
		};
		
		FacebookAndroid.showDialog("apprequests", parameters);
	}
	
	public void InviteSuggestedFriends()
	{
		if(!this.isNetworkReachable()) return;
			
		if(!IsAuthenticated)
		{
			Login();
			return;
		}
		inviteFriendTrigger.TriggerEvent();
		
		Dictionary<string, string> parameters = new Dictionary<string, string>()
		{
			{"message", Localization.Get("msg_invite")},
			{"filters", "app_non_users"},
			{"title", Helper.Truncate(Localization.Get("msg_inviteTitle"), 50)}
		};
		
		FacebookAndroid.showDialog("apprequests", parameters);
	}
	
	/// <summary>
	/// Stored as DateTime.ToString text and read back with Convert.ToDateTime; the MinValue default
	/// makes the first check pass.
	/// </summary>
	DateTime dailyPopupTimer
	{
		get
		{
			string key = "DailyPopupTimer";
			DateTime defaultValue = DateTime.MinValue;
			string timeStr = PlayerPrefsExt.GetString(key, defaultValue.ToString());
			return Convert.ToDateTime(timeStr);
		}
		set
		{
			PlayerPrefsExt.SetString("DailyPopupTimer", value.ToString());
			PlayerPrefsExt.Save();
		}
	}
	
	public void ShowDailyPopup()
	{
		if(!IsAuthenticated) return;
		
		// Example: with 24 refill hours, a popup last shown 10 hours ago returns here. An empty
		// friends list also skips the popup.
		TimeSpan delta = DateTime.Now.Subtract(dailyPopupTimer);
		if(delta.TotalHours < GameSettings.Instance.dailyPopupRefillHours || ingameFriends.Count == 0) return;
		
		NetworkController.Instance.CheckConnectionState();
		StartCoroutine(CheckInternetConnection());
	}
	
	//We need to wait up to 2 seconds 
	IEnumerator CheckInternetConnection()
	{
		// Polls IsConnectedToInternet once per frame for up to 2 seconds of Time.deltaTime. If no
		// connection appears, the timer is not updated, so the next ShowDailyPopup tries again.
		float timeout = 2f;
		for(float t = 0; t < timeout; t+= Time.deltaTime)
		{
			if(NetworkController.Instance.IsConnectedToInternet)
			{
				// Reuses an existing DailyPopup instead of stacking a second one.
				if(DailyPopup.Instance == null)
					DailyPopup.Instance = NGUITools.AddChild(PopupStack.Instance.gameObject, dailyPopup, Vector3.zero);
				
				dailyPopupTimer = DateTime.Now;
				break;
			}
			yield return 0;
		}
	}
	
	public void SendALife(List<string> ids)
	{
		// Joins ids with ", ", so ["1","2"] becomes the "to" value "1, 2".
		SendALife(string.Join(", ", ids.ToArray()));
	}
	
	public void SendALife(string id)
	{
		if(!this.isNetworkReachable()) return;
			
		sendGiftTrigger.TriggerEvent();
		
		Dictionary<string, string> parameters = new Dictionary<string, string>()
		{
			{"to", id},
			{"message", Localization.Get("msg_sendALife")},
			{"action_type", "send"},
			{"object_id", FacebookObjectIdLife},
			{"title", Helper.Truncate(Localization.Get("msg_sendALifeTitle"), 50)}
		};
		
		FacebookAndroid.showDialog("apprequests", parameters);
	}
	
	public void AskForALife(List<string> ids)
	{
		AskForALife(string.Join(", ", ids.ToArray()));
	}
	
	public void AskForALife(string id)
	{
		if(!this.isNetworkReachable()) return;
			
		askLivesTrigger.TriggerEvent();
		
		Dictionary<string, string> parameters = new Dictionary<string, string>()
		{
			{"to", id},
			{"message", Localization.Get("msg_askForALife")},
			{"action_type", "askfor"},
			{"object_id", FacebookObjectIdLife},
			{"title", Helper.Truncate(Localization.Get("msg_askForALifeTitle"), 50)}
		};
		
		FacebookAndroid.showDialog("apprequests", parameters);
	}

	public void FetchUserRequests()
	{
		Facebook.instance.graphRequest("me/apprequests?fields=action_type,message,from,object", HTTPVerb.GET, onUserRequests);
	}
	
	void onUserRequests(string error, object result)
	{
		if(error != null)
		{
			Debug.LogError(error);
		}
		else
		{
			ParseUserRequest(result);
			Messenger.Broadcast("OnUserRequests");
		}
	}
	
	public void ParseUserRequest(object result)
	{
		// Assigns a new list instead of clearing, so anyone holding the old list keeps its
		// contents.
		userRequests = new List<UserRequest>();
		
		IDictionary resultDictionary = result as IDictionary; 
		IList dataList = resultDictionary["data"] as IList;

		foreach(object data in dataList)
		{
			UserRequest request = new UserRequest();
			Hashtable dataHt = MiniJsonExtensions.hashtableFromJson(data.ToString());
			if(dataHt != null) request.FromJson(dataHt);
			
			userRequests.Add(request);
		}
	}
	
	public void AcceptUserRequests(List<UserRequest> requests)
	{
		List<string> ids = new List<string>();
		foreach(UserRequest request in requests)
		{
			// "askfor" requests are answered together by one send dialog and deleted only after it
			// completes; "send" requests grant a life and are deleted right away. Any other type
			// is ignored.
			if(request.actionType == "askfor")
			{
				ids.Add(request.friend.id);
				askMessagesToDelete.Add(request);
			}
			else if(request.actionType == "send")
			{
				LivesController.Instance.AddLives(1);
				RemoveRequest(request);
			}
		}
		
		if(ids.Count > 0) SendALife(ids);
	}

	public void RemoveRequest(UserRequest request)
	{
		// Deletes the request on Facebook by its id. On success it removes the request from
		// userRequests and its row from the SelectionPopup, then broadcasts "OnRemoveMessage".
		Facebook.instance.graphRequest(request.id, HTTPVerb.DELETE, (error, result)=>{
			
			if(error != null)
			{
				Debug.LogError(error);
			}
			else 
			{
				IDictionary resultDictionary = result as IDictionary; 
				bool success = (bool)resultDictionary["success"];
				if(success)
				{
					if(userRequests.Contains(request)) userRequests.Remove(request);
				
					request.gameobject.GetComponentInParent<SelectionPopup>().RemoveFriend(request.gameobject);
					// Destroy takes effect at the end of the frame, so detaching first removes the
					// row from its parent's children immediately.
					request.gameobject.transform.parent = null;
					Destroy(request.gameobject);
					Messenger.Broadcast("OnRemoveMessage");
				}
				else
				{
					Debug.LogError("error");
				}
			}
			
		});
	}
	
#endregion
	
	public void Logout()
	{
		//Logging out from facebook
		FacebookAndroid.logout();
		
		LocalCleanup();
		
		// Clears local state before the authentication change is broadcast, so listeners see empty
		// data.
		IsAuthenticated = false;
	}
	
	/// <summary>
	/// Replaces the collections with new empty ones so that FetchInfo fetches again. It writes the
	/// avatar field directly, so no "UserAvatarChanged" is sent, and it deletes the stored ids and
	/// tokens.
	/// </summary>
	public void LocalCleanup()
	{
		friendmapLeaderboards = new List<LevelInfo>();
		leaderboards = new Dictionary<int, List<PlayerInfo>>();
		ingameFriends = new List<FacebookFriend>();
		cachedLeaderboardsAvatars = new Dictionary<string, Texture2D>();
		myAvatarTexture = null;
		UserName = string.Empty;
		
		PlayerPrefsExt.DeleteKey("token");
		PlayerPrefsExt.DeleteKey("user_id");
		PlayerPrefsExt.DeleteKey("facebook_id");
		PlayerPrefsExt.DeleteKey("authtoken");
	}
	
	/// <summary>
	/// Besides returning false, this shows the not-reachable error popup, so callers only need to
	/// return.
	/// </summary>
	public bool isNetworkReachable()
	{
		if(!DeviceUtils.IsNetworkReachable)
		{
			PopupStack.Instance.ShowError(Localization.Get("error_internetNotReachable"));
			return false;
		}
		
		return true;
	}
}

public class PlayerInfo : JsonInterface
{
	public int score;
	public int id;
	public string facebookId = string.Empty;
	public string name;
	public Texture2D avatar;
	public bool isNpc;
	
	/// <summary>
	/// Keys are short codes, and sc and u are cast straight to int. The name keeps only its first
	/// word, so "Ann Lee" becomes "Ann"; an empty or null name is stored unchanged.
	/// </summary>
	public override void FromJson(Hashtable json)
	{
		if(json.Contains("sc")) this.score = (int)json["sc"];
		if(json.Contains("u")) this.id = (int)json["u"];
		if(json.Contains("f")) this.facebookId = (string)json["f"];
		if(json.Contains("n"))
		{
			string nameTemp = (string)json["n"];
			if(!string.IsNullOrEmpty(nameTemp))
			{
				int spaceIndex = nameTemp.IndexOf(" ");
				if(spaceIndex >= 0)
					nameTemp = nameTemp.Substring(0, spaceIndex);
			}
			
			this.name = nameTemp;
		}
	}
	
	public override void ToJsonObject(Hashtable json)
	{
	}
}

public class LevelInfo : JsonInterface
{
	public string name;
	public int levelId;
	public List<PlayerInfo> players = new List<PlayerInfo>();
		
	public override void FromJson(Hashtable json)
	{
		// The same "n" value supplies both the name and the level id. A null value gives an empty
		// name and a levelId of -1, while a missing key leaves the defaults.
		if(json.Contains("n")) 
		{
			if(json["n"] != null)
			     name = (string)json["n"];
			else 
				 name = string.Empty;
		}
		
		if(json.Contains("it")) 
			players = MiniJsonExtensions.toList<PlayerInfo>( (ArrayList)json["it"] );
		
		if(json.Contains("n")) 
		{
			if(json["n"] != null)
			{
				string s = (string)json["n"];
				// Strips the "level_" prefix before parsing, so "level_5" gives 5; any other
				// remaining text makes int.Parse throw.
				levelId = int.Parse(s.Replace("level_",string.Empty));
			}
			else
				 levelId = -1;
		}
	}
	
	public override void ToJsonObject(Hashtable json)
	{
	}
}

public class LeaderboardsResponse : Response
{
	public List<LevelInfo> levels;
	
	public LeaderboardsResponse()
	{
	}
	
	public LeaderboardsResponse(Hashtable ht) : base(ht)
	{
	}
	
	/// <summary>
	/// Parses the base fields first. If "d" is absent, levels stays null, which
	/// OnFriendmapLeaderbords checks for.
	/// </summary>
	public override void FromJson(Hashtable json)
	{
		base.FromJson(json);
		
		if(json.Contains("d")) 
			levels = MiniJsonExtensions.toList<LevelInfo>((ArrayList)json["d"]);
	}
}

public class LevelLoadingResponse : Response
{
	public List<LevelData> levels;
	public List<BugData> bugs;
	
	public LevelLoadingResponse()
	{
	}
	
	public LevelLoadingResponse(Hashtable ht) : base(ht)
	{
	}
	
	public override void FromJson(Hashtable json)
	{
		// A level parse error is caught, logged with LevelData.BrokenLevelId and shown as an
		// error. Bugs and the base fields are still parsed afterwards, and the base fields come
		// last.
		try
		{
			if (json.Contains("levels"))
			    levels = MiniJsonExtensions.toList<LevelData>((ArrayList)json["levels"]);
		}
		catch(Exception ex)
		{
			Debug.LogError("Invalid level: "+ LevelData.BrokenLevelId + ", "+ ex.Message +'\n'+ ex.StackTrace);
			PopupStack.Instance.ShowError("Invalid level: "+ LevelData.BrokenLevelId + ", " + ex.StackTrace.Substring(31, 20));
		}
		if(json.Contains("bugsConfig")) 
		    bugs = MiniJsonExtensions.toList<BugData>((ArrayList)json["bugsConfig"]);
		
		base.FromJson(json);
	}
}
