// Stand-in for Google Mobile Ads (GoogleMobileAds.Api InterstitialAd, AdRequest, AdSize), written for this
// project's scripts: no ad is shown; LoadAd marks the ad loaded and Show closes it at once.
using System;

namespace GoogleMobileAds.Api
{
    public sealed class AdRequest
    {
        private AdRequest()
        {
        }

        public sealed class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    /// <summary>
    /// Only its name is used (the banner client interface); no banner is shown here.
    /// </summary>
    public sealed class AdSize
    {
    }

    public sealed class InterstitialAd
    {
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public event EventHandler<EventArgs> AdClosing;

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Destroy()
        {
            loaded = false;
        }

        /// <summary>
        /// Raises AdClosing at once.
        /// </summary>
        public void Show()
        {
            loaded = false;
            AdClosing?.Invoke(this, EventArgs.Empty);
        }
    }
}
