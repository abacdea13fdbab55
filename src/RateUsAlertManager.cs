using UnityEngine;

/// <summary>
/// The rate-us flow: whether the player may still rate the game, opening the store review page,
/// and the Closed event when the rate-us popup closes (ChartboostTrigger shows an ad after it).
/// Placed in MainMenu and kept across scenes: after a won level it opens the rate-us popup back in
/// the menu once its loading is done.
/// </summary>
public class RateUsAlertManager : MonoBehaviour
{
	public static RateUsAlertManager Instance { get; private set; }

	public static event Callback Closed;

	// RateUsPopup prefab, opened under the UIRoot.
	public GameObject rateUsPopup;

	/// <summary>
	/// Set by LevelController: true after a won level until the next level starts.
	/// </summary>
	public bool afterVictory;

	public string reviewUrl = "market://details?id=YOUR_PACKAGE_NAME";

	// The popup opens at most once in a session.
	bool shown;

	void Awake()
	{
		// Only the first instance stays; the copy in a reloaded MainMenu destroys itself.
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (Instance != this)
			return;
		Instance = null;
	}

	/// <summary>
	/// Asks back in the menu after a victory, once LevelController has made the "RateUsGate" key,
	/// while the player can still rate.
	/// </summary>
	void Update()
	{
		if (!afterVictory || shown || Application.loadedLevelName != "MainMenu" || !LoadingShader.Loaded || !PlayerPrefsExt.HasKey("RateUsGate") || !CanRateUs() || PopupStack.Instance == null)
			return;
		shown = true;
		PopupStack.Instance.OpenPopup(NGUITools.AddChild(PopupStack.Instance.UIRoot, rateUsPopup));
	}

	/// <summary>
	/// Rating is offered until the player has opened the review page once.
	/// </summary>
	public bool CanRateUs()
	{
		return PlayerPrefsExt.GetInt("NeverAskAgainRateUs") == 0;
	}

	public void OpenReview()
	{
		Application.OpenURL(reviewUrl);
		PlayerPrefsExt.SetInt("NeverAskAgainRateUs", 1);
		PlayerPrefsExt.Save();
	}

	public void TriggerClosed()
	{
		PlayerPrefsExt.SetInt("RateUsShown", 1);
		PlayerPrefsExt.SetInt("LastTimeAskedRateUs", TimeUtils.GetTimeStamp());
		PlayerPrefsExt.Save();
		if (Closed != null)
			Closed();
	}
}
