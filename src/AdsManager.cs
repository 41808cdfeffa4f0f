/*
 * Drives ads through IronSource for interstitials and rewarded videos and through Appodeal for the
 * bottom banner, and reports ad opens and clicks to Adjust. Start initializes both SDKs. When
 * PurchaseManager reports ads enabled, Start shows the banner, begins loading an interstitial and
 * subscribes handlers that request the next one. ShowInterstitial and CanShowInterstitial share
 * one gate: an interstitial must be loaded and the remote interval must have passed since the last
 * show, whose time is kept in PlayerPrefs.
 */
using GarnoNo;
using System;
using UnityEngine;
using UnityEngine.Events;


public class AdsManager : MonoSingleton<AdsManager>
{
    /// <summary>
    /// Millisecond time of the last load request, used only to throttle RequestInterstitial; not
    /// persisted.
    /// </summary>
    private double lastRequestedTime = 0;

    public int InterstitalIntervalSeconds
    {
        get
        {
            return MonoSingleton<ABManager>.Instance.FirebaseAdsInterval;
        }
    }

    private bool hasAds { get { return MonoSingleton<PurchaseManager>.Instance.HasAds; } }

    /// <summary>
    /// Stored as a string because PlayerPrefs has no double setter. The default "0" lets the first
    /// interstitial pass the interval check.
    /// </summary>
    public double LastIntersShowedTime
    {
        get
        {
            return Convert.ToDouble(PlayerPrefs.GetString(Constants.PrefKeys.LastIntersShowedTimeKey, "0"));
        }
        set
        {
            PlayerPrefs.SetString(Constants.PrefKeys.LastIntersShowedTimeKey, value.ToString());
        }
    }

    void Start()
    {
        IronSource.Agent.reportAppStarted();

        IronSource.Agent.validateIntegration();

        IronSource.Agent.init("YOUR_IRONSOURCE_APP_KEY");
        var appodealAppKey = "YOUR_APPODEAL_APP_KEY";
        IronSource.Agent.setConsent(true);

        AppodealAds.Unity.Api.Appodeal.initialize(appodealAppKey, AppodealAds.Unity.Api.Appodeal.BANNER, true);
        // Interstitial handlers are attached only when ads are enabled, while the rewarded-video
        // handlers below are attached in every case.
        if (hasAds)
        {
            RequestBanner();
            RequestInterstitial();

            IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
            IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
            IronSourceEvents.onInterstitialAdClickedEvent += OnInterstitialAdClickedEvent;
            IronSourceEvents.onInterstitialAdOpenedEvent += OnInterstitialAdOpenedEvent;
        }
        IronSourceEvents.onRewardedVideoAdOpenedEvent += OnRewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClickedEvent += OnRewardedVideoAdClickedEvent;
    }

    private void OnInterstitialAdOpenedEvent()
    {
        TrackAdjustEvent("ADJUST_TOKEN_INTERSTITIAL_OPENED");
    }

    private void OnInterstitialAdClickedEvent()
    {
        TrackAdjustEvent("ADJUST_TOKEN_INTERSTITIAL_CLICKED");
    }

    private void OnRewardedVideoAdOpenedEvent()
    {
        TrackAdjustEvent("ADJUST_TOKEN_REWARDED_OPENED");
    }

    private void OnRewardedVideoAdClickedEvent(IronSourcePlacement obj)
    {
        TrackAdjustEvent("ADJUST_TOKEN_REWARDED_CLICKED");
    }

    private void TrackAdjustEvent(string key)
    {
        var adjustEvent = new com.adjust.sdk.AdjustEvent(key);
        com.adjust.sdk.Adjust.trackEvent(adjustEvent);
    }


    void OnApplicationPause(bool isPaused)
    {
        IronSource.Agent.onApplicationPause(isPaused);
    }

    public void ClearBanner()
    {
        AppodealAds.Unity.Api.Appodeal.hideBannerView();
    }

    private void RequestBanner()
    {
        AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.BANNER_BOTTOM);
    }

    private void RequestInterstitial()
    {
        if (!hasAds)
            return;
        if (IronSource.Agent.isInterstitialReady())
            return;

        // A load is issued only if more than 10 milliseconds have passed since the previous
        // request, which damps repeated calls from handlers and refused shows.
        if ((GarnoNo.Helper.CurrentTimeSpan().TotalMilliseconds - lastRequestedTime) > 10)
        {
            IronSource.Agent.loadInterstitial();
            lastRequestedTime = GarnoNo.Helper.CurrentTimeSpan().TotalMilliseconds;
        }
    }

    public void ShowInterstitial()
    {
        if (!hasAds)
            return;
        var milliSeconds = Helper.CurrentTimeSpan().TotalMilliseconds;
        // With a 60 second interval this needs 60000 ms since LastIntersShowedTime. If that time
        // has not passed, or nothing is loaded, a load is requested instead.
        if (IronSource.Agent.isInterstitialReady() && (milliSeconds - LastIntersShowedTime) >= (InterstitalIntervalSeconds * 1000))
        {
            // Stored before showing, so a second call within the interval is refused.
            LastIntersShowedTime = milliSeconds;
            IronSource.Agent.showInterstitial();
        }
        else
            RequestInterstitial();
    }

    /// <summary>
    /// Applies the same gate as ShowInterstitial without showing anything, but a false result still
    /// triggers a load request.
    /// </summary>
    public bool CanShowInterstitial()
    {
        var milliSeconds = Helper.CurrentTimeSpan().TotalMilliseconds;
        if (IronSource.Agent.isInterstitialReady() && (milliSeconds - LastIntersShowedTime) >= (InterstitalIntervalSeconds * 1000))
        {
            return true;
        }
        else
        {
            RequestInterstitial();
            return false;
        }
    }

    public void ShowRewardBasedVideo()
    {
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            IronSource.Agent.showRewardedVideo();
        }
    }

    public bool HasRewardedVideo()
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }

    #region Events

    /// <summary>
    /// Load failures and closes both re-request, keeping an interstitial queued while ads are
    /// enabled.
    /// </summary>
    private void InterstitialAdLoadFailedEvent(IronSourceError error)
    {
        RequestInterstitial();
    }

    private void InterstitialAdClosedEvent()
    {
        RequestInterstitial();
    }
    #endregion
}
