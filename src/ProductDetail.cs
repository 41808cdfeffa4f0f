/*
 * Visual and crush settings for one product, with helpers that pick a random sprite variant and
 * tint.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using GarnoNo;
using System;

[Serializable]
public class SpriteDetail
{
    public Sprite Image;
    public Gradient Gradient;
    public Sprite CrushedImage;

    public Color GetRandomColor()
    {
        // Random.Range with int bounds excludes 100, so the gradient is sampled from 0.00 to 0.99
        // and never at its exact end.
        return Gradient.Evaluate(UnityEngine.Random.Range(0, 100) / 100f);
    }
}

[Serializable]
public class ProductDetail
{
    public List<SpriteDetail> SpriteDetails;
    public Sprite MarketItemImage;
    public string PoolKey;

    [Header("Effects")]
    public bool HasParticles;
    public bool HasSplashEffect;
    public bool HasCrushedItem;
    public bool HasExplosion;

    public CrushObject Particle;

    [Header("Crush Settings")]
    public ProductCrushType CrushType;
    public int MinusFactor;
    public float LimitCollision;
    public float HorizontalExtendMultiplier;
    public float CrushTime;

    public SpriteDetail SelectRandomSprite()
    {
        return SpriteDetails.GetRandom();
    }
}
