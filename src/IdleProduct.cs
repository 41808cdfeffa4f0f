/*
 * Runs one pooled product on the production line. It travels until it touches a crushing area
 * whose machine is moving down, then stops, registers itself on that machine and is squashed until
 * a crush condition fires. At that point it raises OnCrushed and deactivates.
 * SetIdleProductDetails must run after Init, because it picks the sprite and attaches the shadow
 * that FixedUpdate uses every step and CleanUp uses on release.
 */
using GarnoNo;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class IdleProduct : PoolableObject
{
    public UnityEngine.Events.UnityAction<IdleProduct> OnCrushed;
    public UnityEngine.Events.UnityAction<IdleProduct> OnStucked;

    public bool CanMove { get; private set; }
    public ProductDetail ProductDetail { get; set; }
    public float LinePos { get; set; }

    private IdleProductDetails idleProductDetails;

    private GameObject crushingArea;
    float destY;

    ProductShadow shadow;
    SpriteDetail selectedSprite;

    float crushWaitTimer = 0f;
    MachineMoving lastPressedMachine;

    public IdleProductDetails GetProductDetails()
    {
        return idleProductDetails;
    }

    public override void CleanUp()
    {
        // Releases the shadow to its pool and resets the transform, so the next use starts from
        // identity scale and rotation.
        shadow.Deactivate();

        transform.localPosition = new Vector3(0, 0, 0);
        transform.localScale = Vector3.one;
        transform.rotation = Quaternion.identity;
    }

    public override void Init()
    {
        transform.localPosition = new Vector3(0, 0.5f, 0);
        CanMove = true;

        rigidbody2d.bodyType = RigidbodyType2D.Dynamic;

        gameObject.layer = LayerMask.NameToLayer("Product");
    }

    void AttachShadow()
    {
        shadow = MonoSingleton<ObjectPooler>.Instance.GetPooledObject<ProductShadow>();
        // Parented to the product's parent rather than the product, so the crush scaling applied
        // to the product never stretches the shadow.
        shadow.transform.SetParent(transform.parent,false);
        shadow.transform.position = transform.position;
    }

    public void SetIdleProductDetails(IdleProductDetails idleProductDetails)
    {
        this.idleProductDetails = idleProductDetails;
        var index = 0;
        // Only products with several tiers pick one by the target power multiplier index, which is
        // then clamped to the last tier. With three tiers, an index of 5 becomes 2.
        if (idleProductDetails.Setup.ObjectDetail.SpriteDetails.Count > 1)
        {
            index = idleProductDetails.GetTargetPowerMultiplierIndex();
        }
        if (index >= idleProductDetails.Setup.ObjectDetail.SpriteDetails.Count)
        {
            index = idleProductDetails.Setup.ObjectDetail.SpriteDetails.Count - 1;
        }
        ProductDetail = idleProductDetails.Setup.ObjectDetail.SpriteDetails.ElementAt(index);
        selectedSprite = ProductDetail.SelectRandomSprite();
        ProductDetail.SelectRandomSprite();
         spriteRenderer.sprite = GetLastSelectedSprite().Image;
        AttachShadow();
    }

    void FixedUpdate()
    {
        CalculateShadow();
        if (CanMove)
        {
            // While free, the product only checks whether it has passed the line's end at local x
            // 11.5. Crushing logic starts only after OnTriggerEnter2D clears CanMove.
            if (transform.localPosition.x > 11.5)
            {
                Deactivate();
            }
            return;
        }

        float horizontalMultiplier = 1;
        float yScale = 1;

        if (ProductDetail.CrushType == ProductCrushType.Regular)
        {
            // The allowed height is the gap between the crusher and the line, capped at 1. If the
            // product is already flatter than that gap, the crusher is rising again, so the
            // product counts as crushed instead of springing back.
            yScale = Mathf.Min(1, crushingArea.transform.position.y - LinePos);

            if (transform.localScale.y < yScale)
            {
                OnCollision();
                return;
            }

            // The product widens as its height shrinks. With a gap of 0.6, realT is 0.4, and with
            // a HorizontalExtendMultiplier of 0.5 the width becomes Lerp(1, 1.5, 0.4) = 1.2.
            var realT = Mathf.InverseLerp(1f, 0, yScale);
            var horizontalMultX = 1 + ProductDetail.HorizontalExtendMultiplier;

            horizontalMultiplier = Mathf.Lerp(1f, horizontalMultX, realT);

            transform.localScale = new Vector3(horizontalMultiplier, yScale, 1);

            // Re-anchors the centre so the bottom edge stays at destY, the edge recorded when the
            // product got stuck.
            transform.SetY(destY + spriteRenderer.bounds.size.y * 0.5f);

            if (transform.localScale.y <= ProductDetail.LimitCollision)
            {
                OnCollision();
            }
        }
        else if (ProductDetail.CrushType == ProductCrushType.Timed)
        {
            // Timed products ignore the crusher's height and are crushed once accumulated fixed
            // time reaches CrushTime.
            crushWaitTimer += TimeManager.FixedDeltaTime;
            if (crushWaitTimer >= ProductDetail.CrushTime)
            {
                OnCollision();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Only a moving product caught by a machine on its way down becomes stuck. A rising
        // crusher is ignored, and a stuck product cannot be captured twice.
        if (CanMove && collision.CompareTag("CrushingArea"))
        {
            var machineMoving = collision.GetComponent<CollisionTracker>().MachineMoving;
            if (!machineMoving.IsGoingDown)
            {
                return;
            }

            CanMove = false;
            crushingArea = collision.gameObject;
            lastPressedMachine = machineMoving;
            // Each stuck product adds its MinusFactor to the machine once, and OnCollision
            // subtracts the same amount, so the machine's total covers only the products currently
            // under it.
            lastPressedMachine.MinusFactor += ProductDetail.MinusFactor;
            OnStucked?.Invoke(this);

            crushWaitTimer = 0f;

            // Bottom edge in world space, which stays fixed while the scale changes.
            destY = transform.position.y - spriteRenderer.bounds.size.y * 0.5f;
            rigidbody2d.bodyType = RigidbodyType2D.Dynamic;
            rigidbody2d.velocity = Vector2.zero;
            gameObject.layer = LayerMask.NameToLayer("CrushingProduct");
        }
    }

    protected virtual void OnCollision()
    {
        lastPressedMachine.MinusFactor -= ProductDetail.MinusFactor;
        OnCrushed?.Invoke(this);
        Deactivate();
    }

    void CalculateShadow()
    {
        shadow.CalculateShadow(spriteRenderer.bounds.extents, new Vector3(transform.position.x, LinePos, 0));
    }

    public SpriteDetail GetLastSelectedSprite()
    {
        return selectedSprite;
    }

    public Color GetColor()
    {
        // Draws a new random color from the selected sprite on each call, so repeated calls can
        // return different colors.
        return selectedSprite.GetRandomColor();
    }
}
