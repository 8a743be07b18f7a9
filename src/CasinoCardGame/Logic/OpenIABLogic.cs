/*
 * Wraps OpenIAB in-app billing for three coin packs sold through Google Play. Start maps each
 * internal SKU to its store product and initialises the library, and BuyCoins turns a coin count
 * into a purchase. Library results arrive through OpenIABEventManager events, which are subscribed
 * only while the component is enabled. A purchase of a known SKU is consumed right away so it can
 * be bought again. Each outcome is passed on as true or false through the Purchase and Consume
 * events.
 */
using System;
using System.Collections.Generic;
using CasinoCardGame.Data;
using CasinoCardGame.Data.Errors;
using CasinoCardGame.Logic.Server;
using UnityEngine;
using UnityLibrary.Additions;
using UnityLibrary.Services;
using OnePF;

namespace CasinoCardGame.Logic
{
    public sealed class OpenIABLogic : MonoBehaviour
    {
        /// <summary>
        /// Both events start with an empty handler, so they are never null when raised.
        /// </summary>
        public event Action<bool> Purchase = b => { };
        public event Action<bool> Consume = b => { };

        /// <summary>
        /// Internal SKUs used in every OpenIAB call; Start maps each one to the Google Play product
        /// id of the same pack below.
        /// </summary>
        private const string SKU500 = "sku_500";
        private const string SKU750 = "sku_750";
        private const string SKU1500 = "sku_1500";

        private const string COINS500 = "buy_500_coins";
        private const string COINS750 = "buy_750_coins1";
        private const string COINS1500 = "buy_1500_coins";

        /// <summary>
        /// Set only by the billing-supported event. OnDisable unbinds the service only when it is
        /// true.
        /// </summary>
        private bool isInitialized = false;

        /// <summary>
        /// Paired with the removals in OnDisable, so enabling the component again does not add the
        /// handlers twice.
        /// </summary>
        private void OnEnable()
        {
            OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
            OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
            OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailedEvent;
            OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent += OnConsumePurchaseFailedEvent;
        }

        private void OnDisable()
        {
            OpenIABEventManager.billingSupportedEvent -= OnBillingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupportedEvent;
            OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceededEvent;
            OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailedEvent;
            OpenIABEventManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailedEvent;

            if (isInitialized)
            {
                OpenIAB.unbindService();
            }
        }

        private void Start()
        {
            // Keeps this object across scene loads, so billing results still have a listener after
            // the scene changes.
            DontDestroyOnLoad(this);

            // Each internal SKU is mapped to its Google Play product before OpenIAB.init runs.
            OpenIAB.mapSku(SKU500, OpenIAB_Android.STORE_GOOGLE, COINS500);
            OpenIAB.mapSku(SKU750, OpenIAB_Android.STORE_GOOGLE, COINS750);
            OpenIAB.mapSku(SKU1500, OpenIAB_Android.STORE_GOOGLE, COINS1500);

            var googleStoreKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

            // Inventory is checked at start with a 20-second limit, and store discovery gets 10
            // seconds (values in milliseconds). Google Play is the only store offered and
            // preferred, and verification covers everything.
            var options = new Options
                {
                    checkInventoryTimeoutMs = 20000,
                    discoveryTimeoutMs = 10000,
                    checkInventory = true,
                    verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING,
                    prefferedStoreNames = new[] { OpenIAB_Android.STORE_GOOGLE },
                    availableStoreNames = new[] { OpenIAB_Android.STORE_GOOGLE },
                    storeKeys = new Dictionary<string, string> { { OpenIAB_Android.STORE_GOOGLE, googleStoreKey } },
                    storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT
                };

            OpenIAB.init(options);
        }

        /// <summary>
        /// Only 500, 750 and 1500 start a purchase. Any other count just logs an error and raises
        /// no Purchase event, so a listener waiting on it hears nothing.
        /// </summary>
        public void BuyCoins(int count)
        {
            switch (count)
            {
                case 500:
                    OpenIAB.purchaseProduct(SKU500, string.Empty);
                    break;
                case 750:
                    OpenIAB.purchaseProduct(SKU750, string.Empty);
                    break;
                case 1500:
                    OpenIAB.purchaseProduct(SKU1500, string.Empty);
                    break;

                default:
                    Debug.LogError("Unknown purchase data!");
                    break;
            }
        }

        private void OnBillingSupportedEvent()
        {
            isInitialized = true;
            Debug.Log("billingSupportedEvent");
        }

        private void OnBillingNotSupportedEvent(String error)
        {
            Debug.LogError("billingNotSupportedEvent: " + error);
        }

        /// <summary>
        /// Every known SKU is consumed, while an unknown one is logged and not consumed. Purchase
        /// is raised as true in both cases, before consumption finishes; that result comes later
        /// through Consume.
        /// </summary>
        private void OnPurchaseSucceededEvent(Purchase purchase)
        {
            Debug.Log("purchaseSucceededEvent: " + purchase);

            switch (purchase.Sku)
            {
                case SKU500:
                    OpenIAB.consumeProduct(purchase);
                    break;
                case SKU750:
                    OpenIAB.consumeProduct(purchase);
                    break;
                case SKU1500:
                    OpenIAB.consumeProduct(purchase);
                    break;
                default:
                    Debug.LogError("Unknown SKU: " + purchase.Sku);
                    break;
            }

            Purchase.SendEvent(true);
        }

        /// <summary>
        /// Reports failure through Purchase; only the message is logged.
        /// </summary>
        private void OnPurchaseFailedEvent(int errorCode, string errorMessage)
        {
            Debug.LogError("purchaseFailedEvent: " + errorMessage);

            Purchase.SendEvent(false);
        }

        /// <summary>
        /// Answers the consumeProduct call made in OnPurchaseSucceededEvent.
        /// </summary>
        private void OnConsumePurchaseSucceededEvent(Purchase purchase)
        {
            Debug.Log("consumePurchaseSucceededEvent: " + purchase);

            Consume.SendEvent(true);
        }

        private void OnConsumePurchaseFailedEvent(string error)
        {
            Debug.LogError("consumePurchaseFailedEvent: " + error);

            Consume.SendEvent(false);
        }
    }
}
