/*
 * Starts the game through Stage.start and checks the state the title screen is left in: no
 * exception text in the console output, controllers registered, a config file written, and the
 * Logo window shown with its buttons.
 */
using System.IO;
using FrameWork;
using UIFrameWork;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void J01_start_loads_the_logo_scene_and_shows_the_title_menu()
        {
            StringWriter log = new StringWriter();
            System.IO.TextWriter console = System.Console.Out;
            // Console output is captured during start and restored in finally, so even a throwing
            // start leaves later tests writing to the real console.
            System.Console.SetOut(log);
            try
            {
                Stage.start();
            }
            finally
            {
                System.Console.SetOut(console);
            }

            Assert.DoesNotContain("Exception", log.ToString());

            Assert.NotNull(EventManager.getController<ItemController>());
            Assert.NotNull(EventManager.getController<CameraController>());
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "config.dat")));
            Assert.True(Singleton<DWSceneManager>.Instance.isLogoScene);
            LogoView title = Object.FindObjectOfType<LogoView>();
            Assert.Equal(WindowID.WindowID_Logo, ViewManager.GetInstance().localWindowID);
            Assert.True(title.gameObject.activeInHierarchy);
            Assert.True(title.gameObject.F<UIButton>("options").interactable);
            Assert.False(title.gameObject.F<UIButton>("continue").interactable);
            Assert.Contains("window WindowID_Logo", Example.Program.screen());
        }
    }
}
