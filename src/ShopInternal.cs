/*
 * Fallback shop for products without an external price: Purchase only shows an error, and
 * OnPurchase maps a 200 response to completion and any other code to failure, passing the SKU.
 */
using UnityEngine;
using System;

public class ShopInternal : ShopBase 
{
	string GenerateTxnID(){
		return System.Guid.NewGuid().ToString();
	}

	public void Purchase(Product item, bool vip)
	{
		PopupStack.Instance.ShowError("Product has no external price");
	}

	void OnPurchase(ShopPurchaseResponse response)
	{
        if (response.code == 200)
        {
            purchaseCompleteEvent(response.sku);
        }
        else
        {
            purchaseFailEvent(response.sku);
        }
	}
}
