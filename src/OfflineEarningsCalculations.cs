/*
 * Works out the player's idle income and connects it to the offline earnings panel, the ruby flow
 * animation and local notifications. HandleOfflineEarnings sets up the earnings handler once with
 * callbacks that feed AccruedEarnings and Currency. When the app pauses, the code saves a
 * timestamp and schedules three notifications from NotificationSettings. When the app resumes, it
 * shows the earnings panel with a fresh rate and clears those notifications.
 * CalculateRubiesPerSecond is the shared rate used on both paths.
 */
using UnityEngine;
using GarnoNo;
using UnityEngine.Events;

public class OfflineEarningsCalculations : RGMonoBehaviour {

    [SerializeField]
    private OfflineEarningsHandler offlineEarnings;

    [SerializeField]
    private RubyFlowHandler rubyFlow;

    [SerializeField]
    private Camera rubyFlowCamera;

    private const int MaxOfflineEarningsSeconds = 21600;
    private bool isOfflineEarningsInitialized;

    private void OnApplicationPause(bool pause) {
        if (pause) {

            // Set time stamp onPause
            offlineEarnings.SetTimestamp();

            var notificationSettings = MonoSingleton<GameManager>.Instance.NotificationSettings;

            // Day after day messages
            for (int i = 0; i < 3; i++) {
                NotificationContext notify = notificationSettings.Contexts.GetRandom();
                // The estimate is the adjusted maximum offline seconds times the current rate,
                // scaled by 2i+1. With i = 0, 1 and 2 the messages are sent 1, 3 and 5 days ahead
                // and promise 1×, 3× and 5× that amount.
                double ruby = OfflineEarningsCalculationModify(MonoSingleton<ABManager>.Instance.OfflineEarningsMaxSeconds) * CalculateRubiesPerSecond() * (2 * i + 1);
                string message = string.Format("{0} {1} {2}. {3}", notify.FirstPart, notify.SecondPart, ruby.AbbrivateNum(), notify.ThirdPart);
                NotificationManager.ScheduleNotification(message, System.DateTime.UtcNow.AddSeconds(86400 * (2 * i + 1)));

            }
        }
        else {
            // The rate is recalculated before the panel is shown, so upgrades bought before the
            // pause count toward the offline payout.
            offlineEarnings.SetRubiesPerSecond(CalculateRubiesPerSecond()).ShowOfflineEarnings(false, false);
            NotificationManager.ClearAllNotifications();
            offlineEarnings.SetTimestamp();
        }
    }

    public void HandleOfflineEarnings() {
        // The callbacks are added to the handlers only on the first call, so later calls do not
        // attach them twice; each call still shows the panel and resets the timestamp.
        if (!isOfflineEarningsInitialized) {
            rubyFlow.AddOnRubyReach(OnRubyFlowReach).SetReferenceCamera(rubyFlowCamera);
            offlineEarnings.SetRubiesPerSecond(CalculateRubiesPerSecond())
            .SetMaximumSecondsAllowed(MonoSingleton<ABManager>.Instance.OfflineEarningsMaxSeconds)
            .SetMinimumSecondsToShowPanel(60d)
            .AddOnCalculationFinish(OnOfflineEarningsCalculationFinish)
            .AddOnCollectButtonPress(OnOfflineEarningsCollectButtonPress)
            .AddOnCollectDoubleButtonPress(OnOfflineEarningsCollectDoubleButtonPress)
            .AddOnShortTermEarnings(OnOfflineEarningsShortTermEarnings)
            .AddShortTermOverride(OfflineEarningsShortTermOverride)
            .AddCalculationModify(OfflineEarningsCalculationModify);
            isOfflineEarningsInitialized = true;
        }

        offlineEarnings.ShowOfflineEarnings(true, false);
        offlineEarnings.SetTimestamp();
    }

