/*
 * Handles in-app purchases. Init maps store product ids to BRAVAFENProduct values, requests
 * product data through IAP and queries the Google IAB inventory for prices. A purchase records one
 * pendingProduct, and ProductPurchased marks it owned in PlayerPrefs under "<product>_purchased"
 * and invokes the stored callback; restores, and the replay of already purchased items once
 * products arrive, go through that same path. Ownership checks read those flags back, and game
 * modes map to products through two matching switch tables. All state is static, and
 * pendingProduct holds only one product at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class BRAVAFENStoreWrapper
{
	private const string androidPublicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
    public delegate void ProductPurchasedEventDelegate(BRAVAFENProduct product, bool success);
    /// <summary>
    /// Replaced, not added to, by each PurchaseItem call; ProductPurchased also invokes it for
    /// restored items.
    /// </summary>
    public static ProductPurchasedEventDelegate OnProductPurchased;

    public delegate void ProductsRetrievedEventDelegate();
    public static ProductsRetrievedEventDelegate OnProductsRetrieved;
	
    /// <summary>
    /// Replaced by the list handed to ProductsRetrieved, and empty until then.
    /// </summary>
    public static List<IAPProduct> AvailableProducts = new List<IAPProduct>();

    /// <summary>
    /// If set, ProductPurchased destroys it and clears it, whether or not the purchase succeeded.
    /// </summary>
    public static GameObject iosCanvas;

    public static bool IsInitiated;
	/// <summary>
	/// Modes listed here always count as owned and are skipped by OwnedGameModes, since
	/// GameModeToProduct throws for them.
	/// </summary>
	public static GameMode[] FreeGameModes =  
    {GameMode.Easy, GameMode.Medium, GameMode.Hard, GameMode.DontTouchGround, GameMode.SecretA, GameMode.SecretB, GameMode.Tutorial, GameMode.OnlyCapsules, GameMode.Stress, GameMode.None, GameMode.SecretC};

    /// <summary>
    /// Store id to product; GetProductIdForPlatform searches it in reverse with a linear scan.
    /// </summary>
    static Dictionary<string, BRAVAFENProduct> productsLookupList = new Dictionary<string, BRAVAFENProduct>();

    /// <summary>
    /// Filled only by OnQueryInventorySucceeded; GetFormattedPrice returns an empty string for any
    /// product missing here.
    /// </summary>
    static Dictionary<BRAVAFENProduct, string> _prices = new Dictionary<BRAVAFENProduct, string>();

    /// <summary>
    /// Set just before each purchase or restore, and read by ProductPurchased to know which product
    /// the result belongs to.
    /// </summary>
    static BRAVAFENProduct pendingProduct;
    public static void Init()
    {
        // IsInitiated is set only in ProductsRetrieved, so a call made before product data returns
        // runs again; the Clear keeps the Adds below from throwing on duplicate keys.
        if (IsInitiated)
            return;

        productsLookupList.Clear();
        productsLookupList.Add("bravafen.mode.nightmare", BRAVAFENProduct.GM_NIGHTMARE);
        productsLookupList.Add("bravafen.mode.doom", BRAVAFENProduct.GM_DOOM);
        productsLookupList.Add("bravafen.mode.feverdream", BRAVAFENProduct.GM_FEVERDREAM);
        productsLookupList.Add("bravafen.mode.bouldercade", BRAVAFENProduct.GM_BOULDERCADE);
        productsLookupList.Add("bravafen.mode.noflip", BRAVAFENProduct.GM_NOFLIP);
        productsLookupList.Add("bravafen.mode.leapoffaith", BRAVAFENProduct.GM_LEAPOFFAITH);
        productsLookupList.Add("bravafen.mode.labyrinth", BRAVAFENProduct.GM_LABYRINTH);
        productsLookupList.Add("bravafen.mode.nomistakes", BRAVAFENProduct.GM_NOMISTAKES);
        productsLookupList.Add("bravafen.mode.1024boosts", BRAVAFENProduct.GM_MANYJUMPS);
        productsLookupList.Add("bravafen.mode.moonofdeath", BRAVAFENProduct.GM_ONENODE);
        productsLookupList.Add("bravafen.mode.zen", BRAVAFENProduct.GM_ZEN);

        productsLookupList.Add("bravafen.rocket.a", BRAVAFENProduct.R_ONE);
        productsLookupList.Add("bravafen.rocket.b", BRAVAFENProduct.R_TWO);

        productsLookupList.Add("bravafen.suit.a", BRAVAFENProduct.S_ONE);
        productsLookupList.Add("bravafen.suit.b", BRAVAFENProduct.S_TWO);

        productsLookupList.Add("bravafen.ads.remove", BRAVAFENProduct.EXTRA_NOADS);
        productsLookupList.Add("bravafen.mode.all", BRAVAFENProduct.ALL_GAME_MODES);

        // The same id set is used both for the IAP product request and for the inventory query
        // that supplies prices.
        var ids = productsLookupList.Keys.ToArray();

        IAP.init(androidPublicKey);
        IAP.requestProductData(ids, ids, ProductsRetrieved);

        GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;

        GoogleIAB.queryInventory(ids);
    }

    public static void PurchaseItem(BRAVAFENProduct product, ProductPurchasedEventDelegate onPurchaseComplete = null)
    {
        // Overwrites any earlier callback; with null, the purchase is still saved but no one is
        // notified.
        OnProductPurchased = onPurchaseComplete;
        var productId = GetProductIdForPlatform(product);
        pendingProduct = product;
        // The result arrives in ProductPurchased, which reads the pendingProduct set just above.
        IAP.purchaseNonconsumableProduct(productId, ProductPurchased);
    }

    public static void RestorePurchases()
    {
        // Every purchased item is treated as a successful purchase, setting its flag and invoking
        // OnProductPurchased.
        foreach (var item in IAP.androidPurchasedItems)
            RestorePurchase(item.productId);
    }

    private static void RestorePurchase(string productId)
    {
        // The indexer throws KeyNotFoundException for an id missing from the lookup.
        BRAVAFENProduct product = productsLookupList[productId];
        pendingProduct = product;
        ProductPurchased(true, null);
    }

    private static void ProductPurchased(bool success, string errorMessage)
    {
        if (iosCanvas)
        {
            GameObject.Destroy(iosCanvas);
            iosCanvas = null;
        }
        Debug.Log("-----------------PRODUCT PURCHASED:------------------");
        Debug.Log("" + success + "   " + errorMessage);
		// On failure nothing is saved and OnProductPurchased is not invoked.
		if (!success) {
			Debug.Log("Error");
			return;
		}
        var product = pendingProduct;
        {
            // For GM_DOOM the key is "GM_DOOM_purchased" with value 1; Save writes preferences to
            // storage at once.
            PlayerPrefs.SetInt(product.ToString() + "_purchased", 1);
            PlayerPrefs.Save();
            if (OnProductPurchased != null)
                OnProductPurchased(product, success);
        }
    }

    static string GetProductIdForPlatform(BRAVAFENProduct product)
    {
        foreach (var pair in productsLookupList)
        {
            if (pair.Value == product)
                return pair.Key;
        }

        // Returned when no mapping holds the product, so GetProductInfo then finds no matching
        // store entry.
        return "sweet";
    }

    static BRAVAFENProduct GetProductFromId(string productId)
    {
        return productsLookupList[productId];
    }

    public static IAPProduct GetProductInfo(BRAVAFENProduct product)
    {
        var id = GetProductIdForPlatform(product);

        // Returns null until ProductsRetrieved has filled the list, or when the store did not
        // return this id.
        foreach (IAPProduct p in AvailableProducts)
        {
            if (p.productId == id)
                return p;
        }
        return null;
    }

    static void ProductsRetrieved(List<IAPProduct> products)
    {
        // Set before the callbacks below run, so handlers already see the store as initialized.
        IsInitiated = true;
        AvailableProducts = products;

        // We need to clean our IAP store, by completing all outstanding transactions
        // Just doing that by reading them back like restore calls.
        foreach (var item in IAP.androidPurchasedItems)
        {
            // Completes outstanding items by replaying each as a successful purchase; an unknown
            // id throws here.
            pendingProduct = productsLookupList [item.productId];
            ProductPurchased (true, null);
        }
		if (OnProductsRetrieved != null)
			OnProductsRetrieved ();

		Debug.Log ("---products retrieved---");
	}

	public static bool OwnsProduct(BRAVAFENProduct product)
	{
        // The default -1 means never purchased, so a missing key gives false.
        return PlayerPrefs.GetInt(product.ToString()+"_purchased", -1) > 0; 
	}

	public static bool OwnsGameMode(GameMode mode)
	{
		// Free modes are checked first, so they never reach GameModeToProduct; owning 7 or more
		// paid modes unlocks every mode.
		if (FreeGameModes.Contains(mode) || OwnedGameModes() > 6)
			return true;
        return OwnsProduct(BRAVAFENProduct.ALL_GAME_MODES) || OwnsProduct(GameModeToProduct(mode));
	}

	public static int OwnedGameModes()
	{
		var owned = 0;
		// Counts individual mode purchases only; the ALL_GAME_MODES bundle is not counted here.
		foreach (GameMode mode in Enum.GetValues(typeof(GameMode)))
		{
			if (FreeGameModes.Contains(mode))
				continue;
			var product = GameModeToProduct(mode);
			if (OwnsProduct(product))
				owned++;
		}
		return owned;
	}

	public static BRAVAFENProduct GameModeToProduct(GameMode gameMode)
	{
		switch (gameMode)
		{
			case GameMode.Nightmare:
				return BRAVAFENProduct.GM_NIGHTMARE;
			case GameMode.Doom:
				return BRAVAFENProduct.GM_DOOM;
			case GameMode.FeverDream:
				return BRAVAFENProduct.GM_FEVERDREAM;
			case GameMode.LeapOfFaith:
				return BRAVAFENProduct.GM_LEAPOFFAITH;
			case GameMode.Labyrinth:
				return BRAVAFENProduct.GM_LABYRINTH;
			case GameMode.ManyJumps:
				return BRAVAFENProduct.GM_MANYJUMPS;
			case GameMode.NoFlip:
				return BRAVAFENProduct.GM_NOFLIP;
			case GameMode.OneNode:
				return BRAVAFENProduct.GM_ONENODE;
            case GameMode.BoulderCade:
				return BRAVAFENProduct.GM_BOULDERCADE;
			case GameMode.NoMistakes:
				return BRAVAFENProduct.GM_NOMISTAKES;
            case GameMode.Zen:
                return BRAVAFENProduct.GM_ZEN;
				
		}
		// Reached by any mode without a case, including every free mode.
		throw new Exception("Gamemode " + gameMode + " is not added in product lookup!");
		
		
	}


	/// <summary>
	/// Inverse of GameModeToProduct; rocket, suit, ad and bundle products have no mode and throw.
	/// </summary>
	public static GameMode ProductToGameMode(BRAVAFENProduct product)
	{
		switch (product)
		{
			case BRAVAFENProduct.GM_NIGHTMARE:
				return GameMode.Nightmare;
			case BRAVAFENProduct.GM_DOOM:
				return GameMode.Doom;
			case BRAVAFENProduct.GM_FEVERDREAM:
				return GameMode.FeverDream;
			case BRAVAFENProduct.GM_LEAPOFFAITH:
				return GameMode.LeapOfFaith;
			case BRAVAFENProduct.GM_LABYRINTH:
				return GameMode.Labyrinth;
			case BRAVAFENProduct.GM_MANYJUMPS:
				return GameMode.ManyJumps;
			case BRAVAFENProduct.GM_NOFLIP:
				return GameMode.NoFlip;
			case BRAVAFENProduct.GM_ONENODE:
				return GameMode.OneNode;
            case BRAVAFENProduct.GM_BOULDERCADE:
				return GameMode.BoulderCade;
			case BRAVAFENProduct.GM_NOMISTAKES:
				return GameMode.NoMistakes;
            case BRAVAFENProduct.GM_ZEN:
                return GameMode.Zen;
				
		}
		throw new Exception("Product " + product + " is not added in product lookup!");
		
		
	}

	public static string GetFormattedPrice(BRAVAFENProduct product)
	{
		if (_prices == null || !_prices.ContainsKey(product))
			return string.Empty;
		else
			return _prices[product];
	}
	
	private static void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> info)
	{
		// Rebuilt on each query, replacing earlier prices; SKUs not in the lookup are skipped.
		_prices = new Dictionary<BRAVAFENProduct, string>();
		foreach (GoogleSkuInfo skuInfo in info)
		{
			if (!productsLookupList.ContainsKey(skuInfo.productId))
				continue;
			var product = productsLookupList[skuInfo.productId];
			string price = skuInfo.price;
			_prices.Add(product, price);
		}
	}
}
