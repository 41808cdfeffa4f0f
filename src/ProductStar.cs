/*
 * UI star that swaps between filled and empty sprites and can be moved vertically.
 */
using GarnoNo;
using UnityEngine;
using UnityEngine.UI;

public class ProductStar : RGMonoBehaviour
{
    [SerializeField] private Sprite starFillSprite = default;
    [SerializeField] private Sprite starEmptySprite = default;

    public void UpdateStar(bool isCompleted)
    {
        image.sprite = isCompleted ? starFillSprite : starEmptySprite;
    }

    public void SetRectY(float y)
    {
        // Keeps the anchored x and replaces only y.
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, y);
    }
}
