/*
 * Plays a selection haptic whenever the scroll content has moved more than sensitivity units from
 * the position where the last haptic fired.
 */
using GarnoNo;
using GarnoNo.Haptic;
using UnityEngine;
using UnityEngine.UI;


public class ScrollHapticController : RGMonoBehaviour
{
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private float sensitivity = 10f;

    private Vector2 lastHapticTriggeredPos;

    private void Start()
    {
        scrollRect.onValueChanged.AddListener(OnScrollValueChanged);
        lastHapticTriggeredPos = Vector2.zero;
    }

    void OnScrollValueChanged(Vector2 value)
    {
        // Uses the content's anchored position rather than the normalized value, so the step is
        // measured in UI units. With sensitivity 10, a 12-unit drag fires and becomes the new
        // reference point.
        if (Vector2.Distance(scrollRect.content.anchoredPosition, lastHapticTriggeredPos) > sensitivity)
        {
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
            lastHapticTriggeredPos = scrollRect.content.anchoredPosition;
        }

    }
}
