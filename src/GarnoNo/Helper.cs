using System;
using UnityEngine;

namespace GarnoNo
{
    public static class Helper
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Time since the Unix epoch, from the device clock.
        /// </summary>
        public static TimeSpan CurrentTimeSpan()
        {
            return DateTime.UtcNow - Epoch;
        }

        /// <summary>
        /// An iPhone with a notch: taller than 2:1.
        /// </summary>
        public static bool IsIPhoneX => Application.platform == RuntimePlatform.IPhonePlayer && (float)Screen.height / Screen.width > 2f;
    }

    public static class FormulaHelper
    {
        /// <summary>
        /// Grows geometrically from level 1: base 100, multiplier 1.2 gives 100, 120, 144, ...
        /// </summary>
        public static double CalculateValue(double baseValue, double multiplier, int level)
        {
            return baseValue * Math.Pow(multiplier, level - 1);
        }
    }
}
