/*
 * Upgradeable product setup that points to its ObjectDetail visuals.
 */
using GarnoNo.Economy;
using UnityEngine;

public class ProductSetup : UpgradeableItemSetup
{
    [Header("Product Details")]
    public ObjectDetail ObjectDetail;
}
