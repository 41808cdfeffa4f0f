/*
 * Pays out the accumulated collect currency from a popup, either as the stored amount after an
 * optional interstitial or doubled after a rewarded video. Init subscribes to ad availability and
 * to currency changes, and the shown total tweens toward each new value. Start must have fetched
 * the ruby flow handler and its target before any payout runs. A rewarded tap snapshots the amount
 * and registers IronSource listeners; the reward event sets a flag, and the close event either
 * settles at once or waits two seconds behind a loading popup. Close removes every subscription
 * before the base close.
 */
using UnityEngine;
using GarnoNo;
using GarnoNo.Popup;
using UnityEngine.UI;
using TMPro;
using System.Linq;

public class PopupCollect : PopupBase
{
    /// <summary>
    /// Template cloned for the follow-up multiplier popup that may appear after a doubled collect.
    /// </summary>
    [SerializeField] private PopupAdditionalMultiplier popupTemplate = null;

    [SerializeField] private Image rubyPosition = default;
    [SerializeField] private TextMeshProUGUI currentCurrencyText = default;
    [SerializeField] private Button collectButton = default;
    [SerializeField] private Button multipliedCollectButton = default;

    private Transform currencyBoxBuckPos = default;
    private RubyFlowHandler rubyFlow = default;

    /// <summary>
    /// Value currently shown in the text; each new tween starts from here so the count continues
    /// smoothly.
    /// </summary>
    private double collectCurrencyLocalValue = 0;
    /// <summary>
    /// CollectCurrency captured when the rewarded video was requested; the doubled payout and the
    /// follow-up popup use this snapshot, not the live value.
    /// </summary>
    private double collectDoubleCurrencyLocalValue = 0;

    private bool isRewardedVideoCompleted = false;
    private bool isRewardedVideoClosed = false;
    private bool isRewardedAdLoaded = false;
    /// <summary>
    /// True during the two-second grace period after an unrewarded video closes; both tap handlers
    /// return early while it is set.
    /// </summary>
    private bool isWaiting = false;

    /// <summary>
    /// Queried fresh on each read, so the button state matches the ad manager at that moment.
    /// </summary>
    bool hasRewardedVideo { get => MonoSingleton<AdsManager>.Instance.HasRewardedVideo(); }

    private void Start()
    {
        rubyFlow = MonoSingleton<GameManager>.Instance.GetRubyFlowHandler();
        currencyBoxBuckPos = MonoSingleton<GameManager>.Instance.GetMainBuckTransform();
    }

    public void Init()
    {
        isRewardedAdLoaded = hasRewardedVideo;

        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnRewardedVideoAvailabilityChangedEvent;
        multipliedCollectButton.interactable = isRewardedAdLoaded;
        IDUserDataManager.Instance.OnCollectCurrencyUpdate += CollectCurrencyUpdate;
        // Called once by hand so the text starts animating to the current amount without waiting
        // for the first change event.
        CollectCurrencyUpdate(IDUserDataManager.Instance.CollectCurrency);
    }

    private void CollectCurrencyUpdate(double value)
    {
        // Stopping the running tween of the same name keeps two tweens from writing the text at
        // once; the new one starts from whatever value was last shown.
        iTween.StopByName(gameObject, "CollectCurrencyUpdate");

        // Counts the label from the shown value to the new one over one second, e.g. 100 up to 250
        // with ease-out. The onupdate method is found by name, so renaming OnCollectCurrencyUpdate
        // stops the label updating.
        iTween.ValueTo(gameObject, iTween.Hash(
            "name", "CollectCurrencyUpdate",
            "from", collectCurrencyLocalValue,
            "to", value,
            "onupdatetarget", gameObject,
            "onupdate", "OnCollectCurrencyUpdate",
            "time", 1f,
            "easetype", iTween.EaseType.easeOutSine));
    }

    public void OnCollectButtonTap()
    {
        if (isWaiting)
            return;

        // Interstitials are offered only from level 2 on, and only when the ad manager allows one.
        bool showInterstitial = AdsManager.Instance.CanShowInterstitial() && LevelManager.Instance.CurrentLevel >= 2;

        if (showInterstitial)
            MonoSingleton<AdsManager>.Instance.ShowInterstitial();

        // Pays out the whole stored amount as read at tap time.
        CompleteCollect(IDUserDataManager.Instance.CollectCurrency);
    }

