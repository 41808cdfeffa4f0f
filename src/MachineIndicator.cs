/*
 * Gauge that displays FillAmount by filling an image, turning an arrow and fading in a lit
 * background. Update drains it by 0.4 times TimeManager.DeltaTime each frame.
 */
using GarnoNo;
using UnityEngine;
using UnityEngine.UI;

public class MachineIndicator : RGMonoBehaviour
{
    [SerializeField] private Image fillImage;
    [SerializeField] private Image arrow;
    [SerializeField] private Image lightedBackground;

    [SerializeField] private Shake shake;

    private float fillAmount;

    public float FillAmount
    {
        get
        {
            return fillAmount;
        }
        set
        {
            // Values are capped at 1.2, but the arrow and background stop at 1, so the gauge looks
            // full while it drains down from above 1. Example: 0.5 gives a 0.5 image fill, the
            // arrow at 0 degrees and half alpha.
            fillAmount = Mathf.Min(value, 1.2f);

            fillImage.fillAmount = Mathf.Lerp(.1f, .9f, fillAmount);
            arrow.transform.rotation = Quaternion.Euler(0, 0, Mathf.Lerp(120, -120, Mathf.Min(fillAmount, 1)));
            lightedBackground.color = lightedBackground.color.ChangeAlpha(Mathf.Lerp(0, 1, Mathf.Min(fillAmount, 1)));

            // Above 0.98, every set writes 0.15 into the Shake component's shakeDuration.
            if (fillAmount > .98)
            {
                shake.shakeDuration = .15f;
            }
        }
    }

    private float speedUpDecelerator = .4f;

    public float tapDisappearThreshold = .26f;

    // Start is called before the first frame update
    void Start()
    {
        FillAmount = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // The last step can leave the value just below zero, which stops further draining.
        if (FillAmount > 0)
        {
            speedUpDecelerator = .4f;

            FillAmount -= speedUpDecelerator * TimeManager.DeltaTime;
        }
    }
}
