/*
 * Shows the earnings that OfflineEarningsHandler passes in through Setup, which must run before
 * either button is tapped, and sends each tap back to that handler's collect hooks.
 */
using GarnoNo.Popup;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GarnoNo
{
    /// <summary>
    /// Shows what was earned offline; collect pays it, the double button asks the handler for the
    /// doubled collect.
    /// </summary>
    public class PopupOfflineEarnings : PopupBase
    {
        [SerializeField] protected Button collectDoubleButton;
        [SerializeField] private TextMeshProUGUI rubyGainedText;
        [SerializeField] private Transform rubyTransform;

        protected double rubyGained;

        private OfflineEarningsHandler handler;

        public Transform RubyTransform => rubyTransform;

        public void Setup(OfflineEarningsHandler handler, double rubyGained)
        {
            this.handler = handler;
            this.rubyGained = rubyGained;
            rubyGainedText.text = rubyGained.AbbrivateNum();
        }

        public void OnCollectButtonTap()
        {
            // Collect closes the popup itself, while the double tap hands over the popup instead,
            // so the double hook decides when it closes.
            handler.Collect(rubyGained);
            Close();
        }

        public void OnCollectDoubleButtonTap()
        {
            handler.CollectDouble(this);
        }
    }
}
