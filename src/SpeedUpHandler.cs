/*
 * Drains the gold gear's fill at 0.4 per second of game time and copies the fill to the animator
 * each frame. A full gear empties in 2.5 seconds, and Image clamps the fill so it stops at 0.
 */
using GarnoNo;
using UnityEngine;
using UnityEngine.UI;

public class SpeedUpHandler : RGMonoBehaviour
{
    [SerializeField] private Image goldGear;

    private float speedUpDecelerator = 0.4f;
    public float tapDisappearThreshold = 0.260f;

    public float FillAmount { get => goldGear.fillAmount; set => goldGear.fillAmount = value; }

    void Update()
    {
        if (FillAmount > 0f)
        {
            speedUpDecelerator = 0.4f;
            FillAmount -= speedUpDecelerator * TimeManager.DeltaTime;
        }

        animator.SetFloat("FillAmount", FillAmount);
    }

}
