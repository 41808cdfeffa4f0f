/*
 * Runs the startup loading screen. It checks Firebase dependencies, registers Remote Config
 * defaults, and fetches remote values only when no config has been saved before. Then it runs the
 * base loading flow and hides the screen. Firebase finishes on task continuations, so Unity work
 * is queued to the main thread through RunOnMainThread. A separate coroutine counts taps over
 * three seconds to open a developer panel instead.
 */
using Firebase;
using GarnoNo;
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

public class IDLoadingManager : LoadingManager
{
    [SerializeField] Canvas loadingScreen;
    [SerializeField] GameObject loadingPanel;
    [SerializeField] GameObject developerModePanel;

    int devClicks;
    protected override void Initialize()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        InitializeRoutine();
    }

    private void InitializeRoutine()
    {
        DependencyStatus dependencyStatus;
        loadingScreen.gameObject.SetActive(true);
        // Read before the asynchronous call, while still on the main thread.
        bool isConfigSaved = ABManager.Instance.IsAnyConfigSaved;
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            dependencyStatus = task.Result;

            if (dependencyStatus == DependencyStatus.Available)
            {
                FirebaseManager.Instance.SetDefauls();

                // Values are fetched only when no config is saved; a saved config goes straight to
                // loading.
                if (!isConfigSaved)
                {
                    FirebaseManager.Instance.FetchDataAsync(((Task obj) =>
                    {
                        RunOnMainThread(() =>
                        {
                            FirebaseManager.Instance.FetchComplete();
                            // Runs after FetchComplete has activated the fetched values.
                            ABManager.Instance.SaveFirebaseDetails();
                            base.Initialize();
                            loadingScreen.gameObject.SetActive(false);
                        });
           
                    }));
                }
                else
                {
                    RunOnMainThread(() =>
                    {
                        base.Initialize();
                        loadingScreen.gameObject.SetActive(false);
                    });
                }
            }
            else
            {
                // Loading still goes ahead when dependencies are unavailable, but without setting
                // defaults or fetching.
                RunOnMainThread(() =>
                {
                    base.Initialize();
                    loadingScreen.gameObject.SetActive(false);
                });
                Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
            }
        });
    }

    /// <summary>
    /// Wraps an action as a one-step coroutine so the dispatcher can run it on the main thread.
    /// </summary>
    public IEnumerator ThisWillBeExecutedOnTheMainThread(System.Action method)
    {
        method();
        yield return null;
    }


    public void RunOnMainThread(System.Action method)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(ThisWillBeExecutedOnTheMainThread(method));
    }

    private void DevModeClicked()
    {
        devClicks++;
    }

    private IEnumerator DevModeCoroutine()
    {
        float timer = 0f; 
        float waitTime = 3f;

        while (timer < waitTime)
        {
            timer += Time.deltaTime;

            // More than 3 taps, meaning at least 4 within three seconds, opens the developer panel
            // and skips normal loading.
            if(devClicks > 3)
            {
                loadingPanel.gameObject.SetActive(false);
                developerModePanel.gameObject.SetActive(true);
                yield break;
            }
            yield return null;
        }

        //continue as normal
        FirebaseManager.Instance.FetchDataAsync(((Task obj) =>
        {
            FirebaseManager.Instance.FetchComplete();
            ABManager.Instance.SaveFirebaseDetails();
            base.Initialize();
            loadingScreen.gameObject.SetActive(false);
        }));

    }

}
