// Stand-in for Unity's scene management: not the real Unity. A load takes effect at the end of
// the frame (Engine.RunFrame); the host builds the new scene in its sceneLoaded handler.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "" };

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        internal static void SetActive(string sceneName) => active = new Scene { name = sceneName };

        internal static void RaiseLoaded() => sceneLoaded?.Invoke(active, LoadSceneMode.Single);
    }
}
