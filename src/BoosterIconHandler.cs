/*
 * Shows one booster type's remaining time as a radial fill and hides the icon when at most 1%
 * remains; Initialize must run before UpdateIcon to look up the booster.
 */
using GarnoNo;
using UnityEngine;
using UnityEngine.UI;

public class BoosterIconHandler : RGMonoBehaviour
{
    [SerializeField] private Image fill;
    [SerializeField] private BoosterType type;

    private IdleBoosterDetails booster;
    public void Initialize()
    {
        booster = MarketManager.Instance.GetBoosterWithType(type);
    }

    public void UpdateIcon()
    {
        var fillAmount = CalculateFill();
        fill.fillAmount = fillAmount;

        gameObject.SetActive(fillAmount > 0.01f);
    }

    private float CalculateFill()
    {
        // Stacked time beyond one duration shows as full; e.g. TimeAdd 300 with 150 seconds left
        // fills 0.5.
        if (booster.TimeLeft.TotalSeconds > booster.Setup.TimeAdd)
        {
            return 1f;
        }
        else
        {
            var timeInMilliseconds = (float)booster.TimeLeft.TotalMilliseconds;
            var boosterTimeInMilliseconds = booster.Setup.TimeAdd * 1000f;
            return timeInMilliseconds / boosterTimeInMilliseconds;
        }
    }
}
