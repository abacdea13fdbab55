using UnityEngine;

/// <summary>
/// The rate-us flow: whether the player may still rate the game, opening the store review page,
/// and the Closed event when the rate-us popup closes (ChartboostTrigger shows an ad after it).
/// </summary>
public class RateUsAlertManager
{
	public static readonly RateUsAlertManager Instance = new RateUsAlertManager();

	public static event Callback Closed;

	/// <summary>
	/// Set by LevelController: true after a won level until the next level starts.
	/// </summary>
	public bool afterVictory;

	public string reviewUrl = "market://details?id=YOUR_PACKAGE_NAME";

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
