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
    /// Test helper: a data folder of its own, the game started from its Logo scene, and a fresh
    /// scene for each test with the canvas and camera that every scene holds.
    /// </summary>
    static class Stage
    {
        static int _scenes;

        static Stage()
        {
            string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
        }

        /// <summary>
        /// The game as the player starts it: the Logo scene, where BootStrap wakes and stays.
        /// </summary>
        public static void start()
        {
            Example.StartScene.register();
            if (ABootStrap.GetInstance<BootStrap>() != null)
            {
                // back to the title as the game goes there, so DWSceneManager knows the scene
                Singleton<DWSceneManager>.Instance.loadScene(Example.StartScene.Logo);
            }
            else
            {
                SceneManager.LoadScene(Example.StartScene.Logo);
            }
            Player.Frame(10);
        }

        /// <summary>
        /// A scene of the test's own, after the game has started.
        /// </summary>
        public static void load(Action build)
        {
            if (ABootStrap.GetInstance<BootStrap>() == null)
            {
                start();
            }
            string name = "Test" + (++_scenes);
            Player.Scenes[name] = () =>
            {
                Example.StartScene.makeCanvas();
                Example.StartScene.makeCamera().AddComponent<CameraView>();
                build();
            };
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

    /// <summary>
    /// Base of the tests whose scenes hold the liquid world.
    /// </summary>
    public abstract class LiquidWorldTests
    {
        protected static LPManager world;

        protected static void scene(Action build)
        {
            Stage.load(() =>
            {
                world = new GameObject("LPManager").AddComponent<LPManager>();
                build();
            });
        }

        protected static GameObject child(GameObject parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name, components);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
