// The vibration motor is a device: Trigger prints the feedback it would play instead of calling the
// phone's haptic engine. The on/off setting is the game's own and is saved.
using UnityEngine;

namespace GarnoNo.Haptic
{
    public class iOSHapticFeedback : MonoSingleton<iOSHapticFeedback>
    {
        public enum iOSFeedbackType
        {
            SelectionChange,
            ImpactLight,
            ImpactMedium,
            ImpactHeavy,
            Success,
            Warning,
            Failure,
            None
        }

        private static readonly string DisabledKey = "HapticDisabled";

        public bool IsDisabled
        {
            get { return PlayerPrefs.GetInt(DisabledKey, 0) == 1; }
            set { PlayerPrefs.SetInt(DisabledKey, value ? 1 : 0); }
        }

        public void Trigger(iOSFeedbackType type)
        {
            if (IsDisabled)
            {
                return;
            }

            Debug.Log("Haptic: " + type);
        }
    }
}
