using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace GarnoNo
{
    /// <summary>
    /// Flies money icons from one place on the screen to another. Each icon carries a share of the
    /// amount and reports it to the reach listeners on arrival; the shares add up to the amount.
    /// </summary>
    public class RubyFlowHandler : RGMonoBehaviour
    {
        [SerializeField] private RectTransform rubyTemplate;
        [SerializeField] private float flightTime = 0.6f;
        [SerializeField] private float spawnInterval = 0.02f;

        private UnityAction<double> onRubyReach;
        private Camera referenceCamera;

        public RubyFlowHandler AddOnRubyReach(UnityAction<double> action)
        {
            onRubyReach += action;
            return this;
        }

        public RubyFlowHandler SetReferenceCamera(Camera camera)
        {
            referenceCamera = camera;
            return this;
        }

        /// <summary>
        /// Icons start scattered up to distortion units around from and fly straight to to.
        /// </summary>
        public void SpawnRubyFlowDistorted(double amount, double distortion, int count, Transform from, Transform to)
        {
            SpawnRubyFlow(amount, distortion, count, from, to, false);
        }

        /// <summary>
        /// Icons first burst out from from by up to distortion units, then fly to to.
        /// </summary>
        public void SpawnRubyFlowTwoStep(double amount, double distortion, int count, Transform from, Transform to)
        {
            SpawnRubyFlow(amount, distortion, count, from, to, true);
        }

        private void SpawnRubyFlow(double amount, double distortion, int count, Transform from, Transform to, bool isTwoStep)
        {
            if (amount <= 0 || count <= 0)
            {
                return;
            }

            var start = from.position;
            var remaining = amount;
            for (var i = 0; i < count; i++)
            {
                // Each icon takes an even part of what is left and the last takes the rest.
                var share = i == count - 1 ? remaining : remaining / (count - i);
                remaining -= share;
                var offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * (float)distortion;
                StartCoroutine(FlyRoutine(share, i * spawnInterval, start, offset, to, isTwoStep));
            }
        }

        private IEnumerator FlyRoutine(double share, float delay, Vector3 start, Vector3 offset, Transform to, bool isTwoStep)
        {
            yield return new WaitForSeconds(delay);

            var ruby = Instantiate(rubyTemplate, transform);
            ruby.position = isTwoStep ? start : start + offset;

            if (isTwoStep)
            {
                yield return MoveRoutine(ruby, start, start + offset, flightTime * 0.5f);
            }

            yield return MoveRoutine(ruby, ruby.position, to.position, flightTime);

            Destroy(ruby.gameObject);
            onRubyReach?.Invoke(share);
        }

        private IEnumerator MoveRoutine(Transform ruby, Vector3 from, Vector3 to, float time)
        {
            var timer = 0f;
            while (timer < time)
            {
                timer += TimeManager.DeltaTime;
                ruby.position = Vector3.Lerp(from, to, Ease.EaseInSine(0f, 1f, timer / time));
                yield return null;
            }
        }
    }
}
