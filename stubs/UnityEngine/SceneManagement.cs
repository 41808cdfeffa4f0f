// Stand-in for Unity's UnityEngine.SceneManagement: scenes are builders registered by name (Player.RegisterScene).
using System;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the current frame (at once outside a frame): every object is destroyed, then the scene's builder runs.</summary>
        public static void LoadScene(string sceneName)
        {
            if (Engine.InFrame) Engine.PendingScene = sceneName;
            else Engine.LoadSceneNow(sceneName, false);
        }
    }
}
