using System.Collections.Generic;
using UnityEngine;

namespace GarnoNo.Splatter
{
    /// <summary>
    /// Leaves coloured splatters where products burst; the oldest one goes once maxSplatters are
    /// left.
    /// </summary>
    public class SplatterSystem : MonoSingleton<SplatterSystem>
    {
        [SerializeField] private SpriteRenderer splatterTemplate;
        [SerializeField] private int maxSplatters = 20;

        private readonly Queue<SpriteRenderer> splatters = new Queue<SpriteRenderer>();

        public void LeaveSplatter(Vector3 position, Color color, Transform parent)
        {
            var splatter = Instantiate(splatterTemplate, parent);
            splatter.transform.position = position;
            splatter.color = color;
            splatters.Enqueue(splatter);

            while (splatters.Count > maxSplatters)
            {
                var oldest = splatters.Dequeue();
                if (oldest != null)
                {
                    Destroy(oldest.gameObject);
                }
            }
        }
    }
}
