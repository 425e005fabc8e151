/*
 * Drives one DWSceneManager through a chain of scene loads from a new game, with two frames after
 * each so the load can finish, and checks which scene is active and how the manager and BootStrap
 * classify and wire it.
 */
using FrameWork;
using UIFrameWork;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class SceneTests
    {
        [Fact]
        public void J09_scene_loads_run_the_scene_setup_and_answer_for_the_loaded_scene()
        {
            DWSceneManager scenes = SaveTests.newGame(saveType.NONE);
            BootStrap boot = ABootStrap.GetInstance<BootStrap>();

            // Both flags are set by hand so the assert after the load shows that loadScene clears
            // them.
            boot.inReloading = true;
            ResumeManager.Instance.forbidSave = true;
            scenes.loadScene("Chapter0");
            Player.Frame(2);
            Assert.Equal("Chapter0", SceneManager.GetActiveScene().name);
            Assert.False(boot.inReloading || ResumeManager.Instance.forbidSave);
            Assert.Same(Object.FindObjectOfType<CameraView>(), boot.CameraView);
            Assert.False(scenes.isLogoScene || scenes.isLastScene() || scenes.isExtraGameScene);

            scenes.LoadNextScene();
            Player.Frame(2);
            Assert.Equal("Chapter1", SceneManager.GetActiveScene().name);
            Assert.True(scenes.isLastScene());

            CameraView before = boot.CameraView;
            scenes.reLoadScene();
            Player.Frame(2);
            Assert.Equal("Chapter1", SceneManager.GetActiveScene().name);
            // Unity's == reports a destroyed object as null, so this checks that the reload
            // discarded the old CameraView while BootStrap got a new one.
            Assert.True(before == null);
            Assert.NotNull(boot.CameraView);

            // Chapter1 counts as the last scene, so the next load is expected to wrap back to
            // Chapter0.
            scenes.LoadNextScene();
            Player.Frame(2);
            Assert.Equal("Chapter0", SceneManager.GetActiveScene().name);

            scenes.loadScene("FCGame");
            Player.Frame(2);
            Assert.True(scenes.isExtraGameScene);

            scenes.loadScene("Logo2");
            Player.Frame(2);
            Assert.True(scenes.isLogoScene);
            Assert.True(Object.FindObjectOfType<LogoView>().gameObject.activeInHierarchy);
            Assert.Equal(WindowID.WindowID_Logo, ViewManager.GetInstance().localWindowID);
        }
    }
}
