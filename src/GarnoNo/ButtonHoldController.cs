/*
 * OnPointerDown starts a hold and fires the first callback; Update then counts repeatTimer down
 * each frame and fires at each crossing, until pointer up, OnDisable or the button losing
 * interactability clears isHeld.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GarnoNo
{
    /// <summary>
    /// A press reports OnHoldTap(true); holding on repeats OnHoldTap(false) at a steady rate until
    /// release. Nothing fires while the button on this object is not interactable.
    /// </summary>
    public class ButtonHoldController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public UnityAction<bool> OnHoldTap;

        /// <summary>
        /// Delay before the first repeat and gap between repeats: holding 1 s with 0.4 and 0.1
        /// gives the press call and about seven repeats.
        /// </summary>
        [SerializeField] private float holdDelay = 0.4f;
        [SerializeField] private float repeatInterval = 0.1f;

        private Button button;
        private bool isHeld;
        private float repeatTimer;

        private bool IsInteractable
        {
            get
            {
                // The Button is fetched lazily and cached; an object with no Button counts as
                // interactable.
                if (button == null)
                {
                    button = GetComponent<Button>();
                }

                return button == null || button.interactable;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!IsInteractable)
            {
                return;
            }

            isHeld = true;
            repeatTimer = holdDelay;
            OnHoldTap?.Invoke(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isHeld = false;
        }

        private void OnDisable()
        {
            isHeld = false;
        }

        private void Update()
        {
            if (!isHeld)
            {
                return;
            }

            if (!IsInteractable)
            {
                isHeld = false;
                return;
            }

            repeatTimer -= Time.deltaTime;
            if (repeatTimer <= 0)
            {
                // Adding the interval keeps the leftover, so the rate stays steady; still at most
                // one repeat fires per frame.
                repeatTimer += repeatInterval;
                OnHoldTap?.Invoke(false);
            }
        }
    }
}
