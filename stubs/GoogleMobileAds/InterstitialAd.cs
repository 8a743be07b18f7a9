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

    public sealed class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }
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
