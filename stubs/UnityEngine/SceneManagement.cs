// Stand-in for the Unity engine's UnityEngine.SceneManagement. No scene file is loaded:
// LoadScene takes effect at the end of the frame, destroying every object not kept by
// DontDestroyOnLoad, and records the name that GetActiveScene reports.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { World.pendingScene = sceneName; }

        public static Scene GetActiveScene() { return new Scene { name = World.activeScene }; }
    }
}
