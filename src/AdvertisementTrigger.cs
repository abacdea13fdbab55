using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows a rewarded video of the zone regionId. The result goes out as "OnRewardableAdViewed"
/// (result, zone), or as "OnRewardableAdViewedWithParameter" (result, zone, parameter) when a
/// parameter is set ("onlyJuice" on the store item); Inventory grants the reward.
/// </summary>
public class AdvertisementTrigger : MonoBehaviour
{
	public string regionId;
	public string parameter;
	
	public void ShowAd()
	{
		string zone = regionId;
		string param = parameter;
		ShowOptions options = new ShowOptions();
		options.resultCallback = (result) => {
			Debug.Log("Rewarded video " + zone + ": " + result);
			Messenger.Broadcast("OnAdViewed");
			if(string.IsNullOrEmpty(param))
				Messenger.Broadcast<ShowResult, string>("OnRewardableAdViewed", result, zone);
			else
				Messenger.Broadcast<ShowResult, string, string>("OnRewardableAdViewedWithParameter", result, zone, param);
		};
		Advertisement.Show(zone, options);
	}
}
