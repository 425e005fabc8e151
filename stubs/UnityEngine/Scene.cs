// Engine stand-in: scene loading. A scene is whatever the host registered in UnityEngine.StandIn.Player.Scenes under
// its name; its build index is its place in that registry. Loading destroys the scene's objects (DontDestroyOnLoad
// ones stay), runs the builder, then sends OnLevelWasLoaded(index) to every behaviour.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene _active = new Scene { name = "", buildIndex = -1 };
        static string _pending;
        static AsyncOperation _pendingOp;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCountInBuildSettings { get { return StandIn.Player.Scenes.Count; } }

        public static Scene GetActiveScene() { return _active; }

        public static void LoadScene(string sceneName) { request(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { request(nameOf(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { request(sceneName); return _pendingOp; }

        static string nameOf(int index)
        {
            if (index < 0 || index >= StandIn.Player.Scenes.Count) throw new ArgumentException("Scene index " + index + " is not in the build");
            return StandIn.Player.Scenes.Keys.ElementAt(index);
        }

        static void request(string sceneName)
        {
            if (!StandIn.Player.Scenes.ContainsKey(sceneName)) throw new ArgumentException("Scene '" + sceneName + "' is not in the build");
            _pending = sceneName;
            _pendingOp = new AsyncOperation();
            if (!Engine.inFrame) loadPending();
        }

        /// <summary>A load asked for during a frame happens when the frame ends, as in Unity.</summary>
        internal static void loadPending()
        {
            if (_pending == null) return;
            string sceneName = _pending;
            AsyncOperation op = _pendingOp;
            _pending = null;
            Engine.unloadScene();
            int index = StandIn.Player.Scenes.Keys.ToList().IndexOf(sceneName);
            _active = new Scene { name = sceneName, buildIndex = index };
            Time.levelLoadTime = Time.time;
            StandIn.Player.Scenes[sceneName]();
            op.isDone = true;
            Engine.levelLoaded(index);
            sceneLoaded?.Invoke(_active, LoadSceneMode.Single);
        }
    }
}
