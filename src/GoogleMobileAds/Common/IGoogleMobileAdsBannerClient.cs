/*
 * Internal banner-ad contract: create a view for an ad unit, size and position, load requests into
 * it, and show, hide or destroy it.
 */
using GoogleMobileAds.Api;


namespace GoogleMobileAds.Common
{
  interface IGoogleMobileAdsBannerClient
  {
    void CreateBannerView(string adUnitId, AdSize adSize,
                          AdPosition position);
    void LoadAd(AdRequest request);
    void ShowBannerView();
    void HideBannerView();
    void DestroyBannerView();
  }
}
