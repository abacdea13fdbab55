using UnityEngine;
using GameAnalyticsSDK;

/// <summary>
/// Purchase analytics. Created on demand, like NetworkController, so a purchase finished in any
/// scene is logged.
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
