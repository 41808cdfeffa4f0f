using System;
using System.Linq;
using GarnoNo;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Experience and levels, collect, bonus and offline earnings.
/// </summary>
public class RewardTests : GameTest
{
    /// <summary>
    /// Backdates the stored offline timestamp by secondsAgo from Helper.CurrentTimeSpan in seconds,
    /// so a game started afterwards sees the player as away that long. For example, 600 means ten
    /// minutes. Call it before StartGame.
    /// </summary>
    private static void SetTimestamp(double secondsAgo)
    {
        PlayerPrefs.SetString("OfflineEarningsTimestamp", (Helper.CurrentTimeSpan().TotalSeconds - secondsAgo).ToString());
    }

    /// <summary>
    /// Starts with 100 in the collect pool and opens the collect popup.
    /// </summary>
    private static void OpenCollectPopup()
    {
        PlayerPrefs.SetString("CollectCurrency", "100");
        StartGame();
        Press("TopPanel/CollectButton");
        // Callers press PopupCollect(Clone) buttons right after this, so this second is the time
        // they give the popup to appear.
        Wait(1f);
    }

    [Fact]
    public void FullBarLevelsUpByItselfInGatherMode()
    {
        // A returning player one and a half eggs short of level 2: the crush is capped at the
        // level's end, 30, and not 30.5.
        PlayerPrefs.SetString("UserExp", "29");
        // FirstDay is set to today's day of the year, and the Log assertion below expects the
        // level to be reported as Day0.
        PlayerPrefs.SetString("CurrExp", "29");
        PlayerPrefs.SetInt("FirstDay", DateTime.UtcNow.DayOfYear);
        Own("egg");
        StartGame();

        TapWhenUnderPress();
        Wait(2f);

        // The precision 6 compares to six decimal places, so a capped 30 passes and an uncapped
        // 30.5 fails.
        Assert.Equal(30, IDUserDataManager.Instance.UserExp, 6);
        Assert.Equal("LEVEL 2", Text("TopPanel/LevelText"));
        Assert.Equal(30, LevelManager.Instance.TotalLevelExp, 6);
        Assert.Contains("Day0:Levels:2", Log);
        Assert.Contains("ReportScore 2", Log);
        // A fill of 0.00 means the bar starts empty again on level 2.
        Assert.Contains("LevelBarFill (fill 0.00)", Player.Screen());
    }

    [Fact]
    public void GainsAreDroppedWhileTheBarIsFull()
    {
        PlayerPrefs.SetString("UserExp", "29");
        StartGame();
        var bar = Player.Find("LevelBar").GetComponent<LevelBar>();
        // The full flag is set directly while experience is still 29, so only the drop in
        // AddUserExp is tested: 29 + 10 must stay 29.
        bar.IsLevelBarFull = true;

        IDUserDataManager.Instance.AddUserExp(10);

        Assert.Equal(29, IDUserDataManager.Instance.UserExp, 6);
    }

    [Fact]
    public void LevelUpPopupPaysTheBonusWhenGatherModeIsOff()
    {
        // GROUP_CONFIG entries are shared static state, and turning IsGather off would carry into
        // later tests; the finally block sets it back to true.
        var group = Constants.FirebaseKeys.GROUP_CONFIG[60];
        group.IsGather = false;
        try
        {
            PlayerPrefs.SetString("UserExp", "30");
            PlayerPrefs.SetString("CurrExp", "30");
            StartGame();
            Wait(0.5f);
            // With gather mode off, the collect button stays hidden and the LevelUpButton is lit
            // instead.
            Assert.False(IsShown("TopPanel/CollectButton"));
            Assert.True(IsOn("LevelUpButton"));

            Press("LevelUpButton");
            Assert.Equal("2", Text("PopupLevelUp(Clone)/LevelText"));
            Assert.Equal("850", Text("PopupLevelUp(Clone)/BonusText"));
            Press("PopupLevelUp(Clone)/CollectButton");
            Wait(2f);

            Assert.Equal("LEVEL 2", Text("TopPanel/LevelText"));
            // 1050 is the 200 starting money plus the 850 bonus shown in the popup.
            Assert.Equal(1050, Money, 6);
            Assert.False(IsShown("PopupLevelUp(Clone)"));
            Assert.False(IsOn("LevelUpButton"));
        }
        finally
        {
            group.IsGather = true;
        }
    }

    [Fact]
    public void CollectPopupPaysThePoolThroughTheMoneyFlight()
    {
        PlayerPrefs.SetString("CollectCurrency", "120");
        StartGame();
        Assert.Equal("120", Text("CollectText"));

        Press("TopPanel/CollectButton");
        Wait(1.2f);
        Assert.Equal("120", Text("PopupCollect(Clone)/AmountText"));
        Press("PopupCollect(Clone)/CollectButton");
        // Pressing collect empties the pool at once, but money is still 200. The 120 is added only
        // when the flight lands during the 2 s wait, giving 320.
        Assert.Equal(0, IDUserDataManager.Instance.CollectCurrency);
        Assert.Equal(200, Money, 6);
        Wait(2f);

        Assert.Equal(320, Money, 6);
        Assert.False(IsShown("PopupCollect(Clone)"));
        Assert.False(IsOn("TopPanel/CollectButton"));
    }

