/*
 * Pooled floating label that shows an amount of money and then pays it into the player's balance.
 * ShowAlt sets the text and position and starts three iTween animations: a quarter-second colour
 * change to targetColor, a rise of 1.5 units, and a fade that begins at 0.5 seconds. When the fade
 * ends, OnMoveUpCompleted adds the amount to CollectCurrency or Currency depending on ABManager's
 * IsGather flag, removes the label from MoneyManager.GainedMoneys and deactivates it.
 */
using GarnoNo;
using TMPro;
using UnityEngine;

public class MoneyGained : PoolableObject
{
    [SerializeField] private Color targetColor;

    [SerializeField] private TextMeshPro moneyAmountText;

    private double moneyToAdd;

    public void ShowAlt(double amount, Vector3 position)
    {
        moneyToAdd = amount;

        Vector3 destPos = position;

        UpdateColors(1);

        moneyAmountText.text = string.Format("+{0}$", amount.AbbrivateNum());

        transform.position = position;

        // ignoretimescale makes these tweens run on unscaled time, so a changed time scale does
        // not delay the payout.
        iTween.ValueTo(gameObject, iTween.Hash("from", moneyAmountText.color, "to", targetColor, "time", .25f, "onupdate", "OnColorUpdate", "ignoretimescale", true));

        var moveUpTween = iTween.Hash("name", "MoveUpMoneyGained", "x", destPos.x, "y", destPos.y + 1.5f, "islocal", true, "time", .7f, "delay", 0.05f, "easetype", iTween.EaseType.easeOutCirc, "ignoretimescale", true);
        iTween.MoveTo(gameObject, moveUpTween);

        // Only this tween has the completion callback, so the money is credited when the fade
        // ends, 0.65 seconds after ShowAlt.
        iTween.ValueTo(gameObject, iTween.Hash("from", moneyAmountText.color.a, "to", 0f, "time", .15f, "delay", .5f, "onupdate", "OnAlphaUpdate", "ignoretimescale", true, "oncomplete", "OnMoveUpCompleted"));
    }

    private void OnAlphaUpdate(float newAlpha)
    {
        moneyAmountText.color = moneyAmountText.color.ChangeAlpha(newAlpha);
    }

    private void OnColorUpdate(Color color)
    {
        moneyAmountText.color = color;
    }

    private void UpdateColors(float value)
    {
        moneyAmountText.color = moneyAmountText.color.ChangeAlpha(value);
    }

    private void OnMoveUpCompleted()
    {
        if (ABManager.Instance.FirebaseConfigDetails.IsGather)
            IDUserDataManager.Instance.CollectCurrency += moneyToAdd;
        else
            IDUserDataManager.Instance.Currency += moneyToAdd;

        MoneyManager.Instance.GainedMoneys.Remove(this);

        Deactivate();
        // Any tweens still running on the object are stopped after deactivation.
        iTween.Stop(gameObject);
    }

    public override void Init()
    {
        // ShowAlt tweens from the current colour, so each reuse from the pool starts again from
        // white.
        moneyAmountText.color = Color.white;
    }

    public override void CleanUp() { }
}
