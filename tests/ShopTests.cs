/*
 * Exercises the shop: product rows, machine upgrades, boosters, shop tabs, floor indicators and
 * locked floors. Each fact seeds money, owned products and levels through SetMoney, Own or
 * PlayerPrefs before StartGame. Results are read from row texts, from the pressable state that
 * IsOn reports, from the screen dump and from the managers. Wait advances the timers behind
 * notices, camera moves and boosters.
 */
using System;
using System.Linq;
using GarnoNo;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The product and machine shops, boosters, shop tabs, floors and unlocking.
/// </summary>
public class ShopTests : GameTest
{
    [Fact]
    public void FirstPurchaseBuysTheProductAndShowsTheTapTutorial()
    {
        StartGame();
        // At 200 only the first row is pressable; the second stays locked.
        Assert.True(IsOn("ProductItem1"));
        Assert.False(IsOn("ProductItem2"));

        // A locked row takes no tap.
        Assert.False(Player.Press("ProductItem2"));
        // Buying the egg costs 100, leaving 100, and the next level is priced 100 * 1.18 = 118.
        Press("ProductItem1");

        Assert.Equal(100, Money, 6);
        Assert.Equal("Lvl 1", Text("ProductItem1/LevelText"));
        Assert.Equal("118", Text("ProductItem1/PriceText"));
        Assert.False(IsOn("ProductItem1"));
        Assert.Contains("Day0:ActiveProducts:1", Log);
        // The tap tutorial appears only after a delay and is shown by 1.6 s.
        Wait(1.6f);
        Assert.True(IsShown("TapTutorial"));
    }

    [Fact]
    public void HoldingUpgradesUntilTheLevelGate()
    {
        SetMoney(10000);
        Own("egg");
        StartGame();

        // Holding keeps buying from level 1. It pays 118, 139.24, 164.30 and 193.88, about 615.42
        // in all, and stops at level 5, where the gate applies.
        Assert.True(Player.Hold("ProductItem1", 2f));

        // Level 5 of the egg waits for player level 2.
        Assert.Equal("Lvl 5", Text("ProductItem1/LevelText"));
        Assert.Equal("REQUIRED LEVEL 2", Text("ProductItem1/PriceText"));
        Assert.False(IsOn("ProductItem1"));
        var paid = Enumerable.Range(1, 4).Sum(level => 100 * Math.Pow(1.18, level));
        Assert.Equal(10000 - paid, Money, 6);
    }

    [Fact]
    public void ProductAtItsLastLevelIsCompleted()
    {
        // Level 24 with player level 10 counts as the egg's end here, so the row shows no price
        // and takes no press.
        Own("egg", 24);
        PlayerPrefs.SetInt("UserLevel", 10);
        SetMoney(1e9);
        StartGame();

        Assert.Equal("COMPLETED", Text("ProductItem1/PriceText"));
        Assert.False(IsOn("ProductItem1"));
    }

    [Fact]
    public void SecondPurchaseOpensTheFloorNoticeWhichMovesToTheNextFloor()
    {
        SetMoney(1000);
        Own("egg");
        StartGame();

        // The second product opens a floor notice. It is not pressable at 9 s but is at 11 s.
        // Pressing it moves to floor index 1 and records the floor tutorial as shown.
        Press("ProductItem2");
        Assert.Contains("Day0:ActiveProducts:2", Log);
        Wait(9f);
        Assert.False(IsOn("NotificationPanel"));
        Wait(2f);
        Press("NotificationPanel");
        Wait(1.5f);

        Assert.Equal(1, FactoryManager.Instance.TargetFloor);
        Assert.False(IsShown("NotificationPanel"));
        Assert.True(IDUserDataManager.Instance.IsFloorTutorialShown);
    }

