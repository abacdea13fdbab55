/*
 * Opens the offer wall only when the network is reachable and presses are allowed, blocking
 * presses and asking the gate to reopen them later.
 */
using UnityEngine;

public class GameOfferItem : MonoBehaviour 
{

	public void GameOffer()
	{
		if(FacebookController.Instance.isNetworkReachable() && MainViewManager.Instance.pressableAvaibling.canPressButtons)
		{
			MainViewManager.Instance.pressableAvaibling.TurnOffButtonsPressable();
			MainViewManager.Instance.pressableAvaibling.TurnOnButtonsPressableLate();
			TapjoyPluginController.Instance.ShowOffers();
		}
	}
}
