/*
 * When Helper.IsIPhoneX is true, makes the RectTransform taller once at start by SizeDifference
 * (70 by default).
 */
using GarnoNo;
using UnityEngine;

public class IPhoneXUIHandler : RGMonoBehaviour
{
    public float SizeDifference = 70;

    private void Start()
    {
        if (Helper.IsIPhoneX)
        {
            rectTransform.sizeDelta += new Vector2(0, SizeDifference);
        }
    }

    private void Update()
    {

    }
}
