/*
 * Declares callback contracts for the Appodeal banner and permission code in the Unity common
 * layer.
 */
namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// Receives banner lifecycle callbacks; onBannerLoaded's flag tells whether the load was a
    /// precache.
    /// </summary>
    public interface IBannerAdListener
    {
        void onBannerLoaded(bool isPrecache);
        void onBannerFailedToLoad();
        void onBannerShown();
        void onBannerClicked();
    }

}
