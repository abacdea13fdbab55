/*
 * Runs the juice store screen. On enable it subscribes to purchase, verification, ad and inventory
 * events, requests products, builds or refreshes the item rows and syncs the juice label. It also
 * restores the blocking overlay if a purchase still awaits a response. The overlay opens on a buy
 * and closes on completion, failure, cancel, no internet or after storeTimeout seconds. Every
 * close cancels the pending timeout and reopens button presses. Two tabs switch content and
 * localized header text.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreScreen : MonoBehaviour
{
	public GameObject grid;
	public GameObject overlay;
	public GameObject storeItem;
	public UILabel score;
	public GameObject lastEmptyItem;

	public GameObject storeTab;
	public GameObject freeJuiceTab;
	
	public UILabel title;
	public UILabel description;
	
	public GameObject congratPopup;
	
	public UIToggle freeJuiceToggle;
	public UIToggle storeToggle;
	
	/// <summary>
	/// Row objects created so far; whether this is empty decides between building and refreshing.
	/// </summary>
	private List<GameObject> items = new List<GameObject>();
	
	/// <summary>
	/// Seconds the overlay may stay open; replaced from game settings on each enable.
	/// </summary>
	private float timeout = 10.0f;
		
	void OnEnable()
	{
		Messenger.AddListener<string>("OnRewardableAdViewedWithParam", RewardableAdViewed);
		Messenger.AddListener("OnProductsVerified"  , OnProductsVerified);
		Messenger.AddListener("OnPurchaseCompleted" , OnPurchaseCompleted);
		Messenger.AddListener("OnPurchaseFailed"	, CloseOverlay);
		Messenger.AddListener("OnPurchaseCancel"	, CloseOverlay);
		Messenger.AddListener("OnNoInternet"		, CloseOverlay);
		Messenger.AddListener("OnBuyProductEvent"	, OpenOverlay);
			
		Inventory.OnJuiceChanged += UpdateJuiceLabel;
		
		EventDelegate.Add(ShopManager.Instance.productsLoadedEvent, OnProductsLoaded);

		ShopManager.Instance.FetchProducts();
		// Called right away too, so rows are built from the products available now and updated
		// again when productsLoadedEvent fires.
		OnProductsLoaded();

		UpdateJuiceLabel(Inventory.Instance.Juice);
		
		// Set before the overlay may reopen below, so a restored overlay uses the current timeout.
		timeout = GameSettings.Data.storeTimeout;
		
		if(ShopManager.Instance.isWaitingResponse)
		{
			OpenOverlay();
		}
		else
		{
			CloseOverlay();
		}
		
		// Only the selected tab is reapplied; storeToggle takes priority if both are on.
		if(storeToggle.value)
		{
			StoreTab(true);
		}
		else if(freeJuiceToggle.value)
		{
			FreeJuiceTab(true);
		}
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener<string>("OnRewardableAdViewedWithParam", RewardableAdViewed);
		Messenger.RemoveListener("OnProductsVerified"   , OnProductsVerified);
		Messenger.RemoveListener("OnPurchaseCompleted"  , OnPurchaseCompleted);
		Messenger.RemoveListener("OnPurchaseFailed"		, CloseOverlay);
		Messenger.RemoveListener("OnPurchaseCancel"		, CloseOverlay);
		Messenger.RemoveListener("OnNoInternet"			, CloseOverlay);
		Messenger.RemoveListener("OnBuyProductEvent"	, OpenOverlay);
		
		Inventory.OnJuiceChanged -= UpdateJuiceLabel;
	}
	
	public void StoreTab(bool selected)
	{
		SwitchTab(selected, storeTab, "lbl_juice", "lbl_juice_description");
	}
	
	public void FreeJuiceTab(bool selected)
	{
		SwitchTab(selected, freeJuiceTab, "lbl_getFreeJuice", "lbl_freeJuice_description");
	}
	
	/// <summary>
	/// Deselecting only hides the tab; the title and description are left for the selected tab's
	/// call to set.
	/// </summary>
	void SwitchTab(bool selected, GameObject tab, string titleKey, string descriptionKey)
	{	
		tab.SetActive (selected);
		
		if(selected)
		{
			title.text = Localization.Get(titleKey).ToUpper();
			description.text = Localization.Get(descriptionKey);
		}
	}
	
	void RewardableAdViewed(string param)
	{
		// Only onlyJuice shows a congratulation here, with Init(true); other values are ignored.
		if(param == "onlyJuice")
		{
			GameObject popup = NGUITools.AddChild(PopupStack.Instance.UIRoot, congratPopup);
			popup.SendMessage("Init", true);
			PopupStack.Instance.OpenPopup(popup);
		}	
	}
	
	/// <summary>
	/// Reached by name through SendMessage with the awarded amount. Here Init receives an int,
	/// while RewardableAdViewed passes a bool.
	/// </summary>
	public void OpenCongrat(int juice)
	{
		GameObject popup = NGUITools.AddChild(PopupStack.Instance.UIRoot, congratPopup);
		popup.SendMessage("Init", juice);
		PopupStack.Instance.OpenPopup(popup);
				
	}

	// Update juice label
	public void UpdateJuiceLabel(int juice)
	{
		score.text = juice.ToString();
	}
	
	public void OnProductsLoaded()
	{
		if(items.Count == 0)
			CreateStoreItemsList();
		else
			UpdateStoreItemsList();
	}
	
	public void CreateStoreItemsList()
	{
		// Juice products come first, then noads products whose qty is 0. lastEmptyItem is then
		// moved to the end so it stays after every row. The grid's parent must carry the
		// UIScrollView that is reset to the start.
		List<Product> products = ShopManager.Instance.GetProductsByCategory("juice");
		foreach(Product p in products)
		{
			GameObject itemObject = NGUITools.AddChild(grid, storeItem);			
			StoreItem item = itemObject.GetComponent<StoreItem>();			
			item.LoadData(p);
			item.SetPressAvaible(MainViewManager.Instance.pressableAvaibling);
		
			items.Add(itemObject);
		}
		
		products = ShopManager.Instance.GetProductsByCategory("noads");
		foreach(Product p in products)
		{
			if(p.qty > 0) continue;
			
			GameObject itemObject = NGUITools.AddChild(grid, storeItem);
			
			StoreItem item = itemObject.GetComponent<StoreItem>();
			item.LoadData(p, true);
			item.SetPressAvaible(MainViewManager.Instance.pressableAvaibling);
			
			items.Add(itemObject);
		}
		
		lastEmptyItem.transform.SetAsLastSibling();
		
		grid.GetComponent<UITable>().Reposition();
		grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}
	
	public void UpdateStoreItemsList()
	{
		// Each row re-reads its product and may deactivate itself; the table then closes the gaps.
		foreach(GameObject item in items)
		{
			item.GetComponent<StoreItem>().UpdateInfo();
		}
		grid.GetComponent<UITable>().Reposition();
	}

	void OnProductsVerified()
	{
		UpdateStoreItemsList();
	}
	
	void OnPurchaseCompleted()
	{
		CloseOverlay();
		UpdateStoreItemsList();
	}
	
	void OpenOverlay()
	{
		overlay.SetActive(true);
		// CloseOverlay cancels this, so an error appears only for an overlay left open for the
		// whole timeout.
		Invoke("TimeOut", timeout);
	}
	
	void TimeOut()
	{
		// Acts only while the screen and overlay are both active. Clearing the shop's waiting flag
		// stops the next enable from reopening the overlay.
		if(gameObject.activeSelf == true && overlay.activeSelf == true)
		{
			CloseOverlay();
			PopupStack.Instance.ShowError("const_error_connection");	
			ShopManager.Instance.isWaitingResponse = false;
		}
	}
	
	void CloseOverlay()
	{
		// Presses are re-enabled even if the overlay was already closed, as happens on each enable
		// without a pending purchase.
		CancelInvoke("TimeOut");
		overlay.SetActive(false);
		
		MainViewManager.Instance.pressableAvaibling.TurnOnButtonsPressable();
	}
}
