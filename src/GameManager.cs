/*
 * Hub for the main game screen. On start it applies a saved background color, records the first
 * day for new users, picks the top-panel button and starts the offline-earnings handling. Other
 * scripts reach it through the singleton to get shared transforms, pass on offline-earnings
 * results, add to the accumulated currency, and show or hide the single loading popup and the
 * notification panel.
 */
using Doozy.Engine;
using GarnoNo;
using GarnoNo.Popup;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoSingleton<GameManager>
{
    [SerializeField] GameObject backgroundImage;
    [SerializeField] GameObject backgroundJustColorPanel;

    [SerializeField] PopupLoading loadingPopupTemplate;
    PopupLoading loadingPopup;

    [SerializeField] GameObject collectButton;
    [SerializeField] GameObject levelUpButton;
    [SerializeField] Transform collectButtonBuckTransform;
    [SerializeField] ProductionLineMoving productionLineMoving;
    [SerializeField] TopMenuHandler topMenuHandler;
    [SerializeField] OfflineEarningsCalculations offlineEarnings;
    [SerializeField] RubyFlowHandler rubyFlow;
    [SerializeField] Transform BuckIconTransform;

    public GameSettings Settings;
    public NotificationSettings NotificationSettings;

    [SerializeField] NotificationPanelHandler notificationPanel;

    /// <summary>
    /// A running total that only CurrencyAdded adds to.
    /// </summary>
    public double CurrencyAccumulated;

    public bool isTapTutorialOnDisplay;

    public bool IsPopUpOnDisplay
    {
        get
        {
            // Only active objects tagged Popup are found, and the scene is searched on every read.
            GameObject[] popups = GameObject.FindGameObjectsWithTag("Popup");
            if (popups.Length == 0)
                return false;
            else
                return true;
        }
    }

    [SerializeField] GameObject topPanel;
    [SerializeField] GameObject bottomPanel;
    public int DayCount
    {
        get
        {
            DateTime now = System.DateTime.UtcNow;
            // Counts days since the first day by UTC day of year: with a first day of 360 and
            // today at day 5, -355 becomes 10.
            int day = now.DayOfYear - IDUserDataManager.Instance.FirstDay;

            if (day < 0)
            {
                // It is new year!
                day += 365;
            }

            return day;
        }
    }

    private void Awake()
    {
        // Runs in Awake, before Start registers for notification consent.
        NotificationManager.ClearAllNotifications();
    }

    private void Start()
    {
        if(PlayerPrefs.HasKey("BgColorKey"))
        {
            backgroundImage.SetActive(false);
            backgroundJustColorPanel.SetActive(true);

            Color newColor;
            // The color is saved without its leading '#', so one is added before parsing.
            string hexColor = "#" + PlayerPrefs.GetString("BgColorKey");
            ColorUtility.TryParseHtmlString(hexColor, out newColor);
            backgroundJustColorPanel.GetComponent<SpriteRenderer>().color = newColor;
        }


        if (IDUserDataManager.Instance.IsNewUser)
        {
            // Stored as the UTC day of year that DayCount counts from.
            IDUserDataManager.Instance.FirstDay = System.DateTime.UtcNow.DayOfYear;
            EventManager.Instance.ReportEvent("ActiveProducts", 0);
        }


        SetTopPanelButton();
        HandleOfflineEarnings();
        NotificationManager.RegisterNotificationConsent();
    }

    public void OnOfflineEarningsCollectButtonPress(double val)
    {
        offlineEarnings.OnOfflineEarningsCollectButtonPress(val);
    }

    private void HandleOfflineEarnings()
    {
        offlineEarnings.HandleOfflineEarnings();
    }

    public void MachineUpgrades(MachineUpgradeTypes type)
    {
        // Only the machine-size upgrade is handled; other types do nothing.
        switch (type)
        {
            case MachineUpgradeTypes.MachineSize:
                FactoryManager.Instance.ActiveFactory.UpgradeMachineSize();
                break;
            default:
                break;
        }
    }

    public RubyFlowHandler GetRubyFlowHandler()
    {
        return rubyFlow;
    }

    public Transform GetMainBuckTransform()
    {
        return BuckIconTransform;
    }

    public Transform GetCollectButtonBuckTransform()
    {
        return collectButtonBuckTransform;
    }

    public void CurrencyAdded(double amount)
    {
        CurrencyAccumulated += amount;
    }

    public void OfflineEarningAccrued(double val)
    {
        offlineEarnings.OnOfflineEarningsCalculationFinish(val);
    }

    private void SetTopPanelButton()
    {
        // Exactly one of the two top-panel buttons is shown, chosen by the remote flag.
        if (ABManager.Instance.FirebaseConfigDetails.IsGather)
        {
            levelUpButton.SetActive(false);
            collectButton.SetActive(true);
        }
        else
        {
            levelUpButton.SetActive(true);
            collectButton.SetActive(false);
        }
    }

    public void ShowLoadingPopup()
    {
        // At most one loading popup exists, so repeat calls while it is open do nothing. Unity's
        // object check also treats a destroyed popup as absent.
        if (loadingPopup)
            return;

        loadingPopup = Instantiate(loadingPopupTemplate);
        PopupManager.Instance.Show(loadingPopup);
    }

    public void HideLoadingPopup()
    {
        if (!loadingPopup)
            return;

        loadingPopup.Close();
        // Cleared so the next ShowLoadingPopup creates a new instance.
        loadingPopup = null;
    }

    /// <summary>
    /// The delay, 10 by default, goes to BeginCountdown; the floor handler passes 0.01.
    /// </summary>
    public void ActivateNotificationPanel(float delay = 10f)
    {
        notificationPanel.gameObject.SetActive(true);
        notificationPanel.BeginCountdown(delay);
    }
}
