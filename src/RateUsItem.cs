/*
 * A FreeJuiceItem paying the rate-us reward. It hides itself when RateUsAlertManager says rating
 * isn't possible, and a successful claim opens the review.
 */
using UnityEngine;

public class RateUsItem : FreeJuiceItem 
{
	protected override void OnEnable()
	{
		needToDisable = !RateUsAlertManager.Instance.CanRateUs();
		base.OnEnable();
	}
	
	protected override void Start()
	{
		bonusJuiceValue = GameSettings.Data.rateUsRewardJuice;
		base.Start();
	}
	
	public void RateUs()
	{
		if(Click())
			RateUsAlertManager.Instance.OpenReview();
	}
}
