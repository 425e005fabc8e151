/*
 * Drives four console mini-games (Tetris, a Mariobros slime game, Balloon Fight and Twinbee)
 * through win, loss, pause menu, restart and exit. It also covers the console menu scene and
 * starting a game from an item in a chapter. Most tests build a stage holding an FCGameView, clear
 * the game's id from GConfig.betaExtraGame, dispatch PLAY_EXTRA_GAME and click through the game's
 * UI while stepping frames. A win is checked by the "youwin" child being shown and the id being
 * back in betaExtraGame. After a loss or restart, a fresh instance is found again under the view.
 */
using System.Linq;
using FrameWork;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class FCGameTests
    {
        /// <summary>
        /// Builds a stage whose setup creates the FCGameView, then steps one frame so the view runs
        /// before a game is played.
        /// </summary>
        static FCGameView chapterWithConsole()
        {
            FCGameView view = null;
            Stage.load(() => view = Example.StartScene.makeFCGameView());
            Player.Frame();
            return view;
        }

        static void play(int gameId)
        {
            // Not yet won, whatever an earlier test won.
            Singleton<GConfig>.Instance.betaExtraGame.RemoveAll(id => id == gameId);
            // The game id is the only parameter of the play request; one frame lets the game open.
            EventManager.dispatchEvent((int)BootStrap.BOOTSTPAPEVENT.PLAY_EXTRA_GAME, gameId);
            Player.Frame();
        }

        static bool shown(FCGameView view, string path)
        {
            // Reads the child's own active flag, not whether its parents are active.
            return view.transform.Find(path).gameObject.activeSelf;
        }

        /// <summary>
        /// Holds the key for one frame; the release is seen on the next frame the caller steps.
        /// </summary>
        static void press(KeyCode key)
        {
            Player.Key(key, true);
            Player.Frame();
            Player.Key(key, false);
        }

        static Vector3[] piece(Transform board)
        {
            // Local positions of the four blocks of the falling piece, named piece0 to piece3 on
            // the board.
            return Enumerable.Range(0, 4).Select(i => board.Find("piece" + i).localPosition).ToArray();
        }

        static SpriteRenderer cell(Transform board, int x, int y)
        {
            // Board cells are named "x_y"; for example, 3_0 is column 3 of the bottom row.
            return board.Find(x + "_" + y).GetComponent<SpriteRenderer>();
        }

        static int filled(Transform board)
        {
            // Counts the enabled cells over the whole 10 by 20 board.
            int count = 0;
            for (int y = 0; y < 20; y++)
            {
                for (int x = 0; x < 10; x++)
                {
                    count += cell(board, x, y).enabled ? 1 : 0;
                }
            }
            return count;
        }

        [Fact]
        public void J28_single_tetris_piece_falls_moves_rotates_and_drops_and_a_full_row_clears_and_wins()
        {
            FCGameView view = chapterWithConsole();
            BaseEvent trigger = Stage.make("trigger", typeof(BaseEvent)).GetComponent<BaseEvent>();
            // Gravity is set upward first. While the game runs it must read (0, -9.8), and after
            // the game ends it must be back at (0, 9.8).
            LiquidManager.instance.LpMan.SetWorldGravity(new Vector2(0f, 9.8f));
            Example.FCGames.tetris().linesToWin = 1;
            play(Constant.ITEM_TETRIS_GAME);
            Transform game = view.transform.Find("Tetris");
            Assert.Equal(new Vector3(0f, -9.8f, 0f), LiquidManager.instance.LpMan.getWorldGravity());
            // The BaseEvent made before play reports isPause and time scale is 0 until a mode is
            // picked; continue is hidden because no game is in progress.
            Assert.True(trigger.isPause);
            Assert.Equal(0f, Time.timeScale);
            Assert.False(game.Find("TerisUI/continue").gameObject.activeSelf);

            // Single-player hides the menu and the second board; a new piece's lowest block sits
            // at y 18.
            Player.Click(game.Find("TerisUI/singler").gameObject);
            Transform board = game.Find("player01");
            Assert.False(game.Find("TerisUI").gameObject.activeSelf);
            Assert.False(game.Find("player02").gameObject.activeSelf);
            Assert.Equal(18f, piece(board).Min(p => p.y));
            // 26 frames drop the piece one row, from 18 to 17, and one left press moves its
            // leftmost block one column.
            Player.Frame(26);
            Assert.Equal(17f, piece(board).Min(p => p.y));
            float left = piece(board).Min(p => p.x);
            press(KeyCode.LeftArrow);
            Assert.Equal(left - 1, piece(board).Min(p => p.x));

            Player.Frame(78);
            Vector3[] before = piece(board);
            // Rotation swaps width and height: the x span before must equal the y span after, and
            // the y span before must equal the x span after.
            press(KeyCode.UpArrow);
            Vector3[] after = piece(board);
            Assert.Equal(before.Max(p => p.x) - before.Min(p => p.x), after.Max(p => p.y) - after.Min(p => p.y));
            Assert.Equal(before.Max(p => p.y) - before.Min(p => p.y), after.Max(p => p.x) - after.Min(p => p.x));

            // Fills row 0 except under the piece's lowest blocks, so a hard drop completes and
            // clears that row. For example, if 2 blocks form the piece's bottom, 8 cells are
            // filled and the drop adds 2. The row then clears and the piece's other 2 blocks
            // remain, so filled is 4 - 2.
            float bottom = after.Min(p => p.y);
            int[] gap = after.Where(p => p.y == bottom).Select(p => (int)p.x).ToArray();
            for (int x = 0; x < 10; x++)
            {
                cell(board, x, 0).enabled = !gap.Contains(x);
            }
            press(KeyCode.DownArrow);
            Assert.Equal(4 - gap.Length, filled(board));
            // One cleared line meets linesToWin 1, so the win shows and the id is recorded.
            Assert.Equal("1", board.Find("lines").GetComponent<TextMesh>().text);
            Assert.True(shown(view, "youwin"));
            Assert.Contains(Constant.ITEM_TETRIS_GAME, Singleton<GConfig>.Instance.betaExtraGame);

            // 260 frames later the game is destroyed, which Unity's == reports as null, and
            // gravity and isPause are back to their earlier values.
            Player.Frame(260);
            Assert.True(game == null);
            Assert.False(shown(view, "youwin"));
            Assert.Equal(new Vector3(0f, 9.8f, 0f), LiquidManager.instance.LpMan.getWorldGravity());
            Assert.False(trigger.isPause);
        }

        [Fact]
        public void J28_two_player_tetris_the_board_that_tops_out_loses_and_the_other_side_wins()
        {
            FCGameView view = chapterWithConsole();
            Example.FCGames.tetris();
            play(Constant.ITEM_TETRIS_GAME);
            Transform game = view.transform.Find("Tetris");
            Player.Click(game.Find("TerisUI/multi").gameObject);
            Transform one = game.Find("player01");
            Transform two = game.Find("player02");
            Assert.True(two.gameObject.activeSelf);

            // Of the two presses, only one steers board two, which moves exactly one column.
            float left = piece(two).Min(p => p.x);
            press(KeyCode.LeftArrow);
            press(KeyCode.A);
            Assert.Equal(left - 1, piece(two).Min(p => p.x));
            // Fills columns 0 to 8 of rows 0 to 17 on board one, so after S is pressed, board one
            // is the side that loses.
            for (int y = 0; y < 18; y++)
            {
                for (int x = 0; x < 9; x++)
                {
                    cell(one, x, y).enabled = true;
                }
            }
            press(KeyCode.S);
            Assert.True(shown(view, "mutilGame/player2_win"));
            // A two-player loss shows only the other side's win, neither player1_win nor the
            // general gameover.
            Assert.False(shown(view, "mutilGame/player1_win") || shown(view, "gameover"));
            Assert.Contains(Constant.ITEM_TETRIS_GAME, Singleton<GConfig>.Instance.betaExtraGame);
            // The winner's piece stays put for 60 frames after the game ends.
            Vector3[] still = piece(two);
            Player.Frame(60);
            Assert.Equal(still, piece(two));
            Player.Frame(200);
            Assert.True(game == null);
        }

        [Fact]
        public void J28_tetris_menu_pauses_continues_restarts_in_the_same_mode_and_exits()
        {
            FCGameView view = chapterWithConsole();
            Example.FCGames.tetris();
            play(Constant.ITEM_TETRIS_GAME);
            Transform game = view.transform.Find("Tetris");
            Player.Click(game.Find("TerisUI/multi").gameObject);

            // Escape mid-game pauses and shows continue and restart but not the mode buttons;
            // continue resumes at time scale 1 and hides the menu.
            press(KeyCode.Escape);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(game.Find("TerisUI/continue").gameObject.activeSelf && game.Find("TerisUI/restart").gameObject.activeSelf);
            Assert.False(game.Find("TerisUI/singler").gameObject.activeSelf);
            Player.Click(game.Find("TerisUI/continue").gameObject);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(game.Find("TerisUI").gameObject.activeSelf);

            press(KeyCode.Escape);
            // Restart destroys this instance; the new one skips the menu and starts in two-player
            // mode again, with a fresh piece at y 18.
            Player.Click(game.Find("TerisUI/restart").gameObject);
            Player.Frame(60);
            Assert.True(game == null);
            game = view.transform.Find("Tetris");
            Assert.False(game.Find("TerisUI").gameObject.activeSelf);
            Assert.True(game.Find("player02").gameObject.activeSelf);
            Assert.Equal(18f, piece(game.Find("player02")).Min(p => p.y));

            press(KeyCode.Escape);
            // Exit destroys the game and leaves time scale at 1.
            Player.Click(game.Find("TerisUI/exit").gameObject);
            Player.Frame();
            Assert.True(game == null);
            Assert.Equal(1f, Time.timeScale);
        }

        /// <summary>
        /// The example's slimes, spawning at spawnA and spawnB on their timers.
        /// </summary>
        static Mariobros marioPrefab(float spawnA, float spawnB, float[] timesA, params float[] timesB)
        {
            // Moves both spawn points on x and replaces both spawn time lists, so each test sets
            // where and when slimes appear.
            Mariobros game = Example.FCGames.mario();
            game.transform.Find("slime/slimeSpwanA").position = new Vector3(spawnA, 0f, 0f);
            game.transform.Find("slime/slimeSpwanB").position = new Vector3(spawnB, 0f, 0f);
            game.SlimeTimeA.Clear();
            game.SlimeTimeA.AddRange(timesA);
            game.SlimeTimeB.Clear();
            game.SlimeTimeB.AddRange(timesB);
            return game;
        }

        [Fact]
        public void J29_mario_slimes_spawn_jelly_appears_power_clears_it_pipes_carry_water_and_all_slimes_destroyed_win()
        {
            FCGameView view = chapterWithConsole();
            Example.FCGames.mario();
            play(Constant.ITEM_MARIOBROS_GAME);
            Transform game = view.transform.Find("mariobros");
            // The game is paused on open, Escape before a game keeps the pause, and newgame
            // unpauses it.
            Assert.Equal(0f, Time.timeScale);
            Assert.False(game.Find("MariobrosUI/continue").gameObject.activeSelf);
            press(KeyCode.Escape);
            Assert.Equal(0f, Time.timeScale);
            Player.Click(game.Find("MariobrosUI/newgame").gameObject);
            Assert.Equal(1f, Time.timeScale);

            // The pipes carry water across. A particle at x 5 is at -4 a frame later with x
            // velocity 4, and one put at -5 comes out at 4 with velocity -4.
            LPParticleSystem water = LiquidManager.instance.LpMan.getParticle((int)PolyID.SHOW);
            water.CreateParticle(new LPParticle { Position = new Vector3(5f, 0f, 0f) });
            Player.Frame();
            Assert.Equal(-4f, water.Particles[0].Position.x, 3);
            Assert.Equal(4f, water.Particles[0].Velocity.x);
            water.Particles[0].Position = new Vector3(-5f, 0f, 0f);
            Player.Frame();
            Assert.Equal(4f, water.Particles[0].Position.x, 3);
            Assert.Equal(-4f, water.Particles[0].Velocity.x);

            // After 55 frames the purple counter reads 1 and yellow reads 0, with no win yet.
            Player.Frame(55);
            Assert.Equal("1", game.Find("purpleNum").GetComponent<TextMesh>().text);
            Assert.Equal("0", game.Find("yellowNum").GetComponent<TextMesh>().text);
            Assert.False(shown(view, "youwin"));
            // After 80 more frames a jelly has appeared; Escape toggles both the pause and the
            // continue button.
            Player.Frame(80);
            Assert.NotNull(game.Find("jellyPoints/point/Jelly01"));
            press(KeyCode.Escape);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(game.Find("MariobrosUI/continue").gameObject.activeSelf);
            press(KeyCode.Escape);
            Assert.Equal(1f, Time.timeScale);
            // Clicking the power block clears the jelly and sets its sprite to "half"; 30 frames
            // later the game is won.
            Player.Click(game.Find("trigger/bgPower").gameObject);
            Player.Frame();
            Assert.Null(game.Find("jellyPoints/point/Jelly01"));
            Assert.Equal("half", game.Find("trigger/bgPower").GetComponent<SpriteRenderer>().sprite.name);

            Player.Frame(30);
            Assert.True(shown(view, "youwin"));
            Assert.Contains(Constant.ITEM_MARIOBROS_GAME, Singleton<GConfig>.Instance.betaExtraGame);
            Player.Frame(260);
            Assert.True(game == null);
        }

        [Fact]
        public void J29_mario_slimes_meeting_lose_then_the_game_replays_and_the_menu_restarts_and_exits()
        {
            FCGameView view = chapterWithConsole();
            // One A slime at x 0 after 1 s, and three B slimes at x 0.5 after 1, 2 and 3 s.
            marioPrefab(0f, 0.5f, new[] { 1f }, 1f, 2f, 3f);
            play(Constant.ITEM_MARIOBROS_GAME);
            Transform game = view.transform.Find("mariobros");
            Player.Click(game.Find("MariobrosUI/newgame").gameObject);
            Player.Frame(55);
            // The wrong tag appears at x 0.25, halfway between the spawns at 0 and 0.5, and the
            // game pauses; 55 frames later it resumes with gameover shown.
            Assert.True(game.Find("wrongTag").gameObject.activeSelf);
            Assert.Equal(0.25f, game.Find("wrongTag").position.x, 3);
            Assert.Equal(0f, Time.timeScale);
            Player.Frame(55);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(shown(view, "gameover"));
            // No SpawnB2 exists under slime 100 frames on, and 110 more frames replace the game
            // with a fresh one at its menu.
            Player.Frame(100);
            Assert.Null(game.Find("slime/SpawnB2"));
            Player.Frame(110);
            Assert.True(game == null);
            game = view.transform.Find("mariobros");
            Assert.False(shown(view, "gameover"));
            Assert.True(game.Find("MariobrosUI/newgame").gameObject.activeSelf);

            // Restart from the pause menu makes a new instance, and exit from that instance's menu
            // destroys it.
            Player.Click(game.Find("MariobrosUI/newgame").gameObject);
            press(KeyCode.Escape);
            Player.Click(game.Find("MariobrosUI/restart").gameObject);
            Player.Frame(60);
            Assert.True(game == null);
            game = view.transform.Find("mariobros");
            Player.Click(game.Find("MariobrosUI/exit").gameObject);
            Player.Frame();
            Assert.True(game == null);
        }

        /// <summary>
        /// Waits for a balloon of that type (1 blue, 2 red) and bursts it on a dart at the point.
        /// </summary>
        static void burst(Transform game, int type, float x, float y)
        {
            // Steps up to 1000 frames until a balloon of that type exists under the game. It then
            // places the balloon at the point and touches it with a box-collider object for one
            // frame.
            Transform balloon = null;
            for (int i = 0; i < 1000 && balloon == null; i++)
            {
                Player.Frame();
                balloon = game.Find("player" + type);
            }
            balloon.position = new Vector3(x, y, 0f);
            GameObject dart = new GameObject("dart", typeof(BoxCollider));
            Player.Contact(balloon.gameObject, dart);
            Player.Frame();
        }

        [Fact]
        public void J30_balloon_fight_bursts_fill_three_bowls_of_the_right_colour_and_win()
        {
            FCGameView view = chapterWithConsole();
            Example.FCGames.balloonFight();
            play(Constant.ITEM_BALLOONFIGHT_GAME);
            Transform game = view.transform.Find("BalloonFight");
            Assert.Equal(0f, Time.timeScale);
            Player.Click(game.Find("BalloonFightUI/newgame").gameObject);
            Assert.Equal(1f, Time.timeScale);

            // Particle system 3 collects the spilled liquid; a red burst at x -4 adds at least 60
            // red particles.
            LPParticleSystem liquid = LiquidManager.instance.LpMan.getParticle(3);
            burst(game, 2, -4f, 0f);
            int one = liquid.Particles.Count;
            Assert.True(one >= 60);
            Assert.Equal(Color.red, liquid.Particles[0]._Color);
            // Two reds and two blues burst, the last pair both at x 0. Every burst must add the
            // same count, so four bursts give 4 times the first, and the bowl they land in shows
            // purple/complete.
            burst(game, 1, 4f, 0f);
            burst(game, 2, 0f, 0f);
            Assert.False(shown(view, "youwin"));
            burst(game, 1, 0f, 0f);
            Assert.Equal(4 * one, liquid.Particles.Count);
            Player.Frame(20);
            Assert.True(game.Find("purple/complete").gameObject.activeSelf);
            Assert.False(game.Find("red/warning").gameObject.activeSelf);
            Assert.True(shown(view, "youwin"));
            Assert.Contains(Constant.ITEM_BALLOONFIGHT_GAME, Singleton<GConfig>.Instance.betaExtraGame);
            Player.Frame(260);
            Assert.True(game == null);
        }

        [Fact]
        public void J30_balloon_fight_wrong_colour_warns_three_times_and_breaks_the_bowl_and_spilled_water_loses()
        {
            FCGameView view = chapterWithConsole();
            Example.FCGames.balloonFight();
            play(Constant.ITEM_BALLOONFIGHT_GAME);
            Transform game = view.transform.Find("BalloonFight");
            Player.Click(game.Find("BalloonFightUI/newgame").gameObject);
            // Red bursts over the blue bowl at x 4: the first warns and shows crack1, the second
            // shows crack2, and the third breaks the bowl and loses.
            burst(game, 2, 4f, 0f);
            Player.Frame(5);
            Assert.True(game.Find("blue/warning").gameObject.activeSelf);
            Assert.Equal("crack1", game.Find("blue").GetComponent<SpriteRenderer>().sprite.name);
            burst(game, 2, 4f, 0f);
            Player.Frame(5);
            Assert.Equal("crack2", game.Find("blue").GetComponent<SpriteRenderer>().sprite.name);
            burst(game, 2, 4f, 0f);
            Player.Frame(5);
            Assert.True(game.Find("blue/break").gameObject.activeSelf);
            Assert.True(shown(view, "gameover"));
            Player.Frame(250);
            Assert.True(game == null);

            game = view.transform.Find("BalloonFight");
            Player.Click(game.Find("BalloonFightUI/newgame").gameObject);
            // A blue burst at y -10 lands in no bowl. The wrong tag shows and the game pauses,
            // with gameover 55 frames later.
            burst(game, 1, 0f, -10f);
            Player.Frame(20);
            Assert.True(game.Find("wrongTag").gameObject.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Player.Frame(55);
            Assert.True(shown(view, "gameover"));
            Player.Frame(200);
            game = view.transform.Find("BalloonFight");
            Player.Click(game.Find("BalloonFightUI/newgame").gameObject);
            // Escape shows restart; exit destroys the game.
            press(KeyCode.Escape);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(game.Find("BalloonFightUI/restart").gameObject.activeSelf);
            Player.Click(game.Find("BalloonFightUI/exit").gameObject);
            Player.Frame();
            Assert.True(game == null);
        }

        [Fact]
        public void J27_fc_scene_shows_the_menu_a_button_starts_its_game_and_a_win_returns_to_the_menu_with_the_game_tagged()
        {
            // The menu's tags follow betaExtraGame. Mario is removed and the other three are
            // added, so marioTag is hidden, tetrisTag is shown and the code text is empty.
            Stage.start();
            System.Collections.Generic.List<int> won = Singleton<GConfig>.Instance.betaExtraGame;
            won.RemoveAll(id => id == Constant.ITEM_MARIOBROS_GAME);
            won.AddRange(new[] { Constant.ITEM_TETRIS_GAME, Constant.ITEM_BALLOONFIGHT_GAME, Constant.ITEM_TWINBEE_GAME });
            // Slimes at -3 and 3, one each after 1 s; this run is expected to end in a win within
            // 60 frames.
            marioPrefab(-3f, 3f, new[] { 1f }, 1f);
            Singleton<DWSceneManager>.Instance.loadScene(UIFrameWork.UIResourceDefine.SceneInBuild[UIFrameWork.SceneID.SceneID_FCGame]);
            Player.Frame(2);
            FCGameView view = UnityEngine.Object.FindObjectOfType<FCGameView>();
            Transform menu = view.transform.Find("FCGameMenu");
            Assert.False(menu.Find("marioTag").gameObject.activeSelf);
            Assert.True(menu.Find("tetrisTag").gameObject.activeSelf);
            Assert.Equal("", menu.Find("code").GetComponent<TextMesh>().text);

            // Starting a game destroys the menu.
            Player.Click(menu.Find("mario").gameObject);
            Player.Frame();
            Assert.True(menu == null);
            Transform game = view.transform.Find("mariobros");
            Assert.True(game.Find("MariobrosUI/newgame").gameObject.activeSelf);
            Player.Click(game.Find("MariobrosUI/newgame").gameObject);
            Player.Frame(60);
            Assert.True(shown(view, "youwin"));

            // After the win the game is destroyed, and a new menu shows marioTag and a non-empty
            // code.
            Player.Frame(260);
            Assert.True(game == null);
            Assert.False(shown(view, "youwin"));
            menu = view.transform.Find("FCGameMenu");
            Assert.True(menu.Find("marioTag").gameObject.activeSelf);
            Assert.NotEqual("", menu.Find("code").GetComponent<TextMesh>().text);

            // Exit leads to Logo2 as the active scene.
            Player.Click(menu.Find("exit").gameObject);
            Player.Frame(2);
            Assert.Equal("Logo2", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// The example's Twinbee, shooting every 0.1 s; one bell wins.
        /// </summary>
        static void twinbeePrefab()
        {
            TwinbeeGame game = Example.FCGames.twinbee();
            game.shotInterval = 0.1f;
            game.bellToWin = 1;
        }

        [Fact]
        public void J31_twinbee_gun_moves_and_fires_a_hit_cloud_drops_a_bell_that_hits_recolour_and_catching_it_wins()
        {
            FCGameView view = chapterWithConsole();
            twinbeePrefab();
            play(Constant.ITEM_TWINBEE_GAME);
            Transform game = view.transform.Find("Twinbee");
            Assert.Equal(0f, Time.timeScale);
            // The background turns on only with newgame.
            Assert.False(game.Find("bg").gameObject.activeSelf);
            Player.Click(game.Find("TwinbeeUI/newgame").gameObject);
            Assert.True(game.Find("bg").gameObject.activeSelf);

            Transform gun = game.Find("gun");
            float x = gun.localPosition.x;
            // Ten frames with D held move the gun right by 10 * 0.02 * 0.1 = 0.02, checked to 4
            // decimals.
            Player.Key(KeyCode.D, true);
            Player.Frame(10);
            Player.Key(KeyCode.D, false);
            Assert.Equal(x + 10 * 0.02f * 0.1f, gun.localPosition.x, 4);

            // After 70 frames the cloud is at local y 2.3. Firing with the cloud on the gun makes
            // it disappear and leaves a thunder and a bell, with no particles left in system 3.
            Player.Frame(70);
            Transform cloud = game.Find("Cloud");
            Assert.Equal(2.3f, cloud.localPosition.y, 3);
            LPParticleSystem shots = LiquidManager.instance.LpMan.getParticle(3);
            cloud.position = gun.position;
            Player.MouseButton(0, true);
            Player.Frame();
            Player.MouseButton(0, false);
            Player.Frame(2);
            Assert.True(cloud.Find("disappear").gameObject.activeSelf);
            Assert.NotNull(game.Find("thunder"));
            Transform bell = game.Find("bell");
            Assert.Empty(shots.Particles);

            // Holding fire on the bell for 40 frames changes its colour.
            bell.position = gun.position;
            Color white = bell.GetComponent<SpriteRenderer>().color;
            Player.MouseButton(0, true);
            Player.Frame(40);
            Player.MouseButton(0, false);
            Color changed = bell.GetComponent<SpriteRenderer>().color;
            Assert.NotEqual(white, changed);
            // a bell made ready again changes colour again
            TwinbeeBell ringing = bell.GetComponent<TwinbeeBell>();
            // Resetting the colour, calling Init and then hitting it firstChangeNum times must
            // change the colour again.
            ringing.bell.color = white;
            ringing.Init();
            for (int i = 0; i < ringing.firstChangeNum; i++)
            {
                ringing.hit();
            }
            changed = bell.GetComponent<SpriteRenderer>().color;
            Assert.NotEqual(white, changed);
            // Catching the bell turns on shotLv0 if its red channel is 1, otherwise moveLv0, and
            // counts one bell, so the next frame wins.
            Player.Contact(bell.gameObject, gun.gameObject);
            Player.Frame();
            string level = changed.r == 1f ? "shotLv0" : "moveLv0";
            Assert.True(game.Find(level).gameObject.activeSelf);
            Assert.Equal("1", game.Find("bells").GetComponent<TextMesh>().text);
            Player.Frame();
            Assert.True(shown(view, "youwin"));
            Assert.Contains(Constant.ITEM_TWINBEE_GAME, Singleton<GConfig>.Instance.betaExtraGame);
            Player.Frame(260);
            Assert.True(game == null);
        }

        [Fact]
        public void J31_twinbee_cloud_thunder_on_the_gun_loses_and_replays_and_the_menu_pauses_restarts_and_exits()
        {
            FCGameView view = chapterWithConsole();
            twinbeePrefab();
            play(Constant.ITEM_TWINBEE_GAME);
            Transform game = view.transform.Find("Twinbee");
            Player.Click(game.Find("TwinbeeUI/newgame").gameObject);
            // After 130 frames a thunder exists. Touching it to the gun loses: the wrong tag shows
            // and the game pauses, then gameover appears after 55 frames.
            Player.Frame(130);
            Transform thunder = game.Find("thunder");
            Player.Contact(thunder.gameObject, game.Find("gun").gameObject);
            Player.Frame();
            Assert.True(game.Find("wrongTag").gameObject.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Player.Frame(55);
            Assert.True(shown(view, "gameover"));
            Player.Frame(210);
            Assert.True(game == null);

            game = view.transform.Find("Twinbee");
            Player.Click(game.Find("TwinbeeUI/newgame").gameObject);
            // In the pause menu, continue resumes, restart makes a new instance and exit destroys
            // it.
            press(KeyCode.Escape);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(game.Find("TwinbeeUI/restart").gameObject.activeSelf);
            Player.Click(game.Find("TwinbeeUI/continue").gameObject);
            Assert.Equal(1f, Time.timeScale);
            press(KeyCode.Escape);
            Player.Click(game.Find("TwinbeeUI/restart").gameObject);
            Player.Frame(60);
            Assert.True(game == null);
            game = view.transform.Find("Twinbee");
            Player.Click(game.Find("TwinbeeUI/newgame").gameObject);
            press(KeyCode.Escape);
            Player.Click(game.Find("TwinbeeUI/exit").gameObject);
            Player.Frame();
            Assert.True(game == null);
        }

        [Fact]
        public void J27_a_console_item_used_on_its_spot_in_a_chapter_starts_its_game()
        {
            ItemTests.bar();
            EventManager.dispatchEvent((int)ItemController.EItemSatuts.ItemAllClear);
            twinbeePrefab();
            FCGameView view = null;
            PlaceItemEvent spot = null;
            Stage.load(() =>
            {
                view = Example.StartScene.makeFCGameView();
                Stage.make("MouseEffect", typeof(MouseEffect)).GetComponent<MouseEffect>().clickWrong = new GameObject("wrong");
                GameObject console = new GameObject("console", typeof(BoxCollider2D));
                PickItemEvent pick = console.AddComponent<PickItemEvent>();
                pick.itemID = Constant.ITEM_TWINBEE_GAME;
                pick.autoClick = true;
                GameObject place = new GameObject("tv");
                // The spot stays inactive while its components are added and set, so they come
                // alive only with itemID, canPlace and the event lists in place.
                place.SetActive(false);
                place.AddComponent<BoxCollider2D>();
                spot = place.AddComponent<PlaceItemEvent>();
                spot.itemID = Constant.ITEM_TWINBEE_GAME;
                spot.canPlace = true;
                spot.eventIDs = new[] { (int)GameEvent.GAME_OVER };
                spot.eventParams = new[] { "" };
                place.SetActive(true);
            });
            // Shows the item bar and clears isResume before the first frames.
            EventManager.dispatchEvent((int)ItemController.EItemSatuts.ItemSetShow, true);
            Singleton<DWSceneManager>.Instance.isResume = false;
            Player.Frame(2);

            // Picks the Twinbee item from the bar and uses it on the spot. The game opens at its
            // menu, time stops, and the chapter's CameraView stays paused until exit.
            Player.Click(ItemTests.bar().F(Constant.ITEM_TWINBEE_GAME.ToString()));
            Player.Click(spot.gameObject);
            Player.Frame();
            Transform game = view.transform.Find("Twinbee");
            Assert.True(game.Find("TwinbeeUI/newgame").gameObject.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(ABootStrap.GetInstance<BootStrap>().CameraView.IsPause);
            Player.Click(game.Find("TwinbeeUI/newgame").gameObject);
            press(KeyCode.Escape);
            Player.Click(game.Find("TwinbeeUI/exit").gameObject);
            Player.Frame();
            Assert.True(game == null);
            Assert.False(ABootStrap.GetInstance<BootStrap>().CameraView.IsPause);
        }
    }
}
