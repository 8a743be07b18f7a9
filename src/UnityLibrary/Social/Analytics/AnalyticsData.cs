/*
 * A Unity settings asset for analytics. It stores which providers are enabled, the Flurry keys for
 * each platform and a GoogleAnalytics object reference, all read-only to code.
 */
using System;
using UnityEngine;

namespace UnityLibrary.Social.Analytics
{
    [Serializable]
    public sealed class AnalyticsData : ScriptableObject
    {
        /// <summary>
        /// An instance created from code instead of loaded from an asset, as
        /// BaseFlurryAnalyticsPlatform does as a fallback, has both flags false, empty keys and a
        /// null object here.
        /// </summary>
        [SerializeField]
        private GameObject googleAnalytics;

        [SerializeField]
        private bool useGoogleAnalytic;

        [SerializeField]
        private bool useFlurryAnalytic;

        [SerializeField]
        private string flurryAndroidKey = string.Empty;

        [SerializeField]
        private string flurryIOSKey = string.Empty;

        public string FlurryAndroidKey
        {
            get
            {
                return flurryAndroidKey;
            }
        }

        public string FlurryIOSKey
        {
            get
            {
                return flurryIOSKey;
            }
        }

        public GameObject GoogleAnalytics
        {
            get
            {
                return googleAnalytics;
            }
        }

        public bool UseGoogleAnalytic
        {
            get
            {
                return useGoogleAnalytic;
            }
        }

        public bool UseFlurryAnalytic
        {
            get
            {
                return useFlurryAnalytic;
            }
        }
    }
}
