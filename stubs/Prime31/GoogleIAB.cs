// Stand-in for the Prime31 Google IAB plugin (Android in-app billing). It answers unpaid: billing is supported, the inventory lists
// the asked SKUs at $0.99 with no purchases, and a purchase fails as cancelled by the user. Only a test may set
// GoogleIAB.succeedPurchasesForTest to make purchases succeed. Events fire from the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
	public string originalJson;
	public string signature;
}

public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public long priceAmountMicros;
	public string priceCurrencyCode;
}

public class GoogleIABManager : MonoBehaviour
{
	public static Action billingSupportedEvent;
	public static Action<string> billingNotSupportedEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent;
	public static Action<string, int> purchaseFailedEvent;
}

public static class GoogleIAB
{
	public static bool succeedPurchasesForTest = false;

	const int UserCancelled = -1005;
	static int orders;

	public static void init(string publicKey)
	{
		Host.Later(() => { if (GoogleIABManager.billingSupportedEvent != null) GoogleIABManager.billingSupportedEvent(); });
	}

	public static void unbindService()
	{
	}

	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
			infos.Add(new GoogleSkuInfo { productId = sku, title = sku + " (Game)", priceAmountMicros = 990000, priceCurrencyCode = "USD" });
		Host.Later(() => { if (GoogleIABManager.queryInventorySucceededEvent != null) GoogleIABManager.queryInventorySucceededEvent(new List<GooglePurchase>(), infos); });
	}

	public static void purchaseProduct(string sku)
	{
		Host.Later(() => {
			if (!succeedPurchasesForTest)
			{
				if (GoogleIABManager.purchaseFailedEvent != null) GoogleIABManager.purchaseFailedEvent("User canceled.", UserCancelled);
			}
			else
			{
				orders++;
				GooglePurchase purchase = new GooglePurchase { productId = sku, signature = string.Empty };
				purchase.originalJson = MiniJSON.jsonEncode(new Dictionary<string, object> {
					{ "orderId", "TEST." + orders }, { "productId", sku }, { "purchaseState", 0 }, { "purchaseToken", "test-token-" + orders } });
				if (GoogleIABManager.purchaseSucceededEvent != null) GoogleIABManager.purchaseSucceededEvent(purchase);
			}
		});
	}

	public static void consumeProduct(string sku)
	{
	}
}
