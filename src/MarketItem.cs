/*
 * Base for pooled market buttons. It carries the upgrade and purchase callbacks a handler
 * subscribes to, makes subclasses supply UpdateUI and UpdateState, and gives them a brief
 * background flash.
 */
using GarnoNo;
using UnityEngine;
using UnityEngine.UI;

public abstract class MarketItem : PoolableObject
{
    [SerializeField] private Image flashImage;

    public int Index { get; set; }

    public UnityEngine.Events.UnityAction<MarketItem> OnUpgrade;
    public UnityEngine.Events.UnityAction<MarketItem> OnPurchase;
    public abstract void UpdateUI();
    public abstract void UpdateState();

    protected void FlashBackground()
    {
        // Stopping any running tween first lets rapid taps restart the flash at 0.3 alpha, which
        // then fades to 0 over 0.15 s.
        iTween.Stop(flashImage.gameObject);
        OnFlashUpdate(0.3f);
        iTween.ValueTo(flashImage.gameObject, iTween.Hash(
            "from", flashImage.color.a,
            "to", 0f,
            "time", 0.15f,
            "easetype", iTween.EaseType.linear,
            "onupdate", nameof(OnFlashUpdate),
            "onupdatetarget", gameObject));
    }

    private void OnFlashUpdate(float alpha)
    {
        flashImage.color = flashImage.color.ChangeAlpha(alpha);
    }
}
