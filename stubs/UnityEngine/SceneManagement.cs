// Stand-in for the Unity engine (UnityEngine.SceneManagement): loading a scene by name unloads
// what is not kept, makes the new scene active and raises activeSceneChanged and sceneLoaded. The
// content of a scene comes from the builders registered for its name (the host game's stand-in
// registers what every level has; a test registers the objects a patch looks up).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        public string name;
        public int handle;
        public bool loaded = true;
        public Scene Handle => new(this);
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) => this.data = data;

        public int handle => data?.handle ?? 0;
        public bool IsValid() => data != null;

        public GameObject[] GetRootGameObjects()
        {
            SceneData scene = data;
            return scene == null ? Array.Empty<GameObject>() : Runtime.SceneObjects().Where(g => g.sceneData == scene && g.transform.parent == null).ToArray();
        }

        public bool Equals(Scene other) => data == other.data;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
    }

    public static class SceneManager
    {
        private static int nextHandle;
        private static readonly List<SceneData> scenes = new();
        internal static SceneData activeSceneData = NewScene("Startup");
        internal static readonly SceneData DontDestroyOnLoadScene = new() { name = "DontDestroyOnLoad", handle = -1 };

        /// <summary>Builders of a scene's content by scene name (the stand-in for the scene files).</summary>
        public static readonly Dictionary<string, Action<Scene>> sceneContents = new();

        /// <summary>Builders that run for every scene before the named one (the host game's common
        /// objects).</summary>
        public static readonly List<Action<Scene>> commonContents = new();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        private static SceneData NewScene(string name)
        {
            var data = new SceneData { name = name, handle = ++nextHandle };
            scenes.Add(data);
            return data;
        }

        public static Scene GetActiveScene() => activeSceneData.Handle;
        public static Scene GetSceneByName(string name) => scenes.LastOrDefault(s => s.loaded && s.name == name)?.Handle ?? default;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        /// <summary>Loads at once: the content is built, it wakes, then the events are raised.</summary>
        public static Scene LoadScene(string sceneName, LoadSceneMode mode)
        {
            Scene old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in scenes.Where(s => s.loaded).ToArray())
                {
                    Runtime.Unload(s);
                    s.loaded = false;
                    sceneUnloaded?.Invoke(s.Handle);
                }
                Runtime.FlushDestroys();
            }

            SceneData data = NewScene(sceneName);
            SceneData previous = activeSceneData;
            activeSceneData = data;
            Runtime.loadingScene = true;
            try
            {
                foreach (var build in commonContents.ToArray()) build(data.Handle);
                if (sceneContents.TryGetValue(sceneName, out var content)) content(data.Handle);
            }
            finally
            {
                Runtime.loadingScene = false;
            }
            foreach (var root in data.Handle.GetRootGameObjects()) Runtime.Activate(root);
            if (mode == LoadSceneMode.Additive) activeSceneData = previous;

            if (mode == LoadSceneMode.Single) Raise(activeSceneChanged, old, data.Handle);
            Raise(sceneLoaded, data.Handle, mode);
            return data.Handle;
        }

        /// <summary>Calls each listener; as in the engine, a listener's exception is logged and the
        /// others still run.</summary>
        private static void Raise<T1, T2>(Action<T1, T2> handlers, T1 a, T2 b)
        {
            if (handlers == null) return;
            foreach (Action<T1, T2> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(a, b);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

    }
}
