using System;
using System.Linq;
using UnityEngine;

namespace GarnoNo.Economy
{
    /// <summary>
    /// The player's level of one item, saved under the setup's SaveKey.
    /// </summary>
    [Serializable]
    public class UpgradeableItem<T> where T : UpgradeableItemSetup
    {
        private static readonly string LevelKeyPrefix = "ItemLevel";

        public T Setup;

        public int Index { get; set; }

        public int CurrentLevel { get; private set; } = -1;

        private string LevelKey => LevelKeyPrefix + Setup.SaveKey;

        public void Init()
        {
            CurrentLevel = PlayerPrefs.GetInt(LevelKey, Setup.StartLevel);
        }

        public void IncreaseLevel()
        {
            SetLevel(Math.Min(CurrentLevel + 1, Setup.MaxLevel - 1));
        }

        /// <summary>
        /// Makes the item owned at its first level.
        /// </summary>
        public void ResetLevel()
        {
            SetLevel(0);
        }

        private void SetLevel(int level)
        {
            CurrentLevel = level;
            PlayerPrefs.SetInt(LevelKey, level);
        }

        /// <summary>
        /// The price of the next level, or of buying the item while it is not owned.
        /// </summary>
        public double GetCurrentPrice()
        {
            return Setup.BasePrice * Math.Pow(Setup.PriceMultiplier, CurrentLevel + 1);
        }

        /// <summary>
        /// An item not owned yet shows the power of its first level.
        /// </summary>
        public double GetCurrentPower()
        {
            return GetPowerAt(Math.Max(CurrentLevel, 0));
        }

        public double GetMaxPower()
        {
            return GetPowerAt(Setup.MaxLevel - 1);
        }

        private double GetPowerAt(int level)
        {
            return Setup.BasePower * Math.Pow(Setup.PowerMultiplier, level);
        }

        public bool IsCompleted()
        {
            return CurrentLevel >= Setup.MaxLevel - 1;
        }

        /// <summary>
        /// How many star levels the current level has reached.
        /// </summary>
        public int GetTargetPowerMultiplierIndex()
        {
            return Setup.PowerMultiplierLevels.Count(level => CurrentLevel >= level);
        }
    }
}
