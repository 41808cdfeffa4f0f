/*
 * A popup that offers 1.5 times a given amount, collected by watching a rewarded video. Init sets
 * the amount and links the button to ad availability. A tap registers close and reward listeners
 * before the video starts. When the video closes, OperateCloseEvent either pays out through
 * CompleteCollect or re-enables the button. While a reward is still pending, isWaiting blocks both
 * closing and new taps.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GarnoNo;

public class PopupAdditionalMultiplier : GarnoNo.Popup.PopupBase {

    private RubyFlowHandler rubyFlow;
    private Transform currencyBoxBuckPos;
    private double currencyAmount;

    [SerializeField]
    private Image rubyPosition;

    [SerializeField]
    private TextMeshProUGUI currencyText;

    [SerializeField]
    private Button multipliedCollectButton;

    private bool isRewardedVideoCompleted;
    private bool isRewardedVideoClosed;
    private bool hasRewardedVideo { get { return MonoSingleton<AdsManager>.Instance.HasRewardedVideo(); } }
    private bool isRewardedAdLoaded;
    /// <summary>
    /// True during the two-second grace period after a video closes without a reward.
    /// </summary>
    private bool isWaiting;

    public void Init(double amount) {

        isRewardedAdLoaded = hasRewardedVideo;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnRewardedVideoAvailabilityChangedEvent;
        // For example, an amount of 1000 is shown and paid as 1500.
        currencyAmount = amount * 1.5;
        currencyText.text = currencyAmount.AbbrivateNum();
        multipliedCollectButton.interactable = isRewardedAdLoaded;

    }

    /// <summary>
    /// Ignored while waiting, so the listeners stay in place until OperateCloseEvent has run.
    /// </summary>
    public override void Close(float delay = 0f) {

        if (isWaiting) {
            return;
        }

        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= OnRewardedVideoAvailabilityChangedEvent;
        UnregisterListeners();
        base.Close(delay);
    }

    private void Start() {
        rubyFlow = MonoSingleton<GameManager>.Instance.GetRubyFlowHandler();
        currencyBoxBuckPos = MonoSingleton<GameManager>.Instance.GetMainBuckTransform();
    }

    public void OnMultipliedCollectButtonTap() {

        if (isWaiting) {
            return;
        }

        RegisterListeners();

        MonoSingleton<AdsManager>.Instance.ShowRewardBasedVideo();
    }

    public void CompleteCollect(double amount) {
        MonoSingleton<GameManager>.Instance.OfflineEarningAccrued(amount);
        rubyFlow.SpawnRubyFlowDistorted(amount, 100d, 30, rubyPosition.transform, currencyBoxBuckPos);
        Close(0f);
    }

    private void RegisterListeners() {
        // Removed first, so a second tap before the video opens does not subscribe twice.
        UnregisterListeners();
        IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewardedVideoReceivedReward;
    }

    private void UnregisterListeners() {
        IronSourceEvents.onRewardedVideoAdClosedEvent -= OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnRewardedVideoReceivedReward;
    }

    private void OnRewardedVideoAvailabilityChangedEvent(bool isLoaded) {
        multipliedCollectButton.interactable = isLoaded;
    }

    private void OnRewardedVideoReceivedReward(IronSourcePlacement placement) {
        isRewardedVideoCompleted = true;
    }

    /// <summary>
    /// When the close event arrives before the reward event, a loading popup covers a two-second
    /// wait, so a reward that arrives later still counts.
    /// </summary>
    private void OnRewardedVideoClosed() {

        if (isRewardedVideoCompleted) {
            OperateCloseEvent();
        } else {
            isWaiting = true;
            MonoSingleton<GameManager>.Instance.ShowLoadingPopup();
            Invoke("OperateCloseEvent", 2f);
        }
    }

    private void OperateCloseEvent() {

        MonoSingleton<GameManager>.Instance.HideLoadingPopup();
        isWaiting = false;
        // The listeners are removed before paying out, so a later video does not run this popup's
        // handlers again.
        UnregisterListeners();

        if (isRewardedVideoCompleted) {
            CompleteCollect(currencyAmount);
        } else {
            multipliedCollectButton.interactable = hasRewardedVideo;
            isRewardedVideoClosed = true;
        }
           
    }
}
