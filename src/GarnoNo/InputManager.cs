/*
 * Poll runs on the first flag read of a frame, clearing all three and rebuilding them from mouse
 * button 0; the press position lasts until release, so flicks measure from a press made off the
 * UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GarnoNo
{
    /// <summary>
    /// Screen input outside the UI. Each flag is true for the one frame its gesture happens: a press
    /// (ScreenTouchDown) or the release that ends a vertical swipe (UpFlick, DownFlick).
    /// </summary>
    public static class InputManager
    {
        private const float FlickDistance = 100f;

        /// <summary>
        /// Holds Poll to once per frame: a second pass would find isTracking already cleared by a
        /// release and wipe that frame's flick.
        /// </summary>
        private static int polledFrame = -1;
        private static bool isTracking;
        private static Vector3 pressPosition;
        private static bool upFlick;
        private static bool downFlick;
        private static bool screenTouchDown;

        public static bool UpFlick { get { Poll(); return upFlick; } }

        public static bool DownFlick { get { Poll(); return downFlick; } }

        public static bool ScreenTouchDown { get { Poll(); return screenTouchDown; } }

        private static void Poll()
        {
            if (polledFrame == Time.frameCount)
            {
                return;
            }

            polledFrame = Time.frameCount;
            upFlick = downFlick = screenTouchDown = false;

            if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
            {
                screenTouchDown = true;
                isTracking = true;
                pressPosition = Input.mousePosition;
            }

            if (Input.GetMouseButtonUp(0) && isTracking)
            {
                isTracking = false;
                var delta = Input.mousePosition - pressPosition;
                // Pixels from the press: 150 up and 40 across gives UpFlick; 90 up is too short;
                // 120 up and 130 across is mostly sideways and gives neither.
                if (Mathf.Abs(delta.y) > FlickDistance && Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
                {
                    upFlick = delta.y > 0;
                    downFlick = delta.y < 0;
                }
            }
        }
    }
}
