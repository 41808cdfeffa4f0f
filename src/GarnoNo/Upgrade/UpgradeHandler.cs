/*
 * Builds and coordinates the upgrade tab bar and its single detail panel. Awake creates one tab
 * per UpgradeManager entry, so a tab's Index is also its position in UpgradeInfo, then restores
 * the last selected tab from PlayerPrefs. Currency changes arrive through OwnedAmount and refresh
 * the panel and each tab's affordability highlight. Tab taps store the new index, restyle every
 * tab and choose between the normal and the ad button. Upgrade taps on the panel are re-sent as
 * OnUpgrade with the selected upgrade's id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace GarnoNo.Upgrade
{
    public class UpgradeHandler : RGMonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key for the selected tab index. Awake and OnEnable read it, and each tab
        /// change writes it.
        /// </summary>
        private static string lastTabKey = "LastTabIndexKey";
        [SerializeField]
        private TabDetail tabDetail;
        [SerializeField]
        private GameObject tabObject;
        [SerializeField]
        private Transform tabParent;

        private double ownedAmount;
        public double OwnedAmount
        {
            get
            {
                return ownedAmount;
            }
            set
            {
                // Changes under 0.1 are ignored, so going from 100.0 to 100.05 triggers no
                // refresh.
                if (System.Math.Abs(ownedAmount - value) < 0.1d)
                    return;
                ownedAmount = value;
                // Refreshes only while visible; OnEnable refreshes the funds-based highlights.
                if (gameObject.activeInHierarchy)
                    CurrencyUpdated();
            }
        }
        public UnityAction<int, bool> OnUpgrade;
        public UnityAction<int> OnTabChange;
        public UnityAction OnWatchRewarded;

        private int lastSelectedIndex = 0;

        public int TabCount
        {
            get
            {
                return tabList.Count;
            }
        }

        private List<TabItem> tabList;
        private bool isTutorial = false;

        private void Awake()
        {
            tabList = new List<TabItem>();
            foreach (UpgradeUserDetail userDetail in MonoSingleton<UpgradeManager>.Instance.UpgradeInfo)
            {
                // Each entry is initialised before its tab is built from its setup.
                userDetail.Init();
                var tabInstance = Instantiate(tabObject).GetComponent<TabItem>();
                tabInstance.transform.SetParent(tabParent, false);
                tabInstance.onTabChange += OnTabChangeEvent;
                tabInstance.transform.localScale = Vector3.one;
                // Index is the count before adding, so tabs are numbered 0, 1, 2 in UpgradeInfo
                // order. CurrencyUpdated and OnTabChangeEvent rely on that match.
                tabInstance.Index = tabList.Count;
                tabInstance.CompleteSetup(userDetail.Setup);

                tabList.Add(tabInstance);
            }

            lastSelectedIndex = PlayerPrefs.GetInt(lastTabKey, 0);
            ChangeTabManually(lastSelectedIndex);
            CurrencyUpdated();
        }

        void Start()
        {
            // Panel events are wired here, after Awake has already built the tabs and refreshed
            // the panel.
            tabDetail.OnUpgrade += OnUpgradeItem;
            tabDetail.OnWatchRewardedAd += OnWatchRewarded;
        }

        public void CurrencyUpdated()
        {
            UpdateTabDetailPanel();
          
            var i = 0;
            foreach (TabItem tabItem in tabList)
            {
                // Walks UpgradeInfo with the same counter as the tabs. A tab is highlighted when
                // its price is at most OwnedAmount and it is not maxed.
                var userData = MonoSingleton<UpgradeManager>.Instance.UpgradeInfo[i];
                tabItem.UpdateHighlight(userData.GetCurrentPrice() <= OwnedAmount && !userData.IsCompleted());
                i++;
            }
        }

        /// <summary>
        /// On first activation this runs right after Awake, so the restore and refresh happen
        /// twice. On later activations it picks up currency changes made while hidden.
        /// </summary>
        public void OnEnable()
        {
            lastSelectedIndex = PlayerPrefs.GetInt(lastTabKey, 0);
            ChangeTabManually(lastSelectedIndex);
            CurrencyUpdated();
        }

        /// <summary>
        /// Styles the tabs without animation, while the panel shows the entry at lastSelectedIndex.
        /// </summary>
        public void ChangeTabManually(int index)
        {
            foreach (TabItem tabItem in tabList)
            {
                tabItem.TabChanged(index, false);
            }
            UpdateTabDetailPanel();
        }

        /// <summary>
        /// -1 means no tab currently offers the ad-based upgrade.
        /// </summary>
        private int tabIndexWithFreeUpgradeBtn = -1;
        public void OnTabChangeEvent(TabItem itemSelected)
        {
            lastSelectedIndex = itemSelected.Index;
            PlayerPrefs.SetInt(lastTabKey, lastSelectedIndex);

            var i = 0;
            foreach (TabItem tabItem in tabList)
            {
                tabItem.TabChanged(itemSelected.Index);
                var userData = MonoSingleton<UpgradeManager>.Instance.UpgradeInfo[i];
                tabItem.UpdateHighlight(userData.GetCurrentPrice() <= OwnedAmount && !userData.IsCompleted());
                i++;
            }

            // The ad button comes back only on the tab recorded by ChangeUpgradeButton.
            if (itemSelected.Index == tabIndexWithFreeUpgradeBtn)
            {
                tabDetail.ChangeUpgradeButton(true, ownedAmount, MonoSingleton<UpgradeManager>.Instance.UpgradeInfo[lastSelectedIndex]);
            }
            else
            {
                tabDetail.ChangeUpgradeButton(false, ownedAmount, MonoSingleton<UpgradeManager>.Instance.UpgradeInfo[lastSelectedIndex]);
            }

            // UpdateUI reapplies the button state from TabDetail.WatchAd, which the call above has
            // just set.
            UpdateTabDetailPanel();

            OnTabChange?.Invoke(lastSelectedIndex);
        }

        public void OnUpgradeItem(TabDetail itemUpgraded, bool isFree)
        {
            // Any upgrade tap marks the upgrade tutorial as done.
            PlayerPrefs.SetInt("UpgradeTutorialKey", 1);
            // Sends the selected upgrade's Setup.Id, not its index, plus whether the tap came from
            // the ad button.
            OnUpgrade?.Invoke(MonoSingleton<UpgradeManager>.Instance.UpgradeInfo.List.ElementAt(lastSelectedIndex).Setup.Id, isFree);
        }

        public void UpdateTabDetailPanel()
        {
            tabDetail.UpdateUI(OwnedAmount, MonoSingleton<UpgradeManager>.Instance.UpgradeInfo[lastSelectedIndex]);
        }

        /// <summary>
        /// Hides only the first tab with that id.
        /// </summary>
        public void HideTabWithId(int id)
        {
            foreach (TabItem tabItem in tabList)
            {
                if (tabItem.GetId() == id)
                {
                    tabItem.Deactivate();
                    break;
                }
            }
        }

        public void ShowWithId(int id)
        {
            foreach (TabItem tabItem in tabList)
            {
                if (tabItem.GetId() == id)
                {
                    tabItem.Activate();
                    break;
                }
            }
        }

        public void ChangeUpgradeButton(bool watchAd, int tabIndex = -1)
        {
            // Stored only when watchAd is true, so switching to this tab later shows the ad button.
            tabIndexWithFreeUpgradeBtn = watchAd ? tabIndex : -1;
            // The ad button is shown now only if the flagged tab is the selected one. Otherwise
            // the flag waits for OnTabChangeEvent.
            if (watchAd && lastSelectedIndex == tabIndex)
                tabDetail.ChangeUpgradeButton(true, ownedAmount, MonoSingleton<UpgradeManager>.Instance.UpgradeInfo[lastSelectedIndex]);
            else
                tabDetail.ChangeUpgradeButton(false, ownedAmount, MonoSingleton<UpgradeManager>.Instance.UpgradeInfo[lastSelectedIndex]);
            // Refreshes the texts; UpdateUI keeps the WatchAd flag just set.
            UpdateTabDetailPanel();
        }
    }
}
