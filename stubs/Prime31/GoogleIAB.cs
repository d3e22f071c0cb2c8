// Stand-in for the Prime31 Google In-App Billing plug-in. It ANSWERS UNPAID: init reports billing supported,
// queryInventory lists the asked skus with no purchases, and purchaseProduct fails (purchaseFailedEvent).
// The only way to a paid purchase is GoogleIAB.StandInPaid, a switch that only tests set (never src/ or host/):
// then purchaseProduct succeeds with an owned GooglePurchase, queryInventory lists owned purchases and
// consumeProduct consumes them. A purchase's receipt is signed (StandInSignature) as Google signs it, for PlayFab's
// receipt validation to check. Every answer arrives on a later frame.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace Prime31
{
    public class GoogleIAB
    {
        // Test-only switch; false means every purchase fails.
        public static bool StandInPaid;

        static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

        public static void init(string publicKey)
        {
            StandIn.Later(GoogleIABManager.OnBillingSupported);
        }

        public static void queryInventory(string[] skus)
        {
            // The store's catalog is not here: every asked sku is listed at one placeholder price.
            var skuInfos = new List<GoogleSkuInfo>();
            foreach (var sku in skus)
                skuInfos.Add(new GoogleSkuInfo { productId = sku, price = "$0.99", priceAmountMicros = 990000, priceCurrencyCode = "USD" });
            var purchases = owned.FindAll(p => Array.IndexOf(skus, p.productId) >= 0);
            StandIn.Later(() => GoogleIABManager.OnQueryInventorySucceeded(purchases, skuInfos));
        }

        public static void purchaseProduct(string sku)
        {
            Debug.Log("GoogleIAB: purchase " + sku + (StandInPaid ? " (paid)" : " (unpaid)"));
            if (!StandInPaid)
                StandIn.Later(() => GoogleIABManager.OnPurchaseFailed("unpaid: billing stand-in", 1));
            else if (owned.Exists(p => p.productId == sku))
                StandIn.Later(() => GoogleIABManager.OnPurchaseFailed("item already owned", 7));
            else
            {
                var purchase = new GooglePurchase { productId = sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
                purchase.originalJson = JsonConvert.SerializeObject(new { productId = sku, purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), purchaseState = 0, purchaseToken = Guid.NewGuid().ToString("N") });
                purchase.signature = StandInSignature(purchase.originalJson);
                owned.Add(purchase);
                StandIn.Later(() => GoogleIABManager.OnPurchaseSucceeded(purchase));
            }
        }

        // Google's signature of a receipt: a digest of the receipt's text.
        internal static string StandInSignature(string receiptJson)
        {
            return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(receiptJson)));
        }

        public static void consumeProduct(string sku)
        {
            var purchase = owned.Find(p => p.productId == sku);
            if (purchase == null)
            {
                StandIn.Later(() => GoogleIABManager.OnConsumePurchaseFailed("item not owned: " + sku));
                return;
            }
            owned.Remove(purchase);
            StandIn.Later(() => GoogleIABManager.OnConsumePurchaseSucceeded(purchase));
        }
    }

    public class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void OnBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
        internal static void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
        internal static void OnPurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
        internal static void OnPurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
        internal static void OnConsumePurchaseSucceeded(GooglePurchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
        internal static void OnConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
    }

    public class GooglePurchase
    {
        public enum GooglePurchaseState { Purchased, Canceled, Refunded }

        public string productId { get; set; }
        public GooglePurchaseState purchaseState { get; set; }
        public string originalJson { get; set; }
        public string signature { get; set; }
    }

    public class GoogleSkuInfo
    {
        public string productId { get; set; }
        public string price { get; set; }
        public long priceAmountMicros { get; set; }
        public string priceCurrencyCode { get; set; }
    }
}