    [Fact]
    public void DoubledCollectMayOfferOneAndAHalfTimesMore()
    {
        OpenCollectPopup();

        // This seed makes the even chance show the 1.5x offer. A second tap pays nothing more.
        UnityEngine.Random.InitState(3);
        Press("PopupCollect(Clone)/DoubleButton");
        Press("PopupCollect(Clone)/DoubleButton");
        Wait(3f);
        // The first tap pays the 100 pool doubled, 200 + 200 = 400. The second tap adds nothing.
        Assert.Equal(400, Money, 6);
        // The offer is 1.5 times the 100 pool.
        Assert.Equal("150", Text("PopupAdditionalMultiplier(Clone)/AmountText"));

        Press("PopupAdditionalMultiplier(Clone)/DoubleButton");
        Press("PopupAdditionalMultiplier(Clone)/DoubleButton");
        Wait(3f);
        // Taking the offer adds 150 once, whatever the taps: 400 + 150 = 550.
        Assert.Equal(550, Money, 6);
        Assert.False(IsShown("PopupAdditionalMultiplier(Clone)"));
    }

    [Fact]
    public void RewardArrivingWithinTwoSecondsOfTheCloseStillCounts()
    {
        OpenCollectPopup();

        IronSourceEvents.StandInLateRewardSeconds = 1f;
        Press("PopupCollect(Clone)/DoubleButton");
        Wait(0.1f);
        Assert.True(IsShown("PopupLoading(Clone)"));
        // While the loading popup is up, the pool still holds 100; nothing is paid before the
        // reward arrives.
        Assert.Equal(100, IDUserDataManager.Instance.CollectCurrency);
        Wait(4f);

        // 400 is the 200 start plus the doubled pool of 100.
        Assert.Equal(400, Money, 6);
        Assert.False(IsShown("PopupLoading(Clone)"));
    }

    [Fact]
    public void RewardArrivingTooLateKeepsThePopupOpen()
    {
        OpenCollectPopup();

        IronSourceEvents.StandInLateRewardSeconds = 3f;
        Press("PopupCollect(Clone)/DoubleButton");
        Wait(4f);

        // With a 3 s delay the reward comes too late. Money stays 200, the pool keeps its 100, and
        // the collect popup stays open.
        Assert.Equal(200, Money, 6);
        Assert.Equal(100, IDUserDataManager.Instance.CollectCurrency);
        Assert.True(IsShown("PopupCollect(Clone)"));
        Assert.False(IsShown("PopupLoading(Clone)"));
    }

    [Fact]
    public void MoneyFlightSharesAddUpToTheAmount()
    {
        StartGame();
        var shares = new System.Collections.Generic.List<double>();
        // Registers shares.Add so that each share is recorded as it lands, and keeps the returned
        // handler to start the flight below.
        var flight = GameManager.Instance.GetRubyFlowHandler().AddOnRubyReach(shares.Add);

        // Sends 1000.5 in 7 shares. The assertions need exactly 7 arrivals summing to 1000.5
        // within nine decimal places, so no remainder may be lost to rounding.
        flight.SpawnRubyFlowTwoStep(1000.5, 10, 7, GameManager.Instance.GetCollectButtonBuckTransform(), GameManager.Instance.GetMainBuckTransform());
        Wait(2f);

        Assert.Equal(7, shares.Count);
        Assert.Equal(1000.5, shares.Sum(), 9);
    }

    /// <summary>
    /// A level-2 player with an egg waits until the bonus button lights up.
    /// </summary>
    private static void WaitForTheBonus()
    {
        PlayerPrefs.SetInt("UserLevel", 2);
        Own("egg");
        StartGame();
        // Polls for the lit BonusButton for at most 61 s of game time.
        WaitUntil(() => IsOn("BonusButton"), 61f, "the bonus");
    }

    [Fact]
    public void BonusButtonLightsUpFromLevelTwoAndPaysUpToFourAndAHalfTimesTheRevenue()
    {
        WaitForTheBonus();
        Wait(1f);
        var fill = Player.Find("BonusFill").GetComponent<UnityEngine.UI.Image>().fillAmount;
        // One second after lighting, the fill must be partway, strictly between 0.01 and 0.99.
        Assert.InRange(fill, 0.01f, 0.99f);

        Press("BonusButton");
        Press("PopupBonus(Clone)/CollectButton");
        Wait(2f);

        // Revenue is the egg's 5: the bonus is 4.5 to 22.5.
        Assert.InRange(Money - 200, 4.5, 22.5);
        Assert.False(IsShown("PopupBonus(Clone)"));
        Assert.False(IsOn("BonusButton"));
    }

