// Stand-in for Unity's UnityEngine.SceneManagement: scenes are built in code by builders the host registers by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager {
        class SceneData { public int handle; public string name; }
        internal const int DontDestroyHandle = -1;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<SceneData> scenes = new List<SceneData>();
        static int nextHandle = 1, activeHandle, buildingHandle;

        // Stand-in: registers the code that builds a scene's objects (objects it creates belong to that scene).
        public static void RegisterScene(string name, Action builder) { builders[name] = builder; }

        // The scene new objects go to: the one being built, else the active one.
        internal static int CurrentHandle {
            get {
                if (buildingHandle != 0) return buildingHandle;
                if (activeHandle == 0) activeHandle = NewScene("").handle;
                return activeHandle;
            }
        }
        static SceneData NewScene(string name) {
            var s = new SceneData { handle = nextHandle++, name = name };
            scenes.Add(s);
            return s;
        }
        internal static void ResetState() {
            scenes.Clear();
            activeHandle = buildingHandle = 0;
        }

        // As in Unity, the load happens at the start of the next frame.
        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) {
            if (!builders.ContainsKey(sceneName)) {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
                return null;
            }
            var op = new AsyncOperation();
            op.activate = () => Load(sceneName, mode);
            Engine.pendingOps.Add(op);
            return op;
        }

        /// <summary>
        /// Here even the only loaded scene can be unloaded, which Unity refuses. With duplicate
        /// names, the latest loaded scene is picked.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName) {
            var s = scenes.LastOrDefault(x => x.name == sceneName);
            if (s == null) { Debug.LogError("Scene to unload is invalid"); return null; }
            var op = new AsyncOperation();
            op.activate = () => Unload(s);
            Engine.pendingOps.Add(op);
            return op;
        }

        static void Load(string name, LoadSceneMode mode) {
            if (mode == LoadSceneMode.Single)
                foreach (var s in scenes.ToArray()) Unload(s);
            var data = NewScene(name);
            if (mode == LoadSceneMode.Single || activeHandle == 0) activeHandle = data.handle;
            int previous = buildingHandle;
            buildingHandle = data.handle;
            try { builders[name](); } finally { buildingHandle = previous; }
        }

        static void Unload(SceneData s) {
            foreach (var g in Engine.LiveObjects().Where(g => g.transform.parent == null && g.sceneHandle == s.handle).ToArray())
                Engine.DestroyNow(g);
            scenes.Remove(s);
            if (activeHandle == s.handle) activeHandle = scenes.Select(x => x.handle).FirstOrDefault();
        }
    }
}
