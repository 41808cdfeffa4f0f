/*
 * Spawns products for one factory floor on a timer, keeping one ProductSpawner per active product.
 * After each interval the routine waits until the spawn trigger holds no product, then picks the
 * spawner that has waited longest. Picking a spawner only stamps its time and raises
 * OnProductSpawn with its details.
 */
using GarnoNo;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProductFactory : RGMonoBehaviour
{
    [HideInInspector]
    public List<IdleProductDetails> availableProducts;

    private List<ProductSpawner> spawners;
    private List<IdleProductDetails> productionQueue;

    private bool canSpawn;
    private float lastSpawnedTime;

    public bool hasActiveProducts = false; 

    [SerializeField] private Factory factory;
    public UnityEngine.Events.UnityAction<IdleProductDetails> OnProductSpawn;

    ProductLineIntervalBoundaries[] boundaries = new ProductLineIntervalBoundaries[3];

    void Start()
    {
        spawners = new List<ProductSpawner>();
        availableProducts = new List<IdleProductDetails>();

        canSpawn = true;

        var activeProducts = MonoSingleton<MarketManager>.Instance.GetActiveProductsForFloor(factory.FloorNumber);

        foreach (var product in activeProducts)
        {
            InsertNewProduct(product);
        }

        var factoryProducts = MonoSingleton<MarketManager>.Instance.FinalProductList;
        availableProducts = factoryProducts.ElementAt(factory.FloorNumber).ProductsForFactory;

        // All spawners start with the same waited time, and the descending sort keeps ties in list
        // order, so the shuffle decides which product comes first.
        spawners.Shuffle();

        StartCoroutine(ProductionRoutine());
    }

    IEnumerator ProductionRoutine()
    {
        while (true)
        {

            var productInterval = MonoSingleton<MarketManager>.Instance.GetProductionInterval(factory.FloorNumber);

            // The interval is divided by 60 before use, so an interval of 120 waits 2 seconds.
            yield return new WaitForSeconds(productInterval / 60f);

            // canSpawn is set to true and one physics step passes. OnTriggerStay2D clears the flag
            // if any product still sits in the trigger, so the loop repeats until a step finds the
            // area empty.
            do
            {
                canSpawn = true;
                yield return new WaitForFixedUpdate();
            } while (!canSpawn);

            SpawnIdleProduct();
        }
    }

    void SpawnIdleProduct()
    {
        var p = FindProductForQueue();
        // A floor with no spawners spawns nothing.
        if (p == null)
        {
            return;
        }

        p.Spawn();
        lastSpawnedTime = Time.time * 1000;
        OnProductSpawn?.Invoke(p.ProductToSpawn);
    }

    private ProductSpawner FindProductForQueue()
    {
        return spawners.OrderByDescending(p => p.WaitedTime).FirstOrDefault();
    }

    public void InsertNewProduct(IdleProductDetails spawnDetails)
    {
        hasActiveProducts = true;
        var productSpawner = new ProductSpawner(spawnDetails);
        spawners.Add(productSpawner);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("Product"))
        {
            canSpawn = false;
        }
    }

    public void OnPauseShowItems()
    {
    }

    private float CalculateRandomPosOnProductLineInterval(ProductLineIntervalBoundaries interval)
    {
        var tempMin = interval.min * 100;
        var tempMax = interval.max * 100;
        // Returns a random value between min and max; for example, 0.2 and 0.8 become Range(20,
        // 80) / 100.
        return UnityEngine.Random.Range(tempMin, tempMax) / 100f;
    }
}
