/*
 * Renders the detail panel for the selected upgrade and turns its taps into events. UpdateUI
 * stores the upgrade, fills the texts and calls ChangeUpgradeButton. That shows either the ad
 * button or the normal button, enabled or disabled by affordability. UpdateHighlight then pulses
 * the button colour while either button is usable. OnUpgrade carries whether the tap came from the
 * ad button, and OnWatchRewardedAd fires just before it in that case.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GarnoNo;
using UnityEngine.Events;

namespace GarnoNo.Upgrade
{
    public class TabDetail : RGMonoBehaviour
    {
        [SerializeField]
        private Image tabLine;
        [SerializeField]
        private TextMeshProUGUI levelText;
        [SerializeField]
        private TextMeshProUGUI typeText;
        [SerializeField]
        private TextMeshProUGUI typeDescText;
        [SerializeField]
        private TextMeshProUGUI feeText;

        [SerializeField]
        private Button upgradeButton;
        [SerializeField]
        private Button upgradeWithAdButton;
        public UpgradeUserDetail UpgradeDetails { get; set; }
        public UnityAction<TabDetail, bool> OnUpgrade;
        public UnityAction OnWatchRewardedAd;

        /// <summary>
        /// Persists across UpdateUI calls, so the ad mode set by ChangeUpgradeButton survives later
        /// refreshes until it is switched off.
        /// </summary>
        public bool WatchAd = false;

        public void UpdateUI(double currentOwned, UpgradeUserDetail upgradeDetails)
        {
            this.UpgradeDetails = upgradeDetails;
            tabLine.color = upgradeDetails.Setup.ThemeColor;
            upgradeButton.image.color = upgradeDetails.Setup.ThemeColor;

            typeText.text = $"{upgradeDetails.Setup.Name}";

            // The description is a format pattern whose {0} receives CurrentLevel * 10, so level 3
            // gives 30.
            typeDescText.text = string.Format(upgradeDetails.Setup.Description, upgradeDetails.CurrentLevel * 10);

            feeText.text = string.Format("{0}", upgradeDetails.IsCompleted() ? "-" : RubyExtensionMethods.AbbrivateNum( upgradeDetails.GetCurrentPrice()));

            // Shows the level the next purchase reaches: CurrentLevel 2 displays "Level 3".
            levelText.text = string.Format("{0}", upgradeDetails.IsCompleted() ? "MAX" : $"Level {upgradeDetails.CurrentLevel + 1}");

            ChangeUpgradeButton(WatchAd, currentOwned, upgradeDetails);

            UpdateHighlight();
        }

        /// <summary>
        /// Ad mode shows only the ad button. An affordable upgrade that is not maxed enables the
        /// normal button. Otherwise the normal button stays visible but disabled. Completion is
        /// read from the UpgradeDetails property, so UpdateUI must have run first.
        /// </summary>
        public void ChangeUpgradeButton(bool watchAd, double currentOwned, UpgradeUserDetail upgradeDetails)
        {
            WatchAd = watchAd;
            if (WatchAd)
            {
                upgradeButton.interactable = false;
                upgradeButton.gameObject.SetActive(false);
                upgradeWithAdButton.gameObject.SetActive(true);
                upgradeWithAdButton.interactable = true;
            }
            else
            {
                // Owning 500 against a price of 450 enables the button; owning 400 shows it
                // disabled.
                if (currentOwned >= upgradeDetails.GetCurrentPrice() && !UpgradeDetails.IsCompleted())
                {
                    upgradeButton.gameObject.SetActive(true);
                    upgradeButton.interactable = true;
                    upgradeWithAdButton.interactable = false;
                    upgradeWithAdButton.gameObject.SetActive(false);
                }
                else
                {
                    upgradeButton.gameObject.SetActive(true);
                    upgradeButton.interactable = false;
                    upgradeWithAdButton.interactable = false;
                    upgradeWithAdButton.gameObject.SetActive(false);
                }
            }
        }

        public void OnUpgradeButtonTap()
        {
            OnUpgrade?.Invoke(this, false);
        }

        public void OnUpgradeWithAdButtonTap()
        {
            // The ad event fires before the upgrade event, both on the same tap.
            OnWatchRewardedAd?.Invoke();
            OnUpgrade?.Invoke(this, true);
        }

        public void UpdateHighlight()
        {
            if (upgradeButton.interactable || upgradeWithAdButton.interactable)
                StartHighlight();
            else
                StopHighlight();
        }

        public void StartHighlight()
        {
            if (!UpgradeDetails.Setup.HighlightEnabled)
                return;
            // Stops any running pulse so only one HighlightAnim tween runs on this object.
            StopHighlight();
            // Ping-pongs between ThemeColor and its component-wise product with HighlightColor;
            // with the default 0.8 grey each channel dips to 80%. iTween calls UpdateColor by
            // name, so renaming it breaks the pulse.
            iTween.ValueTo(gameObject, new Hashtable
            {
                { "name", "HighlightAnim" },
                { "from", UpgradeDetails.Setup.ThemeColor },
                { "to",   UpgradeDetails.Setup.ThemeColor * UpgradeDetails.Setup.HighlightColor},
                { "time", UpgradeDetails.Setup.HighlightSpeed },
                { "easetype", UpgradeDetails.Setup.HighlightEaseType },
                { "looptype", "pingPong" },
                { "onUpdate", "UpdateColor" }
            });
        }

        private void UpdateColor(Color color)
        {
            upgradeButton.image.color = color;
            if (upgradeWithAdButton != null)
                upgradeWithAdButton.image.color = color;
        }

        /// <summary>
        /// Restores the normal button's colour after stopping. It does nothing when highlighting is
        /// disabled for this upgrade.
        /// </summary>
        public void StopHighlight()
        {
            if (!UpgradeDetails.Setup.HighlightEnabled)
                return;
            iTween.StopByName(gameObject, "HighlightAnim");
            upgradeButton.image.color = UpgradeDetails.Setup.ThemeColor;
        }
    }
}
