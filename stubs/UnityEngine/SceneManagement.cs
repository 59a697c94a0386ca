// Stand-in for the Unity engine (not rebuilt): scenes. What a scene holds comes from the builder that the
// host registered under its name (Engine.RegisterScene); a scene with no builder loads empty.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public string path => data?.path;
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.isLoaded;
        public int handle => data?.handle ?? 0;
        public bool IsValid() => data != null;
        public GameObject[] GetRootGameObjects()
        {
            var self = data;
            return Engine.LiveObjects().Where(g => g.sceneData == self && g.transform.parent == null).ToArray();
        }
        public int rootCount => GetRootGameObjects().Length;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount => Engine.loadedScenes.Count(s => s.name != "DontDestroyOnLoad");
        public static int sceneCountInBuildSettings => Engine.BuildScenes.Count;
        public static Scene GetActiveScene() => new Scene(Engine.activeScene);
        public static bool SetActiveScene(Scene scene)
        {
            var data = Engine.loadedScenes.FirstOrDefault(s => s.handle == scene.handle);
            if (data == null) return false;
            var old = GetActiveScene();
            Engine.activeScene = data;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(Engine.loadedScenes.Where(s => s.name != "DontDestroyOnLoad").ElementAt(index));
        public static Scene GetSceneByName(string name) => new Scene(Engine.loadedScenes.FirstOrDefault(s => s.name == name));
        public static Scene GetSceneByPath(string scenePath) => new Scene(Engine.loadedScenes.FirstOrDefault(s => s.path == scenePath || s.name == scenePath));

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.QueueLoad(sceneName, mode);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(Engine.BuildScenes[sceneBuildIndex], mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.QueueLoad(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(Engine.BuildScenes[sceneBuildIndex], mode);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var data = Engine.loadedScenes.FirstOrDefault(s => s.handle == scene.handle);
            if (data == null) return null;
            // The scene is unloaded at once and the operation comes back finished, unlike Unity,
            // where unloading runs over later frames.
            Engine.Unload(data);
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);
        internal static void RaiseUnloaded(Scene scene) => sceneUnloaded?.Invoke(scene);
        internal static void ClearHandlers() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) =>
            buildIndex >= 0 && buildIndex < Engine.BuildScenes.Count ? "Assets/Scenes/" + Engine.BuildScenes[buildIndex] + ".unity" : "";
        public static int GetBuildIndexByScenePath(string scenePath) =>
            Engine.BuildScenes.ToList().IndexOf(System.IO.Path.GetFileNameWithoutExtension(scenePath));
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
}
