/*
 * A FreeJuiceItem that, rather than paying directly, shows a rewarded ad through the attached
 * AdvertisementTrigger, or an error when no video is ready.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class WatchVideoItem : FreeJuiceItem
{
	private AdvertisementTrigger advTrigger;
	
	protected override void Start()
	{
		advTrigger = GetComponent<AdvertisementTrigger>();
		
		bonusJuiceValue = GameSettings.Data.adRewardJuice;
		
		base.Start();
	}
	
	/// <summary>
	/// The empty override skips the base hide check, so this item stays visible.
	/// </summary>
	protected override void OnEnable()
	{
	}
	
	/// <summary>
	/// Only checks reachability, so the base reward, congratulation and hiding steps don't run
	/// here.
	/// </summary>
	protected override bool Click()
	{
		return FacebookController.Instance.isNetworkReachable();
	}
	
	public void WatchVideo()
	{
		if(Click() && pressAvaible.canPressButtons){
			pressAvaible.TurnOffButtonsPressable();
			
			if(Advertisement.isReady(advTrigger.regionId))
			{
				advTrigger.ShowAd();
			}
			else
			{
				PopupStack.Instance.ShowError("lbl_noVideoAvaible");	
			}			
		}
	}
	
}
