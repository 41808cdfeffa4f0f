/*
 * Turns this object about the negative z axis at speed × 100 degrees per second, so a speed of 0.5
 * gives 50.
 */
using GarnoNo;
using UnityEngine;

public class GearRotator : RGMonoBehaviour
{
    public void RotateGear(float speed)
    {
        transform.Rotate(0, 0, -speed * 100 * TimeManager.DeltaTime);
    }
}
