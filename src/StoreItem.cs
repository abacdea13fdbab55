/*
 * Shows one shop product in a store row and starts its purchase. LoadData fills the picture,
 * texts, price and badges; noad mode drops the plus sign and hides banka. UpdateInfo re-reads the
 * product by SKU and hides the row once it is gone or owned. A buy tap closes the shared press
 * gate and broadcasts the buy event. It then polls connectivity for up to five seconds before
 * purchasing or reporting no internet.
 */
using UnityEngine;
using System.Collections;

public class StoreItem : MonoBehaviour
{
	public UISprite pic;
	public UILabel price;
	public UILabel currency;
	public UILabel title;
	public UILabel description;
	public UISprite bestValue;
	public UISprite hotDeal;
	public GameObject banka;
	
	private PressableAvaibling pressAvaible;
	private Product product;
	
	public void SetPressAvaible(PressableAvaibling prAv)
	{
		pressAvaible = prAv;
	}

	public void LoadData(Product p, bool noad = false)
	{
		// Stored so UpdateInfo and the purchase coroutine can use the same product later.
		product = p;
		
		pic.spriteName = p.image;
		pic.MakePixelPerfect();
		if(!noad){
			title.text = "+" + p.title;
		}else{
			title.text = p.title;
			banka.SetActive(false);
		}
		
		description.text = p.description.ToUpper();
		currency.text = product.price_currency;
		// Only the external quantity is shown; with no external price the label is emptied.
		if(product.externalPrice != null){
			price.text = product.externalPrice.quantity.ToString();
		}else{
			price.text = string.Empty;
		}

		// bestValue wins when a product has both categories; neither category hides both badges.
		if(product.categories.Contains("bestValue")) {
			SetLabels(true, false);
		} else if(product.categories.Contains("hotDeal")) {
			SetLabels(false, true);
		} else { 
			SetLabels(false, false);
		}
	}
	
	void SetLabels(bool bestValueFlag, bool hotDealFlag) {
		bestValue.enabled = bestValueFlag;
		hotDeal.enabled = hotDealFlag;
	}
	
	public void UpdateInfo()
	{
		Product p = ShopManager.Instance.Find(product.sku);
		// The row is refreshed only while the shop still lists the SKU and the stored product's
		// qty is 0. It checks the previously stored product, not the one just found; otherwise the
		// row is deactivated.
		if(p != null && product.qty == 0)
		{
			if(p.categories.Contains("noads"))
			{
				LoadData(p, true);
			}
			else
			{
				LoadData(p, false);
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	public void OnBuyProductEvent()
	{
		// The gate is closed here and is not reopened in this class.
		if(!pressAvaible.canPressButtons) return;
		
		pressAvaible.TurnOffButtonsPressable();
		
		Messenger.Broadcast("OnBuyProductEvent");
		NetworkController.Instance.CheckConnectionState();
		StartCoroutine(CheckInternetConnection());
	}
	
	IEnumerator CheckInternetConnection()
	{
		float t = 0.0f;
		// Polls once per frame, adding scaled Time.deltaTime, so the wait is about five seconds of
		// game time. On connection it flags the shop as waiting, purchases and stops.
		while(t < 5.0f)
		{
			if(NetworkController.Instance.IsConnectedToInternet)
			{
				ShopManager.Instance.isWaitingResponse = true;
				ShopManager.Instance.Purchase(product);
				yield break;
			}
			else
			{
				yield return 0;
				t += Time.deltaTime;
			}
		}
		
		if(!NetworkController.Instance.IsConnectedToInternet)
		{
			ShowNoInternetPopup();
		}
	}
	
	void ShowNoInternetPopup()
	{
		Messenger.Broadcast("OnNoInternet");
		PopupStack.Instance.ShowError(Localization.Get("error_internetNotReachable"));
	}
}
