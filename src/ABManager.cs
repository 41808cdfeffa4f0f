/*
 * Selects which serialized A/B data sets the game uses. SaveFirebaseDetails fixes a group index
 * once, taking it from FirebaseManager when its fetch has completed, and stores it in PlayerPrefs.
 * FirebaseConfigDetails maps that index to an entry of Constants.FirebaseKeys.GROUP_CONFIG. The
 * product, machine and factory keys of that entry pick the matching setup by VersionKey. Ad
 * interval and offline-earnings values are read live from FirebaseManager.
 */
using GarnoNo;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ABManager : MonoSingleton<ABManager>
{
    [SerializeField]
    private List<ProductABSetup> productSetups;

    [SerializeField]
    private List<MachineUpgradeABSetup> machineUpgradeSetups;

    [SerializeField]
    private List<FactorySetup> factorySetups;


    /// <summary>
    /// -1 marks "no group chosen yet", so any stored value, even 0, counts as saved.
    /// </summary>
    public bool IsAnyConfigSaved { get { return PlayerPrefs.GetInt("DevModeGroupKey", -1) != -1; } }

    public ConfigDetails FirebaseConfigDetails
    {
        get
        {
            // With no default, GetInt yields 0 when nothing is stored. The clamp keeps the index
            // in range: a stored 75 with 10 configs reads entry 9.
            int groupKey = PlayerPrefs.GetInt("DevModeGroupKey");
            groupKey = Mathf.Clamp(groupKey, 0, Constants.FirebaseKeys.GROUP_CONFIG.Length - 1);
            var configDetail = Constants.FirebaseKeys.GROUP_CONFIG.ElementAt(groupKey);
            return configDetail;
        }
    }

    public void SaveFirebaseDetails()
    {
        int groupKey = PlayerPrefs.GetInt("DevModeGroupKey", -1);
        // Only the first call picks a group. Later calls keep the stored one even if Firebase
        // reports another.
        if (groupKey == -1)
        {
            // Fallback when Firebase is absent or has not finished fetching; it is clamped below
            // like any other value.
            groupKey = 60;
            if (MonoSingleton<FirebaseManager>.Instance != null)
            {
                if (MonoSingleton<FirebaseManager>.Instance.isFetchComplete)
                {
                    groupKey = MonoSingleton<FirebaseManager>.Instance.GetGroupId();
                }
            }

            groupKey = Mathf.Clamp(groupKey, 0, Constants.FirebaseKeys.GROUP_CONFIG.Length - 1);
            PlayerPrefs.SetInt("DevModeGroupKey", groupKey);
            PlayerPrefs.Save();
        }
    }

    public int FirebaseAdsInterval
    {
        get
        {
            // The default stays in effect until FirebaseManager exists and reports a finished
            // fetch.
            var interval = Constants.FirebaseKeys.ADS_DEFAULT;
            if (MonoSingleton<FirebaseManager>.Instance != null)
            {
                if (MonoSingleton<FirebaseManager>.Instance.isFetchComplete)
                {
                    interval = MonoSingleton<FirebaseManager>.Instance.GetAdsInterval();
                }
            }
            return interval;
        }
    }

    public string ProductKey => FirebaseConfigDetails.ProductKey;

    public string MachineUpgradeKey => FirebaseConfigDetails.MachineKey;

    public string FactoryKey => FirebaseConfigDetails.FactoryKey;

    public int OfflineEarningsMaxSeconds => MonoSingleton<FirebaseManager>.Instance.GetOfflineEarningsMaxSeconds();
    public double OfflineEarningsMultiplier => MonoSingleton<FirebaseManager>.Instance.GetOfflineEarningsMultiplier();

    public List<FactoryProducts> GetProductList()
    {
        // ProductKey re-reads PlayerPrefs on each access. The method returns null when no setup
        // has that VersionKey.
        var productABSetup = productSetups.FirstOrDefault(o => o.VersionKey == ProductKey);

        if (productABSetup != null)
            return productABSetup.ProductsForFactory;

        return null;
    }

    public List<FactoryMachineUpgrades> GetMachineUpgradeList()
    {
        MachineUpgradeABSetup machineABSetup = machineUpgradeSetups.FirstOrDefault(o => o.VersionKey == MachineUpgradeKey);
        if (machineABSetup != null)
            return machineABSetup.MachineUpgradeList;
        return null;
    }

    public FactorySetup GetFactorySetup()
    {
        return factorySetups.FirstOrDefault(o => o.VersionKey == FactoryKey);
    }

}
