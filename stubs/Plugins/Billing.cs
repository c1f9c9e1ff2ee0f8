// Stand-in of the in-app billing plugins (cross-platform IAP and Google Play billing): it lists the asked products at a
// list price and answers unpaid: a purchase fails and nothing is owned, unless a test approves the next purchase.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IAPProduct
{
	public string productId;
}

public class GooglePurchase
{
	public string productId;
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;
}

public static class IAP
{
	public static readonly List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();

	static bool approveNext;

	// For tests only: the next purchase goes through and is reported as purchased from then on.
	public static void ApproveNextPurchase()
	{
		approveNext = true;
	}

	public static void init(string androidPublicKey)
	{
		Debug.Log("IAP.init");
	}

	public static void requestProductData(string[] iosProductIds, string[] androidSkus, Action<List<IAPProduct>> onDone)
	{
		Debug.Log("IAP.requestProductData " + string.Join(",", androidSkus));
		onDone(androidSkus.Select(id => new IAPProduct { productId = id }).ToList());
	}

	public static void purchaseNonconsumableProduct(string productId, Action<bool, string> onDone)
	{
		Debug.Log("IAP.purchaseNonconsumableProduct " + productId + (approveNext ? ": approved" : ": unpaid"));
		if (!approveNext)
		{
			onDone(false, "Purchase not paid");
			return;
		}
		approveNext = false;
		androidPurchasedItems.Add(new GooglePurchase { productId = productId });
		onDone(true, null);
	}
}

public static class GoogleIAB
{
	const string ListPrice = "$0.99";

	public static void queryInventory(string[] skus)
	{
		Debug.Log("GoogleIAB.queryInventory " + string.Join(",", skus));
		GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(IAP.androidPurchasedItems),
			skus.Select(id => new GoogleSkuInfo { productId = id, price = ListPrice }).ToList());
	}
}

public static class GoogleIABManager
{
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;

	internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null)
			queryInventorySucceededEvent(purchases, skus);
	}
}
