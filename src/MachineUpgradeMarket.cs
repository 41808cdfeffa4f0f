/*
 * Runs the machine upgrade list for the target floor. Start fills it with pooled
 * MachineUpgradeItem cards, hooks their OnUpgrade event and currency updates, then hides the
 * panel. While hidden, UpdateUI only toggles a notification icon depending on whether some card is
 * Available; while shown, it hides the icon and refreshes every card. A floor change
 * re-initializes the same cards with the new floor's details, staggering their flip animations.
 */
using System.Collections.Generic;
using System.Linq;
using GarnoNo;
using GarnoNo.Haptic;
using UnityEngine;

public class MachineUpgradeMarket : RGMonoBehaviour
{
    [SerializeField] private Transform contentTransform;
    [SerializeField] private MachineUpgradeItem marketItemTemplate;
    private List<MachineUpgradeItem> machineUpgradeButtons;
    [SerializeField] private NotificationIcon notificationIcon;
    [SerializeField] private FloorMarketHandler floorMarket;

    private void OnEnable()
    {
        UpdateUI();
    }

    /// <summary>
    /// Also refreshes on hide so the notification icon reflects the cards right away; before Start
    /// the list is null and UpdateUI does nothing.
    /// </summary>
    private void OnDisable()
    {
        UpdateUI();
    }

    private void Start()
    {
        floorMarket.OnFloorChange += OnFloorChange;
        machineUpgradeButtons = new List<MachineUpgradeItem>();
        var machinesFloorUpgrades = MarketManager.Instance.FinalMachineUpgrades;
        var details = machinesFloorUpgrades.ElementAt(FactoryManager.Instance.TargetFloor).Details;

        for (int i = 0; i < details.Count; i++)
        {
            var detailsParam = details.ElementAt(i);
            detailsParam.Index = i;
            var marketItem = ObjectPooler.Instance.GetPooledObject<MachineUpgradeItem>(string.Empty);
            marketItem.transform.SetParent(contentTransform, false);
            marketItem.OnUpgrade += ProductOnUpgrade;
            marketItem.Init(detailsParam);

            machineUpgradeButtons.Add(marketItem);
        }

        IDUserDataManager.Instance.OnCurrencyUpdate += OnCurrencyUpdate;

        // Hiding the panel runs OnDisable, whose UpdateUI sets the notification icon for the first
        // time.
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        if (!IDUserDataManager.Instance) return;
        
        IDUserDataManager.Instance.OnCurrencyUpdate -= OnCurrencyUpdate;
    }

    private void OnFloorChange()
    {
        var delay = 0f;
        var reInitDelay = 0.1f;
        
        var machinesFloorUpgrades = MarketManager.Instance.FinalMachineUpgrades;
        var details = machinesFloorUpgrades.ElementAt(FactoryManager.Instance.TargetFloor).Details;
        var index = 0;

        foreach (var marketItem in machineUpgradeButtons)
        {
            // Details are read in step with the card list, so the new floor needs at least as many
            // entries as there are cards; the cards start 0.1 seconds apart.
            var detailsParam = details[index++];
            marketItem.ReInit(delay, detailsParam);
            delay += reInitDelay;
        }
    }

    private void OnCurrencyUpdate(double currency)
    {
        UpdateUI();
    }

    private void ProductOnUpgrade(MarketItem sender)
    {
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);

        var castedSender = sender as MachineUpgradeItem;
        // The price is read before IncreaseLevel, matching the value UpdateUI put on the card.
        var price = castedSender.Details.GetCurrentPrice();
        castedSender.Details.IncreaseLevel();
        IDUserDataManager.Instance.Currency -= price;

        GameManager.Instance.MachineUpgrades(castedSender.Details.Setup.Type);
    }

    private void UpdateUI()
    {
        if (machineUpgradeButtons == null)
            return;

        if (!gameObject.activeInHierarchy)
        {
            // DetermineState also updates each card's lock and price text even while the panel is
            // hidden.
            var machineUpgradeItem = machineUpgradeButtons.FirstOrDefault(o => o != null && (o.DetermineState() == MachineUpgradeState.Available));
            if (machineUpgradeItem == null)
            {
                notificationIcon.Deactivate();
                return;
            }
            else
            {
                notificationIcon.Activate();
                return;
            }
        }

        notificationIcon.Deactivate();

        foreach (var marketItem in machineUpgradeButtons)
        {
            if (marketItem == null)
            {
                continue;
            }

            marketItem.UpdateUI();
        }
    }
}