    public void OnMultipliedCollectButtonTap()
    {
        if (isWaiting)
            return;

        // Example: 400 stored now gives a payout of 800 later, even if more accumulates while the
        // video plays.
        collectDoubleCurrencyLocalValue = IDUserDataManager.Instance.CollectCurrency;

        RegisterListeners();

        MonoSingleton<AdsManager>.Instance.ShowRewardBasedVideo();
    }

    public void CompleteCollect(double amount, bool isDoubleCollect = false)
    {
        if (gameObject == null)
            return;

        // Clamps the stored amount at zero: with 500 stored, paying 1000 leaves 0 and paying 200
        // leaves 300.
        if (amount >= IDUserDataManager.Instance.CollectCurrency)
            IDUserDataManager.Instance.CollectCurrency = 0;
        else
            IDUserDataManager.Instance.CollectCurrency -= amount;

        // The full amount is credited even when it is larger than what was stored, as in a doubled
        // collect.
        MonoSingleton<GameManager>.Instance.OfflineEarningAccrued(amount);
        
        // Animates rubies from the popup's ruby position to the main buck transform fetched in
        // Start.
        rubyFlow.SpawnRubyFlowDistorted(
            amount,
            100,
            30,
            rubyPosition.transform,
            currencyBoxBuckPos);

        Close(0);

        if (isDoubleCollect)
        {
            // Range(0, 100) yields 0 to 99, so rolls of 50 to 99 open the follow-up popup, an even
            // chance; it receives the undoubled snapshot.
            int randValue = UnityEngine.Random.Range(0, 100);

            if (randValue < 50)
                return;

            ShowAdditionalPopup(collectDoubleCurrencyLocalValue);
        }
    }

    private void OnCollectCurrencyUpdate(double value)
    {
        currentCurrencyText.text = value.AbbrivateNum();
        // Stored so the next tween resumes from the displayed value.
        collectCurrencyLocalValue = value;
    }

    public override void Close(float delay = 0)
    {
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= OnRewardedVideoAvailabilityChangedEvent;
        UnregisterListeners();

        IDUserDataManager.Instance.OnCollectCurrencyUpdate -= CollectCurrencyUpdate;

        base.Close(delay);
    }

    #region Rewarded Video

    private void RegisterListeners()
    {
        // Removed first, so a second tap before the video opens does not subscribe twice.
        UnregisterListeners();
        IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewardedVideoReceivedReward;
    }

    private void UnregisterListeners()
    {
        IronSourceEvents.onRewardedVideoAdClosedEvent -= OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnRewardedVideoReceivedReward;
    }

    private void OnRewardedVideoAvailabilityChangedEvent(bool isLoaded)
    {
        multipliedCollectButton.interactable = isLoaded;
    }

    private void OnRewardedVideoReceivedReward(IronSourcePlacement placement)
    {
        isRewardedVideoCompleted = true;
    }

    private void OnRewardedVideoClosed()
    {
        // Already rewarded, so the payout proceeds immediately.
        if (isRewardedVideoCompleted)
        {
            OperateCloseEvent();
        }
        else
        {
            // No reward yet: taps are blocked, the loading popup shows and the flag is checked
            // again after two seconds, so a reward event arriving in that window still pays.
            // Invoke finds the method by name.
            isWaiting = true;
            GameManager.Instance.ShowLoadingPopup();
            Invoke("OperateCloseEvent", 2);
        }
    }

    private void OperateCloseEvent()
    {
        MonoSingleton<GameManager>.Instance.HideLoadingPopup();
        isWaiting = false;
        // Listeners are dropped before paying, so a further close event cannot call this again.
        UnregisterListeners();

        if (isRewardedVideoCompleted)
        {
            // Doubles the snapshot taken at the tap and enters the follow-up roll.
            CompleteCollect(collectDoubleCurrencyLocalValue * 2, true);
        }
        else
        {
            // Without a reward the popup stays open, and the button is re-enabled only if another
            // video is ready.
            multipliedCollectButton.interactable = hasRewardedVideo;
            isRewardedVideoClosed = true;
        }
    }
    #endregion

    void ShowAdditionalPopup(double amount)
    {
        // A fresh clone each time; it is handed to the popup manager before Init gives it the
        // amount.
        PopupAdditionalMultiplier additionalPopup = Instantiate(popupTemplate);
        PopupManager.Instance.Show(additionalPopup);

        additionalPopup.Init(amount);
    }
}
