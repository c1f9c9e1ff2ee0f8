// Stand-in of the in-app billing plugins (cross-platform IAP and Google Play billing): nothing is owned, no purchase goes through.
using System;
using System.Collections.Generic;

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

	public static void init(string androidPublicKey) { }
	public static void requestProductData(string[] iosProductIds, string[] androidSkus, Action<List<IAPProduct>> onDone) { }
	public static void purchaseNonconsumableProduct(string productId, Action<bool, string> onDone) { }
}

public static class GoogleIAB
{
	public static void queryInventory(string[] skus) { }
}

public static class GoogleIABManager
{
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
}
