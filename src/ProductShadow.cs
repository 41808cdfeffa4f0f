/*
 * Pooled shadow whose scale and position are copied from a product's bounds and position.
 */
using GarnoNo;
using UnityEngine;

public class ProductShadow : PoolableObject
{
    public override void Init()
    {

    }

    public override void CleanUp()
    {

    }

    private void Start()
    {

    }

    private void FixedUpdate()
    {
    }

    public void CalculateShadow(Vector3 productBounds, Vector3 productPosition)
    {
        // Bounds are used directly as the scale.
        transform.localScale = productBounds;
        transform.position = productPosition;
    }
}
