/*
 * Settings screen: language cycling, music, sound and notification switches saved through
 * GameSettings, login controls, progress reset and purchase restore. A purchase restore shows an
 * overlay that closes on any of five shop messages. It also closes on a timeout that reports a
 * connection error; OpenOverlay and CloseOverlay schedule and cancel that timeout. Listeners are
 * added in OnEnable and removed in OnDisable, so a hidden popup ignores messages.
 */
using System;
using System.Collections;
using UnityEngine;

public class SettingsPopup : MonoBehaviour
{

	public GameObject resetProgressPopup;
	private GameSettings gameSettings;

	public Toggle notificationsToggle;
	private bool notifications;

	public Toggle soundToggle;
	private bool sound;

	public UILabel languageLabel;
	private string[] arrayOfLanguagesKeys;
	private int curLang;

	public GameObject musToggle;
	private bool musSwitcher = true;

	public UITexture textureMyAvatar;
	public GameObject fbLoginBlock;
	public GameObject fbLogoutBlock;
	public UILabel labelFbName;

	public GameObject overlay;

	public GameObject devPopup;

	/// <summary>
	/// Seconds before TimeOut fires; OnEnable replaces it with storeTimeout.
	/// </summary>
	private float timeout = 10.0f;

	void Awake()
	{
		gameSettings = GameSettings.Instance;
	}

	void Start()
	{
		LangInit();
		MusThemeInit();
		SoundInit();
		NotificationsInit();
		UpdateFacebookData(FacebookController.IsAuthenticated);
	}

	public void OnEnable()
	{
		Messenger.AddListener<bool>("OnAuthentication", UpdateFacebookData);
		Messenger.AddListener("UserAvatarChanged", UserAvatarChanged);
		Messenger.AddListener("OnPurchaseCompleted", CloseOverlay);
		Messenger.AddListener("OnPurchaseFailed", CloseOverlay);
		Messenger.AddListener("OnPurchaseCancel", CloseOverlay);
		Messenger.AddListener("OnRestorePurchaseSuccess", CloseOverlay);
		Messenger.AddListener("OnRestoreActionCompleted", CloseOverlay);

		// Read before the overlay checks below, so OpenOverlay schedules with this value.
		timeout = GameSettings.Data.storeTimeout;

		if (ShopManager.Instance.isWaitingResponse)
		{
			OpenOverlay();
		}
		else
		{
			CloseOverlay();
		}

		if (ShopManager.Instance.MarkRestorePurchase)
		{
			OpenOverlay();
		}
		else
		{
			CloseOverlay();
		}
	}

	public void OnDisable()
	{
		Messenger.RemoveListener<bool>("OnAuthentication", UpdateFacebookData);
		Messenger.RemoveListener("UserAvatarChanged", UserAvatarChanged);

		Messenger.RemoveListener("OnPurchaseCompleted", CloseOverlay);
		Messenger.RemoveListener("OnPurchaseFailed", CloseOverlay);
		Messenger.RemoveListener("OnPurchaseCancel", CloseOverlay);
		Messenger.RemoveListener("OnRestorePurchaseSuccess", CloseOverlay);
		Messenger.RemoveListener("OnRestoreActionCompleted", CloseOverlay);
	}

	public void ShowConfirm()
	{
		// The confirmation is built under the nearest UIRoot, and its strings are localization
		// keys with LocalizeTexts set. Only the yes choice runs Ok.
		GameObject obj = NGUITools.AddChild (NGUITools.FindInParents<UIRoot> (gameObject).gameObject, this.resetProgressPopup);
		ConfirmPopup popup = obj.GetComponent<ConfirmPopup> ();
		popup.LocalizeTexts = true;
		popup.onCancel = null;
		popup.onChoice1 = Ok;
		popup.title = "lbl_resetProgressTitle";
		popup.text = "lbl_resetProgressContent";
		popup.txtCancel = "btn_cancel";
		popup.txtYes = "btn_reset";

		PopupStack.Instance.OpenPopup(obj);
	}

	void Ok()
	{
		LevelsSettings.Instance.ResetProgress();
		// Marks the game scene as the origin before loading the main menu.
		SceneLoader.fromScene = Scene.Game;
		SceneLoader.LoadMainMenu();
	}

	#region Language

	void LangInit()
	{
		languageLabel.text = gameSettings.languages[gameSettings.GetCurrentLanguage()];
		// Keys are copied in enumeration order, which fixes the cycle order in ChangeLanguage.
		arrayOfLanguagesKeys = new string[gameSettings.languages.Count];
		gameSettings.languages.Keys.CopyTo(arrayOfLanguagesKeys, 0);
		// This is -1 if the current language is not a key; the next ChangeLanguage then goes to
		// index 0.
		curLang = Array.IndexOf(arrayOfLanguagesKeys, gameSettings.GetCurrentLanguage());
	}

	public void ChangeLanguage()
	{
		// Wraps around: with 3 languages, index 2 goes to 0.
		if (curLang < arrayOfLanguagesKeys.Length - 1)
		{
			curLang++;
		}
		else
		{
			curLang = 0;
		}
		languageLabel.text = gameSettings.languages[arrayOfLanguagesKeys[curLang]];

		// Listeners are told before the option is saved and Localization switches.
		Messenger.Broadcast<String>("OnLanguageChanged", arrayOfLanguagesKeys[curLang]);
		gameSettings.SetStringOption(GameSettings.Options.LANGUAGE, arrayOfLanguagesKeys[curLang]);
		Localization.language = arrayOfLanguagesKeys[curLang];
	}

