/*
 * Covers the start of a game and the production loop on a floor: spawning, crushing under the
 * press, the pay and experience that go into the collect pool, boosters, taps and flicks. Saved
 * state goes into PlayerPrefs before StartGame. Wait and WaitUntil advance the time that the
 * spawner, press and product timers run on.
 */
using System;
using System.Linq;
using GarnoNo;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Start, production and crushing, tap and flick.
/// </summary>
public class StartAndProductionTests : GameTest
{
    [Fact]
    public void NewPlayerStartsWithTheStartingMoneyAndTheCollectButton()
    {
        // A new player gets 200 money, level 1 and the collect button. Today's day of year is
        // saved as FirstDay, and the first event reports Day0.
        StartGame();

        Assert.Equal("200", Text("CurrencyText"));
        Assert.Equal("LEVEL 1", Text("TopPanel/LevelText"));
        Assert.True(IsShown("TopPanel/CollectButton"));
        Assert.False(IsShown("LevelUpButton"));
        Assert.False(IsShown("LoadingScreen"));
        // The default remote group 61 is one-based: index 60, product_4 on four floors.
        Assert.Equal(60, PlayerPrefs.GetInt("DevModeGroupKey"));
        Assert.Equal(4, FactoryManager.Instance.NumberOfFloors);
        Assert.Equal(DateTime.UtcNow.DayOfYear, PlayerPrefs.GetInt("FirstDay"));
        Assert.Contains("Day0:ActiveProducts:0", Log);
    }

    [Fact]
    public void ReturningPlayerKeepsMoneyLevelProductsUpgradesFloorsAndGroup()
    {
        PlayerPrefs.SetInt("DevModeGroupKey", 58);
        PlayerPrefs.SetInt("UserCreated", 1);
        SetMoney(5000);
        PlayerPrefs.SetInt("UserLevel", 4);
        Own("egg", 3);
        PlayerPrefs.SetInt("ItemLevelm1_f1_size", 2);
        PlayerPrefs.SetInt("UnlockedFactories", 1);

        // The saved group, money, level, egg level, second-floor size level and open floor all
        // load, and FirstDay is not written.
        StartGame();

        Assert.Equal(58, PlayerPrefs.GetInt("DevModeGroupKey"));
        Assert.Equal("5K", Text("CurrencyText"));
        Assert.Equal("LEVEL 4", Text("TopPanel/LevelText"));
        // product_2 lists fruit, egg and ice cream on the first floor.
        Assert.Equal("1.5K", Text("ProductItem1/PriceText"));
        Assert.Equal("Lvl 4", Text("ProductItem2/LevelText"));
        Assert.True(IsShown("Floor2/Container"));
        Assert.Equal(2, MarketManager.Instance.GetMachineUpgradeWithType(MachineUpgradeTypes.MachineSize, 1).CurrentLevel);
        Assert.False(PlayerPrefs.HasKey("FirstDay"));
    }

    [Fact]
    public void CrushedProductIsSquashedToItsLimitAndPaysIntoTheCollectPool()
    {
        Own("egg");
        StartGame();
        var crushedAt = new System.Collections.Generic.List<float>();
        // At 2.3 s exactly one egg is on the belt. The handler records its vertical scale at the
        // moment it is crushed.
        Wait(2.3f);
        FactoryManager.Instance.ActiveFactory.SpawnedProducts.Single().OnCrushed += p => crushedAt.Add(p.transform.localScale.y);

        // One crushed egg adds 5 and 1.5 exp to the collect pool, and the shown money stays 200
        // until collected.
        TapWhenUnderPress();
        Wait(2.5f);

        Assert.True(crushedAt.Single() <= 0.3f, "squashed to " + crushedAt.Single());
        Assert.Equal("5", Text("CollectText"));
        Assert.Equal(5, IDUserDataManager.Instance.CollectCurrency, 6);
        Assert.Equal(1.5, IDUserDataManager.Instance.UserExp, 6);
        Assert.Equal("200", Text("CurrencyText"));
    }

    [Fact]
    public void TapHidesTheTapTutorialAndFlickChangesFloor()
    {
        Own("egg");
        StartGame();
        // Shown directly, the tutorial is hidden by any tap.
        FactoryManager.Instance.ActiveFactory.GetMachine().ShowTapTutorial();
        Assert.True(IsShown("TapTutorial"));

        Player.Tap();
        Assert.False(IsShown("TapTutorial"));

        // Flick(false) moves one floor down to index 1 with the camera at y = 12. Two Flick(true)
        // go back only as far as index 0.
        Player.Flick(false);
        Wait(1.2f);
        Assert.Equal(1, FactoryManager.Instance.TargetFloor);
        Assert.Equal(12f, Player.Find("CameraRig").transform.position.y, 3);

        Player.Flick(true);
        Player.Flick(true);
        Wait(1.2f);
        Assert.Equal(0, FactoryManager.Instance.TargetFloor);
        Assert.Equal(0f, Player.Find("CameraRig").transform.position.y, 3);
    }

