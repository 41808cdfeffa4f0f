/*
 * One selectable tab in the upgrade tab bar. UpgradeHandler assigns its Index and setup and calls
 * TabChanged with the selected index, so the tab resizes, fades and locks itself. UpgradeHandler
 * also calls UpdateHighlight with whether the tab's upgrade is affordable. Taps are forwarded
 * through onTabChange only for inactive, enabled tabs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GarnoNo;
using UnityEngine.Events;

namespace GarnoNo.Upgrade
{
    public class TabItem : RGMonoBehaviour
    {
        [SerializeField]
        private Image tabImage;
        [SerializeField]
        private CanvasGroup canvasGroup;
        [SerializeField]
        private RectTransform rectTransform;
        [SerializeField]
        private GameObject notificationIcon;
        public UnityAction<TabItem> onTabChange;

        public bool IsActiveTab { get; set; }
        public int Index { get; set; }

        private UpgradeInfo setupDetails;
        public bool IsDisabled = false;
        /// <summary>
        /// Sets the base image to the theme colour, which StopHighlight later restores.
        /// </summary>
        public void CompleteSetup(UpgradeInfo setupDetails)
        {
            this.setupDetails = setupDetails;
            image.color = setupDetails.ThemeColor;
            tabImage.sprite = setupDetails.TabIcon;
        }

        public void TabChanged(int currentTab = 0, bool withAnimation = true)
        {
            IsActiveTab = currentTab == Index;
            // The active tab is fully opaque; the others are at 0.7 alpha.
            tabImage.color = tabImage.color.ChangeAlpha(IsActiveTab ? 1 : 0.7f);

            if (withAnimation)
            {
                iTween.StopByName(gameObject, "TabChangeAnimation");
                // Animates height to 96 for the active tab or 86 otherwise over 0.1 s, after
                // stopping any earlier size tween.
                iTween.ValueTo(gameObject, new Hashtable()
                {
                    {"name", "TabChangeAnimation" },
                    { "from", rectTransform.sizeDelta.y },
                    { "to", IsActiveTab ? 96f : 86f },
                    { "time", 0.1f },
                    { "easetype", IsActiveTab ? iTween.EaseType.easeInSine : iTween.EaseType.easeOutSine },
                    { "onUpdate", "OnTabChangeAnimation" }
                });
            }
            else
            {
                OnTabChangeAnimation(IsActiveTab ? 96f : 86f);
            }

            // The active tab cannot be tapped again; OnTabTap also guards this.
            canvasGroup.interactable = !IsActiveTab;
        }

        /// <summary>
        /// Public and named for iTween's onUpdate callback. It keeps the width and sets only the
        /// height.
        /// </summary>
        public void OnTabChangeAnimation(float newValue)
        {
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, newValue);
        }

        /// <summary>
        /// Only inactive tabs pulse, so the selected tab stops pulsing even when its upgrade is
        /// affordable.
        /// </summary>
        public void UpdateHighlight(bool canHighlight)
        {
            if (!IsActiveTab && canHighlight)
                StartHighlight();
            else
                StopHighlight();
        }

        public void StartHighlight()
        {
            if (!setupDetails.HighlightEnabled)
                return;
            StopHighlight();
            iTween.ValueTo(gameObject, new Hashtable
            {
                { "name", "HighlightAnim" },
                { "from", image.color },
                { "to",   image.color * setupDetails.HighlightColor},
                { "time", setupDetails.HighlightSpeed },
                { "easetype", setupDetails.HighlightEaseType },
                { "looptype", "pingPong" },
                { "onUpdate", "UpdateColor" }
            });
            // The notification icon appears with the pulse and StopHighlight hides it. With
            // highlighting disabled neither runs, so the icon keeps its current state.
            notificationIcon.SetActive(true);
        }

        private void UpdateColor(Color color)
        {
            image.color = color;
        }

        public void StopHighlight()
        {
            if (!setupDetails.HighlightEnabled)
                return;
            iTween.StopByName(gameObject, "HighlightAnim");
            image.color = setupDetails.ThemeColor;
            notificationIcon.SetActive(false);
        }

        public void OnTabTap()
        {
            if (!IsActiveTab && !IsDisabled)
            {
                onTabChange.Invoke(this);
            }
        }

        /// <summary>
        /// Returns the upgrade's Setup.Id, which UpgradeHandler matches to show or hide tabs.
        /// </summary>
        public int GetId()
        {
            return setupDetails.Id;
        }

        public void Deactivate()
        { 
            gameObject.SetActive(false);
        }

        public void Activate()
        {
            gameObject.SetActive(true);
        }
    }
}
