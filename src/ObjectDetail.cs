/*
 * Product data assets. ObjectDetail lists visual variants, and ProductABSetup groups per-factory
 * product lists under a VersionKey that ABManager matches to the active group.
 */
using System;
using UnityEngine;

public class ObjectDetail : ScriptableObject
{
    [Header("Product Details")]
    public System.Collections.Generic.List<ProductDetail> SpriteDetails;
}

[Serializable]
public class FactoryProducts
{
    public System.Collections.Generic.List<IdleProductDetails> ProductsForFactory;
}

public class ProductABSetup : ScriptableObject
{
    public string VersionKey;
    public System.Collections.Generic.List<FactoryProducts> ProductsForFactory;
}
