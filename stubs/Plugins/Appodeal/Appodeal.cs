// Stand-in for the Appodeal ads SDK (AppodealAds.Unity.Api.Appodeal), used for the banner: no ad
// network is reached; it logs what the real SDK would send and keeps whether the banner shows.
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        // Ad-type flags for initialize, and the banner position for show.
        public const int BANNER = 4;
        public const int BANNER_BOTTOM = 8;

        private static bool initialized;
        private static int initializedTypes;
        private static bool bannerShowing;

        /// <summary>Stand-in only: whether a banner is on screen.</summary>
        public static bool StandInIsBannerShowing => bannerShowing;

        public static void initialize(string appKey, int adTypes, bool hasConsent)
        {
            Debug.Log("Appodeal: initialize appKey=" + appKey + " adTypes=" + adTypes + " consent=" + hasConsent);
            initialized = true;
            initializedTypes |= adTypes;
        }

        public static bool show(int adTypes)
        {
            if (adTypes != BANNER_BOTTOM)
            {
                Debug.Log("Appodeal: show " + adTypes + ": not a banner position, nothing shown");
                return false;
            }
            if (!initialized || (initializedTypes & BANNER) == 0)
            {
                Debug.Log("Appodeal: show banner: banners not initialized, nothing shown");
                return false;
            }
            Debug.Log("Appodeal: show banner at the bottom");
            bannerShowing = true;
            return true;
        }

        public static void hideBannerView()
        {
            Debug.Log("Appodeal: hideBannerView");
            bannerShowing = false;
        }
    }
}
