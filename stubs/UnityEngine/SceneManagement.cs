// Stand-in for Unity's UnityEngine.SceneManagement: scenes are builders registered by name (Player.RegisterScene).
using System;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => !string.IsNullOrEmpty(name);
        public bool IsValid() => isLoaded;
    }

    public static class SceneManager
    {
        public static int sceneCount => string.IsNullOrEmpty(Engine.ActiveSceneName) ? 0 : 1;

        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveSceneName, buildIndex = IndexOf(Engine.ActiveSceneName) };

        /// <summary>At the end of the current frame (at once outside a frame): every object is destroyed, then the scene's builder runs.</summary>
        public static void LoadScene(string sceneName)
        {
            if (Engine.InFrame) Engine.PendingScene = sceneName;
            else Engine.LoadSceneNow(sceneName, false);
        }
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName);
        public static void LoadScene(int sceneBuildIndex)
        {
            var i = 0;
            foreach (var n in Engine.Scenes.Keys)
                if (i++ == sceneBuildIndex) { LoadScene(n); return; }
            Debug.LogError($"Cannot load scene: invalid scene build index {sceneBuildIndex}");
        }

        private static int IndexOf(string sceneName)
        {
            var i = 0;
            foreach (var n in Engine.Scenes.Keys) { if (n == sceneName) return i; i++; }
            return -1;
        }
    }
}
