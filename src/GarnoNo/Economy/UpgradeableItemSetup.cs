using System;
using System.Collections.Generic;
using UnityEngine;

namespace GarnoNo.Economy
{
    /// <summary>
    /// A level from which the next upgrade waits for the player's level.
    /// </summary>
    [Serializable]
    public class BlockUpgradeDetail
    {
        public int BlockObjectLevel;
        public int RequiredUserLevel;
    }

    /// <summary>
    /// Data of an upgradeable item. Levels run from 0 to MaxLevel - 1; -1 means not bought yet.
    /// Buying costs BasePrice, and each level multiplies the price by PriceMultiplier and the power
    /// by PowerMultiplier.
    /// </summary>
    public class UpgradeableItemSetup : ScriptableObject
    {
        [Header("Economy")]
        public string SaveKey;
        public int StartLevel = -1;
        public int MaxLevel = 10;
        public double BasePrice = 10;
        public double PriceMultiplier = 1.15;
        public double BasePower = 1;
        public double PowerMultiplier = 1.1;

        /// <summary>
        /// Ascending levels; each one reached earns a star.
        /// </summary>
        public List<int> PowerMultiplierLevels = new List<int>();

        public List<BlockUpgradeDetail> BlockUpgradeDetails = new List<BlockUpgradeDetail>();
    }
}
