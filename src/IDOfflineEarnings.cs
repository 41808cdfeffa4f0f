/*
 * An offline-earnings popup that adds a rewarded-video option to double the payout. Ad
 * availability is tracked from OnEnable, and the double button turns on once the show animation
 * ends and an ad is available. Tapping double subscribes to the close and reward events. When the
 * video closes, the doubled reward is paid at once if already granted, or otherwise after a
 * two-second wait for a late reward event; taps are ignored during that wait.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GarnoNo;
using GarnoNo.Popup;

public class IDOfflineEarnings : PopupOfflineEarnings
{
    bool hasRewardedVideo
    {
        get
        {
            return AdsManager.Instance.HasRewardedVideo();
        }
    }

    [SerializeField] PopupAdditionalMultiplier popupTemplate;

    bool isRewardedVideoCompleted;
    bool isRewardedVideoClosed;
    /// <summary>
    /// Set when the show routine ends with no ad loaded; after that, availability events drive the
    /// double button directly.
    /// </summary>
    bool isCollectButtonInteractible;
    /// <summary>
    /// Holds the availability seen before the show routine ends, which ShowRoutineFinished then
    /// applies.
    /// </summary>
    bool isRewardedAdLoaded;
    /// <summary>
    /// True during the two-second wait after a close without a reward; both collect taps are
    /// ignored while it is set.
    /// </summary>
    bool isWaiting;
    private void Start()
    {
        // Stays disabled until the show routine ends and an ad is available.
        collectDoubleButton.interactable = false;
        isWaiting = false;
    }

    private void OnEnable()
    {
        isRewardedAdLoaded = hasRewardedVideo;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnRewardedVideoAvailabilityChangedEvent;
    }

    private void OnDisable()
    {
        // Hides any loading popup left over from the wait, so it does not outlive this popup.
        if (MonoSingleton<GameManager>.Instance)
            MonoSingleton<GameManager>.Instance.HideLoadingPopup();

        // Unsubscribed here so a disabled popup receives no ad availability, close or reward callbacks.
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= OnRewardedVideoAvailabilityChangedEvent;
        UnregisterListeners();
    }

    void RegisterListeners()
    {
        // Subscribed only while a double-reward video is in progress and removed in
        // OperateCloseEvent; removed first, so a second tap does not subscribe twice.
        UnregisterListeners();
        IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewardedVideoReceivedReward;
    }

    void UnregisterListeners() 
    {
        IronSourceEvents.onRewardedVideoAdClosedEvent -= OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnRewardedVideoReceivedReward;
    }

    private void OnRewardedVideoAvailabilityChangedEvent(bool isLoaded)
    {
        if (isCollectButtonInteractible)
            collectDoubleButton.interactable = isLoaded;
        else
            isRewardedAdLoaded = isLoaded;
    }

    private void OnRewardedVideoReceivedReward(IronSourcePlacement placement)
    {
        isRewardedVideoCompleted = true;
    }

    private void OnRewardedVideoClosed()
    {
        if (isRewardedVideoCompleted)
            OperateCloseEvent();
        else
        {
            isWaiting = true;
            MonoSingleton<GameManager>.Instance.ShowLoadingPopup();
            // Gives a reward event that arrives after the close two seconds to set
            // isRewardedVideoCompleted before the outcome is decided.
            Invoke(nameof(OperateCloseEvent), 2);
        }


    }

    private void OperateCloseEvent()
    {
        MonoSingleton<GameManager>.Instance.HideLoadingPopup();
        isWaiting = false;

        UnregisterListeners();
        if (isRewardedVideoCompleted)
            CompleteRewardedCollect();
        else
        {
            // Without a reward, the double button follows current availability so the player can
            // try again.
            collectDoubleButton.interactable = hasRewardedVideo;
            isRewardedVideoClosed = true;
        }

    }

    public void CompleteRewardedCollect()
    {
        if (gameObject == null)
            return;

        // Pays twice the base amount.
        MonoSingleton<GameManager>.Instance.OnOfflineEarningsCollectButtonPress(rubyGained * 2);
        Close();

        var decider = UnityEngine.Random.Range(0, 100);
        // Range returns 0 to 99, so values 50 to 99 show the extra multiplier popup, which is half
        // the time.
        if (decider < 50)
            return;

        ShowAdditionalPopup(rubyGained);
    }

    private void ActivateDoubleRewardButton()
    {
        collectDoubleButton.interactable = true;
    }

    protected override void ShowRoutineFinished()
    {
        if (isRewardedAdLoaded)
            ActivateDoubleRewardButton();
        else
            isCollectButtonInteractible = true;

        base.ShowRoutineFinished();
    }

    public void OnCollectButtonTap()
    {
        if (isWaiting)
            return;

        base.OnCollectButtonTap();
        // Only the plain collect is followed by an interstitial.
        AdsManager.Instance.ShowInterstitial();
    }

    public void OnMultipliedCollectButtonTap()
    {
        if (isWaiting)
            return;

        RegisterListeners();
        OnCollectDoubleButtonTap();
    }

    private void ShowAdditionalPopup(double amount)
    {
        // Set additionalPopup
        PopupAdditionalMultiplier additionalPopup = Instantiate(popupTemplate);

        PopupManager.Instance.Show(additionalPopup);
        additionalPopup.Init(amount);
    }
}
