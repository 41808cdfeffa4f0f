using System.Collections;
using UnityEngine;

namespace GarnoNo.Popup
{
    /// <summary>
    /// Puts popups on the popup layer, above the rest of the UI, tagged as popups on display.
    /// </summary>
    public class PopupManager : MonoSingleton<PopupManager>
    {
        [SerializeField] private Transform popupLayer;

        public void Show(PopupBase popup, float delay = 0)
        {
            popup.transform.SetParent(popupLayer, false);
            popup.transform.SetAsLastSibling();
            popup.gameObject.tag = "Popup";

            if (delay > 0)
            {
                popup.gameObject.SetActive(false);
                StartCoroutine(ShowLater(popup, delay));
            }
            else
            {
                popup.Show();
            }
        }

        private IEnumerator ShowLater(PopupBase popup, float delay)
        {
            yield return new WaitForSeconds(delay);
            if (popup != null)
            {
                popup.Show();
            }
        }
    }
}
