/*
 * Drives a conveyor at the market's speed for its factory floor, or halts it while LineStuckCount
 * is above zero. Each physics step scrolls the top line, sets the surface effector speed and steps
 * every crush and splash effect, while each frame turns the gears. Effects are taken from the
 * object pool, tracked in lists and removed when their deactivate event fires.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using GarnoNo;

public class ProductionLineMoving : RGMonoBehaviour
{
    public Transform ProductionLineTransform;

    [SerializeField] private Transform topLine = default;
    [SerializeField] private SurfaceEffector2D surfaceEffector = default;
    [SerializeField] private List<GearRotator> gears = default;
    [SerializeField] private Factory factory = default;

    public List<CrushedProduct> CrushedProducts = default;
    public List<SplashEffect> SplashEffects = default;

    /// <summary>
    /// Scroll period: the top line's x wraps within [0, 2.38).
    /// </summary>
    private float xRepeat = 2.38f;
    private float timer = default;

    /// <summary>
    /// Any positive count makes GetLineSpeed return 0, stopping the line, gears and effects.
    /// </summary>
    public int LineStuckCount = 0;

    private void Start()
    {
        CrushedProducts = new List<CrushedProduct>();
        SplashEffects = new List<SplashEffect>();
    }

    private void FixedUpdate()
    {
        // timer accumulates distance travelled; e.g. with a timer of 3.0 the line sits at x 0.62
        // after wrapping.
        timer += (Time.fixedDeltaTime * GetLineSpeed());
        // 2.38
        topLine.position = new Vector3(Mathf.Repeat(timer, xRepeat), topLine.position.y, topLine.position.z);
        surfaceEffector.speed = GetLineSpeed();

        // Walked backwards so that if a step deactivates an effect and its handler removes it from
        // the list, the remaining indices stay valid.
        for (int i = CrushedProducts.Count - 1; i >= 0; i--)
        {
            var el = CrushedProducts.ElementAt(i);
            el.FixedStep(GetLineSpeed());
        }
        for (int i = SplashEffects.Count - 1; i >= 0; i--)
        {
            var el = SplashEffects.ElementAt(i);
            el.FixedStep(GetLineSpeed());
        }
    }

    private void Update()
    {
        foreach (var gear in gears)
        {
            gear.RotateGear(GetLineSpeed());
        }
    }

    private float GetLineSpeed()
    {
        return LineStuckCount > 0 ? 0 : MonoSingleton<MarketManager>.Instance.GetLineSpeed(factory.FloorNumber);
    }

    public void LeaveSplashOnProductLine(SpriteDetail spriteDetail, Vector3 positon)
    {
        // Three splashes, each given its index and a random horizontal jitter; e.g. a roll of 3.2
        // shifts one 0.32 to the right.
        for (int i = 0; i < 3; i++)
        {
            //value between -0.5 / 0.5
            var offset = Random.Range(-5f, 5f);
            offset /= 10f;
            //calculated random position for each leave
            var pos2 = positon + new Vector3(0 + offset, 0, 0);

            var splashObject = MonoSingleton<ObjectPooler>.Instance.GetPooledObject<SplashEffect>();

            // Parented to this object's parent, next to the line rather than under it.
            splashObject.transform.SetParent(transform.parent);
            splashObject.transform.position = pos2;
            splashObject.SetUp(spriteDetail.GetRandomColor(), i);

            // save created splash in list
            SplashEffects.Add(splashObject);

            // add listener
            splashObject.OnDeactivate += SplashObjectDeactivated;
        }
    }

    public virtual void CrushEffect(Sprite crushImage, Vector3 position)
    {
        var crushObject = MonoSingleton<ObjectPooler>.Instance.GetPooledObject<CrushedProduct>();

        crushObject.transform.SetParent(transform.parent);
        crushObject.transform.position = position;
        crushObject.SetUp(crushImage);

        // save created crush effect in list
        CrushedProducts.Add(crushObject);

        // add listener
        crushObject.OnDeactivate += CrushedObjectDeactivated;
    }

    void SplashObjectDeactivated(PoolableObject splashedObject)
    {
        SplashEffect splash = splashedObject as SplashEffect;

        if (splash != null)
        {
            // Removing on deactivation limits the lists to active effects, so FixedUpdate stops
            // stepping them.
            SplashEffects.Remove(splash);
        }
    }

    void CrushedObjectDeactivated(PoolableObject crushedObject)
    {
        CrushedProduct crushedProduct = crushedObject as CrushedProduct;

        if (crushedProduct != null)
        {
            CrushedProducts.Remove(crushedProduct);
        }
    }
}
