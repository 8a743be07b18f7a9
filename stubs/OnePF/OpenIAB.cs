// Stand-in for OpenIAB (OnePF in-app billing), written for this project's scripts: billing is supported,
// purchases fail as unpaid unless a test has set BillingStandIn.PurchasesPay, and events arrive on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    /// <summary>
    /// Control of the billing stand-in for tests.
    /// </summary>
    public static class BillingStandIn
    {
        /// <summary>
        /// When true, purchaseProduct succeeds; false (unpaid) by default. Only a test's own call sets it.
        /// </summary>
        public static bool PurchasesPay { get; set; }

        /// <summary>
        /// The SKU of every purchaseProduct call, in order.
        /// </summary>
        public static readonly List<string> Requested = new List<string>();

        public static void Reset()
        {
            PurchasesPay = false;
            Requested.Clear();
            OpenIABEventManager.Clear();
        }
    }

    public enum OptionsVerifyMode
    {
        VERIFY_EVERYTHING
    }

    public enum SearchStrategy
    {
        INSTALLER_THEN_BEST_FIT
    }

    public sealed class Options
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

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public sealed class Purchase
    {
        internal Purchase(string sku)
        {
            Sku = sku;
        }

        public string Sku { get; private set; }

        public override string ToString()
        {
            return "Purchase(sku=" + Sku + ")";
        }
    }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
#pragma warning disable 0414 // never raised (billing is always supported, consuming always succeeds); only Clear sets them
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<string> consumePurchaseFailedEvent;
#pragma warning restore 0414

        /// <summary>
        /// Drops every listener, as a new process starts with none.
        /// </summary>
        internal static void Clear()
        {
            billingSupportedEvent = null;
            billingNotSupportedEvent = null;
            purchaseSucceededEvent = null;
            purchaseFailedEvent = null;
            consumePurchaseSucceededEvent = null;
            consumePurchaseFailedEvent = null;
        }

        internal static void BillingSupported()
        {
            billingSupportedEvent?.Invoke();
        }

        internal static void PurchaseSucceeded(Purchase purchase)
        {
            purchaseSucceededEvent?.Invoke(purchase);
        }

        internal static void PurchaseFailed(int errorCode, string error)
        {
            purchaseFailedEvent?.Invoke(errorCode, error);
        }

        internal static void ConsumePurchaseSucceeded(Purchase purchase)
        {
            consumePurchaseSucceededEvent?.Invoke(purchase);
        }
    }

    public static class OpenIAB
    {
        /// <summary>
        /// Does nothing here, so no store SKU is mapped, unlike OpenIAB, which maps the SKU for
        /// that store.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku)
        {
        }

        /// <summary>
        /// The options are ignored, and billing is always reported as supported on a later frame;
        /// OpenIAB connects to a store and can raise billingNotSupportedEvent instead.
        /// </summary>
        public static void init(Options options)
        {
            Engine.Post(OpenIABEventManager.BillingSupported);
        }

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            BillingStandIn.Requested.Add(sku);
            if (BillingStandIn.PurchasesPay)
            {
                var purchase = new Purchase(sku);
                Engine.Post(() => OpenIABEventManager.PurchaseSucceeded(purchase));
            }
            else
            {
                Engine.Post(() => OpenIABEventManager.PurchaseFailed(-1005, "Purchase not paid"));
            }
        }

        /// <summary>
        /// Always reports success on a later frame for any purchase, so consumePurchaseFailedEvent
        /// is never raised, unlike a real store, where consuming can fail.
        /// </summary>
        public static void consumeProduct(Purchase purchase)
        {
            Engine.Post(() => OpenIABEventManager.ConsumePurchaseSucceeded(purchase));
        }

        public static void unbindService()
        {
        }
    }
}
