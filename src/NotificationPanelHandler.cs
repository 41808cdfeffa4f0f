/*
 * Shows a sliding notification panel with a bobbing arrow that prompts the player to move to
 * another floor, and hides itself when there is only one floor. Another component calls
 * BeginCountdown, which schedules Appear; a floor change cancels that and slides the panel out if
 * it is showing. The panel slides in with AppearRoutine and out with DisappearRoutine, and the
 * hasAppeared flag keeps the two apart. Dismissing the panel sets the floor, marks the floor
 * tutorial as shown in user data and deactivates the object.
 */
using GarnoNo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NotificationPanelHandler : RGMonoBehaviour {

    /// <summary>
    /// Arrow graphic bobbed by StayRoutine between arrowMinY and arrowMaxY in anchored space.
    /// </summary>
    [SerializeField]
    private RectTransform arrowImage;

    /// <summary>
    /// Turned on once the panel has fully slid in and turned off once it has slid out.
    /// </summary>
    [SerializeField]
    private GameObject swipeTutorial;

    [SerializeField]
    private float appearTime = 1f;

    [SerializeField]
    private float animationLoopTime = 1f;

    [SerializeField]
    private float disappearTime = 1f;

    /// <summary>
    /// Anchored Y of the shown panel; the hidden position is disappearPositionY, and both slide
    /// routines move between these two values.
    /// </summary>
    [SerializeField]
    private float appearPositionY = 310f;

    [SerializeField]
    private float disappearPositionY = 550f;

    [SerializeField]
    private float arrowMinY = 50f;

    [SerializeField]
    private float arrowMaxY = 70f;

    private Button button;
    /// <summary>
    /// Set when Appear runs and cleared only at the end of DisappearRoutine, so a floor change
    /// dismisses the panel only after it has started to show.
    /// </summary>
    private bool hasAppeared;

    /// <summary>
    /// With one floor or fewer there is nowhere to swipe to, so the panel turns itself off and
    /// never subscribes to floor changes.
    /// </summary>
    private void Start() {

        if (MonoSingleton<FactoryManager>.Instance.NumberOfFloors <= 1) {
            gameObject.SetActive(false);
        } else {
            MonoSingleton<FactoryManager>.Instance.OnFloorChange += OnFloorChange;
        }
        
        button = GetComponent<Button>();
    }

    /// <summary>
    /// Invoke is skipped on an inactive object, so a panel already hidden by Start never schedules
    /// Appear.
    /// </summary>
    public void BeginCountdown(float delay) {
        if (gameObject.activeInHierarchy) {
            Invoke("Appear", delay);
        }
    }

    /// <summary>
    /// CancelInvoke drops a pending Appear from BeginCountdown, so a player who changes floor
    /// before the delay ends never sees the panel.
    /// </summary>
    private void OnFloorChange(int floorNumber) {

        CancelInvoke();

        if (!hasAppeared) {
            return;
        }

        Disappear();
    }

    /// <summary>
    /// Deactivating a GameObject stops its coroutines, so each enable has to start the arrow loop
    /// again.
    /// </summary>
    private void OnEnable() {
        StopCoroutine("StayRoutine");
        StartCoroutine(StayRoutine());
    }

    /// <summary>
    /// The slide-out is stopped first, so a panel that is leaving reverses from wherever it is.
    /// </summary>
    private void Appear() {
        hasAppeared = true;
        button.interactable = true;
        StopCoroutine("DisappearRoutine");
        StartCoroutine("AppearRoutine");
    }

    /// <summary>
    /// Disables the button first, so repeated taps during the slide-out do not set the floor again.
    /// </summary>
    public void Disappear() {

        button.interactable = false;
        // Dismissing also moves the view to floor UnlockedFactories + 1, or stays on the last floor
        // when every floor is open. For example, 3 unlocked gives floor 4.
        MonoSingleton<FactoryManager>.Instance.SetFloor(Mathf.Min(IDUserDataManager.Instance.UnlockedFactories + 1, MonoSingleton<FactoryManager>.Instance.NumberOfFloors - 1));
        StopCoroutine("AppearRoutine");
        StartCoroutine("DisappearRoutine");
    }

    private IEnumerator AppearRoutine() {

        var timer = 0f;
        var lPos = rectTransform.anchoredPosition;
        while (timer < appearTime) {
            timer += TimeManager.DeltaTime;
            var animT = timer / appearTime;
            // EaseOutBack goes slightly past 1 near the end, and LerpUnclamped carries that
            // overshoot, so the panel moves a little past appearPositionY before settling.
            var easeT = Ease.EaseOutBack(0f, 1f, animT);
            lPos.y = Mathf.LerpUnclamped(disappearPositionY, appearPositionY, easeT);
            rectTransform.anchoredPosition = lPos;
            yield return null;
        }

        // The last frame's timer can pass appearTime, so the final position is snapped exactly
        // onto the target.
        lPos.y = appearPositionY;
        rectTransform.anchoredPosition = lPos;

        swipeTutorial.SetActive(true);
    }

    private IEnumerator StayRoutine() {

        var timer = 0f;
        var lPos = arrowImage.anchoredPosition;
        while (true) {
            timer += TimeManager.DeltaTime;
            // PingPong runs the timer up to animationLoopTime and back. For example, with a loop
            // time of 1 and the timer at 1.5 it gives 0.5, which eases to 0.5 and puts the arrow
            // at 60 with the default range of 50 to 70.
            var pingPongTime = Mathf.PingPong(timer, animationLoopTime);
            var animT = pingPongTime / animationLoopTime;
            var easeT = Ease.EaseInOutSine(0f, 1f, animT);
            lPos.y = Mathf.LerpUnclamped(arrowMinY, arrowMaxY, easeT);
            arrowImage.anchoredPosition = lPos;
            yield return null;
        }
    }

    private IEnumerator DisappearRoutine() {

        var timer = 0f;
        var lPos = rectTransform.anchoredPosition;
        // The loop also ends as soon as hasAppeared is false, which jumps straight to the hidden
        // position.
        while (hasAppeared && timer < disappearTime) {
            timer += TimeManager.DeltaTime;
            var animT = timer / disappearTime;
            var easeT = Ease.EaseInBack(0f, 1f, animT);
            lPos.y = Mathf.LerpUnclamped(appearPositionY, disappearPositionY, easeT);
            rectTransform.anchoredPosition = lPos;
            yield return null;
        }

        lPos.y = disappearPositionY;
        rectTransform.anchoredPosition = lPos;
        hasAppeared = false;

        swipeTutorial.SetActive(false);
        // The flag is written only after the panel has fully left, so cancelling this routine
        // midway leaves the tutorial unmarked.
        IDUserDataManager.Instance.IsFloorTutorialShown = true;
        gameObject.SetActive(false);
    }

    private void OnDestroy() {

        // Checks the Unity object test on the singleton, so the unsubscribe is skipped when the
        // manager no longer exists, for example while the scene is being torn down.
        if (!MonoSingleton<FactoryManager>.Instance) {
            return;
        }

        MonoSingleton<FactoryManager>.Instance.OnFloorChange -= OnFloorChange;
    }
}
