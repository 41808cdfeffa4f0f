using System;
using GarnoNo.Popup;
using UnityEngine;
using UnityEngine.Events;

namespace GarnoNo
{
    /// <summary>
    /// Works out what was earned while the game was away from the saved timestamp: seconds away,
    /// capped at the maximum, times rubies per second through the modify hook. Under the minimum the
    /// earnings are paid at once through the short-term hook; from the minimum up they are shown in
    /// the offline earnings popup, whose buttons call the collect hooks.
    /// </summary>
    public class OfflineEarningsHandler : RGMonoBehaviour
    {
        private static readonly string TimestampKey = "OfflineEarningsTimestamp";

        [SerializeField] private PopupOfflineEarnings popupTemplate;

        private double rubiesPerSecond;
        private double maximumSeconds = double.MaxValue;
        private double minimumSecondsToShowPanel;

        private UnityAction<double> onCalculationFinish;
        private UnityAction<double> onCollectButtonPress;
        private UnityAction<PopupBase> onCollectDoubleButtonPress;
        private UnityAction<double> onShortTermEarnings;
        private Func<bool> shortTermOverride;
        private Func<double, double> calculationModify;

        private PopupOfflineEarnings popup;

        public double AccruedEarnings { get; set; }

        /// <summary>
        /// Seconds since the Unix epoch when the game was last seen, 0 when never.
        /// </summary>
        public double Timestamp => Convert.ToDouble(PlayerPrefs.GetString(TimestampKey, "0"));

        public void SetTimestamp()
        {
            PlayerPrefs.SetString(TimestampKey, Helper.CurrentTimeSpan().TotalSeconds.ToString());
        }

        public OfflineEarningsHandler SetRubiesPerSecond(double value)
        {
            rubiesPerSecond = value;
            return this;
        }

        public OfflineEarningsHandler SetMaximumSecondsAllowed(double value)
        {
            maximumSeconds = value;
            return this;
        }

        public OfflineEarningsHandler SetMinimumSecondsToShowPanel(double value)
        {
            minimumSecondsToShowPanel = value;
            return this;
        }

        public OfflineEarningsHandler AddOnCalculationFinish(UnityAction<double> action)
        {
            onCalculationFinish += action;
            return this;
        }

        public OfflineEarningsHandler AddOnCollectButtonPress(UnityAction<double> action)
        {
            onCollectButtonPress += action;
            return this;
        }

        public OfflineEarningsHandler AddOnCollectDoubleButtonPress(UnityAction<PopupBase> action)
        {
            onCollectDoubleButtonPress += action;
            return this;
        }

        public OfflineEarningsHandler AddOnShortTermEarnings(UnityAction<double> action)
        {
            onShortTermEarnings += action;
            return this;
        }

        public OfflineEarningsHandler AddShortTermOverride(Func<bool> action)
        {
            shortTermOverride = action;
            return this;
        }

        public OfflineEarningsHandler AddCalculationModify(Func<double, double> action)
        {
            calculationModify = action;
            return this;
        }

        /// <summary>
        /// Where the money of a collect starts its flight: the open popup's icon, else this object.
        /// </summary>
        public Transform GetRubyTransform()
        {
            return popup != null ? popup.RubyTransform : transform;
        }

        /// <summary>
        /// At app start the popup waits a moment for the scene; forceShow shows it even under the
        /// minimum time away.
        /// </summary>
        public void ShowOfflineEarnings(bool isAppStart, bool forceShow)
        {
            var timestamp = Timestamp;
            if (timestamp <= 0)
            {
                return;
            }

            var seconds = Math.Min(Helper.CurrentTimeSpan().TotalSeconds - timestamp, maximumSeconds);
            var isShortTerm = seconds < minimumSecondsToShowPanel && !forceShow;
            var earnings = (calculationModify != null ? calculationModify(seconds) : seconds) * rubiesPerSecond;
            if (earnings <= 0)
            {
                return;
            }

            if (isShortTerm)
            {
                if (shortTermOverride == null || !shortTermOverride())
                {
                    onShortTermEarnings?.Invoke(earnings);
                }

                return;
            }

            onCalculationFinish?.Invoke(earnings);

            if (popup != null)
            {
                popup.Close();
            }

            popup = Instantiate(popupTemplate);
            popup.Setup(this, earnings);
            MonoSingleton<PopupManager>.Instance.Show(popup, isAppStart ? 0.5f : 0f);
        }

        public void Collect(double amount)
        {
            onCollectButtonPress?.Invoke(amount);
        }

        public void CollectDouble(PopupBase sender)
        {
            onCollectDoubleButtonPress?.Invoke(sender);
        }
    }
}
