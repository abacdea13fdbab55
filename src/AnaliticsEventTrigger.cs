using UnityEngine;
using GameAnalyticsSDK;

/// <summary>
/// Inspector-placed design event: TriggerEvent sends eventName to GameAnalytics.
/// </summary>
public class AnaliticsEventTrigger : MonoBehaviour
{
	public string eventName;
	
	public void TriggerEvent()
	{
		GameAnalytics.NewDesignEvent(string.IsNullOrEmpty(eventName) ? name : eventName);
	}
}
