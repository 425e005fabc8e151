/*
 * Drives the liquid plug-in's sample scripts and debug tools with scripted mouse input. The scene
 * wrapper adds a button release and a frame, and press and release each run one frame, so checks
 * right after them see that frame's handling. Pointer positions are screen pixels, taken from the
 * screen centre or projected from world points through Camera.main. The later tests cover
 * buoyancy, the colour game's debug button and a test bed that survives scene loads.
 */
using System.Collections.Generic;
using FrameWork;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The liquid plug-in's sample scripts and the debug tools (J42), driven by the mouse.
    /// </summary>
    public class SampleTests : LiquidWorldTests
    {
        /// <summary>
        /// Hides the inherited scene so these tests start with the left button up and a frame
        /// already run. The first press is then a change from up to down.
        /// </summary>
        new static void scene(System.Action build)
        {
            LiquidWorldTests.scene(build);
            Player.MouseButton(0, false);
            Player.Frame();
        }

        static void press(Vector3 screen)
        {
            Player.Mouse(screen);
            Player.MouseButton(0, true);
            Player.Frame();
        }

        static void release()
        {
            Player.MouseButton(0, false);
            Player.Frame();
        }

        /// <summary>
        /// Returns the screen centre offset by dx and dy pixels. On an 800 by 600 screen,
        /// centre(50, 20) is (450, 320, 0).
        /// </summary>
        static Vector3 centre(float dx = 0, float dy = 0)
        {
            return new Vector3(Screen.width / 2f + dx, Screen.height / 2f + dy, 0);
        }

        [Fact]
        public void J42_taps_toggle_the_pump_and_the_spawner_and_the_acid_spray_follows_the_pointer_while_pressed()
        {
            taptogglepump pump = null;
            taptogglespawner spawner = null;
            sprayacid spray = null;
            scene(() =>
            {
                GameObject accelerator = new GameObject("accelerator", typeof(LPFixtureBox));
                accelerator.transform.position = new Vector3(-20, 0, 0);
                pump = accelerator.AddComponent<taptogglepump>();
                pump.pump = accelerator.AddComponent<LPParticleAccelerator>();
                GameObject tap = new GameObject("tap");
                tap.transform.position = new Vector3(20, 0, 0);
                spawner = tap.AddComponent<taptogglespawner>();
                spawner.spawner = tap.AddComponent<LPParticleSpawner>();
                spawner.spawner.ParticleSystemImIn = 1;
                GameObject nozzle = new GameObject("nozzle");
                spray = nozzle.AddComponent<sprayacid>();
                spray.target = nozzle;
                spray.spawner = nozzle.AddComponent<LPParticleSpawner>();
                spray.spawner.ParticleSystemImIn = 2;
            });
            // One particle sits in system 0 on the accelerator at x -20. Its upward velocity later
            // shows the pump running.
            LPAPIParticles.CreateParticleInSystem(world.getParticle(0).GetPtr(), 0, -20, 0, 0, 0, 0, 0, 255, 255, 0);
            // A tap off centre turns on both the pump and the spawner. While the button is held,
            // the spray target jumps to the world point under the pointer.
            press(centre(50, 20));
            Assert.True(pump.pump.Active);
            Vector3 aim = Camera.main.ScreenToWorldPoint(centre(50, 20));
            Assert.Equal(aim, spray.target.transform.position);
            // Over four held frames, the test expects at least four spray particles, the newest
            // exactly at the pointer with z 0, and at least four spawned in system 1.
            Player.Frame(4);
            Assert.True(world.getParticle(0).Particles[0].Velocity.y > 0);
            int sprayed = world.getParticle(2).Particles.Count;
            Assert.True(sprayed >= 4);
            Assert.Equal(new Vector3(aim.x, aim.y, 0), world.getParticle(2).Particles[sprayed - 1].Position);
            int spawned = world.getParticle(1).Particles.Count;
            Assert.True(spawned >= 4);
            // Across the release frame and three more, the spray adds just one particle, while the
            // spawner started by the tap keeps adding.
            release();
            Player.Frame(3);
            Assert.Equal(sprayed + 1, world.getParticle(2).Particles.Count);
            Assert.True(world.getParticle(1).Particles.Count > spawned);

            // A second tap at the centre switches the pump and spawner off. pushed and stopped are
            // read after that tap, so the unchanged velocity and count over three frames show that
            // neither keeps acting.
            press(centre());
            release();
            int stopped = world.getParticle(1).Particles.Count;
            Vector3 pushed = world.getParticle(0).Particles[0].Velocity;
            Player.Frame(3);
            Assert.False(pump.pump.Active);
            Assert.Equal(pushed, world.getParticle(0).Particles[0].Velocity);
            Assert.Equal(stopped, world.getParticle(1).Particles.Count);
        }

        [Fact]
        public void J42_buoyancy_lifts_a_slime_with_more_liquid_round_it_than_itself()
        {
            LPParticleGroupCircle slime = null;
            scene(() =>
            {
                // The slime is initialised into system 0 while the scene is built, so its particle
                // count is known before any frame, and it stays at rest while no liquid is near.
                slime = new GameObject("slime").AddComponent<LPParticleGroupCircle>();
                slime.Radius = 0.1f;
                slime.Initialise(world.getParticle(0));
                slime.gameObject.AddComponent<Buoyance>().slime = slime;
            });
            int own = slime.GetParticleCount();
            Assert.True(own > 0);
            Player.Frame(2);
            Assert.All(world.getParticle(0).Particles, p => Assert.Equal(Vector3.zero, p.Velocity));
            // Stacks own + 3 particles of system 1 in a column at x 0.5, from y -0.5 upward in
            // 0.05 steps. With own 5, that is eight particles up to y -0.15, three more than the
            // slime; the test then expects every slime particle to move straight up.
            for (int i = 0; i < own + 3; i++)
            {
                LPAPIParticles.CreateParticleInSystem(world.getParticle(1).GetPtr(), 0, 0.5f, -0.5f + i * 0.05f, 0, 0, 0, 0, 255, 255, 0);
            }
            Player.Frame();
            Assert.All(world.getParticle(0).Particles, p => Assert.True(p.Velocity.y > 0 && p.Velocity.x == 0));
        }

        /// <summary>
        /// Passes when the points lie within 1e-4 of each other, and reports both points otherwise.
        /// </summary>
        static void near(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 1e-4f, expected + " != " + actual);
        }

        [Fact]
        public void J42_the_mouse_joint_samples_follow_the_pointer_the_query_finds_the_pressed_body_and_buttons_spawn_while_held()
        {
            Movemanipulator manipulator = null;
            MouseQueryWorldForBody query = null;
            TouchManager touch = null;
            LPBody crate = null;
            PartButton button = null;
            scene(() =>
            {
                GameObject grip = new GameObject("grip");
                manipulator = grip.AddComponent<Movemanipulator>();
                manipulator.mj = grip.AddComponent<LPJointMouse>();
                // The 2 by 2 crate at x 3 covers x 2..4 and y -1..1. It is initialised now so the
                // body query can find it on the first press.
                crate = new GameObject("crate", typeof(LPFixtureBox)).AddComponent<LPBody>();
                crate.transform.position = new Vector3(3, 0, 0);
                crate.GetComponent<LPFixtureBox>().Size = new Vector2(2, 2);
                crate.Initialise(world);
                query = new GameObject("query").AddComponent<MouseQueryWorldForBody>();
                GameObject ladle = new GameObject("ladle");
                ladle.transform.position = new Vector3(0, 0, 5);
                touch = new GameObject("touch").AddComponent<TouchManager>();
                touch.ladle = ladle.AddComponent<MoveLadle>();
                touch.ladle.mj = ladle.AddComponent<LPJointMouse>();
                GameObject pad = new GameObject("pad", typeof(SpriteRenderer), typeof(BoxCollider2D));
                pad.transform.position = new Vector3(-4, -3, 0);
                button = pad.AddComponent<PartButton>();
                button.Spawner = pad.AddComponent<LPParticleSpawner>();
            });
            // The camera stays still, as while a ladle is dragged, so the pointer's drags do not pan it.
            EventManager.dispatchEvent(EventID.EV_CAMER_PAUSE);
            // (3.5, 0.5) lies inside the crate. The test expects the ladle to follow the pointer
            // in x and y while keeping its z of 5.
            Vector3 onCrate = Camera.main.WorldToScreenPoint(new Vector3(3.5f, 0.5f, 0));
            press(onCrate);
            Assert.Same(crate, query.ClickedBody);
            near(new Vector3(3.5f, 0.5f, 0), manipulator.transform.position);
            near(new Vector3(3.5f, 0.5f, 5), touch.ladle.transform.position);
            Assert.False(button.On);
            // Dragging to (-2, 1) keeps the crate selected and moves the manipulator with the
            // pointer. The release then clears the selection.
            Player.Mouse(Camera.main.WorldToScreenPoint(new Vector3(-2, 1, 0)));
            Player.Frame();
            Assert.Same(crate, query.ClickedBody);
            near(new Vector3(-2, 1, 0), manipulator.transform.position);
            release();
            Assert.Null(query.ClickedBody);

            // Pressing the pad at (-4, -3) should turn the button on and grey it, while the ladle
            // stays at the last drag point, (-2, 1, 5).
            press(Camera.main.WorldToScreenPoint(new Vector3(-4, -3, 0)));
            Assert.True(button.On);
            Assert.Equal(Color.gray, button.GetComponent<SpriteRenderer>().color);
            near(new Vector3(-2, 1, 5), touch.ladle.transform.position);
            // Three held frames should spawn at least three particles in system 0. The release
            // turns the button off and white again.
            Player.Frame(3);
            Assert.True(world.getParticle(0).Particles.Count >= 3);
            release();
            Assert.False(button.On);
            Assert.Equal(Color.white, button.GetComponent<SpriteRenderer>().color);
            EventManager.dispatchEvent(EventID.EV_CAMER_RESUME);
        }

        [Fact]
        public void J42_the_colour_game_debug_button_wins_the_game_and_opens_its_gate()
        {
            GateEvent gate = null;
            scene(() =>
            {
                GameObject puzzle = new GameObject("puzzle");
                gate = child(child(puzzle, "gate"), "Gate", typeof(BoxCollider2D), typeof(LPFixtureBox)).AddComponent<GateEvent>();
                GameObject go = child(puzzle, "colorgame");
                GameObject edge = child(go, "checkEdge");
                child(edge, "trigger", typeof(LPFixtureBox));
                child(edge, "container", typeof(BoxCollider2D));
                ColorGame game = go.AddComponent<ColorGame>();
                // No targets are configured. showUI puts up the debug button, and pressing it by
                // its label with one frame run should open the gate.
                game.configs = new ColorConfig[0];
                game.showUI = true;
            });
            Assert.False(gate.IsOpen);
            Player.Press("完成颜色挑战");
            Player.Frame();
            Assert.True(gate.IsOpen);
        }

        [Fact]
        public void J42_the_test_bed_stays_across_scenes_and_the_debug_tools_pick_every_item_and_draw_their_panels()
        {
            List<object> picked = new List<object>();
            PickItemEvent vase = null;
            ItemTests.bar();
            scene(() =>
            {
                // Collects the payloads of event 100. With autoPick and testPick set, the test
                // expects the vase to be picked once by the time scene(...) returns, with no
                // further pick in the frames after.
                EventManager.addAction(100, o => picked.Add(o));
                new GameObject("testbed").AddComponent<TestBedManager>();
                vase = new GameObject("vase", typeof(BoxCollider2D)).AddComponent<PickItemEvent>();
                vase.itemID = 5;
                ItemTest test = new GameObject("itemtest").AddComponent<ItemTest>();
                test.autoPick = true;
                test.testPick = true;
                new GameObject("targetdirection").AddComponent<TargetDirection>().owner = test.transform;
                new GameObject("gate", typeof(BoxCollider2D)).AddComponent<TransmitGate>();
                ABootStrap.GetInstance<BootStrap>().CameraView.showGUI = true;
            });
            Assert.Equal(new object[] { vase }, picked);
            // Captures console output over three frames in which the GUI panels draw. finally puts
            // the old writer back even if a frame throws, and the captured log must not mention an
            // exception.
            System.IO.StringWriter log = new System.IO.StringWriter();
            System.IO.TextWriter console = System.Console.Out;
            System.Console.SetOut(log);
            try
            {
                Player.Frame(3);
            }
            finally
            {
                System.Console.SetOut(console);
            }
            Assert.DoesNotContain("Exception", log.ToString());
            Assert.Single(picked);
            // After 60 more frames, loading an empty scene must leave the test bed in place. It is
            // destroyed afterwards so it does not carry into later tests.
            Player.Frame(60);
            Stage.load(() => { });
            Player.Frame();
            Assert.NotNull(GameObject.Find("testbed"));
            Object.Destroy(GameObject.Find("testbed"));
        }
    }
}
