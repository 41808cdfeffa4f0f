/*
 * Wraps Firebase Remote Config for the game by registering in-code defaults for four keys,
 * fetching remote values, activating them and reading them back as numbers. The startup loader
 * calls SetDefauls, then FetchDataAsync, then FetchComplete from the fetch callback. The getters
 * read whichever values are active, which are the registered defaults until fetched values are
 * activated.
 */
using Firebase;
using Firebase.RemoteConfig;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

public class FirebaseManager : GarnoNo.MonoSingleton<FirebaseManager>
{
    DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

    /// <summary>
    /// Set to true by FetchComplete, and nothing here sets it back to false.
    /// </summary>
    public bool isFetchComplete;

    public FirebaseManager()
    {
    }

    public void SetDefauls()
    {
        var defaults = new Dictionary<string, object>()
        {
            { "ads_interval", Constants.FirebaseKeys.ADS_DEFAULT },
            { "group_id", Constants.FirebaseKeys.GROUP_DEFAULT},
            { "offline_earnings_multiplier", Constants.FirebaseKeys.OFFLINE_EARNINGS_MULTIPLIER_DEFAULT},
            {"offline_earnings_max_seconds", Constants.FirebaseKeys.OFFLINE_EARNINGS_MAX_SECONDS_DEFAULT },

        };

        FirebaseRemoteConfig.SetDefaults(defaults);
    }

    public Task FetchDataAsync(Action<Task> callBack)
    {
        // A three-hour cache expiration lets Remote Config reuse values fetched within that window
        // instead of asking the server again.
        System.Threading.Tasks.Task fetchTask = Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync(TimeSpan.FromHours(3));

        // The callback runs as a task continuation, which may be off Unity's main thread, so
        // callers must move any Unity work to the main thread themselves.
        return fetchTask.ContinueWith(callBack);
    }

    public void FetchComplete()
    {
        isFetchComplete = true;
        Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
    }

    public int GetGroupId()
    {
        // Remote group numbers start at 1, so subtracting 1 makes them zero-based: a config value
        // of 1 gives group 0.
        var groupId = FirebaseRemoteConfig.GetValue("group_id").LongValue - 1;

        return (int) groupId;
    }

    public int GetAdsInterval()
    {
        var intervalVar = FirebaseRemoteConfig.GetValue("ads_interval").LongValue;

        return (int)intervalVar;
    }

    public int GetOfflineEarningsMaxSeconds()
    {
        var interval = FirebaseRemoteConfig.GetValue("offline_earnings_max_seconds").LongValue;

        return (int)interval;
    }

    public double GetOfflineEarningsMultiplier()
    {
        var multiplier= FirebaseRemoteConfig.GetValue("offline_earnings_multiplier").DoubleValue;

        return multiplier;
    }
}
