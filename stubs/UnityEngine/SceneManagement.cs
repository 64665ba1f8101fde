// Stands in for UnityEngine.SceneManagement: the host registers a builder per scene name;
// loading ends every object that is not DontDestroyOnLoad, builds the scene, then wakes it.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string activeScene = "";

        /// <summary>Host: the builder that creates a scene's objects.</summary>
        public static void AddScene(string name, Action build) => builders[name] = build;

        public static Scene GetActiveScene() => new Scene { name = activeScene };

        /// <summary>As in Unity, the scene loads at the end of the frame (the next one, when called between frames).</summary>
        public static void LoadScene(string sceneName)
        {
            EngineLoop.pendingScene = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            EngineLoop.pendingScene = sceneName;
            EngineLoop.pendingOperation = op;
            return op;
        }

        internal static void LoadNow(string name)
        {
            if (!builders.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var go in EngineLoop.objects.ToArray())
                if (go.transform.parent == null && !go.dontDestroy) EngineLoop.DestroyNow(go);
            EngineLoop.pendingDestroys.RemoveAll(d => !d.obj);
            activeScene = name;
            EngineLoop.building = true;
            try { build(); }
            finally { EngineLoop.building = false; }
            EngineLoop.WakeAll();
        }
    }
}
