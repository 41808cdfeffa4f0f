/*
 * A bonus popup that shows a random pair of texts and lets the player collect the amount directly,
 * or collect double by watching a rewarded video. A normal collect also tries an interstitial ad
 * and raises OnBonusPopupOpen when one cannot be shown. A rewarded collect goes through the same
 * close, reward and two-second wait flow as PopupAdditionalMultiplier. Afterwards, at random, it
 * may open that popup to offer a further 1.5× of the base bonus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GarnoNo;

public class PopupBonus : GarnoNo.Popup.PopupBase {
    
    /// <summary>
    /// Raised with this popup only when no interstitial was available at the moment of a normal
    /// collect.
    /// </summary>
    public UnityEngine.Events.UnityAction<GarnoNo.Popup.PopupBase> OnBonusPopupOpen;

    private RubyFlowHandler rubyFlow;
    private Transform currencyBoxBuckPos;
    private double bonusAmount;

    [SerializeField]
    private Image rubyPosition;
    [SerializeField]
    private TextMeshProUGUI topText;
    [SerializeField]
    private TextMeshProUGUI bottomText;
    [SerializeField]
    private TextMeshProUGUI bonusAmountText;

    [SerializeField]
    private List<PopupContexts> popupContexts;

    [SerializeField]
    private Button multipliedCollectButton;

    [SerializeField]
    private PopupAdditionalMultiplier popupTemplate;

    private bool isRewardedVideoCompleted;
    private bool isRewardedVideoClosed;
    private bool hasRewardedVideo { get { return MonoSingleton<AdsManager>.Instance.HasRewardedVideo(); } }
    private bool isRewardedAdLoaded;

    private bool isWaiting;

    public void Init(double bonusAmount) {

        isRewardedAdLoaded = hasRewardedVideo;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnRewardedVideoAvailabilityChangedEvent;
        multipliedCollectButton.interactable = isRewardedAdLoaded;

        this.bonusAmount = bonusAmount;
        // Random.Range with ints leaves out the upper bound, so an index from 0 to Count - 1 is
        // chosen; popupContexts needs at least one entry. The same index keeps the top and bottom
        // texts matched.
        int rand = UnityEngine.Random.Range(0, popupContexts.Count);
        topText.text = popupContexts.ElementAt(rand).topText;
        bottomText.text = popupContexts.ElementAt(rand).bottomText;

        bonusAmountText.text = bonusAmount.AbbrivateNum();
    }

    public override void Close(float delay = 0f) {

        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= OnRewardedVideoAvailabilityChangedEvent;
        UnregisterListeners();

        base.Close(delay);
    }


    private void Start() {
        rubyFlow = MonoSingleton<GameManager>.Instance.GetRubyFlowHandler();
        currencyBoxBuckPos = MonoSingleton<GameManager>.Instance.GetMainBuckTransform();
    }

    public void OnCollectButtonTap() {

        if (isWaiting) {
            return;
        }

        // The check runs before ShowInterstitial, so it reflects whether an ad was available at
        // the moment of the tap.
        bool canShowInterstitial = MonoSingleton<AdsManager>.Instance.CanShowInterstitial();

        MonoSingleton<AdsManager>.Instance.ShowInterstitial();

        if (!canShowInterstitial && OnBonusPopupOpen != null) {
            OnBonusPopupOpen(this);
        }

        CompleteCollect(bonusAmount);
    }

    public void OnMultipliedCollectButtonTap() {

        if (isWaiting) {
            return;
        }

        RegisterListeners();

        MonoSingleton<AdsManager>.Instance.ShowRewardBasedVideo();
    }

    public void CompleteCollect(double amount, bool isDoubleCollect = false) {
        MonoSingleton<GameManager>.Instance.OfflineEarningAccrued(amount);
        rubyFlow.SpawnRubyFlowDistorted(amount, 100d, 30, rubyPosition.transform, currencyBoxBuckPos);
        Close(0f);

        if (isDoubleCollect) {
            // Values range from 0 to 99, so about half of the double collects stop here and the
            // other half open the extra popup.
            int rnd = UnityEngine.Random.Range(0, 100);
            if (rnd < 50) {
                return;
            }

            // The base bonus is passed on, not the doubled amount. For example, a bonus of 100
            // pays 200 here and then offers 150 in the extra popup.
            ShowAdditionalPopup(bonusAmount);
        } 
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

    private void OnRewardedVideoClosed() {

        if (isRewardedVideoCompleted) {
            OperateCloseEvent();
        } else {
            // The popup stays open and its buttons are blocked while a late reward event is given
            // two seconds to arrive.
            isWaiting = true;
            MonoSingleton<GameManager>.Instance.ShowLoadingPopup();
            Invoke("OperateCloseEvent", 2f);
        }
    }

    private void OperateCloseEvent() {

        MonoSingleton<GameManager>.Instance.HideLoadingPopup();
        isWaiting = false;
        UnregisterListeners();

        if (isRewardedVideoCompleted) {
            CompleteCollect(bonusAmount * 2, true);
        } else {
            multipliedCollectButton.interactable = hasRewardedVideo;
            isRewardedVideoClosed = true;
        }
     
    }

    /// <summary>
    /// Hides the loading popup if this popup is disabled during the two-second wait, so the loading
    /// screen does not stay up.
    /// </summary>
    private void OnDisable() {
        if (MonoSingleton<GameManager>.Instance) {
            MonoSingleton<GameManager>.Instance.HideLoadingPopup();
        }
    }

    private void ShowAdditionalPopup(double amount) {

        var popup = Instantiate(popupTemplate);
        popup.Init(amount);
        MonoSingleton<GarnoNo.Popup.PopupManager>.Instance.Show(popup, 0f);
    }
}
