using UnityEngine;

namespace GarnoNo
{
    /// <summary>
    /// Base of every singleton: LoadingManager finds them all, active or not, and calls Init once
    /// before the game content is shown.
    /// </summary>
    public abstract class MonoSingleton : RGMonoBehaviour
    {
        public virtual void Init()
        {
        }
    }

    /// <summary>
    /// The instance is looked up in the scene on first use, inactive objects included, and looked
    /// up again once the cached one has been destroyed. Subclasses keep their own Awake.
    /// </summary>
    public abstract class MonoSingleton<T> : MonoSingleton where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>(true);
                }

                return instance;
            }
        }
    }
}
