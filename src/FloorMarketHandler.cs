/*
 * Slides a panel down from its resting spot and back up, and each move also scrolls two horizontal
 * lists back to their left edge. MoveDown and MoveUp set one direction flag and record the start
 * point. Update then advances the shared timer each frame until the slide finishes and IsPanelUp
 * is updated. OnFloorChange is raised at the start of every move.
 */
using GarnoNo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FloorMarketHandler : RGMonoBehaviour
{
    public UnityAction OnFloorChange;

    [SerializeField] ScrollRect productsScroll;
    [SerializeField] ScrollRect machineScroll;

    /// <summary>
    /// Changes only when a slide finishes, so it stays true for the whole move down.
    /// </summary>
    public bool IsPanelUp = true;

    Vector2 startingPoint;
    Vector2 defaultPoint;
    Vector2 targetPoint;

    /// <summary>
    /// Each slide takes half of this, 0.7 seconds.
    /// </summary>
    float moveAnimTime = 1.4f;
    bool isMovingDown;
    bool isMovingUp;
    float timer;

    private void Start()
    {
        defaultPoint = rectTransform.anchoredPosition;
        // The lowered position; the resting position to return to is recorded just above.
        targetPoint = new Vector2(0, -500);
    }

    private void Update()
    {
        HandleMovement();
    }

    public void MoveDown()
    {
        isMovingUp = false;
        isMovingDown = true;
        // Both moves restart from the current position with the timer at zero, so a reversal
        // mid-animation continues smoothly.
        startingPoint = rectTransform.anchoredPosition;
        timer = 0f;

        OnMove();
    }

    public void MoveUp()
    {
        isMovingDown = false;
        isMovingUp = true;
        startingPoint = rectTransform.anchoredPosition;
        timer = 0f;

        OnMove();
    }

    private void OnMove()
    {
        if (OnFloorChange != null)
            OnFloorChange();

        // Stopping by name works only for coroutines started by name, which is why the string form
        // is used. A new move restarts the 0.25-second scroll reset from wherever the lists are
        // now.
        StopCoroutine("MoveScrollsRoutine");
        StartCoroutine("MoveScrollsRoutine");
    }

    IEnumerator MoveScrollsRoutine()
    {
        float moveTimer = 0f;
        float animTime = 0.25f;

        float productScrollPos = productsScroll.horizontalNormalizedPosition;
        float machineScrollPos = machineScroll.horizontalNormalizedPosition;

        while (moveTimer < animTime)
        {
            moveTimer += TimeManager.DeltaTime;
            float t = moveTimer / animTime;
            float easeT = Ease.EaseInOutSine(0, 1f, t);

            productsScroll.horizontalNormalizedPosition = Mathf.Lerp(productScrollPos, 0, easeT);
            machineScroll.horizontalNormalizedPosition = Mathf.Lerp(machineScrollPos, 0, easeT);

            yield return null;
        }
    }


    private void HandleMovement()
    {
        if (isMovingDown)
        {
            // move down 

            timer += TimeManager.DeltaTime;
            // t reaches 1 after 0.7 seconds, and the sine ease-out slows the panel as it arrives.
            float t = timer / (moveAnimTime * 0.5f);
            float easeT = Ease.EaseOutSine(0, 1.0f, t);

            rectTransform.anchoredPosition = Vector2.Lerp(startingPoint, targetPoint, easeT);

            if (timer > (moveAnimTime * 0.5f))
            {
                // The shared timer is reset on completion and at the start of each move.
                timer = 0f;
                isMovingDown = false;
                IsPanelUp = false;
                startingPoint = rectTransform.anchoredPosition;
            }

        }

        if (isMovingUp)
        {
            // move up

            timer += TimeManager.DeltaTime;
            float t = timer / (moveAnimTime * 0.5f);
            // The move up uses a back ease-out instead of the sine ease used on the way down.
            float easeT = Ease.EaseOutBack(0, 1.0f, t);

            rectTransform.anchoredPosition = Vector2.Lerp(startingPoint, defaultPoint, easeT);

            if (timer > (moveAnimTime * 0.5f))
            {
                timer = 0f;
                isMovingUp = false;
                IsPanelUp = true;
            }
        }
    }
}
