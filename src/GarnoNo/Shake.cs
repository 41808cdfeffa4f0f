using UnityEngine;

namespace GarnoNo
{
    /// <summary>
    /// Jitters its transform around the local position it had when enabled for as long as
    /// shakeDuration lasts.
    /// </summary>
    public class Shake : MonoBehaviour
    {
        public float shakeDuration;

        [SerializeField] private float shakeAmount = 0.1f;

        private Vector3 restPosition;

        private void OnEnable()
        {
            restPosition = transform.localPosition;
        }

        private void Update()
        {
            if (shakeDuration <= 0)
            {
                return;
            }

            shakeDuration -= Time.deltaTime;
            transform.localPosition = shakeDuration > 0
                ? restPosition + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * shakeAmount
                : restPosition;
        }
    }
}
