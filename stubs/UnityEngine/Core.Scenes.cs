// Stand-in for the Unity engine, written for this project; not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        readonly int id;

        internal Scene(int handle)
        {
            id = handle;
        }

        public int handle
        {
            get { return id; }
        }

        public string name
        {
            get { return SceneManager.NameOf(handle); }
        }

        public bool isLoaded
        {
            get { return SceneManager.IsLoaded(handle); }
        }

        public bool IsValid()
        {
            return id != 0 && SceneManager.IsLoaded(id);
        }

        public GameObject[] GetRootGameObjects()
        {
            int h = id;
            return StandIn.LiveObjects().Where(go => go.transform.parent == null && go.sceneHandle == h).ToArray();
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s.id == id;
        }

        public override int GetHashCode()
        {
            return id;
        }
    }

    /// <summary>
    /// Loads scenes by name from the builders the host registered (the engine would read them from scene files).
    /// Loads and unloads complete at the end of the frame they were asked in; a Single load unloads every loaded scene
    /// first. Each root object belongs to the scene that was loading, or active, when it was created.
    /// </summary>
    public static class SceneManager
    {
        internal const int DontDestroyOnLoadHandle = -1;

        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<int, string> loaded = new Dictionary<int, string>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op, bool unload)> pending = new List<(string, LoadSceneMode, AsyncOperation, bool)>();
        static int nextHandle = 1;
        static int activeHandle;
        static int loadingHandle;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        static SceneManager()
        {
            ResetStandIn();
        }

        // Stand-in only: the builder that creates a scene's objects when it loads.
        public static void Register(string sceneName, Action builder)
        {
            builders[sceneName] = builder;
        }

        internal static string NameOf(int handle)
        {
            if (handle == DontDestroyOnLoadHandle)
                return "DontDestroyOnLoad";
            return loaded.TryGetValue(handle, out string name) ? name : null;
        }

        internal static bool IsLoaded(int handle)
        {
            return loaded.ContainsKey(handle);
        }

        internal static int HandleForNewObject()
        {
            return loadingHandle != 0 ? loadingHandle : activeHandle;
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid())
                return false;
            activeHandle = scene.handle;
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (var pair in loaded)
                if (pair.Value == name)
                    return new Scene(pair.Key);
            return new Scene(0);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has no registered builder.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            pending.Add((sceneName, mode, op, false));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            // Any loaded scene can be queued for unloading, including the last one. Unity refuses
            // to unload the last loaded scene.
            if (!GetSceneByName(sceneName).IsValid())
                return null;
            AsyncOperation op = new AsyncOperation();
            pending.Add((sceneName, LoadSceneMode.Additive, op, true));
            return op;
        }

        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                var next = pending[0];
                pending.RemoveAt(0);
                if (next.unload)
                    Unload(GetSceneByName(next.name));
                else
                    Load(next.name, next.mode);
                next.op.Complete();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (int handle in loaded.Keys.ToArray())
                    Unload(new Scene(handle));
            int newHandle = nextHandle++;
            loaded[newHandle] = name;
            if (mode == LoadSceneMode.Single || !loaded.ContainsKey(activeHandle))
                activeHandle = newHandle;
            int previousLoading = loadingHandle;
            loadingHandle = newHandle;
            try
            {
                StandIn.Build(builders[name]);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                loadingHandle = previousLoading;
            }
            sceneLoaded?.Invoke(new Scene(newHandle), mode);
        }

        static void Unload(Scene scene)
        {
            if (!scene.IsValid())
                return;
            foreach (GameObject root in scene.GetRootGameObjects())
                StandIn.DestroyNow(root);
            // Raised while the scene still has its name.
            sceneUnloaded?.Invoke(scene);
            loaded.Remove(scene.handle);
            if (activeHandle == scene.handle)
                activeHandle = loaded.Keys.FirstOrDefault();
        }

        internal static void ResetStandIn()
        {
            loaded.Clear();
            pending.Clear();
            loadingHandle = 0;
            activeHandle = nextHandle++;
            loaded[activeHandle] = "Untitled";
        }
    }
}
