/*
 * Plays a chapter through its camera sequence by dispatching camera events and feeding mouse,
 * wheel and key input. After each step it checks the CameraView state, position and field of view.
 * Console output goes into a buffer for the whole run and is restored in finally. The last
 * assertion fails if anything written to that buffer mentions an exception.
 */
using System.IO;
using FrameWork;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class CameraTests
    {
        /// <summary>
        /// One wheel step and then one frame, so the zoom can be read right after the call.
        /// </summary>
        static void wheel(float delta)
        {
            Player.Wheel(delta);
            Player.Frame();
        }

        [Fact]
        public void J13_camera_events_drive_the_view_and_the_player_pans_and_zooms()
        {
            StringWriter log = new StringWriter();
            TextWriter console = System.Console.Out;
            // The writer is kept so that finally can restore it even when an assertion throws.
            System.Console.SetOut(log);
            try
            {
                DWSceneManager scenes = SaveTests.newGame(saveType.NONE);
                scenes.loadScene("Chapter0");
                Player.Frame(300);
                CameraView view = Object.FindObjectOfType<CameraView>();
                Assert.Equal(CameraState.DEFAULT, view.curCameraState);
                Assert.Equal(Vector3.zero, view.transform.position);
                GameObject sender = new GameObject("trigger");

                // The view switches to MOVE one frame later; 150 frames on, it is DEFAULT at (10,
                // 5, 0) with field of view 30.
                EventManager.dispatchEvent((int)GameEvent.CHECK_POINT_TOUCH, sender, "path1");
                Player.Frame();
                Assert.Equal(CameraState.MOVE, view.curCameraState);
                Player.Frame(150);
                Assert.Equal(CameraState.DEFAULT, view.curCameraState);
                Assert.Equal(new Vector3(10, 5, 0), view.transform.position);
                Assert.Equal(30f, Camera.main.fieldOfView);

                // The view moves to (5, 0, 0), which is where the drag below starts.
                EventManager.dispatchEvent((int)GameEvent.CAMERA_MASK, sender, "path1/node0,wall1");
                Player.Frame(150);
                Assert.Equal(new Vector3(5, 0, 0), view.transform.position);

                EventManager.dispatchEvent((int)GameEvent.CAMERA_GUIDE);
                Player.Frame(2);
                Assert.Equal(CameraState.GUIDEING, view.curCameraState);
                EventManager.dispatchEvent((int)GameEvent.INSIDE_MASK);
                Player.Frame(2);
                Assert.Equal(CameraState.DEFAULT, view.curCameraState);

                // dragging right moves the view left, inside the zone
                Player.Mouse(new Vector3(960, 540, 0));
                Player.MouseButton(0, true);
                Player.Frame();
                Player.Mouse(new Vector3(980, 540, 0));
                Player.Frame();
                Player.MouseButton(0, false);
                Player.Frame();
                Assert.True(view.transform.position.x < 5);
                Assert.Equal(0f, view.transform.position.y, 3);

                // Each step changes the field of view by 6. One step in takes 30 to 24; two steps
                // out from 24 end at 30, not 36, so 30 is the cap. Four steps in from 30 would
                // reach 6 but stop at 12.
                wheel(1);
                Assert.Equal(24f, Camera.main.fieldOfView);
                wheel(-1);
                wheel(-1);
                Assert.Equal(30f, Camera.main.fieldOfView);
                for (int i = 0; i < 4; i++)
                {
                    wheel(1);
                }
                Assert.Equal(12f, Camera.main.fieldOfView);

                // holding left control pans with the mouse; the view zooms, so its camera is a perspective one
                Camera.main.orthographic = false;
                Vector3 before = view.transform.position;
                Player.Key(KeyCode.LeftControl, true);
                Player.Mouse(new Vector3(960, 540, 0));
                Player.Frame();
                // With control held, the mouse moves +200 in x and +150 in y, and the view must
                // move up and to the right.
                Player.Mouse(new Vector3(1160, 690, 0));
                Player.Frame();
                Player.Key(KeyCode.LeftControl, false);
                Player.Frame();
                Assert.True(view.transform.position.x > before.x && view.transform.position.y > before.y);

                // The end event makes Chapter1 the active scene within 150 frames.
                EventManager.dispatchEvent((int)GameEvent.CAMERA_END_IDLE, sender, "end");
                Player.Frame(150);
                Assert.Equal("Chapter1", SceneManager.GetActiveScene().name);
            }
            finally
            {
                System.Console.SetOut(console);
            }
            Assert.DoesNotContain("Exception", log.ToString());
        }
    }
}
