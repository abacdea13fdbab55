/*
 * Drives the level map screen. It keeps a window of chapters loaded around the focused level,
 * scrolls to that level, and places the player's pointer, animating it to a newly unlocked level.
 * It also keeps the juice, lives and restore-timer displays current. Chapters are addressed from 1
 * through GetChapter. The scroll view reports bound hits, which swap one loaded chapter for a
 * neighbour, and chapters report state changes, which recompute the bounds. Messenger and juice
 * listeners live from enable to disable, and a coroutine pulses the free-juice button until it is
 * pressed.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;

public class MissionMapView : MonoBehaviour
{
	#region Editor properties
	
	public GameObject missionButton;
	public MissionMapChapter[] chaptersArray;
	public UIMissionMapScrollView scrollView;
	public GameObject levelPointer;
	public UILabel juice;
	public UISprite juiceBg;
	public UISprite[] lives;
	public GameObject timer;
	
	public GameObject getLivesPopup;
	public GameObject congratPopup;
	public GameObject rewardAdPopup;
	public GameObject gameCompletedPopup;
	
	public GameObject freeJucieBtn;
	public AnimationCurve tweenCurve;
	public float tweenDuration = 1.0f;
	public float tweenDelay = 2.0f;
	public Vector3 freeJuiceScale;
	public string zoneId;

	public AudioClip clickSound;

	#endregion

	/// <summary>
	/// Added to a mission button's local position to put the pointer above it; used for the
	/// pointer's start, its resting place and its tween target.
	/// </summary>
	private Vector3 levelPointerOffset = new Vector3(4.0f, 178.0f);

	#region Private properies
	
	private GameObject myPointer;
	
	/// <summary>
	/// Button the scroll view centres on; null when no level qualifies.
	/// </summary>
	private MissionButton focusLevel;

	/// <summary>
	/// 1-based chapter number, as GetChapter expects.
	/// </summary>
	private int currentChapter = 0;
	private int currentBackground = 0;
	private UILabel timerTime;

	/// <summary>
	/// Set after the first Start, so later enables reload the map themselves; on the first
	/// activation Start does that work, since it runs after OnEnable.
	/// </summary>
	private bool viewInitialized;
	private bool freeJuiceBtnPreessed;
	
	#endregion
	
	public ExpandMenu expandMenu;

	public int ChaptersCount
	{
		get { return chaptersArray.Length; }
	}
	
	#region Overrides

	void Awake()
	{
		timerTime = timer.GetComponentInChildren<UILabel>();
		
		foreach(MissionMapChapter chapter in chaptersArray)
		{
			// Chapter handlers are attached once for the object's lifetime, not per enable like
			// the Messenger listeners.
			chapter.onStateChanged += OnChapterStateChanged;
		}
	}
	
	void OnEnable() {
		if(viewInitialized)
		{
			OnMissionsLoadEvent();
		}

		Messenger.AddListener("SetLives"				  , OnSetLivesEvent);
		Messenger.AddListener("UserAvatarChanged"		  , UserAvatarChanged);
		Messenger.AddListener("OverrideLocal"			  , OnOverrideLocal);
		Messenger.AddListener<bool>("OnAuthentication"	  , OnAuthentication);
		Messenger.AddListener<bool>("OnRewardableAdViewedWithJuice", RewardableAdViewed);
		
		Inventory.OnJuiceChanged += UpdateJuice;
		
		// Labels are filled immediately because the handlers only fire on later changes.
		UpdateJuice(Inventory.Instance.Juice);
		
		OnSetLivesEvent();
		
		// Clearing the pressed flag lets PulseCoroutine loop again after a re-enable.
		freeJuiceBtnPreessed = false;
		StartTween();
	}

	void OnDisable() {
		// Every chapter is unloaded and marked not updated, so the next enable rebuilds the map
		// through OnMissionsLoadEvent.
		UncheckChapters();
		
		Messenger.RemoveListener("SetLives"					, OnSetLivesEvent);
		Messenger.RemoveListener("UserAvatarChanged"		, UserAvatarChanged);
		Messenger.RemoveListener("OverrideLocal"			, OnOverrideLocal);
		Messenger.RemoveListener<bool>("OnAuthentication"	, OnAuthentication);
		Messenger.RemoveListener<bool>("OnRewardableAdViewedWithJuice", RewardableAdViewed);
		
		Inventory.OnJuiceChanged -= UpdateJuice;
		
		// Stopping by name works because StartTween started the coroutine by name.
		StopCoroutine("PulseCoroutine");
		LevelsSettings.Instance.ResetFocusLevel();		
	}
	
	void OnOverrideLocal()
	{
		SceneLoader.fromScene = Scene.Game;
		SceneLoader.LoadMainMenu();
	}

	void Start()
	{
		OnMissionsLoadEvent();
		
		viewInitialized = true;
		
		// Shown once: the flag is cleared right after the popup opens.
		if(LevelsSettings.Instance.showGameCompleted)
		{
			PopupStack.Instance.OpenPopup(NGUITools.AddChild(PopupStack.Instance.UIRoot,gameCompletedPopup));
			LevelsSettings.Instance.showGameCompleted = false;
		}
		
		if(FacebookController.IsAuthenticated)
		{
			FacebookController.Instance.fetchLeaderboardsForFriendMap();
		}
		else if (LevelsSettings.Instance.showLoginOnStart)
		{
			FacebookController.Instance.ConnectToFacebook();
			// Likewise cleared so the login prompt appears only once.
			LevelsSettings.Instance.showLoginOnStart = false;
		}

		scrollView.onRestrictedWithinBounds += this.OnRestrictedWithinBoundsNotification;
	}
	
	/// <summary>
	/// Hides the restore timer at full lives; otherwise shows LivesController's remaining restore
	/// time every frame.
	/// </summary>
	void Update() {
		if(LivesController.Instance.LivesCount == GameSettings.Instance.maxLivesCount)
		{
			timer.SetActive(false);
		}
		else
		{
			timer.SetActive(true);
			timerTime.text = LivesController.Instance.RestorTime;
		}	
	}
	
	#endregion
	
	#region Public methods

	/// <summary>
	/// Valid ids run from 1 to ChaptersCount; 0 or anything larger throws IndexOutOfRangeException.
	/// </summary>
	public MissionMapChapter GetChapter(int chapterId)
	{
		// We set array indexes non-zero-based, so currentChapter property is chapter.chapterId
		return chaptersArray[chapterId - 1];
	}
	
	#endregion
	
	#region Private methods

	/// <summary>
	/// True when levelId is nearer the chapter's first level than its last: first 1, last 20, level
	/// 5 gives 4 &lt; 15, true; a level exactly midway gives false.
	/// </summary>
	bool IsLevelInFront(int chapterId, int levelId)
	{
		int distanceToFirst = Mathf.Abs(levelId - LevelsSettings.Instance.chapters[chapterId].firstLevel);
		int distanceToLast = Mathf.Abs(levelId - LevelsSettings.Instance.chapters[chapterId].lastLevel);
		return distanceToFirst < distanceToLast;
	}
	
	void UncheckChapters()
	{
		for (int i = 1; i <= ChaptersCount; i++)
		{
			MissionMapChapter chapter = GetChapter(i);
			chapter.levelsUpdated = false;
			chapter.Unload();
		}	
	}
	
	/// <summary>
	/// Loads the focused chapter and its neighbours and picks the button to scroll to. The map is
	/// focused only if no chapter is still loading. The focus level is reset afterwards so it is
	/// used once.
	/// </summary>
	void OnMissionsLoadEvent() {
		LoadCurrentChapter();

		var focusedChapter = GetChapter(currentChapter);

		// If we unlocked new focused level in previous chapter, make focus on it
		var previousChapterId = focusedChapter.chapterID - 1;
		// The previous chapter's state chooses the case: true keeps focus on FocusLevel in this
		// chapter; false with an existing previous chapter falls back to that chapter's last
		// level; false in chapter 1 (previous id 0) gives no focus.
		if (LevelsSettings.Instance.GetChapterState(previousChapterId))
		{
			focusLevel = focusedChapter.GetMissionButton(LevelsSettings.Instance.FocusLevel);
		}
		else if (previousChapterId > 0)
		{
			var previousChapter = GetChapter(previousChapterId);
			// LevelsSettings.chapters is indexed with the chapter id itself, whereas GetChapter
			// subtracts 1.
			focusLevel = previousChapter.GetMissionButton(LevelsSettings.Instance.chapters[previousChapterId].lastLevel);
		}
		else
		{
			focusLevel = null;
		}
		
		if (!HasLoadingChapters())
		{
			FocusMap();
		}

		LevelsSettings.Instance.ResetFocusLevel();
	}
	
	/// <summary>
	/// Places the pointer on UserPointerLevel and scrolls to focusLevel. Then, when a destination
	/// level is pending, it checks the chapter before the destination's chapter; if that chapter's
	/// state is true, the pointer is animated toward the destination. For example, a destination in
	/// chapter 4 checks chapter 3.
	/// </summary>
	public void FocusMap()
	{
		SetUserPointer();
				
		if (focusLevel != null)
		{
			scrollView.FocusOnLevel(focusLevel);
		}
		
		// Handling level unlocking
		if (LevelsSettings.Instance.UserPointerDestinationLevelId != 0)
		{
			if (LevelsSettings.Instance.GetChapterState(LevelsSettings.Instance.FindChapterByLevel(LevelsSettings.Instance.UserPointerDestinationLevelId) - 1))
			{
				MoveUserPointer();
			}
		}

		if(FacebookController.IsAuthenticated)
		{
			FacebookController.Instance.ShowDailyPopup();
		}
	}
	
	/// <summary>
	/// Loads up to three chapters: the focused one plus each neighbour that exists. With 5
	/// chapters, focus in chapter 1 loads 1 and 2, and focus in chapter 5 loads 5 and 4. The upper
	/// bound uses LevelsSettings.ChaptersAmount, so that must not exceed chaptersArray's length.
	/// </summary>
	public void LoadCurrentChapter()
	{
		currentChapter = LevelsSettings.Instance.FindChapterByLevel(LevelsSettings.Instance.FocusLevel);
		GetChapter(currentChapter).Load();
		
		if (currentChapter + 1 <= LevelsSettings.Instance.ChaptersAmount)
		{
			GetChapter(currentChapter + 1).Load();
		}
		
		if (currentChapter - 1 > 0)
		{
			GetChapter(currentChapter - 1).Load();
		}
	}
	
	/// <summary>
	/// Stops at the first chapter still loading.
	/// </summary>
	public bool HasLoadingChapters() 
	{
		for (int i = 1; i <= ChaptersCount; i++)
		{
			if (GetChapter(i).IsLoading)
			{
				return true;
			}
		}
		return false;
	}

	// Notification from chapter about its state change
	void OnChapterStateChanged(MissionMapChapter chapter)
	{
		// Only the settled Unloaded and Loaded states make the scroll view recompute its bounds.
		if (chapter.State == MissionMapChapterState.Unloaded || chapter.State == MissionMapChapterState.Loaded)
		{
			scrollView.InvalidateBounds();
		}
	}
	
	// Notification from scroll view about need to load next or previous chapter
	void OnRestrictedWithinBoundsNotification(Vector3 constraint)
	{
		// For x > 0, chapters are scanned left to right. The first Loaded chapter becomes the one
		// to unload, and the last Loaded chapter followed by an unloaded one supplies the chapter
		// to load. x < 0 mirrors this from the right, and x == 0 does nothing. With chapters 2, 3
		// and 4 loaded out of 6 and x > 0, chapter 5 loads and chapter 2 unloads.
		MissionMapChapter chapterToLoad = null;
		MissionMapChapter chapterToUnload = null;

		if (constraint.x > 0)
		{
			for(int i = 0, n = chaptersArray.Length; i < n; i++)
			{
				var chapter = chaptersArray[i];
				if (chapter.State == MissionMapChapterState.Loaded)
				{
					if (chapterToUnload == null)
					{
						chapterToUnload = chapter;
					}
					if (i + 1 < n && chaptersArray[i + 1].IsUnloaded)
					{
						chapterToLoad = chaptersArray[i + 1];
					}
				}
			}
		}
		else if (constraint.x < 0)
		{
			for(int i = chaptersArray.Length - 1; i >= 0; i--)
			{
				var chapter = chaptersArray[i];
				if (chapter.State == MissionMapChapterState.Loaded)
				{
					if (chapterToUnload == null)
					{
						chapterToUnload = chapter;
					}
					if (i - 1 >= 0 && chaptersArray[i - 1].IsUnloaded)
					{
						chapterToLoad = chaptersArray[i - 1];
					}
				}
			}
		}
		
		// Unloading happens only together with a load, so the number of loaded chapters stays the
		// same.
		if (chapterToLoad != null) {
			chapterToLoad.Load();
			if (chapterToUnload != null)
			{
				chapterToUnload.Unload();
			}
		}
	}
	
	void OnAuthentication(bool authenticated)
	{
		// The avatar is refreshed on any authentication change; friend leaderboards are fetched
		// only on login.
		UpdateUserPointerTexture();
		
		if(authenticated)
		{
			FacebookController.Instance.fetchLeaderboardsForFriendMap();
		}
	}
	
	/// <summary>
	/// Creates the pointer the first time under the parent of the pointer level's button; later it
	/// re-parents the same instance, resetting its local transform and layer to match. Nothing
	/// happens when that chapter has no button for the level.
	/// </summary>
	void SetUserPointer()
	{
		MissionMapChapter chapter = GetChapter(LevelsSettings.Instance.FindChapterByLevel(LevelsSettings.Instance.UserPointerLevel));
		int pointerLevel = LevelsSettings.Instance.UserPointerLevel;
		
		if (chapter.GetMissionButton(pointerLevel) != null)
		{
			GameObject buttonsParent = chapter.GetMissionButton(pointerLevel).transform.parent.gameObject;
			
			if(myPointer == null) { 
				myPointer = NGUITools.AddChild(buttonsParent, levelPointer);
			} 
			else 
			{
				Transform t = myPointer.transform;
				t.parent = buttonsParent.transform;
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;
				myPointer.layer = buttonsParent.layer;
			}
			myPointer.transform.localPosition = levelPointerOffset + chapter.GetMissionButton(pointerLevel).transform.localPosition;
			
			UpdateUserPointerTexture();
		}
	}

	/// <summary>
	/// Starts the pointer at the previous level's button and tweens it over one second to the
	/// destination button, unlocking that level when the tween finishes. myPointer and both buttons
	/// must exist.
	/// </summary>
	void MoveUserPointer()
	{
		int previousLevelChapter = LevelsSettings.Instance.FindChapterByLevel(LevelsSettings.Instance.UserPointerDestinationLevelId - 1);
		MissionButton previousLevelButton = GetChapter(previousLevelChapter).GetMissionButton(LevelsSettings.Instance.UserPointerDestinationLevelId - 1);
		
		int nextLevelChapter = LevelsSettings.Instance.FindChapterByLevel(LevelsSettings.Instance.UserPointerDestinationLevelId);
		MissionButton nextLevelButton = GetChapter(nextLevelChapter).GetMissionButton(LevelsSettings.Instance.UserPointerDestinationLevelId);
		
		if (previousLevelChapter == nextLevelChapter)
		{
			myPointer.transform.localPosition = previousLevelButton.transform.localPosition + levelPointerOffset;
		}
		else
		{
			// Buttons in different chapters have different parents, so the start X comes from
			// their world-space distance divided by the UI root scale. For example, 0.5 world
			// units at scale 0.0025 gives deltaX 200.
			var deltaX = (nextLevelButton.transform.position.x - previousLevelButton.transform.position.x) / PopupStack.Instance.UIRoot.transform.localScale.x;
			myPointer.transform.localPosition = new Vector3(nextLevelButton.transform.localPosition.x - deltaX, previousLevelButton.transform.localPosition.y, previousLevelButton.transform.localPosition.z) + levelPointerOffset;
		}

		TweenPosition tweenPosition = TweenPosition.Begin(myPointer, 1.0f, nextLevelButton.transform.localPosition + levelPointerOffset);
		// The tween follows Time.timeScale and stalls while time is scaled to zero.
		tweenPosition.ignoreTimeScale = false;
		tweenPosition.method = UITweener.Method.EaseOut;
		tweenPosition.AddOnFinished(nextLevelButton.UnlockLevel);
	}

	void UserAvatarChanged() {
		UpdateUserPointerTexture();
	}

	/// <summary>
	/// Copies the current avatar texture onto the pointer; skipped until the pointer exists.
	/// </summary>
	void UpdateUserPointerTexture()
	{
		if(myPointer != null && FacebookController.Instance != null)
		{
			// Can be null is using Tapjoy
			UITexture myAvatarSprite = myPointer.GetComponentInChildren<UITexture>();
			if (myAvatarSprite != null)
			{
				myAvatarSprite.mainTexture = FacebookController.Instance.MyAvatarTexture;
			}
		}
	}
		
	void UpdateJuice(int juiceAmount){
		juice.text = juiceAmount.ToString();
	}
	
	void OnSetLivesEvent()
	{
		// Enables the sprites up to the current count and disables the rest.
		for (int i = 0; i < lives.Length; i++)
		{
			// For example, 3 lives with 5 sprites shows sprites 0 to 2 and hides 3 and 4.
			lives[i].enabled = i < LivesController.Instance.LivesCount;
		}
	}

	public void OnGetLivesPopupEvent()
	{
		if(!MainViewManager.Instance.pressableAvaibling.canPressButtons) return;
		
		// Closing the press gate before opening means further taps return at the check above. The
		// popup is parented to this view rather than the UI root.
		MainViewManager.Instance.pressableAvaibling.TurnOffButtonsPressable();
			
		PopupStack.Instance.OpenPopup(NGUITools.AddChild(gameObject,getLivesPopup));
	} 

	public void ShowRewardAdPopup()
	{
		// The menu collapses on every tap, even when the ad zone isn't ready or presses are
		// blocked.
		expandMenu.ResetCollapse();

		if(!Advertisement.isReady(zoneId)) return;
		if(!MainViewManager.Instance.pressableAvaibling.canPressButtons) return;
	
		Messenger.Broadcast("ShowAdPopup");
		Audio.SoundManager.Singleton.PlaySound(new Audio.Sound(clickSound));

		MainViewManager.Instance.pressableAvaibling.TurnOffButtonsPressable();

		GameObject popup = NGUITools.AddChild(PopupStack.Instance.UIRoot, rewardAdPopup);
		
		string rewardText; 
		// At full lives the ad pays juice, otherwise one life. For example, adRewardJuice 50 gives
		// "+50 " plus the juice title. The text goes into the popup prefab's third child, which
		// must carry a UILabel.
		if(LivesController.Instance.LivesCount == GameSettings.Instance.maxLivesCount)
		{
			rewardText = "+" + GameSettings.Data.adRewardJuice.ToString() + " " + Localization.Get("Hint_Juice_Title");
		}
		else
		{
			rewardText = "+1 " + Localization.Get("lbl_life");
		}
		
		popup.transform.GetChild(2).GetComponent<UILabel>().text = rewardText;
		
		PopupStack.Instance.OpenPopup(popup);
	}
	
	void RewardableAdViewed(bool withJuice)
	{
		// Replaces the open popup with a congratulation popup whose Init receives withJuice.
		PopupStack.Instance.ClosePopup();
		
		GameObject popup = NGUITools.AddChild(PopupStack.Instance.UIRoot,congratPopup);
		popup.SendMessage("Init",withJuice);
		PopupStack.Instance.OpenPopup(popup);
	}

	public void InPress()
	{
		// Stops the pulse and shrinks the button to 90%; the flag also ends the coroutine loop if
		// it resumes.
		StopCoroutine("PulseCoroutine");
		TweenScale.Begin(freeJucieBtn, 0.2f, new Vector3(0.9f, 0.9f, 1.0f));
		freeJuiceBtnPreessed = true;
	}

	public void OnOut()
	{
		freeJuiceBtnPreessed = false;
		// Restores full scale over 0.1 s and restarts the pulse when that tween finishes; the true
		// argument makes the callback fire once.
		EventDelegate.Add(TweenScale.Begin(freeJucieBtn, 0.1f, Vector3.one).onFinished, StartTween, true);
	}

	void StartTween()
	{
		StartCoroutine("PulseCoroutine");
	}

	/// <summary>
	/// Every tweenDelay seconds, restarts a one-shot scale tween from 1 to freeJuiceScale along
	/// tweenCurve. With duration 1 and delay 2, that is a one-second pulse then a one-second rest.
	/// The loop exits at the next check after the pressed flag is set.
	/// </summary>
	IEnumerator PulseCoroutine()
	{
		while(!freeJuiceBtnPreessed)
		{
			TweenScale ts = TweenScale.Begin(freeJucieBtn, tweenDuration, freeJuiceScale);
			ts.from = Vector3.one;
			ts.style = UITweener.Style.Once;
			ts.animationCurve = tweenCurve;
			yield return new WaitForSeconds(tweenDelay);
		}
	}

	#endregion
}
