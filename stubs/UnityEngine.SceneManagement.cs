// Stand-in for UnityEngine.SceneManagement: loading a scene destroys the old scene's objects and raises Host.SceneLoaded.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static Scene active;

        public static Scene GetActiveScene() { return active; }

        /// <summary>Loads at once: objects not kept by DontDestroyOnLoad are destroyed, then Host.SceneLoaded builds the scene.</summary>
        public static void LoadScene(string sceneName) { Host.LoadScene(sceneName); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Host.LoadScene(sceneName);
            return new AsyncOperation { isDone = true };
        }
    }
}
