/*
 * Draws a product's progress toward its power multiplier levels as a fill bar plus one star per
 * level. Setup must run before Clear or UpdateUI, since it creates the star list they iterate.
 */
using GarnoNo;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProductProgressionController : RGMonoBehaviour
{
    [SerializeField] private ProductStar starTemplate = default;
    [SerializeField] private Image barImage = default;

    private List<ProductStar> productStars = default;

    public void Clear()
    {
        foreach (var item in productStars)
        {
            DestroyImmediate(item.gameObject);
        }
        productStars.Clear();
    }

    public void Setup(IdleProductDetails details)
    {
        productStars = new List<ProductStar>();
        for (int i = 0; i < details.Setup.PowerMultiplierLevels.Count; i++)
        {
            var newStar = Instantiate(starTemplate, gameObject.transform, false);
            // Stacks the stars 20 units apart, starting at y 30: 30, 50, 70 and so on.
            newStar.SetRectY(30 + (i * 20));
            productStars.Add(newStar);
        }
    }

    public void UpdateUI(IdleProductDetails details)
    {
        var currentLevel = details.CurrentLevel;
        var nextIndex = details.GetTargetPowerMultiplierIndex();
        var progress = 1f;
        // Maps progress towards the next star onto the 0.11 - 0.89 range of the bar
        if (nextIndex < details.Setup.PowerMultiplierLevels.Count)
        {
            var nextStar = details.Setup.PowerMultiplierLevels.ElementAt(nextIndex);
            var prevStar = nextIndex == 0 ? 0 : details.Setup.PowerMultiplierLevels.ElementAt(nextIndex - 1);
            // Levels {10, 25, 50} at level 15: next index 1, previous 10, t = 5/15, fill 0.11 +
            // 0.78 × 0.33 ≈ 0.37. Lerp clamps t to 0–1, and past the last level the fill stays 1.
            progress = Mathf.Lerp(0.11f, 0.89f, (currentLevel - prevStar) * 1.0f / (nextStar - prevStar));
        }

        barImage.fillAmount = progress;

        for (int i = 0; i < productStars.Count; i++)
        {
            // Stars below the next target index are filled; with index 1 only the first one is.
            productStars.ElementAt(i).UpdateStar(i < nextIndex);
        }
    }

    public void TurnOff()
    {
        gameObject.SetActive(false);
    }
}
