/*
 * Internal interstitial-ad contract: create it for an ad unit, load a request, query IsLoaded,
 * show, destroy, and attach an in-app purchase listener with an Android key.
 */
using GoogleMobileAds.Api;


namespace GoogleMobileAds.Common
{
	interface IGoogleMobileAdsInterstitialClient
	{
		void CreateInterstitialAd(string adUnitId);
		void LoadAd(AdRequest request);
		bool IsLoaded();
		void ShowInterstitial();
		void DestroyInterstitial();
		void SetInAppPurchaseParams(IInAppPurchaseListener listener,
		                            string androidPublicKey);
	}
}
