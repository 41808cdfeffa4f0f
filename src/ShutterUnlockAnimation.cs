/*
 * Plays a two-second unlock sequence. A coroutine turns elapsed time into five eased progress
 * values with staggered windows, and Update applies them each frame to the canvas fade, the chain
 * rotations, the shutter height and the wall widths. When time runs out, the canvas and this
 * object are deactivated. The public progress fields can be set in the Inspector within 0 to 1,
 * but they only take effect while IsAnimating is true.
 */
using GarnoNo;
using System.Collections;
using UnityEngine;

public class ShutterUnlockAnimation : RGMonoBehaviour
{
    [SerializeField] private CanvasGroup canvas;
    [SerializeField] private SpriteRenderer shutter;
    [SerializeField] private SpriteRenderer leftWall;
    [SerializeField] private SpriteRenderer rightWall;
    [SerializeField] private Transform chain1Root;
    [SerializeField] private Transform chain2Root;
    [SerializeField] private Transform unlockButton;

    [Range(0, 1)]
    public float WallsAnimT;
    [Range(0, 1)]
    public float Chain1AnimT;
    [Range(0, 1)]
    public float Chain2AnimT;
    [Range(0, 1)]
    public float ShutterAnimT;
    [Range(0, 1)]
    public float CanvasAnimT;

    private const float initialShutterHeight = 9.65f;
    private float initialWallWidth = 2.334413f;
    private float chain1MaxRot = -60f;
    private float chain2MaxRot = 55f;

    public bool IsAnimating;

    private void Awake()
    {

    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.K))
        {
            StartAnimation();
        }

        if (IsAnimating)
        {
            HandleWallsAnim();
            HandleShutterAnim();
            HandleCanvasAnim();
            HandleChainsAnim();
        }
    }

    public void StartAnimation()
    {
        StartCoroutine(ShutterAnimRoutine());
    }

    IEnumerator ShutterAnimRoutine()
    {
        float timer = 0f;
        // Windows within the two seconds: canvas 0–0.25 s, first chain 0–0.5 s, second chain
        // 0.15–0.65 s, shutter 0.5–1.5 s and walls 1.25–1.75 s. At 1.0 s the shutter is halfway
        // through its window before easing.
        float animTime = 2f;

        IsAnimating = true;
        do
        {
            timer += TimeManager.DeltaTime;

            // Clamping makes the last frame use exactly 2 s, where every window has ended and each
            // value reaches 1.
            if (timer > animTime)
            {
                timer = animTime;
            }

            var canvasT = Mathf.Clamp01(Mathf.InverseLerp(0, 0.25f, timer));
            var chain1T = Mathf.Clamp01(Mathf.InverseLerp(0, 0.5f, timer));
            var chain2T = Mathf.Clamp01(Mathf.InverseLerp(0.15f, 0.65f, timer));
            var wallsT = Mathf.Clamp01(Mathf.InverseLerp(1.25f, 1.75f, timer));
            var shutterT = Mathf.Clamp01(Mathf.InverseLerp(0.5f, 1.5f, timer));

            CanvasAnimT = Ease.Linear(0, 1, canvasT);
            Chain1AnimT = Ease.EaseInSine(0, 1, chain1T);
            Chain2AnimT = Ease.EaseInSine(0, 1, chain2T);
            WallsAnimT = Ease.EaseInQuart(0, 1, wallsT);
            ShutterAnimT = Ease.EaseInSine(0, 1, shutterT);

            // Yielding before the loop test lets the next frame's Update apply the final values
            // before FinalizeAnimation hides the object.
            yield return null;
        } while (timer < animTime);

        FinalizeAnimation();
        IsAnimating = false;
    }

    public void FinalizeAnimation()
    {
        canvas.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    private void HandleWallsAnim()
    {
        var size = leftWall.size;
        size.x = Mathf.Lerp(initialWallWidth, 0, WallsAnimT);

        // Both walls shrink to zero width together, sharing one size.
        leftWall.size = rightWall.size = size;
    }

    private void HandleChainsAnim()
    {
        float chain1Rot = Mathf.LerpUnclamped(0, chain1MaxRot, Chain1AnimT);
        float chain2Rot = Mathf.LerpUnclamped(0, chain2MaxRot, Chain2AnimT);

        chain1Root.localRotation = Quaternion.Euler(0, 0, chain1Rot);
        chain2Root.localRotation = Quaternion.Euler(0, 0, chain2Rot);
    }

    private void HandleShutterAnim()
    {
        Vector2 size = shutter.size;
        size.y = Mathf.LerpUnclamped(initialShutterHeight, 0, ShutterAnimT);

        shutter.size = size;
    }

    private void HandleCanvasAnim()
    {
        canvas.alpha = Mathf.Lerp(1, 0, CanvasAnimT);

        float buttonAnim = Ease.EaseInBack(0, 1, CanvasAnimT);
        // LerpUnclamped keeps an eased value outside 0–1 instead of clipping it, so the button's
        // scale follows the ease's full curve.
        float buttonScale = Mathf.LerpUnclamped(1, 1.5f, buttonAnim);
        unlockButton.localScale = Vector3.one * buttonScale;
    }
}
