/*
 * Drives the experience bar's fill image and the level-up sequence. IncreaseValue turns cumulative
 * experience into progress within the level by subtracting LevelManager.TotalLevelExp, clamps it
 * to the level's requirement, and tweens the fill toward progress divided by requirement. When a
 * tween ends with progress at the requirement, the bar is marked full. If ABManager's IsGather
 * flag is set, LevelUp then banks the requirement and, if OnLevelUp has a listener, runs EmptyBar
 * to drain the fill. Every CurrentPoint write is copied into LevelManager.CurrExp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GarnoNo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LevelBar : RGMonoBehaviour
{
    [SerializeField] private Image levelBarFill;

    private double currentDestinationPoint;

    private double currentPoint;

    public UnityAction OnLevelUp;
    public UnityAction<bool> OnLevelBarFull;

    private bool isLevelBarFull;

    /// <summary>
    /// While this is true, CalculateSizeOfMask skips its tween, so the drain animation in EmptyBar
    /// is not overridden.
    /// </summary>
    private bool IsEmptyingBar;

    public double CurrentPoint
    {
        get { return currentPoint; }
        set
        {
            currentPoint = value;
            LevelManager.Instance.CurrExp = currentPoint;
        }
    }

    public bool IsLevelBarFull
    {
        get { return isLevelBarFull; }
        set
        {
            isLevelBarFull = value;
            OnLevelBarFull?.Invoke(isLevelBarFull);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        Init(true);
    }

    public void Init(bool isInitial = false)
    {
        currentDestinationPoint = LevelManager.Instance.GetRequiredLevelExp(LevelManager.Instance.CurrentLevel);

        // Only the initial call restores saved progress and redraws the fill. Later calls start
        // the level at zero.
        CurrentPoint = isInitial ? LevelManager.Instance.CurrExp : 0;

        if (isInitial)
        {
            CalculateSizeOfMask();
        }
    }

    public void IncreaseValue(double userExp)
    {
        // Example: UserExp 1300 with TotalLevelExp 1000 and a requirement of 500 gives 300, which
        // is a 0.6 fill. UserExp 1600 gives 600, which is clamped to 500.
        CurrentPoint = (userExp - LevelManager.Instance.TotalLevelExp);

        if (CurrentPoint >= currentDestinationPoint)
        {
            CurrentPoint = currentDestinationPoint;
        }

        CalculateSizeOfMask();
    }

    public void LevelUp()
    {

        IsLevelBarFull = false;

        // IncreaseValue subtracts TotalLevelExp to find progress, so it must grow here for the
        // next level to start from zero.
        LevelManager.Instance.TotalLevelExp += currentDestinationPoint;

        if (OnLevelUp != null)
        {
            // Without a listener on OnLevelUp, only the full flag is cleared and the experience
            // banked. The bar is not emptied.
            StartCoroutine(EmptyBar());
            OnLevelUp();
        }
    }

    IEnumerator EmptyBar()
    {

        float waitTime = .75f;
        float delay = .3f;

        IsEmptyingBar = true;

        if (ABManager.Instance.FirebaseConfigDetails.IsGather)
            yield return new WaitForSeconds(delay);

        HandleLevelBarFill(levelBarFill.fillAmount, 0, waitTime);

        yield return new WaitForSeconds(waitTime);

        IsEmptyingBar = false;

        CalculateSizeOfMask();
    }

    public void CalculateSizeOfMask()
    {
        float maskValue = 0;

        // A zero or negative requirement would make the ratio below meaningless, so the fill is
        // left as it is.
        if (currentDestinationPoint <= 0) return;

        maskValue = Mathf.Lerp(0, 1, (float)(CurrentPoint / currentDestinationPoint));

        if (!IsEmptyingBar)
            HandleLevelBarFill(levelBarFill.fillAmount, maskValue);
    }

    private void HandleLevelBarFill(float initialValue, float targetValue, float time = .2f)
    {
        if (gameObject == null)
            return;

        iTween.StopByName(gameObject, "HandleLevelBarFill");

        // The named tween is stopped first so two fill animations never run together.
        // oncompleteparams passes the target on to OnLevelBarComplete.
        iTween.ValueTo(gameObject, iTween.Hash("name", "HandleLevelBarFill", "from", initialValue, "to", targetValue, "onupdate", "OnLevelBarUpdate", "oncomplete", "OnLevelBarComplete", "oncompleteparams", targetValue, "time", time, "easetype", iTween.EaseType.easeOutSine));
    }

    private void OnLevelBarUpdate(float value)
    {
        levelBarFill.fillAmount = value;
    }

    private void OnLevelBarComplete(float target)
    {
        // The bar counts as full only when progress is within 0.001 of the requirement, which
        // IncreaseValue's clamp gives whenever experience reaches or passes it.
        if (Math.Abs(CurrentPoint - currentDestinationPoint) < .001f)
        {
            IsLevelBarFull = true;

            if (ABManager.Instance.FirebaseConfigDetails.IsGather)
            {
                LevelUp();
            }
        }
    }
}
