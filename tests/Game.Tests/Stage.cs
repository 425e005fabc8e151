using System;
using System.IO;
using FrameWork;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Test helper: a data folder of its own, a fresh scene for each test, and the bootstrap that
    /// the game keeps across scenes.
    /// </summary>
    static class Stage
    {
        static int _scenes;

        static Stage()
        {
            string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
        }

        public static void load(Action build)
        {
            string name = "Test" + (++_scenes);
            Player.Scenes[name] = build;
            SceneManager.LoadScene(name);
        }

        /// <summary>
        /// An object whose components are added in order, on an active GameObject.
        /// </summary>
        public static GameObject make(string name, params Type[] components)
        {
            return new GameObject(name, components);
        }
    }
}

namespace Game.Tests
{
    /// <summary>
    /// Test helper: until Game.BootStrap joins the build, the frame pump that ABootStrap gives
    /// (EventManager.update, Timer.update) comes from this plain subclass.
    /// </summary>
    public class Boot : ABootStrap
    {
        protected override void registerController() { }
        protected override void loadConfig() { }
        protected override void initDB() { }

        public static void ensure()
        {
            if (GetInstance<ABootStrap>() == null)
            {
                new GameObject("BootStrap").AddComponent<Boot>();
            }
        }
    }
}
