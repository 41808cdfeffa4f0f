using UnityEngine;

namespace GarnoNo
{
    /// <summary>
    /// Starts the game: every singleton in the scene, shown or hidden, gets Init once, then the game
    /// content is shown.
    /// </summary>
    public class LoadingManager : MonoBehaviour
    {
        [SerializeField] private GameObject gameContent;

        private void Start()
        {
            Initialize();
        }

        protected virtual void Initialize()
        {
            foreach (var singleton in FindObjectsOfType<MonoSingleton>(true))
            {
                singleton.Init();
            }

            gameContent.SetActive(true);
        }
    }
}
