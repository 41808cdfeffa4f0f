/*
 * Per-upgrade setup that extends UpgradeableItemSetup with tab and panel visuals, an Id used for
 * lookups, and highlight pulse settings.
 */
using System;
using UnityEngine;
using GarnoNo.Economy;

namespace GarnoNo.Upgrade
{
    [Serializable]
    public class UpgradeInfo : UpgradeableItemSetup
    {
        [Header("UI")]
        public Sprite TabIcon;
        public string Name;
        public string Description;
        public Color ThemeColor;
        public int Id;

        [Header("Highlight")]
        public bool HighlightEnabled = true;
        /// <summary>
        /// Multiplied into ThemeColor to give the far end of the pulse.
        /// </summary>
        public Color HighlightColor = new Color(0.8f,0.8f,0.8f);
        public float HighlightSpeed = 0.25f;
        public iTween.EaseType HighlightEaseType = iTween.EaseType.easeInOutSine;
    }
}
