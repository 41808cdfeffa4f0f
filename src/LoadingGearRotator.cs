using GarnoNo;
using UnityEngine;

public class LoadingGearRotator : RGMonoBehaviour
{
    [SerializeField] private float RotateSpeed = 1f;
    // Update is called once per frame
    void Update()
    {
        // RotateSpeed is in turns per second, so 1 means 360 degrees per second.
        transform.Rotate(0, 0, RotateSpeed * 360f * TimeManager.DeltaTime);
    }
}
