// The one short example of the framework's upgrade tabs panel (GarnoNo.Upgrade), which the game itself does not
// use. It builds the panel on the engine stand-in and plays its caller: it keeps the money and hands it to the
// panel, answers OnUpgrade by paying the fee (unless free) and raising that entry's level, and flags one tab for
// the ad button. A player presses through it, and each step prints what the screen shows.
using System;
using GarnoNo.Upgrade;
using UnityEngine.StandIn;

internal static class Program
{
    private static double money = 1000;
    private static UpgradeHandler panel;

    private static void Main()
    {
        panel = MainScene.BuildUpgradeTabs();
        panel.OnUpgrade += OnUpgrade;
        panel.OwnedAmount = money;
        Player.Frame();
        Show("the panel with 1K money");

        Player.Press("UpgradeTab(Clone)#2");
        Show("press the Value tab: a fee of 1.6K, too much");

        money = 5000;
        panel.OwnedAmount = money;
        Show("5K money: the Upgrade button turns on");

        Player.Press("UpgradeButton");
        Show("press Upgrade: the fee is paid, level and fee rise");

        panel.gameObject.SetActive(false);
        panel.gameObject.SetActive(true);
        Show("hide the panel and show it again: the Value tab is still selected");

        panel.ChangeUpgradeButton(true, 2);
        Player.Press("UpgradeTab(Clone)#3");
        Show("flag the Offline tab for an ad and press it: the ad button instead of Upgrade");

        Player.Press("UpgradeWithAdButton");
        Show("press the ad button: a free upgrade");
    }

    /// <summary>The caller's part: pay unless free, raise the entry's level, refresh the panel.</summary>
    private static void OnUpgrade(int id, bool isFree)
    {
        var upgrade = UpgradeManager.Instance.GetUpgradeWithId(id);
        if (!isFree)
        {
            money -= upgrade.GetCurrentPrice();
        }

        upgrade.IncreaseLevel();
        Console.WriteLine($"> OnUpgrade({id}, {isFree}): {upgrade.Setup.Name} raised, money {money}");
        panel.OwnedAmount = money;
        panel.CurrencyUpdated();
    }

    private static void Show(string step)
    {
        Console.WriteLine("# " + step);
        foreach (var line in Player.Screen())
        {
            Console.WriteLine(line);
        }
    }
}
