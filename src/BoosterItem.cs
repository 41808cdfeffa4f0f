/*
 * Drives one booster card in the market: it shows the booster's image, description, added duration
 * and live countdown, and switches its animator between Active, Ready and Inactive. Active means
 * time is left; otherwise the card is Ready when a rewarded video is available and Inactive when
 * it is not. ActivatePowerUp plays a rewarded video through IronSource events and, if rewarded,
 * adds one duration to the booster, stacking on any remaining time.
 */
using System;
using GarnoNo;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BoosterItem : MarketItem
{
    [SerializeField] private Image boosterImage;
    [SerializeField] private TextMeshProUGUI boosterText;
    [SerializeField] private TextMeshProUGUI timeLeftText;
    [SerializeField] private TextMeshProUGUI readyTimeAddText;
    [SerializeField] private TextMeshProUGUI activeTimeAddText;
    [ReadOnly, SerializeField] private IdleBoosterDetails details;
    private bool isRewarded;
    private bool isEventsAdded;
    private bool isInitialized;

    public IdleBoosterDetails Details
    {
        get => details;
        set => details = value;
    }

    private bool isBoostAvailable => AdsManager.Instance.HasRewardedVideo();
    public bool IsActive => Details.IsActive;
    
    private BoosterMarketHandler handler;
    [ReadOnly, SerializeField] private BoosterState state = BoosterState.Inactive;
    private bool isInitialStateChange = true;
    private BoosterState previousState = BoosterState.Active;

    public void Init(IdleBoosterDetails detailsParam, BoosterMarketHandler handler)
    {
        this.handler = handler;
        Details = detailsParam;
        UpdateUI();

        isInitialized = true;
    }

    public override void UpdateUI()
    {
        boosterImage.sprite = Details.Setup.Image;
        boosterText.text = Details.Setup.Description;
        // Splits TimeAdd seconds for display: 90 gives "1 min. 30 sec. ", while 60 gives "1 min. "
        // with the empty seconds part dropped.
        var minuteAdd = Details.Setup.TimeAdd / 60;
        var secondAdd = Details.Setup.TimeAdd % 60;
        var minText = $"{minuteAdd} min. ";
        var secText = $"{secondAdd} sec. ";
        if (minuteAdd == 0) { minText = string.Empty; }

        if (secondAdd == 0) { secText = string.Empty; }

        readyTimeAddText.text = $"{minText}{secText}";
        activeTimeAddText.text = $"+{minText}{secText}";
        UpdateState();
    }

    public override void UpdateState()
    {
        if (IsActive)
        {
            state = BoosterState.Active;
        }
        else if (state == BoosterState.Active || isInitialStateChange)
        {
            state = isBoostAvailable 
                ? BoosterState.Ready 
                : BoosterState.Inactive;
        }
        else
        {
            state = isBoostAvailable ? BoosterState.Ready : BoosterState.Inactive;
        }

        // The animator is triggered only on an actual state change or when isInitialStateChange
        // forces one, as RefreshUI does.
        if (previousState != state || isInitialStateChange)
        {
            isInitialStateChange = false;
            previousState = state;
            UpdateButton();
        }
    }

    private void UpdateButton()
    {
        animator.SetInteger("State", (int)state);
        animator.SetTrigger("OnStateChange");
    }

    private void OnEnable()
    {
        if (isInitialized)
        {
            RefreshUI();
        }
    }

    public void RefreshUI()
    {
        // Forcing the initial flag and resetting to Inactive makes UpdateState re-evaluate and
        // replay the animator even if the state is unchanged.
        isInitialStateChange = true;
        state = BoosterState.Inactive;
        UpdateState();
    }

    private void Update()
    {
        var timeLeft = Details.TimeLeftFrom(DateTime.UtcNow);
        timeLeftText.text = timeLeft.TimeFormat();

        // The countdown text updates every frame, but the state and its video availability check
        // run only every 30th frame.
        if (Time.frameCount % 30 == 0)
        {
            UpdateState();
        }
    }

    public void ActivatePowerUp()
    {
        if (!isBoostAvailable)
            return;
        
        // Both callbacks are subscribed just before the video shows and removed in RemoveEvents;
        // isEventsAdded keeps that removal to one.
        IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewardedVideoReceivedReward;
        AdsManager.Instance.ShowRewardBasedVideo();
        isEventsAdded = true;
        isRewarded = false;
    }

    private void OnRewardedVideoReceivedReward(IronSourcePlacement placement)
    {
        isRewarded = true;
    }

    private void OnRewardedVideoClosed()
    {
        if (isRewarded)
        {
            OperateAfterVideoWatch();
        }
        else
        {
            // Without the reward yet, waits 2 seconds so a reward callback arriving after the
            // close can still set isRewarded.
            Invoke(nameof(OperateAfterVideoWatch), 2f);
        }
    }

    private void OperateAfterVideoWatch()
    {
        // An inactive card skips the reward; OnDisable has already removed the events.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        
        if (isRewarded)
        {
            AddTime();
        }

        isRewarded = false;
        RefreshUI();
        RemoveEvents();
    }

    private void AddTime()
    {
        // Stacks onto an active booster by pushing its stamp forward: 100 seconds left plus a
        // TimeAdd of 300 gives 400. An expired booster restarts from now.
        if (IsActive)
        {
            Details.timestamp = Details.timestamp.AddSeconds(Details.Setup.TimeAdd);
        }
        else
        {
            Details.timestamp = DateTime.UtcNow;
        }
    }

    private void RemoveEvents()
    {
        if (!isEventsAdded) return;

        isEventsAdded = false;
        IronSourceEvents.onRewardedVideoAdClosedEvent -= OnRewardedVideoClosed;
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnRewardedVideoReceivedReward;
    }

    private void OnDisable()
    {
        RemoveEvents();
    }

    public override void Init()
    {
        
    }
    public override void CleanUp()
    {
        
    }
}