    [Fact]
    public void DoubledBonusIsPaidOnceForTwoTaps()
    {
        WaitForTheBonus();
        Press("BonusButton");
        // Reads the offered bonus with the invariant culture, so the check below can expect twice
        // that amount, within 0.1.
        var bonus = double.Parse(Text("PopupBonus(Clone)/BonusText"), System.Globalization.CultureInfo.InvariantCulture);

        Press("PopupBonus(Clone)/DoubleButton");
        Press("PopupBonus(Clone)/DoubleButton");
        Wait(3f);

        Assert.InRange(Money - 200, 2 * bonus - 0.1, 2 * bonus + 0.1);
        Assert.False(IsShown("PopupBonus(Clone)"));
    }

    [Fact]
    public void BonusStaysOffOnTheFirstLevel()
    {
        StartGame();
        // 65 s is longer than the 61 s the level-2 tests wait for the bonus, so a lit button would
        // have shown by now if level 1 allowed it.
        Wait(65f);
        Assert.False(IsOn("BonusButton"));
    }

    [Fact]
    public void OfflineEarningsAreShownAndCollectedAfterAWhileAway()
    {
        Own("egg");
        // 600 s is well over the one minute tested in UnderAMinuteAwayIsPaidAtOnce, so a popup is
        // expected instead of payment at once.
        SetTimestamp(600);
        StartGame();
        Wait(1f);

        // 600 s at 5 a second times the 0.88 settings multiplier.
        Assert.Equal("2.6K", Text("PopupOfflineEarnings(Clone)/AmountText"));
        // Collecting pays the full 600 × 5 × 0.88 = 2640, not the rounded 2.6K in the text.
        Press("PopupOfflineEarnings(Clone)/CollectButton");
        Wait(3f);

        // Real time passes while the game loads: 4.4 more a second.
        Assert.InRange(Money, 200 + 2640, 200 + 2640 + 22);
        Assert.False(IsShown("PopupOfflineEarnings(Clone)"));
    }

    [Fact]
    public void OfflineEarningsAreCappedAndCanBeDoubled()
    {
        Own("egg");
        SetTimestamp(86400);
        StartGame();
        Wait(1f);

        // Capped at the remote default of 1200 s.
        Assert.Equal("5.3K", Text("PopupOfflineEarnings(Clone)/AmountText"));
        // Fixes the random seed before the double. The assertion expects plain doubling of 1200 ×
        // 5 × 0.88 = 5280: 200 + 10560.
        UnityEngine.Random.InitState(1);
        Press("PopupOfflineEarnings(Clone)/DoubleButton");
        Wait(3f);

        Assert.Equal(200 + 2 * 5280, Money, 6);
    }

    [Fact]
    public void OfflineDoubleButtonStaysOffWhenTheVideoRunsOut()
    {
        Own("egg");
        SetTimestamp(600);
        StartGame();
        WaitUntil(() => IsShown("PopupOfflineEarnings(Clone)"), 1f, "the offline earnings");

        // Videos are made unavailable only after the popup is up, so the double button has to turn
        // off while the popup is already open.
        IronSource.Agent.StandInSetRewardedVideoAvailable(false);
        Wait(1f);

        // Player.Press reports whether the press went through, and here it must not.
        Assert.False(Player.Press("PopupOfflineEarnings(Clone)/DoubleButton"));
    }

    [Fact]
    public void UnderAMinuteAwayIsPaidAtOnce()
    {
        Own("egg");
        SetTimestamp(30);
        StartGame();

        // 30 s at 5 a second times 0.88 is 132, paid without a popup. The bounds 200 + 132 to 200
        // + 154 allow up to 5 more seconds of real load time.
        Assert.InRange(Money, 200 + 30 * 5 * 0.88, 200 + 35 * 5 * 0.88);
        Assert.False(IsShown("PopupOfflineEarnings(Clone)"));
    }

    [Fact]
    public void PauseSchedulesThreeRemindersAndResumeShowsTheEarnings()
    {
        Own("egg");
        StartGame();

        Player.Pause();
        // Pausing schedules three reminders. At least one names 5.3K, the same amount as the
        // capped 1200 s payout in OfflineEarningsAreCappedAndCanBeDoubled.
        Assert.Equal(3, NotificationManager.Scheduled.Count);
        Assert.Contains(NotificationManager.Scheduled, n => n.Value.EndsWith("5.3K. Come back and collect it!") || n.Value.Contains(" 5.3K."));
        // The timestamp is backdated while paused, so Resume finds two minutes away, 120 × 5 ×
        // 0.88 = 528, and clears the reminders.
        SetTimestamp(120);
        Player.Resume();
        Wait(1f);

        Assert.Empty(NotificationManager.Scheduled);
        Assert.Equal("528", Text("PopupOfflineEarnings(Clone)/AmountText"));
    }
}
