using UnityEngine.Events;

namespace GarnoNo
{
    /// <summary>
    /// An object handed out by ObjectPooler. An inactive instance is free for reuse; it keeps its
    /// last transform.
    /// </summary>
    public abstract class PoolableObject : RGMonoBehaviour
    {
        public UnityAction<PoolableObject> OnDeactivate;

        /// <summary>
        /// Runs each time the pooler hands the object out, after it has been activated.
        /// </summary>
        public abstract void Init();

        /// <summary>
        /// Runs when the object is given back, before it is hidden.
        /// </summary>
        public abstract void CleanUp();

        public void Deactivate()
        {
            CleanUp();
            OnDeactivate?.Invoke(this);
            gameObject.SetActive(false);
        }
    }
}
