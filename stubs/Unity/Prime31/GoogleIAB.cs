// Stand-in for the Prime31 Google IAB plug-in: a billing service that answers unpaid unless a test has set it to pay.
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
	/// <summary>Response code sent with purchaseFailedEvent when nothing was paid.</summary>
	public const int NotPaidResponse = 1;

	/// <summary>Set only by tests: when true a purchase is paid; otherwise every purchase fails unpaid.</summary>
	public static bool StandInPays;

	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
	static int orders;

	public static void init(string publicKey)
	{
		EngineHost.Post(GoogleIABManager.RaiseBillingSupported);
	}

	public static void queryInventory(string[] skus)
	{
		var items = new List<GoogleSkuInfo>();
		foreach (string sku in skus ?? new string[0])
			items.Add(new GoogleSkuInfo { productId = sku, price = "" });
		var purchases = new List<GooglePurchase>(owned);
		EngineHost.Post(() => GoogleIABManager.RaiseQueryInventorySucceeded(purchases, items));
	}

	public static void purchaseProduct(string sku)
	{
		if (!StandInPays)
		{
			EngineHost.Post(() => GoogleIABManager.RaisePurchaseFailed("unpaid: " + sku + " was not paid", NotPaidResponse));
			return;
		}
		var purchase = new GooglePurchase { productId = sku, orderId = "standin-order-" + (++orders) };
		owned.Add(purchase);
		EngineHost.Post(() =>
		{
			GoogleIABManager.RaisePurchaseCompleteAwaitingVerification("{\"orderId\":\"" + purchase.orderId + "\",\"productId\":\"" + sku + "\"}", "");
			GoogleIABManager.RaisePurchaseSucceeded(purchase);
		});
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = owned.Find(p => p.productId == sku);
		if (purchase == null)
		{
			EngineHost.Post(() => GoogleIABManager.RaiseConsumePurchaseFailed(sku + " is not owned"));
			return;
		}
		owned.Remove(purchase);
		EngineHost.Post(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase));
	}
}
