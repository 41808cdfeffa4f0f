/*
 * Easing curves that each return start at t = 0 and end at t = 1; the Back curves leave that range
 * in between.
 */
using UnityEngine;

namespace GarnoNo
{
    /// <summary>
    /// Easing curves from start to end; t is not clamped, so callers may pass a t past 1.
    /// </summary>
    public static class Ease
    {
        /// <summary>
        /// Gives the Back curves an overshoot of 10% of the range.
        /// </summary>
        private const float BackOvershoot = 1.70158f;

        public static float Linear(float start, float end, float t)
        {
            return Mathf.LerpUnclamped(start, end, t);
        }

        public static float EaseInSine(float start, float end, float t)
        {
            return -(end - start) * Mathf.Cos(t * Mathf.PI / 2f) + (end - start) + start;
        }

        public static float EaseOutSine(float start, float end, float t)
        {
            return (end - start) * Mathf.Sin(t * Mathf.PI / 2f) + start;
        }

        public static float EaseInOutSine(float start, float end, float t)
        {
            return -(end - start) / 2f * (Mathf.Cos(Mathf.PI * t) - 1f) + start;
        }

        public static float EaseInQuart(float start, float end, float t)
        {
            return (end - start) * t * t * t * t + start;
        }

        public static float EaseInBack(float start, float end, float t)
        {
            // Dips below start before rising: at t = 0.5 it sits about 9% of the range under
            // start.
            return (end - start) * t * t * ((BackOvershoot + 1f) * t - BackOvershoot) + start;
        }

        public static float EaseOutBack(float start, float end, float t)
        {
            // Shifting t by one moves the overshoot to the end: from 0.8 to 1 it peaks near 1.02
            // at t ≈ 0.58.
            t -= 1f;
            return (end - start) * (t * t * ((BackOvershoot + 1f) * t + BackOvershoot) + 1f) + start;
        }
    }
}
