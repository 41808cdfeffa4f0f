using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GarnoNo;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The engine is one process-wide world, so tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads MainScene on a fresh engine and drives it through the player, as the host does.
/// What the game logs (analytics, ads, notifications) is captured in Log.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly StringWriter log = new StringWriter();
    private readonly TextWriter standardError = Console.Error;

    protected GameTest()
    {
        Player.Clear();
        PlayerPrefs.DeleteAll();
        NotificationManager.Scheduled.Clear();
        StandInStore.Reset();
        IronSourceEvents.StandInLateRewardSeconds = -1f;
        // Handlers left by the objects of an earlier test would answer this test's ads.
        foreach (var field in typeof(IronSourceEvents).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
        {
            field.SetValue(null, null);
        }

        Console.SetError(log);
        MainScene.Register();
    }

    public void Dispose()
    {
        Player.Clear();
        Console.SetError(standardError);
    }

    protected string Log => log.ToString();

    /// <summary>
    /// Loads the scene and runs frames until the loading screen has handed over to the game (the
    /// Firebase answers come from worker threads, so real time passes too).
    /// </summary>
    protected static void StartGame()
    {
        Player.LoadScene("MainScene");
        WaitForLoading();
    }

    protected static void WaitForLoading()
    {
        var deadline = DateTime.UtcNow.AddSeconds(10);
        while (Player.Find("CurrencyText") == null)
        {
            Assert.True(DateTime.UtcNow < deadline, "the game did not finish loading");
            Player.Frame();
            Thread.Sleep(1);
        }

        Player.Frame();
    }

    protected static void Wait(float seconds) => Player.Wait(seconds);

    protected static void Press(string name) => Assert.True(Player.Press(name), "could not press " + name);

    protected static string Text(string name) => Player.Find(name).GetComponent<TMP_Text>().text;

    protected static bool IsShown(string name) => Player.Find(name) != null;

    protected static bool IsOn(string name) => Player.Screen().Contains(name + " [on]");

    protected static double Money => IDUserDataManager.Instance.Currency;

    protected static void SetMoney(double amount) => PlayerPrefs.SetString("CurrencyKey", amount.ToString());

    protected static void Own(string product, int level = 0) => PlayerPrefs.SetInt("ItemLevel" + product, level);

    /// <summary>
    /// Runs frames until the condition holds, failing after the given game time.
    /// </summary>
    protected static void WaitUntil(Func<bool> condition, float seconds, string what)
    {
        for (var time = 0f; !condition(); time += Player.FrameTime)
        {
            Assert.True(time < seconds, "timed out waiting for " + what);
            Player.Frame();
        }
    }

    /// <summary>
    /// Waits until a product of the active floor rides under the press, then taps.
    /// </summary>
    protected static void TapWhenUnderPress(float seconds = 15f)
    {
        var press = FactoryManager.Instance.ActiveFactory.GetMachine().GetComponentInChildren<CollisionTracker>().transform.position.x;
        WaitUntil(() => FactoryManager.Instance.ActiveFactory.SpawnedProducts.Any(p => p.CanMove && Math.Abs(p.transform.position.x - press) < 0.6f), seconds, "a product under the press");
        Player.Tap();
    }
}
