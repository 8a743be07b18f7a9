/*
 * Internal bridge that forwards purchase completion and SKU validation, mirroring
 * IInAppPurchaseHandler.
 */
using GoogleMobileAds.Api;


namespace GoogleMobileAds.Common
{
	interface IInAppPurchaseListener
	{
		void FireOnInAppPurchaseFinished(IInAppPurchaseResult result);

		bool FireIsValidPurchase(string sku);
	}
}
