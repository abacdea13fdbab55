/*
 * Shows a per-level score table: a "you" row plus one row per player, taken from
 * FacebookController's leaderboards when logged in or from generated NPC entries otherwise.
 * UpdateLevelId starts a load. When logged in and not loading from cache, it hides the grid behind
 * a spinner and polls connectivity. LoadGrid then rebuilds once the awaited events have arrived,
 * or once the connection wait gives up. Each rebuild destroys old rows, creates new ones, ranks
 * them and scrolls so the "you" row is in view. Messenger listeners follow enable and disable, so
 * a disabled popup receives no updates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardsPopup : MonoBehaviour 
{
	public bool loadFromCache;
	public GameObject friend;
	public GameObject you;
	public UIGrid grid;


	/// <summary>
	/// Cached lazily from the grid's parent by InitDepth and InitGrid.
	/// </summary>
	UIScrollView scrollView = null;

	public GameObject spinner;
	public GameObject inviteButton;
	public GameObject connectButton;
	public UILabel fbLablel;

	/// <summary>
	/// InitGrid recomputes this as the row count minus one; 3 is only the value before the first
	/// build.
	/// </summary>
	public int countOfFriends = 3;

	private int levelId;

	private List<GameObject> friendsList = new List<GameObject>();
	/// <summary>
	/// Scores from FakeScoreController, indexed in step with pics by CreateFakeFriend.
	/// </summary>
	private List<int> scoreListForFakeFriends;

	public Texture2D[] pics;
	public PressableAvaibling pressableAvaibling;

	/// <summary>
	/// Gate flags read by LoadGrid: waitForFb marks a pending online load, the two Loaded flags
	/// record which awaited events have arrived, and fromWelcomePopup says whether the welcome
	/// popup must also be ready.
	/// </summary>
	private bool waitForFb;
	private bool facebookLeaderboardsLoaded;
	private bool welcomePopupLoaded;
	private bool fromWelcomePopup;

	/// <summary>
	/// Applies the current login state and avatar once, without waiting for the next message.
	/// </summary>
	void Start () {
		OnAuthentication (FacebookController.IsAuthenticated);
		UserAvatarChanged ();
	}

	public void OnEnable()
	{
		Messenger.AddListener ("OnLeaderboardsUpdated", OnFacebookLeaderBoardsLoaded);
		Messenger.AddListener<bool>("OnAuthentication", OnAuthentication);
		Messenger.AddListener("UserAvatarChanged", UserAvatarChanged);
	}

	public void OnDisable()
	{
		Messenger.RemoveListener ("OnLeaderboardsUpdated", OnFacebookLeaderBoardsLoaded);
		Messenger.RemoveListener<bool> ("OnAuthentication", OnAuthentication);
		Messenger.RemoveListener ("UserAvatarChanged", UserAvatarChanged);
	}

	public void InitDepth(){
		if (scrollView == null) {
			scrollView = this.grid.transform.parent.GetComponent<UIScrollView> ();
		}
		scrollView.panel.depth = 2;
	}

	public void OnAuthentication(bool isAuthentication)
	{
		// The argument is ignored; the live IsAuthenticated value decides which button shows.
		if (FacebookController.IsAuthenticated) {
			inviteButton.SetActive(true);
			connectButton.SetActive(false);
			fbLablel.text = Localization.Get ("lbl_challengeYourFriends");
		} else {
			inviteButton.SetActive(false);
			connectButton.SetActive(true);
			fbLablel.text = Localization.Get ("lbl_friendsScore");
		}
	}

	public void UserAvatarChanged()
	{
		you.GetComponent<Friend>().SetTexture(FacebookController.Instance.MyAvatarTexture);
	}

	public void UpdateLevelId(int id, bool fromWelcomePopup = false) {
		levelId = id;
		this.fromWelcomePopup = fromWelcomePopup;
		// The "you" row gets the stored score for this level before any rows are built.
		you.GetComponent<Friend>().SetScore(LevelsSettings.Instance.GetScore(levelId));

		// With cache loading or no login, the grid is built at once from what is already held.
		if (FacebookController.IsAuthenticated && !loadFromCache) {
			waitForFb = true;

			grid.gameObject.SetActive(false);
			spinner.SetActive(true);

			NetworkController.Instance.CheckConnectionState();
			StartCoroutine(CheckInternetConnection());
		}else{
			LoadGrid();
		}
	}

	/// <summary>
	/// Polls once per frame for up to 5 seconds of accumulated Time.deltaTime. On connection it
	/// requests leaderboards and leaves waitForFb set, so LoadGrid waits for OnLeaderboardsUpdated;
	/// if time runs out while offline it clears waitForFb and builds from held data.
	/// </summary>
	IEnumerator CheckInternetConnection()
	{
		float timeOut = 0f;
		while (timeOut < 5f) {
			if (NetworkController.Instance.IsConnectedToInternet) {
				FacebookController.Instance.fetchLeaderboardsForLevel(levelId);
				yield break;
			} else {
				yield return 0;
				timeOut += Time.deltaTime;
			}
		}
		if (!NetworkController.Instance.IsConnectedToInternet) {
			waitForFb = false;
			LoadGrid ();
		}
	}

	public void OnFacebookLeaderBoardsLoaded()
	{
		facebookLeaderboardsLoaded = true;
		LoadGrid ();
	}

	public void OnWelcomePopupLoaded()
	{
		welcomePopupLoaded = true;
		LoadGrid ();
	}

	void LoadGrid()
	{
		// Builds unless this load came from the welcome popup and is still waiting online; then
		// both leaderboards and welcome popup must have reported. E.g. fromWelcomePopup and
		// waitForFb true with only leaderboards loaded gives no build yet.
		if (!fromWelcomePopup || !waitForFb || (waitForFb && facebookLeaderboardsLoaded && welcomePopupLoaded)) {
			grid.gameObject.SetActive(true);
			spinner.SetActive(false);

			ClearFriends ();
			InstantiateFriends ();
			InitGrid ();
		}
	}

	public void ClearFriends()
	{
		foreach (var item in friendsList)
		{
			// Destroy takes effect at the end of the frame, so detaching first keeps old rows out
			// of the grid's child list when InitGrid reads it in the same frame.
			item.transform.parent = null;
			Destroy(item);
		}
		friendsList = new List<GameObject>();
	}

	void InstantiateFriends()
	{
		List<PlayerInfo> infoList = new List<PlayerInfo> ();
		// A logged-in player with no leaderboard for this level gets an empty list, leaving only
		// the "you" row.
		if(FacebookController.IsAuthenticated)
		{
			if(FacebookController.Instance.leaderboards.ContainsKey(levelId))
			{
				infoList = FacebookController.Instance.leaderboards[levelId];
			}
		}
		else
		{
			infoList = CreateFakeFriendsList();
		}

		int infoLength = infoList.Count;
		for (int i = 0; i < infoLength; i++)
		{
			GameObject row = NGUITools.AddChild (grid.gameObject, friend);

			row.GetComponent<Friend>().Init(infoList[i], this.pressableAvaibling);

			friendsList.Add(row);
		}
	}

	/// <summary>
	/// Returns an empty list when FakeScoreController has no instance.
	/// </summary>
	public List<PlayerInfo> CreateFakeFriendsList()
	{
		List<PlayerInfo> returnList = new List<PlayerInfo>();

		if(FakeScoreController.Instance != null)
		{
			scoreListForFakeFriends = FakeScoreController.Instance.CreateFakeScoreList(levelId, pics.Length);

			for (int i = 0; i < scoreListForFakeFriends.Count; i++)
			{
				returnList.Add(CreateFakeFriend(i));
			}
		}

		return returnList;
	}

	public PlayerInfo CreateFakeFriend(int i)
	{
		PlayerInfo fakeFriend = new PlayerInfo();
		// E.g. i = 2 reads the localization key "npc_name_2" and the avatar pics[2].
		fakeFriend.name = Localization.Get ("npc_name_" + i);
		fakeFriend.isNpc = true;
		fakeFriend.avatar = pics[i];
		if (scoreListForFakeFriends != null) {
			fakeFriend.score = scoreListForFakeFriends[i];
		} else {
			// The int overload of UnityEngine.Random.Range, giving 0 to 9999.
			fakeFriend.score = Random.Range(0, 10000);
		}

		return fakeFriend;
	}


	public int CustomSort(Transform a, Transform b)
	{
		// Negating the comparison orders by score, highest first.
		return a.GetComponent<Friend>().GetScore().CompareTo(b.GetComponent<Friend>().GetScore())*-1;
	}

	public void OnFacebookConnectEvent()
	{
		if (pressableAvaibling.canPressButtons) {
			pressableAvaibling.TurnOffButtonsPressable();
			FacebookController.Instance.Login ();
		}
	}

	public void OnInviteFriendsEvent()
	{
		if (pressableAvaibling.canPressButtons) {
			pressableAvaibling.TurnOffButtonsPressable();
			FacebookController.Instance.InviteSuggestedFriends();
		}
	}

	private void InitGrid()
	{
		if (scrollView == null) {
			scrollView = this.grid.transform.parent.GetComponent<UIScrollView> ();
		}
		// Attached only while GetChildList builds the row list, so a grid using custom sorting
		// returns rows by score, highest first.
		grid.onCustomSort += CustomSort;
		List<Transform> rows = grid.GetChildList();
		// Walks bottom to top, giving 1-based ranks. When "You" ties with the row above, the two
		// swap rank and list slot, so the next step compares "You" again and it climbs above every
		// tied row. E.g. scores 500, 300, 300(You): i=2 gives You rank 2 and the other 300 rank 3,
		// and i=1 compares You with 500 and stops.
		for (int i = rows.Count - 1; i >= 0; i--)
		{
			Friend rowAbove = null;
			if (i >= 1)
			{
				rowAbove = rows[i-1].GetComponent<Friend>();
			}
			Friend row = rows[i].GetComponent<Friend>();

			row.index = i+1;

			if (i > 0 && rowAbove.GetScore() == row.GetScore() && row.name == "You")
			{
				rowAbove.index = row.index;
				rowAbove.SetIndex();
				row.index--;
				
				// table swap
				Transform swapped = rows[i];
				rows[i] = rows[i-1];
				rows[i-1] = swapped;
			}

			row.SetIndex();
		}
		// From here the grid orders by the computed index, so Reposition lays rows out in rank
		// order.
		grid.onCustomSort -= CustomSort;
		grid.onCustomSort += IndexSort;

		grid.Reposition();

		// Leaves out one row, so this counts the other players when "you" is among the grid's
		// children.
		countOfFriends = rows.Count-1;
		// Short lists and top ranks pin to the top, ranks at or past countOfFriends pin to the
		// bottom, and the rest are centred. E.g. 10 rows give countOfFriends 9, so rank 9 or 10
		// pins to the bottom and rank 5 is centred.
		if (countOfFriends <= 3)
		{
			scrollView.contentPivot = UIWidget.Pivot.Top;
			scrollView.ResetPosition();
		}
		else if (you.GetComponent<Friend>().index <= 3)
		{
			scrollView.contentPivot = UIWidget.Pivot.Top;
			scrollView.ResetPosition();
		}
		else if (you.GetComponent<Friend>().index >= countOfFriends)
		{
			scrollView.contentPivot = UIWidget.Pivot.Bottom;
			scrollView.ResetPosition();
		}
		else
		{
			Centering();
		}
	}
	
	private int IndexSort(Transform a, Transform b)
	{
		return a.GetComponent<Friend>().index.CompareTo(b.GetComponent<Friend>().index);
	}
	
	private void Centering ()
	{
		Vector3[] corners = scrollView.panel.worldCorners;
		// In NGUI's world corner order, corners 1 and 2 are top-left and top-right, so this is the
		// middle of the top edge.
		Vector3 viewCenter = (corners[2] + corners [1]) * 0.5f;
		Transform panelTransform = scrollView.panel.cachedTransform;
		var youPosition = panelTransform.InverseTransformPoint (this.you.transform.position);// contentToLocal for child indent
		var localViewCenter = panelTransform.InverseTransformPoint (viewCenter); // contentToLocal
		var offset = youPosition - localViewCenter; // difference = child position - view center position
		if (!scrollView.canMoveHorizontally) offset.x = 0f;
		if (!scrollView.canMoveVertically) offset.y = 0f;
		offset.z = 0f;

		// Pushes the target 2.5 row heights below that point; a 100-unit row ends 250 units down.
		offset.y += this.you.GetComponent<UIWidget> ().height * 2.5f;
		// Moving the panel one way and its clip offset the other keeps the clipped window fixed
		// while the content shifts under it.
		panelTransform.localPosition = panelTransform.localPosition - offset; // change the transform position
		Vector4 v = scrollView.panel.clipOffset;
		v.x += offset.x; v.y += offset.y;
		scrollView.panel.clipOffset = v;
	}
}
