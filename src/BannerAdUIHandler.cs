/*
 * Grows this UI rect's height by SizeDifference while ads are enabled, and collapses its size to
 * zero once a purchase completes and ads are gone; it listens to purchase events only while
 * enabled.
 */
using GarnoNo;
using UnityEngine;

public class BannerAdUIHandler : RGMonoBehaviour
{
    public float SizeDifference = 110;

    private void Start()
    {
        if (PurchaseManager.Instance.HasAds) rectTransform.sizeDelta += new Vector2(0, SizeDifference);
    }

    private void OnEnable()
    {
        PurchaseManager.Instance.OnPurchaseCompleted += OnPurchaseCompleted;
    }

    private void OnPurchaseCompleted(string arg)
    {
        if (!PurchaseManager.Instance.HasAds) rectTransform.sizeDelta = new Vector2(0, 0);
    }

    private void OnDisable()
    {
        if (PurchaseManager.Instance != null) PurchaseManager.Instance.OnPurchaseCompleted -= OnPurchaseCompleted;
    }
}