    private double OfflineEarningsCalculationModify(double value) {
        offlineEarnings.SetTimestamp();
        value = OfflineEarningsCalculationModifyFormula(value);
        return value;
    }

    public double OfflineEarningsCalculationModifyFormula(double value) {
        // For example, 1000 offline earnings with a final multiplier of 2 and an AB multiplier of
        // 1.5 become 3000.
        return value * MonoSingleton<GameManager>.Instance.Settings.OfflineEarningsFinalMultiplier * MonoSingleton<ABManager>.Instance.OfflineEarningsMultiplier;
    }

    private bool OfflineEarningsShortTermOverride() {
        return false;
    }

    private void OnOfflineEarningsShortTermEarnings(double val) {
        OnRubyFlowReach(val);
    }

    public void OnOfflineEarningsCollectButtonPress(double val) {
        rubyFlow.SpawnRubyFlowTwoStep(val, 10d, 50, offlineEarnings.GetRubyTransform(), MonoSingleton<GameManager>.Instance.GetMainBuckTransform());
    }

    private void OnOfflineEarningsCollectDoubleButtonPress(GarnoNo.Popup.PopupBase popupBase) {
        MonoSingleton<AdsManager>.Instance.ShowRewardBasedVideo();
    }

    public void OnOfflineEarningsCalculationFinish(double val) {
        offlineEarnings.AccruedEarnings += val;
    }

    /// <summary>
    /// Adds the delivered amount to Currency and takes it off the pending total, clamping at zero
    /// so AccruedEarnings never goes negative.
    /// </summary>
    private void OnRubyFlowReach(double value) {
        IDUserDataManager.Instance.Currency += value;

        if (value >= offlineEarnings.AccruedEarnings) {
            offlineEarnings.AccruedEarnings = 0d;
        } else {
            offlineEarnings.AccruedEarnings -= value;
        }
    }


    private double CalculateRubiesPerSecond() {        

        double rps = 0; 

        IdleMachineDetails sizeUpgrade = null;
        IdleMachineDetails speedUpgrade = null;
        IdleMachineDetails lineSpeedUpgrade = null;
        IdleMachineDetails productionUpgrade = null;

        // Each floor adds its own income: the average current power of its active products, times
        // the multipliers of its machine upgrades. A floor with no active products adds 0.
        for (int j = 0; j < MonoSingleton<FactoryManager>.Instance.NumberOfFloors; j++) {

            double products_avg_power = 0;

            int count = 0;
            foreach (var item in MonoSingleton<MarketManager>.Instance.GetActiveProductsForFloor(j)) {
                products_avg_power += item.GetCurrentPower();
                count++;
            }

            if (count > 0) {
                products_avg_power /= count;
            }

            // Machine multipliers
            sizeUpgrade = MonoSingleton<MarketManager>.Instance.GetMachineUpgradeWithType(MachineUpgradeTypes.MachineSize, j);
            speedUpgrade = MonoSingleton<MarketManager>.Instance.GetMachineUpgradeWithType(MachineUpgradeTypes.MachineSpeed, j);
            lineSpeedUpgrade = MonoSingleton<MarketManager>.Instance.GetMachineUpgradeWithType(MachineUpgradeTypes.LineSpeed, j);
            productionUpgrade = MonoSingleton<MarketManager>.Instance.GetMachineUpgradeWithType(MachineUpgradeTypes.Production, j);

            float first_multiplier = 1f + sizeUpgrade.CurrentLevel * 0.1f;
            // Only the lowest of the speed, line speed and production levels counts. For example,
            // an average power of 10, size level 5 (1.5) and a lowest level of 2 (1.46) give 21.9
            // per second for that floor.
            float last_multiplier = 1f + Mathf.Min(speedUpgrade.CurrentLevel, lineSpeedUpgrade.CurrentLevel, productionUpgrade.CurrentLevel) * 0.23f;

            rps += products_avg_power * first_multiplier * last_multiplier;

        }

        return rps;
    }

}
