/*
 * Records when one product type last spawned, in milliseconds of Time.time, so the factory can
 * favour the type that has waited longest. Before the first spawn, the waited time is the time
 * since startup.
 */
using UnityEngine;

public class ProductSpawner
{
    public IdleProductDetails ProductToSpawn;

    public ProductSpawner(IdleProductDetails productToSpawn)
    {
        ProductToSpawn = productToSpawn;
    }

    public float LastSpawnedTime { get; set; }

    public float WaitedTime
    {
        get { return Time.time * 1000 - LastSpawnedTime; }
    }

    public void Spawn()
    {
        LastSpawnedTime = Time.time * 1000;
    }
}
