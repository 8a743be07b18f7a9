/*
 * Internal listener whose Fire methods raise each ad lifecycle notification, from loading through
 * closing to leaving the application.
 */
using GoogleMobileAds.Api;


namespace GoogleMobileAds.Common
{
	interface IAdListener
	{
		void FireAdLoaded();
		void FireAdFailedToLoad(string message);
		void FireAdOpened();
		void FireAdClosing();
		void FireAdClosed();
		void FireAdLeftApplication();
	}
}
