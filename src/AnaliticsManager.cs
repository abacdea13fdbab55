using UnityEngine;
using GameAnalyticsSDK;

/// <summary>
/// Purchase analytics and the count of app sessions. Placed in MainMenu and kept across scenes;
/// also created on demand, like NetworkController, so a purchase finished in any scene is logged.
/// </summary>
public class AnaliticsManager : MonoBehaviour
{
	static AnaliticsManager _instance;
	public static AnaliticsManager Instance
	{
		get
		{
			if(_instance == null)
				_instance = new GameObject("AnaliticsManager").AddComponent<AnaliticsManager>();
			return _instance;
		}
	}
	
	void Awake()
	{
		if(_instance == null || _instance == this)
		{
			// The first instance of an app start counts a session (ChartboostTrigger reads it).
			if(_instance == null)
			{
				PlayerPrefsExt.SetInt("TotalSessionsNumber", PlayerPrefsExt.GetInt("TotalSessionsNumber", 0) + 1);
				PlayerPrefsExt.Save();
			}
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
			Destroy(gameObject);
	}
	
	/// <summary>
	/// amount is in hundredths of the currency; origin is the store entry the purchase came from
	/// and goes in as the cart type.
	/// </summary>
	public void LogGA_BusinessEvent(string itemId, string currency, int amount, string origin)
	{
		GameAnalytics.NewBusinessEvent(currency, amount, "IAP", itemId, origin);
	}
}
