// Stand-in for OpenIAB billing (OnePF). Billing is reported supported; the store answers unpaid, so
// a purchase fails unless a test's own call has made it pay. A paid purchase is reported and can
// be consumed.
using System;
using System.Collections.Generic;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP, VERIFY_ONLY_KNOWN }

    public enum SearchStrategy { INSTALLER, BEST_FIT, INSTALLER_THEN_BEST_FIT }

    public class Options
    {
        public int checkInventoryTimeoutMs;
        public int discoveryTimeoutMs;
        public bool checkInventory;
        public OptionsVerifyMode verifyMode;
        public string[] prefferedStoreNames;
        public string[] availableStoreNames;
        public Dictionary<string, string> storeKeys;
        public SearchStrategy storeSearchStrategy;
    }

    public class Inventory { }

    public class Purchase
    {
        public string Sku;
        public override string ToString() => "Purchase " + Sku;
    }

    public static class OpenIAB_iOS { public const string STORE = "appstore"; }

    public static class OpenIAB_Android { public const string STORE_GOOGLE = "com.google.play"; }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void BillingSupported() => billingSupportedEvent?.Invoke();
        internal static void PurchaseSucceeded(Purchase purchase) => purchaseSucceededEvent?.Invoke(purchase);
        internal static void PurchaseFailed(int errorCode, string errorMessage) => purchaseFailedEvent?.Invoke(errorCode, errorMessage);
        internal static void ConsumeSucceeded(Purchase purchase) => consumePurchaseSucceededEvent?.Invoke(purchase);
    }

    public static class OpenIAB
    {
        static readonly HashSet<string> skus = new HashSet<string>();
        static bool storePays;

        /// <summary>For tests only: makes the store take payment for every purchase.</summary>
        public static void SetStorePaysForTests(bool pays) => storePays = pays;

        /// <summary>
        /// storeName and storeSku are ignored here; the real mapSku maps the SKU to that store's
        /// own SKU.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku) => skus.Add(sku);

        /// <summary>
        /// The options are ignored and billingSupportedEvent fires inside init itself, where the
        /// real plugin answers later from the store.
        /// </summary>
        public static void init(Options options) => OpenIABEventManager.BillingSupported();

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            if (!skus.Contains(sku)) OpenIABEventManager.PurchaseFailed(-1002, "Unknown SKU " + sku);
            else if (!storePays) OpenIABEventManager.PurchaseFailed(-1005, "Payment not made");
            else OpenIABEventManager.PurchaseSucceeded(new Purchase { Sku = sku });
        }

        public static void consumeProduct(Purchase purchase) => OpenIABEventManager.ConsumeSucceeded(purchase);
    }
}
