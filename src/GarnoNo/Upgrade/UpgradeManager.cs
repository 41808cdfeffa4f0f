/*
 * Holds the ordered list of upgrades with their player state and finds one by its setup Id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using GarnoNo.Upgrade;
using GarnoNo.Economy;

namespace GarnoNo.Upgrade
{
    /// <summary>
    /// Non-generic subclass so Unity can serialize the list in the inspector.
    /// </summary>
    [Serializable]
    public class ReorderableUpgradeList : ReorderableList<UpgradeUserDetail> { }

    [Serializable]
    public class UpgradeUserDetail : UpgradeableItem<UpgradeInfo>
    {

    }

    public class UpgradeManager : MonoSingleton<UpgradeManager>
    {
        [SerializeField]
        [Reorderable("Upgrade Details", true, true, true)]
        public ReorderableUpgradeList UpgradeInfo;

        /// <summary>
        /// Linear search that returns the first match, or null when no setup has the id.
        /// </summary>
        public UpgradeUserDetail GetUpgradeWithId(int id)
        {
            foreach (var item in UpgradeInfo.List)
            {
                if (item.Setup.Id == id)
                    return item;
            }
            return null;
        }
    }
}