    [Fact]
    public void ProductsSpawnAtTheProductionIntervalAndWaitWhileTheSpawnAreaIsTaken()
    {
        Own("egg");
        StartGame();
        var factory = FactoryManager.Instance.ActiveFactory;

        // Power 100 gives 13000 / 100 = 130, that is 130 / 60 s.
        Wait(2f);
        // 130 / 60 is about 2.17 s, so nothing has spawned by 2 s and one product has by 2.3 s.
        Assert.Empty(factory.SpawnedProducts);
        Wait(0.3f);
        Assert.Single(factory.SpawnedProducts);

        // With the belt stopped the first product stays on the spawner and nothing more spawns.
        Player.Find("Floor1/Container/ProductionLine").GetComponent<ProductionLineMoving>().LineStuckCount = 1;
        Wait(6f);
        Assert.Single(factory.SpawnedProducts);
    }

    [Fact]
    public void TimedProductIsCrushedAfterItsTimer()
    {
        PlayerPrefs.SetInt("UnlockedFactories", 1);
        Own("phone");
        StartGame();
        // The phone is on the second floor, which opens with one unlocked factory and is reached
        // by a flick.
        Player.Flick(false);
        Wait(1.2f);

        TapWhenUnderPress(20f);
        WaitUntil(() => FactoryManager.Instance.ActiveFactory.SpawnedProducts.Any(p => !p.CanMove), 1f, "the phone to stick");
        // The phone's timer is 0.6 s: it is still held, and the belt stopped, at 0.4 s and gone by
        // 0.8 s.
        Wait(0.4f);
        Assert.Contains(FactoryManager.Instance.ActiveFactory.SpawnedProducts, p => !p.CanMove);
        Assert.Equal(0f, Player.Find("Floor2/Container/ProductionLine").GetComponent<SurfaceEffector2D>().speed);
        Wait(0.4f);
        Assert.DoesNotContain(FactoryManager.Instance.ActiveFactory.SpawnedProducts, p => !p.CanMove);
        Assert.True(Player.Find("Floor2/Container/ProductionLine").GetComponent<SurfaceEffector2D>().speed > 0f);
        Wait(1f);
        // The crushed phone pays 300 into the pool.
        Assert.Equal(300, IDUserDataManager.Instance.CollectCurrency, 6);
    }

    [Fact]
    public void BoostersDoubleMoneyAndExperience()
    {
        Own("egg");
        // Stamps set to now make both boosters active from the start, doubling the egg's 5 to 10
        // and its 1.5 exp to 3.
        PlayerPrefs.SetString("BoosterStampWorkFaster", DateTime.UtcNow.ToFileTimeUtc().ToString());
        PlayerPrefs.SetString("BoosterStampLevelFaster", DateTime.UtcNow.ToFileTimeUtc().ToString());
        StartGame();

        TapWhenUnderPress();
        Wait(1.5f);

        Assert.Equal(10, IDUserDataManager.Instance.CollectCurrency, 6);
        Assert.Equal(3, IDUserDataManager.Instance.UserExp, 6);
    }

    [Fact]
    public void ProductsThatPassThePressFallOffTheBeltAndGoBackToThePool()
    {
        Own("egg");
        StartGame();

        // Without a tap the egg rides past the press, is deactivated, leaves SpawnedProducts and
        // pays nothing.
        Wait(2.3f);
        var first = FactoryManager.Instance.ActiveFactory.SpawnedProducts.Single();
        WaitUntil(() => !first.gameObject.activeSelf, 15f, "the product to leave the belt");

        Assert.DoesNotContain(first, FactoryManager.Instance.ActiveFactory.SpawnedProducts);
        Assert.Equal(0, IDUserDataManager.Instance.CollectCurrency);
    }

    [Fact]
    public void PressWorksByItselfOnceMachineSpeedIsUpgraded()
    {
        Own("egg");
        // Speed level 1 lets the press work without taps, so within 12 s at least one egg pays 5.
        PlayerPrefs.SetInt("ItemLevelm1_f0_speed", 1);
        StartGame();

        Wait(12f);

        Assert.True(IDUserDataManager.Instance.CollectCurrency >= 5);
    }
}
