/*
 * Loads one interstitial ad when the object wakes and sends the player to the MainMenu scene
 * either when that ad closes or, if it has not finished loading, straight from ShowInterstitial.
 * Awake must run before ShowInterstitial or OnDestroy, since both use the ad it creates.
 */
namespace CasinoCardGame.Logic
{
    using GoogleMobileAds.Api;

using UnityEngine;

public sealed class AdMobController : MonoBehaviour
    {
        private InterstitialAd interstitialAd;

        private void Awake()
        {
            interstitialAd = new InterstitialAd("ca-app-pub-0000000000000000/0000000000");
            var adRequest = new AdRequest.Builder().Build();
            interstitialAd.LoadAd(adRequest);
            interstitialAd.AdClosing += OnAdClosing;
        }

        private void OnDestroy()
        {
            // The ad and its handler go with the controller, so ads do not pile up scene by scene.
            interstitialAd.AdClosing -= OnAdClosing;
            interstitialAd.Destroy();
        }

        private void OnAdClosing(object sender, System.EventArgs eventArgs)
        {
            Application.LoadLevel("MainMenu");
        }

        public void ShowInterstitial()
        {
            // An ad still loading is not waited for, so the caller is never held on this scene.
            if (interstitialAd.IsLoaded())
            {
                interstitialAd.Show();
            }
            else
            {
                Application.LoadLevel("MainMenu");
            }
        }
    }
}
