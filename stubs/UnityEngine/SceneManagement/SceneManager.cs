// Stand-in for UnityEngine.SceneManagement: the active scene's name. Loading a scene by name
// destroys every root object not kept with DontDestroyOnLoad, then raises sceneLoaded, where the
// host creates the scene's objects; scenes themselves are not written.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        static Scene _active;

        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return _active;
        }

        public static void LoadScene(string sceneName)
        {
            Engine.UnloadScene();
            _active = new Scene { name = sceneName };
            if (sceneLoaded != null)
                sceneLoaded(_active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            _active = new Scene();
        }
    }
}
