/*
 * Holds per-floor product and machine-upgrade tables plus the booster list, and answers economy
 * queries from them. The Final* properties choose between inspector lists and lists fetched lazily
 * from ABManager. Every other method reads through them, so all methods see the same source. Awake
 * initialises each product and machine entry of the chosen lists. The getters turn upgrade powers
 * into sizes, speeds and intervals, and an active MachineFrenzy booster switches them to maximum
 * power. A product counts as active when its CurrentLevel is not -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarnoNo;
using UnityEngine;

/// <summary>
/// These are concrete, non-generic subclasses marked Serializable, so the generic setup types can
/// appear as serialized fields.
/// </summary>
[Serializable]
public class IdleProductDetails : GarnoNo.Economy.UpgradeableItem<ProductSetup> { }
[Serializable]
public class ReorderableProductList : ReorderableList<IdleProductDetails> { }

[Serializable]
public class IdleMachineDetails : GarnoNo.Economy.UpgradeableItem<MachineUpgradeSetup> { }
[Serializable]
public class IdleBoosterDetails : Booster<BoosterSetup> { }

[Serializable]
public class ReorderableMachineUpgradeList : ReorderableList<IdleMachineDetails> { }
[Serializable]
public class ReorderableBoosterList : ReorderableList<IdleBoosterDetails> { }

public class MarketManager : MonoSingleton<MarketManager>
{
    public List<FactoryProducts> ProductList;
    public List<FactoryMachineUpgrades> MachineUpgrades;
    public ReorderableBoosterList BoosterList;

    /// <summary>
    /// Filled on first read by the AB properties below.
    /// </summary>
    private List<FactoryProducts> abProductList;
    private List<FactoryMachineUpgrades> abMachineUpgrades;
    /// <summary>
    /// Starts true, and no code in this class sets it, so the Final* properties resolve to the
    /// ABManager lists.
    /// </summary>
    private bool isABTesting = true;

    // ------------------------------------------------------------------------
    // Inspector objects
    // ------------------------------------------------------------------------
    [SerializeField] private MarketHandler marketHandler;

    // ------------------------------------------------------------------------
    // Exposed items
    // ------------------------------------------------------------------------
    public List<FactoryProducts> ABProductList
    {
        get
        {
            // The ?? with assignment fetches from ABManager on first read and reuses that list
            // afterwards. A null result would be fetched again on the next read.
            return abProductList ?? (abProductList = ABManager.Instance.GetProductList());
        }
    }

    public List<FactoryMachineUpgrades> ABMachineUpgrades
    {
        get
        {
            return abMachineUpgrades
                ?? (abMachineUpgrades = ABManager.Instance.GetMachineUpgradeList());
        }
    }

    public List<FactoryProducts> FinalProductList
    {
        get
        {
            return isABTesting
                ? ABProductList
                : ProductList;
        }
    }

    public List<FactoryMachineUpgrades> FinalMachineUpgrades
    {
        get
        {
            return isABTesting
                ? ABMachineUpgrades
                : MachineUpgrades;
        }
    }

    void Awake()
    {
        // Every entry is initialised before any getter uses it. Reading through the Final*
        // properties means ABManager.Instance must already exist during Awake.
        foreach (var factoryMachineUpgrades in FinalMachineUpgrades)
        {
            foreach (var machineDetails in factoryMachineUpgrades.Details)
            {
                machineDetails.Init();
            }
        }

        foreach (var factoryProducts in FinalProductList)
        {
            foreach (var productDetails in factoryProducts.ProductsForFactory)
            {
                productDetails.Init();
            }
        }
    }

    public IEnumerable<IdleProductDetails> GetActiveProductsForFloor(int floorNumber)
    {
        // ElementAt throws for a floor index past the end. The Where is lazy, so levels are read
        // when the result is enumerated, not when this method returns.
        return FinalProductList
            .ElementAt(floorNumber)
            .ProductsForFactory
            .Where(p => p.CurrentLevel != -1);
    }

    public IEnumerable<IdleProductDetails> GetAllActiveProducts()
    {
        // Unlike the per-floor query, this copies the matches into a new list, so the caller gets
        // a snapshot.
        var results = new List<IdleProductDetails>();

        foreach (var factoryProduct in FinalProductList)
        {
            results.AddRange(
                factoryProduct
                    .ProductsForFactory
                    .Where(p => p.CurrentLevel != -1));
        }

        return results;
    }

    public IdleProductDetails GetBestRevenueItem()
    {
        IdleProductDetails result = null;
        // Starting at 0 with a strict < means a product with power 0 or less is never picked, ties
        // keep the first match, and null is returned when no active product has positive power.
        // Example: powers 5, 8, 8 return the first 8.
        var maxPower = 0.0;
        foreach (var factoryProduct in FinalProductList)
        {
            foreach (var product in factoryProduct.ProductsForFactory)
            {
                if (product.CurrentLevel == -1)
                {
                    continue;
                }

                var newPower = product.GetCurrentPower();
                if (maxPower < newPower)
                {
                    maxPower = newPower;
                    result = product;
                }
            }
        }

        return result;
    }

    public double GetTotalProductRevenue()
    {
        var sum = 0.0;
        foreach (var factoryProduct in FinalProductList)
        {
            foreach (var product in factoryProduct.ProductsForFactory)
            {
                if (product.CurrentLevel == -1)
                {
                    continue;
                }

                // Only active products add to the sum, so the result is 0.0 when none are bought.
                sum += product.GetCurrentPower();
            }
        }

        return sum;
    }

    public IdleMachineDetails GetMachineUpgradeWithType(MachineUpgradeTypes type, int floorNumber)
    {
        // Returns null when the floor has no entry of that type. The getters below call methods on
        // the result, so each floor needs MachineSize, MachineSpeed, LineSpeed and Production
        // entries.
        return FinalMachineUpgrades
            .ElementAt(floorNumber)
            .Details
            .FirstOrDefault(p => p.Setup.Type == type);
    }

    public IdleBoosterDetails GetBoosterWithType(BoosterType type)
    {
        return BoosterList.List.FirstOrDefault(p => p.Setup.Type == type);
    }

    public float GetMachineSize(int floorNumber)
    {
        // The cast applies to the GetCurrentPower result, so this is float division by 100.
        // Example: power 150 gives 1.5f.
        var size = (float)GetMachineUpgradeWithType(MachineUpgradeTypes.MachineSize, floorNumber)
            .GetCurrentPower() / 100;
        return size;
    }

    public float GetMachineSpeed(int floorNumber)
    {
        // MachineFrenzy reads the upgrade's maximum power instead of its current power.
        if (IsBoosterActive(BoosterType.MachineFrenzy))
        {
            return (float)GetMachineUpgradeWithType(
                MachineUpgradeTypes.MachineSpeed, floorNumber).GetMaxPower() / 100;
        }

        return (float)GetMachineUpgradeWithType(
            MachineUpgradeTypes.MachineSpeed, floorNumber).GetCurrentPower() / 100;
    }

    public float GetLineSpeed(int floorNumber)
    {
        if (IsBoosterActive(BoosterType.MachineFrenzy))
        {
            return (float)GetMachineUpgradeWithType(
                MachineUpgradeTypes.LineSpeed, floorNumber).GetMaxPower() / 100;
        }

        var speed = (float)GetMachineUpgradeWithType(
            MachineUpgradeTypes.LineSpeed, floorNumber).GetCurrentPower() / 100;
        return speed;
    }

    public int GetProductionInterval(int floorNumber)
    {
        if (IsBoosterActive(BoosterType.MachineFrenzy))
        {
            // The interval is 13000 divided by power, floored. Example: power 100 gives 130 and
            // power 26 gives 500, so higher power means a shorter interval.
            return (int) Math.Floor(13000.0 / GetMachineUpgradeWithType(
                                        MachineUpgradeTypes.Production, floorNumber).GetMaxPower());
        }

        return (int) Math.Floor(13000.0 / GetMachineUpgradeWithType(
                                    MachineUpgradeTypes.Production, floorNumber).GetCurrentPower());
    }

    public bool IsBoosterActive(BoosterType type)
    {
        // GetBoosterWithType returns null when BoosterList lacks that type, so every type queried
        // here must be present in the list.
        var booster = GetBoosterWithType(type);
        return booster.IsActive;
    }

    public void UpdateMarketUI()
    {
        marketHandler.UpdateUI();
    }
}
