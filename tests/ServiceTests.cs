/*
 * Drives the game through the GameTest helpers: each fact seeds PlayerPrefs, starts the scene with
 * StartGame or builds one part, presses named objects, advances time with Wait, and then checks
 * PlayerPrefs, the singleton managers, the screen dump and the captured log. PlayerPrefs written
 * before StartGame load as saved state, so that order matters.
 */
using System;
using GarnoNo;
using GarnoNo.Haptic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Settings, ads and purchases, the developer panel, the upgrade tabs and the
/// services.
/// </summary>
public class ServiceTests : GameTest
{
    [Fact]
    public void SettingsToggleSoundAndHapticsAndPayEachPageOnce()
    {
        StartGame();
        Press("SettingsButton");

        Press("SoundButton");
        Assert.Equal(1, PlayerPrefs.GetInt("SoundSettings"));
        // The popup's haptic button disables feedback and shows itself inactive. The TopPanel
        // button at the end turns feedback back on, so both buttons drive the same
        // iOSHapticFeedback flag.
        Press("PopupSettings(Clone)/HapticButton");
        Assert.True(iOSHapticFeedback.Instance.IsDisabled);
        Assert.Contains("PopupSettings(Clone)/HapticButton {IsActive=false}", Player.Screen());
        Press("LeaderboardButton");
        Assert.Contains("ShowLeaderboardUI", Log);
        Press("RestoreButton");
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform", Log);

        // Each page pays only once. Starting from 200, the second Ruby press must add nothing for
        // the total to land at 600.
        Press("RubyPageButton");
        Wait(0.3f);
        Press("RubyPageButton");
        Wait(0.3f);
        Press("ZentetraPageButton");
        Wait(0.3f);
        Assert.Equal(600, Money, 6);

        Press("CloseButton");
        Assert.False(IsShown("PopupSettings(Clone)"));
        Press("TopPanel/HapticButton");
        Assert.False(iOSHapticFeedback.Instance.IsDisabled);
    }

    [Fact]
    public void UnpaidRemoveAdsChangesNothingAndClosesTheLoadingPopup()
    {
        StartGame();
        Press("SettingsButton");

        // The loading popup appears at once and must be gone 0.1 s later, even when no purchase
        // completes.
        Press("NoAdsButton");
        Assert.True(IsShown("PopupLoading(Clone)"));
        Wait(0.1f);

        Assert.False(IsShown("PopupLoading(Clone)"));
        // With nothing paid, ads stay on, the button stays pressable and the bottom panel keeps
        // 600 + 110 = 710 of height.
        Assert.True(PurchaseManager.Instance.HasAds);
        Assert.True(IsOn("NoAdsButton"));
        Assert.Equal(110f, Player.Find("BottomPanel").GetComponent<RectTransform>().sizeDelta.y - 600f, 3);
    }

    [Fact]
    public void CompletedRemoveAdsPurchaseTurnsAdsOff()
    {
        // The developer panel's no-ads choice is no purchase.
        PlayerPrefs.SetInt("DevModeNoAdsKey", 1);
        StartGame();
        Assert.True(PurchaseManager.Instance.HasAds);
        Press("SettingsButton");

        // Marking removeads paid first makes the press complete. That turns off ads, the button,
        // the banner and the bottom panel's size, and a later ShowInterstitial logs no opened
        // token.
        StandInStore.MarkPaid("removeads");
        Press("NoAdsButton");
        Wait(0.1f);

        Assert.False(PurchaseManager.Instance.HasAds);
        Assert.False(IsOn("NoAdsButton"));
        Assert.False(IsShown("PopupLoading(Clone)"));
        Assert.Equal(Vector2.zero, Player.Find("BottomPanel").GetComponent<RectTransform>().sizeDelta);
        Assert.False(AppodealAds.Unity.Api.Appodeal.StandInIsBannerShowing);
        AdsManager.Instance.ShowInterstitial();
        Wait(0.1f);
        Assert.DoesNotContain("ADJUST_TOKEN_INTERSTITIAL_OPENED", Log);
    }

    [Fact]
    public void InterstitialsKeepTheRemoteInterval()
    {
        StartGame();
        Assert.True(AdsManager.Instance.CanShowInterstitial());

        AdsManager.Instance.ShowInterstitial();
        Wait(0.2f);
        Assert.Contains("ADJUST_TOKEN_INTERSTITIAL_OPENED", Log);
        // Reloaded after the close, but the 100 s interval has not passed.
        Assert.False(AdsManager.Instance.CanShowInterstitial());

        // LastIntersShowedTime counts milliseconds: moving it back 101 * 1000 puts the last show
        // 101 s ago, past the 100 s interval.
        AdsManager.Instance.LastIntersShowedTime -= 101 * 1000;
        Assert.True(AdsManager.Instance.CanShowInterstitial());
    }

