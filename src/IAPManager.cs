/*
 * Sells and restores Google Play in-app products and grants their rewards. Initialize starts
 * billing, and the Prime31 events wired in OnEnable drive everything after that. Billing support
 * triggers an inventory query, which fills the static products list and consumes any owned
 * purchases. BuyItem starts a purchase; on success the purchase is validated through PlayFab and
 * then consumed, and only the consume-success event tracks revenue and grants gems, gold, heroes
 * or items. All state is static (the listing, the availability flag and the pending callbacks), so
 * only one callback of each kind is pending at a time, and a new call replaces the old one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Newtonsoft.Json;
using Prime31;
using FenleLio.Singletons;
using UnityEngine;

/// <summary>
/// Event handlers are instance methods, so the singleton instance must exist and be enabled for any
/// billing event to be handled.
/// </summary>
public class IAPManager : SingletonCreate<IAPManager>
{
    /// <summary>
    /// Pairs a shop enum value with its store product id.
    /// </summary>
    [Serializable]
    public class IAPItem
    {
        public ShopItem shopItem;
        public string Identifier;

        public IAPItem(ShopItem shopItem, string Identifier)
        {
            this.shopItem = shopItem;
            this.Identifier = Identifier;
        }

    }
    public enum ShopItem
    {
        None,

        SWIPE_IAP_1_PileOfGems,
        SWIPE_IAP_2_BucketOfGems,
        SWIPE_IAP_3_ChestOfGems,
        SWIPE_IAP_4_StarterPack,
        SWIPE_IAP_5_FollowUpPack,
        SWIPE_IAP_6_Weekend1Pack,
        SWIPE_IAP_7_Weekend2Pack,
        SWIPE_IAP_8_HalloweenPack,
        SWIPE_IAP_9_RobotPack,
        SWIPE_IAP_10_StarterPackCheap

    }

    /// <summary>
    /// Lookups run in both directions over this table. Ids are compared with ordinal string
    /// equality and must match the store's product ids exactly; the First calls elsewhere throw
    /// when nothing matches.
    /// </summary>
    private static List<IAPItem> IAPItems = new List<IAPItem>
    {
        new IAPItem(ShopItem.SWIPE_IAP_1_PileOfGems, "swipe_iap_1_pileofgems"),
        new IAPItem(ShopItem.SWIPE_IAP_2_BucketOfGems, "swipe_iap_2_bucketofgems"),
        new IAPItem(ShopItem.SWIPE_IAP_3_ChestOfGems, "swipe_iap_3_chestofgems"),
        new IAPItem(ShopItem.SWIPE_IAP_4_StarterPack, "swipe_iap_4_starterpack"),
        new IAPItem(ShopItem.SWIPE_IAP_5_FollowUpPack, "swipe_iap_5_followuppack"),
        new IAPItem(ShopItem.SWIPE_IAP_6_Weekend1Pack, "swipe_iap_6_weekend1pack"),
        new IAPItem(ShopItem.SWIPE_IAP_7_Weekend2Pack, "swipe_iap_7_weekend2pack"),
        new IAPItem(ShopItem.SWIPE_IAP_8_HalloweenPack, "swipe_iap_8_halloweenpack"),
        new IAPItem(ShopItem.SWIPE_IAP_9_RobotPack, "swipe_iap_9_robotpack"),
        new IAPItem(ShopItem.SWIPE_IAP_10_StarterPackCheap, "swipe_iap_10_starterpackcheap")
    };

    // Important! Insert your Android API key here
    private static readonly string androidAPIKey =
        "YOUR_ANDROID_API_KEY";

    /// <summary>
    /// Store listing filled by QueryInventorySuccess. A failed inventory query sets it to null,
    /// which IsIABAvailable treats the same as empty.
    /// </summary>
    private static List<GoogleSkuInfo> products = new List<GoogleSkuInfo>();

    /// <summary>
    /// Builds the id array passed to queryInventory, in table order.
    /// </summary>
    private static string[] GetProductIDList()
    {
        var ids = new string[IAPItems.Count];
        for (int i = 0; i < ids.Length; i++)
        {
            ids[i] = IAPItems[i].Identifier;
        }

        return ids;
    }

    /// <summary>
    /// Linear search. An unknown id logs an error and returns None rather than throwing.
    /// </summary>
    public static ShopItem GetShopItemFromID(string itemId)
    {
        for (int i = 0; i < IAPItems.Count; i++)
        {
            if (IAPItems[i].Identifier == itemId)
                return IAPItems[i].shopItem;
        }
        Debug.LogError("Could not find product with id: " + itemId);
        return ShopItem.None;
    }

    /// <summary>
    /// Reverse lookup. An unmatched item, including None, logs an error and returns an empty
    /// string.
    /// </summary>
    public static string GetIDFromShopItem(ShopItem item)
    {
        for (int i = 0; i < IAPItems.Count; i++)
        {
            if (IAPItems[i].shopItem == item)
                return IAPItems[i].Identifier;
        }
        Debug.LogError("Could not find product with id: " + item);
        return string.Empty;
    }

    /// <summary>
    /// True only when billing is usable and the store listing contains this item's id.
    /// </summary>
    public static bool HasShopItem(ShopItem item)
    {
        if (!IsIABAvailable())
        {
            return false;
        }

        var identifier = GetIDFromShopItem(item);
        foreach (var googleSkuInfo in products)
        {
            if (googleSkuInfo.productId == identifier)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the price string from the store listing, or "-" when billing is unavailable or the
    /// store listed no such product.
    /// </summary>
    public static string GetPrice(ShopItem item)
    {
        if (!IsIABAvailable())
        {
            return "-";
        }

        var identifier = GetIDFromShopItem(item);
        foreach (var googleSkuInfo in products)
        {
            if (googleSkuInfo.productId == identifier)
                return googleSkuInfo.price;
        }

        return "-";
    }

    /// <summary>
    /// Set true only by BillingSupported; cleared at every init and when billing is unsupported.
    /// </summary>
    static bool canUseGoogleIAB = false;

    /// <summary>
    /// Both a non-empty listing and billing support are required, so availability stays false
    /// between billingSupported and the end of the first inventory query.
    /// </summary>
    public static bool IsIABAvailable()
    {
        var hasItems = products != null && products.Count > 0;
        return hasItems && canUseGoogleIAB;
    }

    /// <summary>
    /// The single pending init callback. Every path that ends init invokes it once and then clears
    /// it.
    /// </summary>
    static Action<bool> onInitCompleted;
    /// <summary>
    /// Overwrites any earlier pending callback, so only the latest caller is told the outcome.
    /// </summary>
    public static void Initialize(Action<bool> initCompleted = null)
    {
        onInitCompleted = initCompleted;
        SingletonCreate<IAPManager>.Instance.Init();
    }

    void Init()
    {
        AndroidInit();
    }

    static Action<bool, string> restorePurchaseResponse = null;
    /// <summary>
    /// When billing is ready, this re-queries inventory so QueryInventorySuccess consumes owned
    /// purchases. Otherwise it initializes first, calls itself again on success, or reports failure
    /// with a message.
    /// </summary>
    public static void RestorePurchases(Action<bool, string> response = null)
    {
        restorePurchaseResponse = response;
        if (IsIABAvailable())
        {
            GoogleIAB.queryInventory(GetProductIDList());
        }
        else
        {
            Initialize((bool iapAvailable) =>
            {
                if (iapAvailable)
                {
                    IAPManager.RestorePurchases(response);
                }
                else
                {
                    if (response != null)
                    {
                        response(false, "IAB not available");
                    }
                }
            });
        }
    }

    /// <summary>
    /// Shared by purchase and consume outcomes. It also receives results for purchases consumed
    /// during an inventory query.
    /// </summary>
    static Action<bool, string> purchaseResponse;
    public static void BuyItem(ShopItem item, Action<bool, string> response)
    {
        purchaseResponse = response;
        // First throws InvalidOperationException if the item has no table entry, for example None.
        var iapItem = IAPItems.First(s => s.shopItem == item);
        GoogleIAB.purchaseProduct(iapItem.Identifier);
    }

    /// <summary>
    /// Runs after consume succeeds. It reports success to the caller before granting, then applies
    /// the reward that matches the product.
    /// </summary>
    static void BoughtItem(string itemId)
    {
        var item = IAPItems.First(s => s.Identifier == itemId);
        // The shop that bought it shows a gem pack's gems on the reward panel, which grants them; a
        // purchase found owned (at start or by a restore) is granted here.
        bool grantGems = purchaseResponse == null;
        if(purchaseResponse != null)
            purchaseResponse(true, item.Identifier);
        purchaseResponse = null;

        switch (item.shopItem)
        {
            case ShopItem.SWIPE_IAP_1_PileOfGems:
                // Gem packs add a count read from the PlayFab balancing shopPrices array straight
                // to hardCurrency, without opening a chest.
                if (grantGems)
                    GameData.GetInstance().playerData.hardCurrency += PlayFabHandler.instance.balancing.shopPrices[14];
                GameAnalyticsManager.GemsAcquired(PlayFabHandler.instance.balancing.shopPrices[14], item.Identifier);
                break;
            case ShopItem.SWIPE_IAP_2_BucketOfGems:
                if (grantGems)
                    GameData.GetInstance().playerData.hardCurrency += PlayFabHandler.instance.balancing.shopPrices[16];
                GameAnalyticsManager.GemsAcquired(PlayFabHandler.instance.balancing.shopPrices[16], item.Identifier);
                break;
            case ShopItem.SWIPE_IAP_3_ChestOfGems:
                if (grantGems)
                    GameData.GetInstance().playerData.hardCurrency += PlayFabHandler.instance.balancing.shopPrices[18];
                GameAnalyticsManager.GemsAcquired(PlayFabHandler.instance.balancing.shopPrices[18], item.Identifier);
                break;
            case ShopItem.SWIPE_IAP_4_StarterPack:
                // Packs open a chest through OpenReward; the arguments are chest type, gold, gems,
                // then the optional hero and weapon extras.
                OpenReward(ChestType.Magic, 12000, 0, item.Identifier, true);
                break;
            case ShopItem.SWIPE_IAP_5_FollowUpPack:
                OpenReward(ChestType.SuperMagic, 20000, 900, item.Identifier);
                break;
            case ShopItem.SWIPE_IAP_6_Weekend1Pack:
                OpenReward(ChestType.Magic, 100000, 3600, item.Identifier);
                break;
            case ShopItem.SWIPE_IAP_7_Weekend2Pack:
                OpenReward(ChestType.SuperMagic, 100000, 4500, item.Identifier);
                break;
            case ShopItem.SWIPE_IAP_8_HalloweenPack:
                // ChestType.None rolls the chest rewards for None, after which OpenReward shows
                // them as a SuperMagic chest with a named hero added.
                OpenReward(ChestType.None, 5000, 666, item.Identifier, true, "PumpkinMan");
                break;
            case ShopItem.SWIPE_IAP_9_RobotPack:
                OpenReward(ChestType.None, 0, 550, item.Identifier, true, "Robot", new Dictionary<string, int>() { { "PlasmaGunItem", 50 } });
                break;
            case ShopItem.SWIPE_IAP_10_StarterPackCheap:
                OpenReward(ChestType.Magic, 12000, 0, item.Identifier, true);
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Merges the chest's rolled rewards with fixed extras and opens the chest once. Gold and gems
    /// are logged to analytics only when positive.
    /// </summary>
    static void OpenReward(ChestType chestType, int goldAmount, int gemAmount, string iapItemIdentifier, bool addHero = false, string specificHeroToAdd = "", Dictionary<string, int> weapons = null)
    {
        List<BaseReward> chestRewards = SingletonCreate<ChestManager>.Instance.GetChestRewards(new ChestContainer { ChestType = chestType });
        // The replacement happens after rewards are rolled, so it changes only the chest type
        // passed to OpenChest.
        if (chestType == ChestType.None)
            chestType = ChestType.SuperMagic;

        if (goldAmount > 0)
        {
            chestRewards.Add(new GoldReward { Amount = goldAmount });
            GameAnalyticsManager.CoinsAcquired(goldAmount, iapItemIdentifier);
        }

        if (gemAmount > 0)
        {
            chestRewards.Add(new GemReward { Amount = gemAmount });
            GameAnalyticsManager.GemsAcquired(gemAmount, iapItemIdentifier);
        }

        if (addHero)
        {
            // An empty name picks a random unowned hero; if none remain, the id passed is an empty
            // string.
            chestRewards.Add(new HeroReward(string.IsNullOrEmpty(specificHeroToAdd) ? RandomHeroId() : specificHeroToAdd));
        }

        if (weapons != null)
        {
            foreach (KeyValuePair<string, int> weapon in weapons)
            {
                // Each weapon key is resolved through GameData.GetItem and granted in the given
                // amount.
                var item = new ItemReward { Amount = weapon.Value, Item = GameData.GetInstance().GetItem(weapon.Key) };
                chestRewards.Add(item);
            }
        }

        SingletonCreate<ChestManager>.Instance.OpenChest(chestType, chestRewards);
     
    }

    /// <summary>
    /// Candidates are non-special heroes whose Id is absent from boughtHeroes. Returns an empty
    /// string when all are owned.
    /// </summary>
    static string RandomHeroId()
    {
        var list = new List<string>();

        foreach (var hero in GameData.GetInstance().allHeroes)
        {
            if (GameData.GetInstance().IsSpecialHero(hero))
            {
                continue;
            }

            var hasHero = GameData.GetInstance().playerData.boughtHeroes.Any(boughtHero => hero.Id == boughtHero.Id);
            if (!hasHero)
            {
                list.Add(hero.Id);
            }
        }

        return list.Count > 0 ? list.RandomItem() : string.Empty;
    }

    /// <summary>
    /// Forwards the failure text to the pending purchase callback, if any. The callback is kept,
    /// not cleared.
    /// </summary>
    static void PurchaseFailed(string error)
    {
        if (purchaseResponse != null)
            purchaseResponse(false, error);
    }

    // Initialize the IAB system for Android
    void AndroidInit()
    {
        // Cleared before init so that an earlier success does not stand while the new init result
        // is pending.
        canUseGoogleIAB = false;
        GoogleIAB.init(androidAPIKey);
    }

    /// <summary>
    /// Ends initialization with failure and clears the pending init callback.
    /// </summary>
    void BillingNotSupported(string error)
    {
        canUseGoogleIAB = false;
        if(onInitCompleted != null)
            onInitCompleted(false);
        onInitCompleted = null;
    }

    /// <summary>
    /// On first support, the inventory query fills products and completes init in
    /// QueryInventorySuccess. When a listing is already present, init completes immediately.
    /// </summary>
    void BillingSupported()
    {
        canUseGoogleIAB = true;
        if (products == null || products.Count <= 0)
        {
            GoogleIAB.queryInventory(GetProductIDList());
        }
        else
        {
            if (onInitCompleted != null)
                onInitCompleted(true);
            onInitCompleted = null;
        }
    }

    void ConsumePurchaseFailed(string error)
    {
        PurchaseFailed(error);
    }

    void ConsumePurchaseSuccess(GooglePurchase purchase)
    {
        TrackBoughtItem(purchase);
        BoughtItem(purchase.productId);
    }

    /// <summary>
    /// Converts micros to cents and then units. For example, 4990000 micros / 10000 = 499 cents,
    /// and 499 / 100f = 4.99 units for Facebook; the integer division drops fractions of a cent.
    /// </summary>
    private void TrackBoughtItem(GooglePurchase purchase)
    {
        var product = products.Find(item => item.productId.Equals(purchase.productId));
        int roughPriceInCents = (int) (product.priceAmountMicros / 10000);
        GameAnalyticsManager.BoughtItem(product.priceCurrencyCode, roughPriceInCents, GameAnalyticsManager.gemsCurrency,
            purchase.productId, GameAnalyticsManager.gemsCartType, purchase.originalJson, purchase.signature);

        // pass float instead of int (divide by 100 when using cents)
        var purchaseUnits = roughPriceInCents / 100f;
        FB.LogPurchase(purchaseUnits, product.priceCurrencyCode);
    }

    void PurchaseFailedAndroid(string error, int errorCode)
    {
        PurchaseFailed(error);
    }

    /// <summary>
    /// Sends the receipt JSON and signature to PlayFab for server validation, then runs exactly one
    /// of the two callbacks. Currency code and price are left empty.
    /// </summary>
    void GooglePurchaseIsGood(GooglePurchase purchase, System.Action onGoodPurchase, System.Action onBadPurchase)
    {
        PlayFab.ClientModels.ValidateGooglePlayPurchaseRequest request = new PlayFab.ClientModels.ValidateGooglePlayPurchaseRequest();
        request.ReceiptJson = purchase.originalJson;
        request.Signature = purchase.signature;
        request.CurrencyCode = string.Empty;
        request.PurchasePrice = null;

        PlayFab.PlayFabClientAPI.ValidateGooglePlayPurchase(request, (PlayFab.ClientModels.ValidateGooglePlayPurchaseResult result) =>
        {
            Debug.LogError("good validation google playfab");
            onGoodPurchase();
        }, (PlayFab.PlayFabError error) =>
        {
            Debug.LogError("bad validation google playfab: " + error.ErrorMessage);
            onBadPurchase();
        });
    }

    /// <summary>
    /// The product is consumed only after validation succeeds. A failed validation reports an error
    /// and leaves the purchase unconsumed.
    /// </summary>
    void PurchaseSuccessAndroid(GooglePurchase purchase)
    {
        var item = IAPItems.First(x => x.Identifier == purchase.productId);
        GooglePurchaseIsGood(purchase,
            () => GoogleIAB.consumeProduct(purchase.productId),
            () => PurchaseFailed("Purchase validation failed"));
    }

    /// <summary>
    /// Setting products to null makes IsIABAvailable false, and init ends with failure.
    /// </summary>
    void QueryInventoryFailed(string error)
    {
        products = null;
        if (onInitCompleted != null)
            onInitCompleted(false);
        onInitCompleted = null;
    }

    /// <summary>
    /// Each owned purchase is validated and consumed, and consume success then grants its reward
    /// through ConsumePurchaseSuccess. A validation failure is ignored here.
    /// </summary>
    void QueryInventorySuccess(List<GooglePurchase> productList, List<GoogleSkuInfo> skuList)
    {
        // Check for previous purchases
        foreach (var purchase in productList)
        {
            if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
            {
                GetShopItemFromID(purchase.productId);
                var ownedPurchase = purchase;
                GooglePurchaseIsGood(ownedPurchase,
                    () => GoogleIAB.consumeProduct(ownedPurchase.productId),
                    () => { });
            }
        }

        // Recreated here because a failed query may have set it to null. The listing is replaced
        // wholesale, not merged.
        if (products == null)
            products = new List<GoogleSkuInfo>();
        products.Clear();
        if (skuList != null)
        {
            products.AddRange(skuList);
        }

        if (onInitCompleted != null)
            onInitCompleted(true);
        onInitCompleted = null;
    }

    /// <summary>
    /// Subscriptions exist only while the component is enabled; events arriving while it is
    /// disabled are not handled.
    /// </summary>
    void OnEnable()
    {
        GoogleIABManager.billingNotSupportedEvent += BillingNotSupported;
        GoogleIABManager.billingSupportedEvent += BillingSupported;
        GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailed;
        GoogleIABManager.queryInventorySucceededEvent += QueryInventorySuccess;
        GoogleIABManager.purchaseFailedEvent += PurchaseFailedAndroid;
        GoogleIABManager.purchaseSucceededEvent += PurchaseSuccessAndroid;
        GoogleIABManager.consumePurchaseFailedEvent += ConsumePurchaseFailed;
        GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSuccess;
    }

    /// <summary>
    /// Mirrors OnEnable, so a disabled instance receives no static events and is not kept
    /// referenced by them.
    /// </summary>
    void OnDisable()
    {
        // Remove all event handlers
        GoogleIABManager.billingNotSupportedEvent -= BillingNotSupported;
        GoogleIABManager.billingSupportedEvent -= BillingSupported;
        GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailed;
        GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySuccess;
        GoogleIABManager.purchaseFailedEvent -= PurchaseFailedAndroid;
        GoogleIABManager.purchaseSucceededEvent -= PurchaseSuccessAndroid;
        GoogleIABManager.consumePurchaseFailedEvent -= ConsumePurchaseFailed;
        GoogleIABManager.consumePurchaseSucceededEvent -= ConsumePurchaseSuccess;
    }
}
