// Stand-in for the IronSource ads SDK (IronSource.Agent, IronSourceEvents, IronSourcePlacement,
// IronSourceError): no ad network is reached; it keeps the ad state the game asks about, logs what
// the real SDK would send, and raises the ad events on later frames, never inside a call.
using System;
using PluginStandIns;
using UnityEngine;

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    private bool initialized;
    private bool interstitialReady;
    private bool rewardedAvailable;

    private IronSource() { }

    public void reportAppStarted()
    {
        Debug.Log("IronSource: reportAppStarted");
    }

    public void validateIntegration()
    {
        Debug.Log("IronSource: validateIntegration (stand-in: no adapters to check)");
    }

    public void init(string appKey)
    {
        Debug.Log("IronSource: init appKey=" + appKey);
        initialized = true;
        // Availability turns true as soon as init is called, with no ad loaded from a network,
        // while the SDK reports a rewarded video available only once one has loaded.
        rewardedAvailable = true;
        PluginFrameRunner.AfterFrames(1, () => IronSourceEvents.RaiseRewardedVideoAvailabilityChanged(rewardedAvailable));
    }

    public void setConsent(bool consent)
    {
        // Consent is only logged here, while the SDK passes it on to the ad networks it mediates.
        Debug.Log("IronSource: setConsent " + consent);
    }

    public void onApplicationPause(bool isPaused)
    {
        Debug.Log("IronSource: onApplicationPause " + isPaused);
    }

    public bool isInterstitialReady()
    {
        return interstitialReady;
    }

    public void loadInterstitial()
    {
        if (!initialized)
        {
            Debug.Log("IronSource: loadInterstitial before init: load failed");
            PluginFrameRunner.AfterFrames(1, () => IronSourceEvents.RaiseInterstitialAdLoadFailed(new IronSourceError(-1, "stand-in: load before init")));
            return;
        }
        if (interstitialReady)
        {
            Debug.Log("IronSource: loadInterstitial: one is already ready");
            return;
        }
        Debug.Log("IronSource: loadInterstitial");
        PluginFrameRunner.AfterFrames(1, () =>
        {
            interstitialReady = true;
            Debug.Log("IronSource: interstitial ready");
        });
    }

    public void showInterstitial()
    {
        if (!interstitialReady)
        {
            Debug.Log("IronSource: showInterstitial: no interstitial ready, nothing shown");
            return;
        }
        Debug.Log("IronSource: showInterstitial");
        interstitialReady = false;
        PluginFrameRunner.AfterFrames(1, IronSourceEvents.RaiseInterstitialAdOpened);
        PluginFrameRunner.AfterFrames(2, IronSourceEvents.RaiseInterstitialAdClosed);
    }

    public bool isRewardedVideoAvailable()
    {
        return rewardedAvailable;
    }

    /// <summary>
    /// Stand-in only, for tests: whether a rewarded video can be shown; the availability event
    /// follows on a later frame, as the SDK sends it when a video loads or runs out.
    /// </summary>
    public void StandInSetRewardedVideoAvailable(bool available)
    {
        rewardedAvailable = available;
        PluginFrameRunner.AfterFrames(1, () => IronSourceEvents.RaiseRewardedVideoAvailabilityChanged(available));
    }

    public void showRewardedVideo()
    {
        if (!rewardedAvailable)
        {
            Debug.Log("IronSource: showRewardedVideo: no rewarded video available, nothing shown");
            return;
        }
        Debug.Log("IronSource: showRewardedVideo");
        // The placement is fixed here, while the SDK passes the placement configured for the app,
        // with that placement's own reward name and amount.
        var placement = new IronSourcePlacement("DefaultRewardedVideo", "Reward", 1);
        float lateReward = IronSourceEvents.StandInLateRewardSeconds;
        PluginFrameRunner.AfterFrames(1, IronSourceEvents.RaiseRewardedVideoAdOpened);
        if (lateReward >= 0f)
        {
            // Test-only order: closed first, the reward that much game time after the close.
            PluginFrameRunner.AfterFrames(2, () =>
            {
                IronSourceEvents.RaiseRewardedVideoAdClosed();
                PluginFrameRunner.AfterFramesAndSeconds(1, lateReward, () => IronSourceEvents.RaiseRewardedVideoAdRewarded(placement));
            });
        }
        else
        {
            PluginFrameRunner.AfterFrames(2, () => IronSourceEvents.RaiseRewardedVideoAdRewarded(placement));
            PluginFrameRunner.AfterFrames(3, IronSourceEvents.RaiseRewardedVideoAdClosed);
        }
    }
}

public static class IronSourceEvents
{
    /// <summary>
    /// Stand-in only, for tests: when 0 or more, a rewarded video raises closed first and the
    /// rewarded event this many seconds of game time after the close. -1: the usual order.
    /// </summary>
    public static float StandInLateRewardSeconds = -1f;

    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    // Nothing clicks ads here, so the click events are never raised.
    public static event Action<IronSourcePlacement> onRewardedVideoAdClickedEvent;

    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdOpenedEvent;
    public static event Action onInterstitialAdClosedEvent;
    public static event Action onInterstitialAdClickedEvent;

    internal static void RaiseRewardedVideoAvailabilityChanged(bool available)
    {
        Debug.Log("IronSource event: onRewardedVideoAvailabilityChanged " + available);
        onRewardedVideoAvailabilityChangedEvent?.Invoke(available);
    }

    internal static void RaiseRewardedVideoAdOpened()
    {
        Debug.Log("IronSource event: onRewardedVideoAdOpened");
        onRewardedVideoAdOpenedEvent?.Invoke();
    }

    internal static void RaiseRewardedVideoAdRewarded(IronSourcePlacement placement)
    {
        Debug.Log("IronSource event: onRewardedVideoAdRewarded " + placement);
        onRewardedVideoAdRewardedEvent?.Invoke(placement);
    }

    internal static void RaiseRewardedVideoAdClosed()
    {
        Debug.Log("IronSource event: onRewardedVideoAdClosed");
        onRewardedVideoAdClosedEvent?.Invoke();
    }

    internal static void RaiseInterstitialAdLoadFailed(IronSourceError error)
    {
        Debug.Log("IronSource event: onInterstitialAdLoadFailed " + error);
        onInterstitialAdLoadFailedEvent?.Invoke(error);
    }

    internal static void RaiseInterstitialAdOpened()
    {
        Debug.Log("IronSource event: onInterstitialAdOpened");
        onInterstitialAdOpenedEvent?.Invoke();
    }

    internal static void RaiseInterstitialAdClosed()
    {
        Debug.Log("IronSource event: onInterstitialAdClosed");
        onInterstitialAdClosedEvent?.Invoke();
    }
}

public class IronSourcePlacement
{
    private readonly string placementName;
    private readonly string rewardName;
    private readonly int rewardAmount;

    internal IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
    {
        this.placementName = placementName;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }

    public override string ToString()
    {
        return placementName + " : " + rewardName + " : " + rewardAmount;
    }
}

public class IronSourceError
{
    private readonly int code;
    private readonly string description;

    internal IronSourceError(int code, string description)
    {
        this.code = code;
        this.description = description;
    }

    public override string ToString()
    {
        return code + " : " + description;
    }
}
