/*
 * Show activates the popup and scales it from 0.8 past full size and back over 0.25 s by
 * TimeManager.DeltaTime; Close hides and destroys it, at once or after a delay.
 */
using System.Collections;
using UnityEngine;

namespace GarnoNo.Popup
{
    /// <summary>
    /// A popup grows in when shown and ends its show animation in ShowRoutineFinished. Closing hides
    /// and destroys it.
    /// </summary>
    public class PopupBase : RGMonoBehaviour
    {
        private const float ShowTime = 0.25f;

        public void Show()
        {
            gameObject.SetActive(true);
            StartCoroutine(ShowRoutine());
        }

        private IEnumerator ShowRoutine()
        {
            var timer = 0f;
            while (timer < ShowTime)
            {
                // Sampled before the timer grows, so the first frame shows 0.8; after the loop the
                // scale is set to exactly 1.
                transform.localScale = Vector3.one * Ease.EaseOutBack(0.8f, 1f, timer / ShowTime);
                timer += TimeManager.DeltaTime;
                yield return null;
            }

            transform.localScale = Vector3.one;
            ShowRoutineFinished();
        }

        protected virtual void ShowRoutineFinished()
        {
        }

        public virtual void Close(float delay = 0)
        {
            if (delay > 0)
            {
                Invoke(nameof(CloseNow), delay);
            }
            else
            {
                CloseNow();
            }
        }

        private void CloseNow()
        {
            // Deactivating first hides it at once, since Destroy only takes effect at the end of
            // the frame.
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }
}
