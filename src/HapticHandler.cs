/*
 * Toggles haptic feedback from a settings button and keeps the button animator's IsActive flag
 * equal to haptics being enabled, both on start and after each tap.
 */
using GarnoNo.Haptic;
using UnityEngine;

public class HapticHandler : MonoBehaviour
{
    [SerializeField] GameObject hapticButton;

    public void OnHapticTouchTap()
    {
        iOSHapticFeedback.Instance.IsDisabled = !iOSHapticFeedback.Instance.IsDisabled;
        hapticButton.GetComponent<Animator>().SetBool("IsActive", !iOSHapticFeedback.Instance.IsDisabled);
    }

    private void Start()
    {
        hapticButton.GetComponent<Animator>().SetBool("IsActive", !iOSHapticFeedback.Instance.IsDisabled);
    }

    private void Update()
    {

    }
}
