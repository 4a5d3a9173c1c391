// Stand-in for UnityEngine.SceneManagement: scenes are builders registered by name in build order;
// loading one destroys the objects of the scene left (not those kept by DontDestroyOnLoad),
// runs the builder and raises sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal int handle;
        public string name => handle > 0 ? SceneManager.names[handle - 1] : handle < 0 ? "DontDestroyOnLoad" : "";
        public bool IsValid() => handle != 0;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public bool Equals(Scene other) => handle == other.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static readonly List<string> names = new List<string>();
        static readonly List<Action> builders = new List<Action>();
        internal static int activeHandle;
        static (int handle, AsyncOperation operation)? pending;
        static int pendingFrames;
        internal static Scene DontDestroyScene => new Scene { handle = -1 };

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCountInBuildSettings => names.Count;

        /// <summary>Registers a scene's builder; the order of registration is the build order.</summary>
        public static void Register(string name, Action builder)
        {
            names.Add(name);
            builders.Add(builder);
        }

        public static Scene GetActiveScene() => new Scene { handle = activeHandle };
        public static Scene GetSceneByName(string name)
        {
            int i = names.IndexOf(name);
            return i >= 0 && activeHandle == i + 1 ? new Scene { handle = i + 1 } : default;
        }
        /// <summary>
        /// Any registered index gives a valid scene here, loaded or not. Unity returns an invalid
        /// Scene for a build index that is not loaded.
        /// </summary>
        public static Scene GetSceneByBuildIndex(int index) => index >= 0 && index < names.Count ? new Scene { handle = index + 1 } : default;

        static int Handle(string name)
        {
            int i = names.IndexOf(name);
            if (i < 0) throw new ArgumentException($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
            return i + 1;
        }

        public static void LoadScene(string sceneName) => LoadScene(Handle(sceneName) - 1);
        /// <summary>
        /// The mode is ignored, so an Additive load also replaces the current scene. Unity keeps
        /// the scenes already loaded.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) { pending = (sceneBuildIndex + 1, null); pendingFrames = 0; }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(Handle(sceneName) - 1);
        /// <summary>
        /// As with LoadScene, Additive is treated here as Single.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            bool done = false;
            var op = new SceneLoad();
            op.done = () => done;
            op.finish = () => done = true;
            pending = (sceneBuildIndex + 1, op);
            pendingFrames = SceneLoad.Frames;
            return op;
        }

        class SceneLoad : AsyncOperation
        {
            internal const int Frames = 6;
            internal Action finish;
            public override float progress => isDone ? 1 : 0.9f * (Frames - pendingFrames) / Frames;
        }

        /// <summary>Called by the player at the start of each frame: carries out a load that is due.</summary>
        internal static void Update()
        {
            if (pending == null) return;
            var (handle, op) = pending.Value;
            if (pendingFrames > 0) { pendingFrames--; return; }
            if (op != null && !op.allowSceneActivation) return;
            pending = null;
            Load(handle);
            if (op != null) { ((SceneLoad)op).finish(); op.RaiseCompleted(); }
        }

        /// <summary>Loads a scene at once: the first load of the program, and tests.</summary>
        public static void Load(string name) => Load(Handle(name));

        static void Load(int handle)
        {
            foreach (var go in GameObject.all.Where(g => g && g.transform.parent == null && g.scene.handle != -1).Reverse().ToList())
                Player.DestroyNow(go);
            activeHandle = handle;
            Player.Build(builders[handle - 1]);
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }
    }
}
