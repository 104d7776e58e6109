// Stand-in for Unity's UnityEngine.SceneManagement: scenes are not files here. LoadScene takes
// effect at the end of the frame: everything not kept by DontDestroyOnLoad is destroyed, then
// sceneLoaded is raised and its handler (the host's) builds the scene's objects.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName)
        {
            Engine.s_SceneToLoad = sceneName;
        }

        internal static void RaiseLoaded(string sceneName)
        {
            if (sceneLoaded != null)
                sceneLoaded(new Scene { name = sceneName }, LoadSceneMode.Single);
        }
    }
}