    [Fact]
    public void FloorNoticeStaysOnTheLastFloorWhenEveryFloorIsOpen()
    {
        // Group 63 opens both floors of product_2 from the start.
        PlayerPrefs.SetInt("DevModeGroupKey", 63);
        SetMoney(5000);
        StartGame();
        Press("ProductItem1");
        Press("ProductItem2");
        Wait(11f);

        Press("NotificationPanel");
        Wait(1.5f);

        // With both floors open there is no next floor, so the target stays at index 1 and no
        // exception is logged.
        Assert.Equal(1, FactoryManager.Instance.TargetFloor);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void BadgesShowWhatTheHiddenShopsCanBuy()
    {
        SetMoney(350);
        StartGame();

        // The machine shop hides itself after its start: the line speed upgrade (320) is affordable.
        Assert.True(IsShown("MachinesTab/Badge"));
        // Badges mark the hidden tab only. After switching, the products tab gains a badge and the
        // machine badge goes.
        Assert.False(IsShown("ProductsTab/Badge"));
        Press("MachinesTab");
        Assert.True(IsShown("ProductsTab/Badge"));
        Assert.False(IsShown("MachinesTab/Badge"));
    }

    [Fact]
    public void MachineUpgradesChangeThePressTheBeltAndTheSpawnInterval()
    {
        SetMoney(100000);
        StartGame();
        Press("MachinesTab");
        var press = Player.Find("Floor1/Container/Press/Body/BottomCrasher").transform;
        var belt = Player.Find("Floor1/Container/ProductionLine").GetComponent<SurfaceEffector2D>();

        Assert.Equal("Press Size", Text("MachineUpgradeItem1/HeaderText"));
        Assert.Equal("L 1", Text("MachineUpgradeItem1/LevelText"));
        // The size upgrade scales the press by sqrt(1.06) per axis. The belt goes from 1.5 to 1.5
        // * 1.08 = 1.62, and the interval falls from 130 to 116. The base prices 300, 200 and 250
        // are charged at 1.6 times, 1200 in all, leaving 98800.
        Press("MachineUpgradeItem1");
        Press("MachineUpgradeItem3");
        Press("MachineUpgradeItem4");
        Wait(0.1f);

        Assert.Equal("L 2", Text("MachineUpgradeItem1/LevelText"));
        Assert.Equal(Math.Sqrt(1.06), press.localScale.x, 4);
        Assert.Equal(1.5f * 1.08f, belt.speed, 4);
        Assert.Equal(116, MarketManager.Instance.GetProductionInterval(0));
        Assert.Equal(100000 - 300 * 1.6 - 200 * 1.6 - 250 * 1.6, Money, 6);
    }

    [Fact]
    public void MachineUpgradeWaitsAtItsLevelGate()
    {
        SetMoney(100000);
        // First-floor size level 4 is gated at player level 3, so that row shows the gate and
        // refuses the press while item 2 stays pressable.
        PlayerPrefs.SetInt("ItemLevelm1_f0_size", 4);
        PlayerPrefs.SetInt("UnlockedFactories", 1);
        StartGame();
        Press("MachinesTab");

        Assert.Equal("REQUIRED LEVEL 3", Text("MachineUpgradeItem1/PriceText"));
        Assert.False(Player.Press("MachineUpgradeItem1"));
        Assert.True(IsOn("MachineUpgradeItem2"));

        // The next floor's press size is at its first level: no gate.
        Press("FloorIndicator2");
        Wait(1.5f);
        Assert.Equal("4.8K", Text("MachineUpgradeItem1/PriceText"));
        Assert.True(IsOn("MachineUpgradeItem1"));
    }

    [Fact]
    public void RewardedVideoStartsAndExtendsABoosterThatSurvivesARestart()
    {
        StartGame();
        Press("BoostersTab");
        Assert.Equal("00:00", Text("BoosterItem(Clone)#1/TimeLeftText"));

        // One video starts WorkFaster with about 120 s, sets the row to State 1 and shows the HUD
        // icon.
        Press("BoosterItem(Clone)#1/WatchButton");
        Wait(0.2f);
        var booster = MarketManager.Instance.GetBoosterWithType(BoosterType.WorkFaster);
        Assert.True(booster.IsActive);
        Assert.InRange(booster.TimeLeft.TotalSeconds, 110, 120);
        Assert.Contains("BoosterItem(Clone)#1 {State=1}", Player.Screen());
        Assert.True(IsShown("WorkFasterIcon"));

        // Watching again while active adds another two minutes.
        Press("BoosterItem(Clone)#1/WatchButton");
        Wait(0.2f);
        Assert.InRange(booster.TimeLeft.TotalSeconds, 230, 240);

        // The end time is saved, so a restart reads the same remaining time. LevelFaster was never
        // watched and stays off.
        StartGame();
        Assert.InRange(MarketManager.Instance.GetBoosterWithType(BoosterType.WorkFaster).TimeLeft.TotalSeconds, 230, 240);
        Assert.False(MarketManager.Instance.IsBoosterActive(BoosterType.LevelFaster));
    }

    [Fact]
    public void BoosterWithoutAVideoStaysInactive()
    {
        StartGame();
        // With no rewarded video available, the row settles in State 2.
        IronSource.Agent.StandInSetRewardedVideoAvailable(false);
        Press("BoostersTab");
        Wait(1f);

        Assert.Contains("BoosterItem(Clone)#1 {State=2}", Player.Screen());
    }

    [Fact]
    public void ShopTabsShowOnePanelAtATime()
    {
        StartGame();
        // The open tab reads off, the others on, and only its panel is shown.
        Assert.True(IsShown("ProductsPanel"));
        Assert.False(IsOn("ProductsTab"));

        Press("MachinesTab");
        Assert.True(IsShown("MachinesPanel"));
        Assert.False(IsShown("ProductsPanel"));
        Assert.False(IsOn("MachinesTab"));

        Press("BoostersTab");
        Assert.True(IsShown("BoostersPanel"));
        Assert.False(IsShown("MachinesPanel"));
        Assert.True(IsOn("MachinesTab"));
    }

    [Fact]
    public void FloorIndicatorMovesTheCameraAndTheShopFollows()
    {
        StartGame();
        var shop = Player.Find("ShopPanel").GetComponent<RectTransform>();

        // Floor index 1 puts the camera rig at y = 12 and slides the shop to about -500. Index 0
        // returns both to 0.
        Press("FloorIndicator2");
        Wait(1.2f);
        Assert.Equal(1, FactoryManager.Instance.TargetFloor);
        Assert.Equal(12f, Player.Find("CameraRig").transform.position.y, 3);
        Assert.Contains("FloorIndicator2 {State=1}", Player.Screen());
        Assert.InRange(shop.anchoredPosition.y, -501f, -499f);

        Press("FloorIndicator1");
        Wait(1.2f);
        Assert.InRange(shop.anchoredPosition.y, -1f, 1f);
        Assert.Equal(0f, Player.Find("CameraRig").transform.position.y, 3);
    }

    [Fact]
    public void ReachingTheLevelOffersTheFloorAndBuyingItOpensIt()
    {
        // One more egg fills the level-2 bar (30 + 48 exp).
        PlayerPrefs.SetInt("UserLevel", 2);
        PlayerPrefs.SetString("TotalLevelExp", "30");
        PlayerPrefs.SetString("UserExp", "77.9");
        PlayerPrefs.SetString("CurrExp", "47.9");
        SetMoney(3000);
        Own("egg");
        StartGame();
        // At level 2 the second floor shows its level text but no unlock button.
        Assert.Equal("Reach Level 3 to unlock \n Hammer Machine", Text("Floor2Unlock/ReachLevelText"));
        Assert.False(IsShown("UnlockFloor2"));

        // The egg crosses the bar and reaches level 3. The indicator turns to State 2, the notice
        // becomes pressable and the floor is priced at 2.5K.
        TapWhenUnderPress();
        Wait(2f);
        Assert.Equal("LEVEL 3", Text("TopPanel/LevelText"));
        Assert.Contains("FloorIndicator2 {State=2}", Player.Screen());
        Assert.True(IsOn("NotificationPanel"));
        Assert.Equal("$2.5K", Text("UnlockFloor2/PriceText"));

        // Buying the floor takes 2500 of 3000 and opens the container behind the shutter. It also
        // counts one unlocked factory, adds the phone at level 0 and returns the shop to 0.
        Press("FloorIndicator2");
        Press("UnlockFloor2");
        Wait(3f);
        Assert.Equal(500, Money, 6);
        Assert.True(IsShown("Floor2/Container"));
        Assert.False(IsShown("Floor2/Shutter"));
        Assert.Equal(1, IDUserDataManager.Instance.UnlockedFactories);
        Assert.Equal(0, PlayerPrefs.GetInt("ItemLevelphone"));
        Assert.InRange(Player.Find("ShopPanel").GetComponent<RectTransform>().anchoredPosition.y, -1f, 1f);
    }
}
