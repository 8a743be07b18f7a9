/*
 * A Unity settings asset that holds advertising unit IDs for Android and iOS, for banner and
 * interstitial placements. The values are filled from the serialized asset and exposed only
 * through getters.
 */
using System;
using UnityEngine;

namespace UnityLibrary.Social.Advertising
{
    [Serializable]
    public sealed class AdvertisingData : ScriptableObject
    {
        /// <summary>
        /// Each ID defaults to an empty string, so an unconfigured asset yields empty IDs rather
        /// than null.
        /// </summary>
        [SerializeField]
        private string _androidBannerId = string.Empty;

        [SerializeField]
        private string _androidInterstitialId = string.Empty;

        [SerializeField]
        private string _iOSBannerId = string.Empty;

        [SerializeField]
        private string _iOSInterstitialId = string.Empty;

        public string AndroidBannerId
        {
            get
            {
                return _androidBannerId;
            }
        }

        public string AndroidInterstitialId
        {
            get
            {
                return _androidInterstitialId;
            }
        }

        public string IOSBannerId
        {
            get
            {
                return _iOSBannerId;
            }
        }

        public string IOSInterstitialId
        {
            get
            {
                return _iOSInterstitialId;
            }
        }
    }
}
