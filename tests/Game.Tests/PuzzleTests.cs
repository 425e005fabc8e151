/*
 * Builds three puzzle scenes on the shared liquid world and checks them frame by frame. The colour
 * test pours tinted particles into system 1 through pour, aimed at targets made by target, and
 * expects the targets to match in their listed order before the gate opens. The ring test places
 * rings built by ring against a pillar's two chain segments. The arcade test raises a ball with
 * repeated events, then lets the handheld take the long shape and watches which liquid system
 * refills after exit.
 */
using System.Collections.Generic;
using FrameWork;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The puzzles (J25): colour mixing, ring toss, the arcade dragon ball and the GameBoy prop.
    /// </summary>
    public class PuzzleTests : LiquidWorldTests
    {
        /// <summary>
        /// Adds count particles to the system in a row, 0.01 apart along x from at, with alpha
        /// fixed at 255. Colour channels are scaled from 0..1 to 0..255 and truncated, so Color(1,
        /// 0.5f, 0) becomes 255, 127, 0.
        /// </summary>
        static void pour(int system, Vector2 at, Color color, int count)
        {
            for (int i = 0; i < count; i++)
            {
                LPAPIParticles.CreateParticleInSystem(world.getParticle(system).GetPtr(), 0, at.x + i * 0.01f, at.y, 0, 0,
                    (int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255), 255, 0);
            }
        }

        /// <summary>
        /// Builds one colour target under game: a targetColor sprite tinted with the wanted colour,
        /// a progress sprite that starts black and a ring mesh. The returned config points at that
        /// child and has no lose colours. The colour test expects the progress sprite to turn white
        /// once the target matches.
        /// </summary>
        static ColorConfig target(GameObject game, string name, Color color)
        {
            GameObject go = child(game, name);
            child(go, "targetColor", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().color = color;
            child(go, "progress", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().color = Color.black;
            child(go, "ring", typeof(MeshRenderer));
            ColorConfig config = new ColorConfig();
            config.target = go;
            config.name = name;
            config.loseColors = new Color[0];
            return config;
        }

        [Fact]
        public void J25_the_colour_game_matches_three_mixed_colours_one_by_one_and_opens_its_gate()
        {
            ColorGame game = null;
            GateEvent gate = null;
            scene(() =>
            {
                GameObject puzzle = new GameObject("puzzle");
                gate = child(child(puzzle, "gate"), "Gate", typeof(BoxCollider2D), typeof(LPFixtureBox)).AddComponent<GateEvent>();
                GameObject go = child(puzzle, "colorgame");
                // The trigger sits 5 units above checkEdge, where the white particles are poured.
                // The 4 by 4 container at checkEdge spans -2..2, so the coloured pours at y 0 and
                // 0.5 land inside it.
                child(child(go, "checkEdge"), "trigger", typeof(LPFixtureBox)).transform.localPosition = new Vector3(0, 5, 0);
                go.transform.Find("checkEdge").gameObject.AddComponent<BoxCollider2D>();
                child(go.transform.Find("checkEdge").gameObject, "container", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(4, 4);
                game = go.AddComponent<ColorGame>();
                // The pours below pair red with yellow, then red with blue, then green with blue,
                // and the test expects orange, purple and teal to succeed in that sequence.
                game.configs = new[] { target(go, "orange", new Color(1, 0.5f, 0)), target(go, "purple", new Color(0.5f, 0, 0.5f)), target(go, "teal", new Color(0, 0.4f, 0.4f)) };
            });
            Player.Frame();
            LPParticleSystem paint = world.getParticle(1);
            // The two white particles take indices 0 and 1. The later RemoveRange(2, 10) therefore
            // clears the ten mixed ones (5 + 5) from the previous round and keeps these.
            pour(1, new Vector2(0, 5), Color.white, 2);
            pour(1, Vector2.zero, Color.red, 5);
            pour(1, new Vector2(0, 0.5f), Color.yellow, 5);
            // Waits through the trigger time in physics steps, rounded up, plus two spare frames.
            // With a triggerTime of 0.3 and a fixedDeltaTime of 0.125, that is 2.4 rounded to 3,
            // plus 2, giving 5 frames.
            int wait = (int)System.Math.Ceiling(ABootStrap.GetInstance<BootStrap>().triggerTime / Time.fixedDeltaTime) + 2;
            Player.Frame(wait);
            Assert.True(game.configs[0].Successful);
            Assert.False(game.configs[1].Successful || game.configs[2].Successful);
            Assert.Equal(Color.white, game.configs[0].ProgressRender.color);
            Assert.Equal("Colour matched!", UIManager.instance.ErrorMsg.GetComponentInChildren<Text>(true).text);

            paint.Particles.RemoveRange(2, 10);
            pour(1, Vector2.zero, Color.red, 5);
            pour(1, new Vector2(0, 0.5f), Color.blue, 5);
            // After the first match, the test expects the next target to register within a single
            // frame.
            Player.Frame();
            Assert.True(game.configs[1].Successful);
            Assert.False(gate.IsOpen);
            paint.Particles.RemoveRange(2, 10);
            pour(1, Vector2.zero, Color.green, 5);
            pour(1, new Vector2(0, 0.5f), Color.blue, 5);
            Player.Frame();
            Assert.True(game.configs[2].Successful);
            Assert.True(gate.IsOpen);
            Assert.Equal("The gate is open.", UIManager.instance.ErrorMsg.GetComponentInChildren<Text>(true).text);
        }

        [Fact]
        public void J25_the_ring_game_opens_its_gate_once_every_ring_sits_on_a_pillar()
        {
            RingGame rings = null;
            GameObject late = null;
            GateEvent gate = null;
            scene(() =>
            {
                GameObject go = new GameObject("ringgame");
                // The object stays inactive while RingGame and its fields are set. Its start-up
                // code then runs on SetActive(true) below, with pillar, rings and gate already
                // assigned.
                go.SetActive(false);
                rings = go.AddComponent<RingGame>();
                GameObject pillar = child(go, "pillar");
                // The pillar sits at x 10. Its two vertical chain segments, at local x 0 and 3,
                // end up at world x 10 and 13, each spanning y -1..1.
                pillar.transform.localPosition = new Vector3(10, 0, 0);
                pillar.AddComponent<LPFixtureChainShape>().pointsList = new List<Vector3> { new Vector3(0, -1), new Vector3(0, 1) };
                pillar.AddComponent<LPFixtureChainShape>().pointsList = new List<Vector3> { new Vector3(3, -1), new Vector3(3, 1) };
                rings.pillar = pillar;
                late = ring(go, new Vector3(20, 5, 0));
                // The first ring starts on the first segment at (10, 0.5), while late starts at
                // (20, 5), clear of both segments.
                rings.rings = new List<GameObject> { ring(go, new Vector3(10, 0.5f, 0)), late };
                gate = child(go, "gate", typeof(BoxCollider2D), typeof(LPFixtureBox)).AddComponent<GateEvent>();
                gate.canClick = true;
                rings.gate = gate;
                go.SetActive(true);
            });
            Player.Frame();
            // Click is switched off after start-up. With late still away, the gate must not
            // respond even after openSlug and three frames.
            gate.disableClick();
            EventManager.dispatchEvent(Event_ID.openSlug);
            Player.Frame(3);
            Assert.False(gate.CanResponce);
            // (13, -0.5) puts late over the second segment. One frame later the gate responds and
            // the ring game turns inactive.
            late.transform.position = new Vector3(13, -0.5f, 0);
            Player.Frame();
            Assert.True(gate.CanResponce);
            Assert.False(rings.isActive);
        }

        /// <summary>
        /// A ring is two mirrored triangles on one object, covering x -0.6..-0.4 and 0.4..0.6 and y
        /// -0.1..0.1. That leaves a 0.8 wide gap at the centre, where a pillar segment can pass.
        /// </summary>
        static GameObject ring(GameObject parent, Vector3 at)
        {
            GameObject go = child(parent, "ring", typeof(LPFixturePoly), typeof(LPFixturePoly));
            go.transform.position = at;
            LPFixturePoly[] ends = go.GetComponents<LPFixturePoly>();
            ends[0].pointsList = new List<Vector3> { new Vector3(-0.6f, 0.1f), new Vector3(-0.4f, 0.1f), new Vector3(-0.5f, -0.1f) };
            ends[1].pointsList = new List<Vector3> { new Vector3(0.6f, 0.1f), new Vector3(0.4f, 0.1f), new Vector3(0.5f, -0.1f) };
            return go;
        }

        [Fact]
        public void J25_the_arcade_raises_the_dragon_ball_and_the_gameboy_takes_the_long_shape_and_plays()
        {
            ArcadeView arcade = null;
            SimpleTetris gameboy = null;
            GameObject longshape = null;
            PickItemEvent ball = null;
            scene(() =>
            {
                GameObject go = new GameObject("arcade");
                GameObject star = child(go, "1starball");
                child(star, "target").transform.localPosition = new Vector3(0, 8, 0);
                ball = child(child(star, "bg"), "Item_1starball", typeof(BoxCollider2D)).AddComponent<PickItemEvent>();
                arcade = go.AddComponent<ArcadeView>();
                // The target child puts the ball's end height at y 8. With ttimes 4, the test
                // expects a climb of 2 per UP_CHAPTER_BALL event: three events give 6, and two
                // more leave it resting at 8 and pickable.
                arcade.ttimes = 4;
                GameObject box = new GameObject("gameboy");
                box.transform.position = new Vector3(30, 0, 0);
                child(child(box, "tetris_01"), "game", typeof(Animator));
                child(box, "gameBoy");
                GameObject lique = child(box, "Lique");
                child(lique, "liquid1", typeof(LPParticleGroupCircle)).GetComponent<LPParticleGroupCircle>().ParticleSystemImIn = 2;
                child(lique, "liquid7", typeof(LPParticleGroupCircle)).GetComponent<LPParticleGroupCircle>().ParticleSystemImIn = 3;
                child(child(box, "gameboy_1"), "bg", typeof(SpriteRenderer));
                child(child(box, "gameboy_7"), "bg", typeof(SpriteRenderer));
                longshape = new GameObject("long", typeof(BoxCollider2D), typeof(LPFixtureBox));
                gameboy = box.AddComponent<SimpleTetris>();
                gameboy.longshape = longshape;
                box.AddComponent<BoxCollider2D>();
            });
            List<object> entries = new List<object>();
            // Records the payloads of the entry and exit-trigger events in arrival order. The
            // entry brings null, and GAME_STOP is expected to add MiniGameType.FC second.
            EventManager.addAction((int)GameState.GAME_FC_LONG_SHAPE_ENTRY, o => entries.Add(o));
            EventManager.addAction((int)GameState.GAME_EXIT_TRIGGER, o => entries.Add(o));
            Player.Frame();
            Transform starball = arcade.transform.Find("1starball");
            for (int i = 0; i < 3; i++)
            {
                EventManager.dispatchEvent(EventID.UP_CHAPTER_BALL);
            }
            Assert.Equal(6f, starball.position.y, 4);
            Assert.False(ball.canPick);
            EventManager.dispatchEvent(EventID.UP_CHAPTER_BALL);
            EventManager.dispatchEvent(EventID.UP_CHAPTER_BALL);
            Assert.Equal(8f, starball.position.y, 4);
            Assert.True(ball.canPick);

            SpriteRenderer lit = gameboy.transform.Find("gameboy_1/bg").GetComponent<SpriteRenderer>();
            Assert.False(lit.enabled);
            // The contact should consume the long shape, remove gameboy_7's bg and enable
            // gameboy_1's bg, firing the entry event once.
            Player.Contact(gameboy.gameObject, longshape);
            Player.Frame();
            Assert.True(longshape == null && gameboy.transform.Find("gameboy_7/bg") == null);
            Assert.True(lit.enabled);
            Assert.Equal(new object[] { null }, entries);

            EventManager.dispatchEvent((int)GameState.GAME_STOP);
            Assert.Equal(MiniGameType.FC, entries[1]);
            EventManager.dispatchEvent((int)GameState.GAME_EXIT);
            // liquid1 lives in system 2 and liquid7 in system 3. After exit, both stay empty for
            // 140 frames; within 20 more frames system 3 refills while system 2 stays empty.
            Player.Frame(140);
            Assert.Empty(world.getParticle(2).Particles);
            Assert.Empty(world.getParticle(3).Particles);
            Player.Frame(20);
            Assert.Empty(world.getParticle(2).Particles);
            Assert.NotEmpty(world.getParticle(3).Particles);
        }
    }
}
