/*
 * A pooled splash decal. SetUp gives it a random sprite and a tint with alpha between 0.4 and 0.7,
 * FixedStep carries it along the line until local x passes 11.5, and FadeOut fades it to
 * transparent and then returns it to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GarnoNo;

public class SplashEffect : PoolableObject
{
    [SerializeField] private List<Sprite> splashSprites;

    private float randomAlpha;

    public override void CleanUp()
    {
        // Stopping tweens on both release and reuse keeps a leftover fade from dimming or
        // deactivating the next use.
        iTween.Stop(this.gameObject);
    }

    public override void Init()
    {
        iTween.Stop(this.gameObject);
    }

    public void FixedStep(float lineSpeed)
    {
        var posX = transform.position.x + Time.fixedDeltaTime * lineSpeed;
        transform.position = new Vector3(posX, transform.position.y, transform.position.z);

        if (transform.localPosition.x > 11.5)
        {
            Deactivate();
        }
    }

    private void FadeOut()
    {
        iTween.Stop(this.gameObject);

        // Waits 1.5 s, fades alpha to zero over 1.5 s, then deactivates. iTween calls
        // OnAlphaUpdate and Destroy by name, so renaming either method breaks the fade.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", spriteRenderer.color.a, "to", 0f, "time", 1.5f, "delay", 1.5f, "onupdate", "OnAlphaUpdate", "onComplete", "Destroy"));
    }
    private void OnAlphaUpdate(float newAlpha)
    {
        spriteRenderer.color = spriteRenderer.color.ChangeAlpha(newAlpha);
    }

    void Destroy()
    {
        Deactivate();
    }

    public void SetUp(Color color, int zOrder)
    {
        SetRandomSprite();
        SetColor(color);
        transform.SetZ(zOrder);
    }

    private void SetRandomSprite()
    {
        spriteRenderer.sprite = splashSprites.GetRandom();
    }

    private void SetColor(Color color)
    {
        randomAlpha = UnityEngine.Random.Range(40f, 70f) / 100f;
        spriteRenderer.color = color.ChangeAlpha(randomAlpha);
    }
}
