// Part of the stand-in for the Unity engine: SceneManager (scenes are builders the host registers with EngineHost).
namespace UnityEngine.SceneManagement
{
    /// <summary>A loaded scene.</summary>
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    /// <summary>Loads scenes: the load happens at the start of the next frame and completes the AsyncOperation.</summary>
    public static class SceneManager
    {
        internal static int activeIndex = -1;

        public static Scene GetActiveScene() => new Scene
        {
            buildIndex = activeIndex,
            name = Engine.scenes.TryGetValue(activeIndex, out var s) ? s.name : ""
        };

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            foreach (var p in Engine.scenes)
            {
                if (p.Value.name == sceneName) return Engine.RequestLoad(p.Key);
            }
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            return null;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            if (Engine.scenes.ContainsKey(sceneBuildIndex)) return Engine.RequestLoad(sceneBuildIndex);
            Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded.");
            return null;
        }
    }
}
