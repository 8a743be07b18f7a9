/*
 * Event-driven store. GetProducts and Buy return nothing, so results arrive through events:
 * product lists or failure for queries, and success, failure or cancellation for purchases.
 */
using System;
using System.Collections.Generic;


namespace UnityLibrary.Social.Purchasing
{
    public interface IPurchasingPlatform
    {
        event Action<IPurchaseData> PurchaseSuccessful;
        event Action<SocialErrorResult> PurchaseFailed;
        event Action<SocialErrorResult> PurchaseCancelled;

        event Action<IEnumerable<IProductData>> ProductsGot;
        event Action<SocialErrorResult> GetProductsFailed;

        void GetProducts(IEnumerable<string> ids);
        void Buy(string id);
    }
}