    [Fact]
    public void DeveloperPanelAppliesGroupMoneyAndColourAndResetWipes()
    {
        StartGame();
        // The panel starts inactive, so it is found with includeInactive and both it and its
        // parent are switched on before its controls take input.
        var panel = UnityEngine.Object.FindObjectOfType<DeveloperPanelHandler>(true);
        panel.transform.parent.gameObject.SetActive(true);
        panel.gameObject.SetActive(true);
        Wait(0.1f);

        // Options 0 to 7 are groups 57 to 64: option 1 is product_2.
        Assert.True(Player.Set("GroupDropdown", "1"));
        Assert.True(Player.Set("MoneyInput", "5000"));
        Assert.True(Player.Set("NoAdsToggle", "on"));
        Assert.True(Player.Set("BackgroundToggle", "on"));
        Assert.True(Player.Set("ColorPicker", "336699"));
        Press("SaveColorButton");
        Press("ApplyButton");
        WaitForLoading();

        // Option 1 maps to group 57 + 1 = 58.
        Assert.Equal(58, PlayerPrefs.GetInt("DevModeGroupKey"));
        Assert.Equal("5K", Text("CurrencyText"));
        Assert.Equal("1.5K", Text("ProductItem1/PriceText"));
        // Colour 336699 becomes 0x33/255 = 0.2, 0x66/255 = 0.4 and 0x99/255 = 0.6 on
        // BackgroundColor.
        Assert.False(IsShown("Background"));
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 1f), Player.Find("BackgroundColor").GetComponent<SpriteRenderer>().color);
        Assert.True(PurchaseManager.Instance.HasAds);

        panel = UnityEngine.Object.FindObjectOfType<DeveloperPanelHandler>(true);
        panel.transform.parent.gameObject.SetActive(true);
        panel.gameObject.SetActive(true);
        Wait(0.1f);
        // Reset returns the group to the default 60 and money to the starting 200, and shows
        // Background again.
        Press("ResetButton");
        WaitForLoading();

        Assert.Equal(60, PlayerPrefs.GetInt("DevModeGroupKey"));
        Assert.Equal("200", Text("CurrencyText"));
        Assert.True(IsShown("Background"));
    }

    [Fact]
    public void UpgradeTabsShowTheirDetailKeepTheSelectionAndReportUpgrades()
    {
        // Built without StartGame. The first tab, Speed, is selected and reads as off, like the
        // open shop tab does.
        var handler = MainScene.BuildUpgradeTabs();
        var upgrades = new System.Collections.Generic.List<string>();
        handler.OnUpgrade += (id, isFree) => upgrades.Add(id + (isFree ? " free" : ""));
        Assert.Equal("Speed", Text("TypeText"));
        Assert.False(IsOn("UpgradeTab(Clone)#1"));

        // The button stays off until OwnedAmount covers the 1.6K fee, so 2000 lets the press
        // report id 2 as a paid upgrade.
        Press("UpgradeTab(Clone)#2");
        Assert.Equal("Value", Text("TypeText"));
        Assert.Equal("Products are worth 0% more", Text("DescriptionText"));
        Assert.Equal("Level 1", Text("UpgradeDetail/LevelText"));
        Assert.Equal("1.6K", Text("FeeText"));
        Assert.False(IsOn("UpgradeButton"));
        handler.OwnedAmount = 2000;
        Press("UpgradeButton");

        // ChangeUpgradeButton(true, 1) swaps the second tab to the ad button, which reports the
        // same id with isFree set.
        handler.ChangeUpgradeButton(true, 1);
        Assert.False(IsShown("UpgradeButton"));
        Press("UpgradeWithAdButton");
        Assert.Equal(new[] { "2", "2 free" }, upgrades);

        // Turned off for that tab: coming back to it shows the plain button.
        handler.ChangeUpgradeButton(false, 1);
        Press("UpgradeTab(Clone)#1");
        Press("UpgradeTab(Clone)#2");
        Assert.True(IsShown("UpgradeButton"));

        // A fresh build still selects Value, so the chosen tab outlives the scene.
        Player.Clear();
        MainScene.BuildUpgradeTabs();
        Assert.Equal("Value", Text("TypeText"));
    }

    [Fact]
    public void EventsWaitForTheFirstDayAndCountDaysFromIt()
    {
        // UserCreated marks a returning player, so FirstDay is not written and Early is held back;
        // app activation still logs.
        PlayerPrefs.SetInt("UserCreated", 1);
        SetMoney(1000);
        StartGame();
        EventManager.Instance.ReportEvent("Early", 1);
        Assert.DoesNotContain("Early", Log);
        Assert.Contains("Facebook: ActivateApp", Log);

        // FirstDay three days back makes the purchase event carry Day3.
        IDUserDataManager.Instance.FirstDay = DateTime.UtcNow.DayOfYear - 3;
        Press("ProductItem1");

        Assert.Contains("Day3:ActiveProducts:1", Log);
        Assert.Contains("Haptic: SelectionChange", Log);
    }
}
