// Stand-in for the Facebook SDK (Facebook.Unity.FB): no Facebook app is reached; it keeps whether
// it is initialized and logs what the real SDK would send. Its UI never covers the game, so the
// hide-Unity callback is never called.
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            Debug.Log("Facebook: Init");
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Debug.Log("Facebook: ActivateApp");
        }
    }
}
