/*
 * Shows the next level number and a level-up bonus, then pays that bonus either plainly or doubled
 * after a rewarded video. Every payout first raises OnLevelUp with the popup and a flag that is
 * true only for a plain collect with no interstitial shown, then credits the amount, spawns the
 * ruby animation and closes. The rewarded path works as in the collect popup: listeners registered
 * on tap, a reward flag, and a two-second wait behind a loading popup when the video closes
 * unrewarded. OnDisable hides that loading popup in case the popup goes away mid-wait.
 */
using UnityEngine;
using GarnoNo;
using GarnoNo.Popup;
using UnityEngine.UI;
using TMPro;

public class PopupLevelUp : PopupBase
{
    /// <summary>
    /// Receives this popup and whether a review prompt may be shown; invoked before the payout and
    /// close.
    /// </summary>
    public UnityEngine.Events.UnityAction<PopupBase, bool> OnLevelUp;

    [SerializeField] private PopupAdditionalMultiplier popupTemplate = null;

    [SerializeField] private Image rubyPosition = default;
    [SerializeField] private TextMeshProUGUI levelText = default;
    [SerializeField] private Button collectButton = default;
    [SerializeField] private TextMeshProUGUI levelBonusAmountText = default;
    [SerializeField] private Button multipliedCollectButton = default;

    private Transform currencyBoxBuckPos = default;
    private RubyFlowHandler rubyFlow = default;

    /// <summary>
    /// Read once in Init; both the plain and the doubled payout derive from it.
    /// </summary>
    private double levelBonusAmount = default;
    private float newLevel = default;

    private bool isRewardedVideoCompleted = false;
    private bool isRewardedVideoClosed = false;
    private bool isRewardedAdLoaded = false;
    private bool isWaiting = false;

    bool hasRewardedVideo { get => MonoSingleton<AdsManager>.Instance.HasRewardedVideo(); }

    public void Init()
    {
        isRewardedAdLoaded = hasRewardedVideo;

        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnRewardedVideoAvailabilityChangedEvent;
        multipliedCollectButton.interactable = isRewardedAdLoaded;

        // Displays the level being reached: at current level 4 the text reads 5.
        newLevel = LevelManager.Instance.CurrentLevel + 1;

        levelText.text = string.Format("{0}", newLevel);

        levelBonusAmount = LevelManager.Instance.GetLevelUpBonus();
        levelBonusAmountText.text = levelBonusAmount.AbbrivateNum();   
        
        // Re-enables taps in case a previous wait was still flagged.
        isWaiting = false;
    }

    public override void Close(float delay = 0)
    {
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= OnRewardedVideoAvailabilityChangedEvent;
        UnregisterListeners();

        base.Close(delay);
    }

    private void Start()
    {
        // CompleteCollect relies on these two being set here before any payout.
        rubyFlow = MonoSingleton<GameManager>.Instance.GetRubyFlowHandler();
        currencyBoxBuckPos = MonoSingleton<GameManager>.Instance.GetMainBuckTransform();
    }

    public void OnCollectButtonTap()
    {
        if (isWaiting)
            return;

        bool showInterstitial = AdsManager.Instance.CanShowInterstitial();

        if (showInterstitial)
            MonoSingleton<AdsManager>.Instance.ShowInterstitial();

        // The review flag is the inverse of the interstitial decision, so a review prompt is
        // allowed only when no interstitial was shown.
        CompleteCollect(levelBonusAmount, !showInterstitial);
    }

    public void OnMultipliedCollectButtonTap()
    {
        if (isWaiting)
            return;

        RegisterListeners();

        MonoSingleton<AdsManager>.Instance.ShowRewardBasedVideo();
    }

    public void CompleteCollect(double amount, bool canShowReviewNag, bool isDoubleCollect = false)
    {
        if (gameObject == null)
            return;

        // Raised first, while the popup is still open.
        if (OnLevelUp != null)
            OnLevelUp(this, canShowReviewNag);

        MonoSingleton<GameManager>.Instance.OfflineEarningAccrued(amount);

        rubyFlow.SpawnRubyFlowDistorted(
            amount,
            100,
            30,
            rubyPosition.transform,
            currencyBoxBuckPos);

        Close(0);

        if (isDoubleCollect)
        {
            int randValue = UnityEngine.Random.Range(0, 100);

            // Rolls of 50 to 99, half of the doubled collects, open the follow-up popup, which
            // receives the undoubled bonus.
            if (randValue < 50)
                return;

            ShowAdditionalPopup(levelBonusAmount);
        }
    }

    #region RewardedVideo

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
        if (isRewardedVideoCompleted)
        {
            // Already rewarded, so the payout proceeds immediately.
            OperateCloseEvent();
        }
        else
        {
            // No reward yet: taps are blocked behind the loading popup for two seconds, and
            // OperateCloseEvent re-checks the flag, so a late reward event still pays. Invoke
            // finds the method by name.
            isWaiting = true;
            GameManager.Instance.ShowLoadingPopup();
            Invoke("OperateCloseEvent", 2);
        }
    }

    private void OperateCloseEvent()
    {
        MonoSingleton<GameManager>.Instance.HideLoadingPopup();
        isWaiting = false;
        // Dropped before paying, so a further close event cannot call this again.
        UnregisterListeners();

        if (isRewardedVideoCompleted)
        {
            // Pays twice the bonus, e.g. 150 becomes 300, with no review prompt and with the
            // follow-up roll.
            CompleteCollect(levelBonusAmount * 2, false, true);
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

    void OnDisable()
    {
        // Checked first because the GameManager object may already be destroyed when this runs
        // during teardown.
        if(GameManager.Instance)
            GameManager.Instance.HideLoadingPopup();
    }

    private void ShowAdditionalPopup(double amount)
    {
        PopupAdditionalMultiplier additionalPopup = Instantiate(popupTemplate);
        PopupManager.Instance.Show(additionalPopup);

        additionalPopup.Init(amount);
    }
}