	#endregion

	#region MusicTheme

	void MusThemeInit()
	{
		// musSwitcher means music on, the inverse of the stored MUSIC_MUTE.
		musSwitcher = !gameSettings.GetBoolOption(GameSettings.Options.MUSIC_MUTE);
		this.musToggle.GetComponent<Toggle>().ChangeValue(musSwitcher);
	}

	public void SwitchMusTheme()
	{
		// Writes the on-state as the mute flag, then flips: with music on (true) it stores mute
		// true and leaves musSwitcher false, matching the new state.
		gameSettings.SetBoolOption(GameSettings.Options.MUSIC_MUTE, musSwitcher);
		musSwitcher = !musSwitcher;
	}

	#endregion

	#region Sound

	void SoundInit()
	{
		sound = !gameSettings.GetBoolOption(GameSettings.Options.SOUND_MUTE);
		soundToggle.ChangeValue(sound);
	}

	public void SwitchSound()
	{
		// Same pattern as music: sound true stores SOUND_MUTE true, then sound becomes false.
		gameSettings.SetBoolOption(GameSettings.Options.SOUND_MUTE, sound);
		sound = !sound;
	}

	#endregion

	#region Notifications
	
	void NotificationsInit()
	{
		notifications = gameSettings.GetBoolOption(GameSettings.Options.NOTIFICATIONS);
		notificationsToggle.ChangeValue(notifications);
		// The manager may be absent, so its flag is set only when an instance exists.
		if (LocalNotificationsManager.Instance != null) {
			LocalNotificationsManager.Instance.turnOn = notifications;
		}
			
	}

	public void SwitchNotifications()
	{
		// Unlike sound and music, this flips first and stores the enabled state directly.
		notifications = !notifications;
		gameSettings.SetBoolOption(GameSettings.Options.NOTIFICATIONS, notifications);
		if (LocalNotificationsManager.Instance != null) {
			LocalNotificationsManager.Instance.turnOn = notifications;
		}
	}

	#endregion


	#region Facebook

	private void UpdateFacebookData(bool authenticated){
		fbLoginBlock.SetActive(!authenticated);
		fbLogoutBlock.SetActive(authenticated);
		UserAvatarChanged();
	}

	private void UserAvatarChanged() {
		textureMyAvatar.mainTexture = FacebookController.Instance.MyAvatarTexture;
		string name = FacebookController.Instance.UserName;
		if (!string.IsNullOrEmpty(name)) {
			// Shows only the first word, e.g. "First Last" becomes "First"; a null or empty name
			// leaves the label as it was.
			int spaceIndex = name.IndexOf(" ", StringComparison.Ordinal);
			labelFbName.text = spaceIndex < 0 ? name : name.Substring(0, spaceIndex);
		}
	}

	public void OnRestorePurchase()
	{
		OpenOverlay();
		NetworkController.Instance.CheckConnectionState();
		StartCoroutine(CheckInternetConnection());
	}

	/// <summary>
	/// Polls each frame for up to 5 seconds. Once connected it starts the restore and leaves the
	/// overlay for the shop messages or TimeOut to close; otherwise it closes the overlay and shows
	/// the error only if still offline.
	/// </summary>
	IEnumerator CheckInternetConnection()
	{
		float waited = 0f;
		while (waited < 5f) {
			if (NetworkController.Instance.IsConnectedToInternet) {
				ShopManager.Instance.RestorePurchase();
				yield break;
			} else {
				yield return 0;
				waited += Time.deltaTime;
			}
		}
		CloseOverlay();
		if (!NetworkController.Instance.IsConnectedToInternet) {
			ShowNoInternetPopup();
		}
	}

	private void ShowNoInternetPopup()
	{
		PopupStack.Instance.ShowError(Localization.Get ("error_internetNotReachable"));
	}

	public void OnFacebookLoginEvent() {
		FacebookController.Instance.Login();
	}

	public void OnFacebookLogoutEvent() {
		FacebookController.Instance.Logout();
	}

	private void OpenOverlay()
	{
		overlay.SetActive(true);
		// One TimeOut per OpenOverlay; CloseOverlay cancels any pending one.
		Invoke("TimeOut", timeout);
	}

	private void CloseOverlay()
	{
		CancelInvoke("TimeOut");
		overlay.SetActive(false);
	}

	private void TimeOut()
	{
		// If a message already closed the overlay, this late call does nothing.
		if (overlay.activeSelf)
		{
			CloseOverlay();
			PopupStack.Instance.ShowError("const_error_connection");
			// Clears the shop's waiting flag after giving up.
			ShopManager.Instance.isWaitingResponse = false;
		}
	}

	#endregion

	#region Analytics

	public void OnFireSuccededEvent()
	{
		ShopManager.Instance.OnSuccededEventFire();
	}

	public void OnFireFailEvent()
	{
		ShopManager.Instance.OnFailedEventFire();
	}

	#endregion
}
