using System;
using System.Linq;
using FrameWork;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class FCGameTests
    {
        static GameObject child(GameObject parent, string name, params Type[] components)
        {
            GameObject obj = new GameObject(name, components);
            obj.transform.SetParent(parent.transform, false);
            return obj;
        }

        static GameObject hidden(GameObject parent, string name)
        {
            GameObject obj = child(parent, name);
            obj.SetActive(false);
            return obj;
        }

        static GameObject button(GameObject parent, string name)
        {
            return child(parent, name, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(SceneButton));
        }

        /// <summary>
        /// A root registered as the Resources prefab at that path, kept asleep under an inactive holder that scene
        /// loads leave.
        /// </summary>
        static GameObject prefab(string path)
        {
            GameObject holder = new GameObject("assets");
            holder.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(holder);
            GameObject root = child(holder, path.Substring(path.LastIndexOf('/') + 1));
            Player.Assets[path] = root;
            return root;
        }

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
            EventManager.dispatchEvent((int)BootStrap.BOOTSTPAPEVENT.PLAY_EXTRA_GAME, gameId);
            Player.Frame();
        }

        static bool shown(FCGameView view, string path)
        {
            return view.transform.Find(path).gameObject.activeSelf;
        }

        static void press(KeyCode key)
        {
            Player.Key(key, true);
            Player.Frame();
            Player.Key(key, false);
        }

        static TetrisGame tetrisPrefab()
        {
            GameObject root = prefab("Prefab/Tetris");
            TetrisGame game = root.AddComponent<TetrisGame>();
            GameObject ui = child(root, "TerisUI");
            foreach (string name in new[] { "continue", "restart", "exit", "singler", "multi" })
            {
                button(ui, name);
            }
            game.terisUI = ui.AddComponent<TerisUI>();
            game.terisUI.terisGame = game;
            game.player01 = board(root, "player01");
            game.player02 = board(root, "player02");
            return game;
        }

        static TetrisPlayer board(GameObject root, string name)
        {
            GameObject obj = child(root, name);
            TetrisPlayer player = obj.AddComponent<TetrisPlayer>();
            player.block = child(obj, "block", typeof(SpriteRenderer));
            player.textLines = child(obj, "lines", typeof(TextMesh)).GetComponent<TextMesh>();
            return player;
        }

        static Vector3[] piece(Transform board)
        {
            return Enumerable.Range(0, 4).Select(i => board.Find("piece" + i).localPosition).ToArray();
        }

        static SpriteRenderer cell(Transform board, int x, int y)
        {
            return board.Find(x + "_" + y).GetComponent<SpriteRenderer>();
        }

        static int filled(Transform board)
        {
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
            LiquidManager.instance.LpMan.SetWorldGravity(new Vector2(0f, 9.8f));
            tetrisPrefab().linesToWin = 1;
            play(Constant.ITEM_TETRIS_GAME);
            Transform game = view.transform.Find("Tetris");
            Assert.Equal(new Vector3(0f, -9.8f, 0f), LiquidManager.instance.LpMan.getWorldGravity());
            Assert.True(trigger.isPause);
            Assert.Equal(0f, Time.timeScale);
            Assert.False(game.Find("TerisUI/continue").gameObject.activeSelf);

            Player.Click(game.Find("TerisUI/singler").gameObject);
            Transform board = game.Find("player01");
            Assert.False(game.Find("TerisUI").gameObject.activeSelf);
            Assert.False(game.Find("player02").gameObject.activeSelf);
            Assert.Equal(18f, piece(board).Min(p => p.y));
            Player.Frame(26);
            Assert.Equal(17f, piece(board).Min(p => p.y));
            float left = piece(board).Min(p => p.x);
            press(KeyCode.LeftArrow);
            Assert.Equal(left - 1, piece(board).Min(p => p.x));

            Player.Frame(78);
            Vector3[] before = piece(board);
            press(KeyCode.UpArrow);
            Vector3[] after = piece(board);
            Assert.Equal(before.Max(p => p.x) - before.Min(p => p.x), after.Max(p => p.y) - after.Min(p => p.y));
            Assert.Equal(before.Max(p => p.y) - before.Min(p => p.y), after.Max(p => p.x) - after.Min(p => p.x));

            float bottom = after.Min(p => p.y);
            int[] gap = after.Where(p => p.y == bottom).Select(p => (int)p.x).ToArray();
            for (int x = 0; x < 10; x++)
            {
                cell(board, x, 0).enabled = !gap.Contains(x);
            }
            press(KeyCode.DownArrow);
            Assert.Equal(4 - gap.Length, filled(board));
            Assert.Equal("1", board.Find("lines").GetComponent<TextMesh>().text);
            Assert.True(shown(view, "youwin"));
            Assert.Contains(Constant.ITEM_TETRIS_GAME, Singleton<GConfig>.Instance.betaExtraGame);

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
            tetrisPrefab();
            play(Constant.ITEM_TETRIS_GAME);
            Transform game = view.transform.Find("Tetris");
            Player.Click(game.Find("TerisUI/multi").gameObject);
            Transform one = game.Find("player01");
            Transform two = game.Find("player02");
            Assert.True(two.gameObject.activeSelf);

            float left = piece(two).Min(p => p.x);
            press(KeyCode.LeftArrow);
            press(KeyCode.A);
            Assert.Equal(left - 1, piece(two).Min(p => p.x));
            for (int y = 0; y < 18; y++)
            {
                for (int x = 0; x < 9; x++)
                {
                    cell(one, x, y).enabled = true;
                }
            }
            press(KeyCode.S);
            Assert.True(shown(view, "mutilGame/player2_win"));
            Assert.False(shown(view, "mutilGame/player1_win") || shown(view, "gameover"));
            Assert.Contains(Constant.ITEM_TETRIS_GAME, Singleton<GConfig>.Instance.betaExtraGame);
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
            tetrisPrefab();
            play(Constant.ITEM_TETRIS_GAME);
            Transform game = view.transform.Find("Tetris");
            Player.Click(game.Find("TerisUI/multi").gameObject);

            press(KeyCode.Escape);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(game.Find("TerisUI/continue").gameObject.activeSelf && game.Find("TerisUI/restart").gameObject.activeSelf);
            Assert.False(game.Find("TerisUI/singler").gameObject.activeSelf);
            Player.Click(game.Find("TerisUI/continue").gameObject);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(game.Find("TerisUI").gameObject.activeSelf);

            press(KeyCode.Escape);
            Player.Click(game.Find("TerisUI/restart").gameObject);
            Player.Frame(60);
            Assert.True(game == null);
            game = view.transform.Find("Tetris");
            Assert.False(game.Find("TerisUI").gameObject.activeSelf);
            Assert.True(game.Find("player02").gameObject.activeSelf);
            Assert.Equal(18f, piece(game.Find("player02")).Min(p => p.y));

            press(KeyCode.Escape);
            Player.Click(game.Find("TerisUI/exit").gameObject);
            Player.Frame();
            Assert.True(game == null);
            Assert.Equal(1f, Time.timeScale);
        }

        static T at<T>(GameObject parent, string name, float x) where T : Component
        {
            GameObject obj = child(parent, name, typeof(T));
            obj.transform.position = new Vector3(x, 0f, 0f);
            return obj.GetComponent<T>();
        }

        /// <summary>
        /// Slimes A spawn at spawnA, B at spawnB, on their timers; the destroyers stand at -3 and 3; one jelly point
        /// makes a purple jelly at 0.5 + 2 s; a pipe links the boxes at 5 and -5.
        /// </summary>
        static Mariobros marioPrefab(float spawnA, float spawnB, float[] timesA, params float[] timesB)
        {
            GameObject root = prefab("Prefab/Mariobros/mariobros");
            GameObject slime = child(root, "slime");
            at<LPParticleGroupCircle>(slime, "slimeA", 0f).gameObject.AddComponent<Slime>();
            at<LPParticleGroupCircle>(slime, "slimeB", 0f).gameObject.AddComponent<Slime>().type = Slime.Slime_Type.SLIMEB;
            at<Transform>(slime, "slimeSpwanA", spawnA);
            at<Transform>(slime, "slimeSpwanB", spawnB);
            at<LPFixtureCircle>(slime, "jellyA", 0f).gameObject.AddComponent<LPBody>();
            at<LPFixtureCircle>(slime, "jellyB", 0f).gameObject.AddComponent<LPBody>();
            button(child(root, "trigger"), "bgPower");
            at<Transform>(root, "Destroyer", -3f);
            at<Transform>(root, "Destroyer1", 3f);
            GameObject ui = child(root, "MariobrosUI");
            Mariobros game = root.AddComponent<Mariobros>();
            game.SlimeTimeA.AddRange(timesA);
            game.SlimeTimeB.AddRange(timesB);
            game.jellyPoints = child(root, "jellyPoints");
            at<JellyConfig>(game.jellyPoints, "point", -1f).timeList.Add(0.5f);
            game.m_purpleParticleSys = child(root, "purple", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            game.m_yellowParticleSys = child(root, "yellow", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            game.m_textPurpleSlimeNum = child(root, "purpleNum", typeof(TextMesh)).GetComponent<TextMesh>();
            game.m_textYellowSlimeNum = child(root, "yellowNum", typeof(TextMesh)).GetComponent<TextMesh>();
            game._spriteFullPower = Resources.Load<Sprite>("full");
            game._spriteHalfPower = Resources.Load<Sprite>("half");
            game.wrongTag = hidden(root, "wrongTag");
            MariobrosUI menu = ui.AddComponent<MariobrosUI>();
            menu.btnContinue = button(ui, "continue");
            menu.btnRestart = button(ui, "restart");
            menu.btnExit = button(ui, "exit");
            menu.btnNewGame = button(ui, "newgame");
            game.objMariobrosUI = ui;
            GameObject pipe = child(root, "pipe");
            child(at<LPFixtureBox>(pipe, "Left", -5f).gameObject, "point").transform.position = new Vector3(6f, 0f, 0f);
            child(at<LPFixtureBox>(pipe, "Right", 5f).gameObject, "point").transform.position = new Vector3(-6f, 0f, 0f);
            pipe.AddComponent<MariobrosPotal>();
            return game;
        }

        [Fact]
        public void J29_mario_slimes_spawn_jelly_appears_power_clears_it_pipes_carry_water_and_all_slimes_destroyed_win()
        {
            FCGameView view = chapterWithConsole();
            marioPrefab(-3f, 3f, new[] { 1f, 3f }, 1f);
            play(Constant.ITEM_MARIOBROS_GAME);
            Transform game = view.transform.Find("mariobros");
            Assert.Equal(0f, Time.timeScale);
            Assert.False(game.Find("MariobrosUI/continue").gameObject.activeSelf);
            press(KeyCode.Escape);
            Assert.Equal(0f, Time.timeScale);
            Player.Click(game.Find("MariobrosUI/newgame").gameObject);
            Assert.Equal(1f, Time.timeScale);

            LPParticleSystem water = LiquidManager.instance.LpMan.getParticle((int)PolyID.SHOW);
            water.CreateParticle(new LPParticle { Position = new Vector3(5f, 0f, 0f) });
            Player.Frame();
            Assert.Equal(-6f, water.Particles[0].Position.x, 3);
            Assert.Equal(4f, water.Particles[0].Velocity.x);

            Player.Frame(55);
            Assert.Equal("1", game.Find("purpleNum").GetComponent<TextMesh>().text);
            Assert.Equal("0", game.Find("yellowNum").GetComponent<TextMesh>().text);
            Assert.False(shown(view, "youwin"));
            Player.Frame(80);
            Assert.NotNull(game.Find("jellyPoints/point/Jelly01"));
            press(KeyCode.Escape);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(game.Find("MariobrosUI/continue").gameObject.activeSelf);
            press(KeyCode.Escape);
            Assert.Equal(1f, Time.timeScale);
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
            marioPrefab(0f, 0.5f, new[] { 1f }, 1f, 2f, 3f);
            play(Constant.ITEM_MARIOBROS_GAME);
            Transform game = view.transform.Find("mariobros");
            Player.Click(game.Find("MariobrosUI/newgame").gameObject);
            Player.Frame(55);
            Assert.True(game.Find("wrongTag").gameObject.activeSelf);
            Assert.Equal(0.25f, game.Find("wrongTag").position.x, 3);
            Assert.Equal(0f, Time.timeScale);
            Player.Frame(55);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(shown(view, "gameover"));
            Player.Frame(100);
            Assert.Null(game.Find("slime/SpawnB2"));
            Player.Frame(110);
            Assert.True(game == null);
            game = view.transform.Find("mariobros");
            Assert.False(shown(view, "gameover"));
            Assert.True(game.Find("MariobrosUI/newgame").gameObject.activeSelf);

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

        static BalloonFightBowl bowl(GameObject root, string name, float x)
        {
            GameObject obj = child(root, name, typeof(LPJointMouse));
            obj.transform.position = new Vector3(x, 0f, 0f);
            BalloonFightBowl bowl = obj.AddComponent<BalloonFightBowl>();
            bowl.mj = obj.GetComponent<LPJointMouse>();
            LPFixtureBox box = child(obj, "box", typeof(LPFixtureBox)).GetComponent<LPFixtureBox>();
            box.Size = new Vector2(3f, 3f);
            bowl.checkBoxs = new[] { box };
            bowl.warningSignal = hidden(obj, "warning");
            bowl.completeSignal = hidden(obj, "complete");
            bowl.breakAnim = hidden(obj, "break");
            bowl.bowlBg = child(obj, "bg");
            bowl.bowlSprite = obj.AddComponent<SpriteRenderer>();
            bowl.bowlAnimFrame = new[] { Resources.Load<Sprite>("crack1"), Resources.Load<Sprite>("crack2"), Resources.Load<Sprite>("crack3") };
            return bowl;
        }

        /// <summary>
        /// Bowls red at -4, purple at 0, blue at 4; the spill box below them; balloons every second.
        /// </summary>
        static BalloonFightGame balloonPrefab()
        {
            GameObject root = prefab("Prefab/BalloonFight/BalloonFight");
            GameObject ui = child(root, "BalloonFightUI");
            foreach (string name in new[] { "continue", "restart", "exit", "newgame" })
            {
                button(ui, name);
            }
            ui.AddComponent<BalloonFightUI>();
            BalloonFightBowl red = bowl(root, "red", -4f);
            BalloonFightBowl purple = bowl(root, "purple", 0f);
            BalloonFightBowl blue = bowl(root, "blue", 4f);
            LPFixtureBox spill = at<LPFixtureBox>(root, "spill", 0f);
            spill.transform.position = new Vector3(0f, -10f, 0f);
            spill.Size = new Vector2(20f, 3f);
            root.AddComponent<BalloonFightGame>();
            BalloonFightGame game = root.GetComponent<BalloonFightGame>();
            game.redBowl = red;
            game.purpleBowl = purple;
            game.blueBowl = blue;
            game.wholeContainer = spill;
            game.m_statusText = child(root, "status", typeof(TextMesh)).GetComponent<TextMesh>();
            game.m_waterObj = child(root, "water");
            game.deadLine = child(root, "deadLine");
            game.wrongTag = hidden(root, "wrongTag");
            game.objBalloonFightUI = ui;
            game.balloonCreateCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
            for (int type = 1; type <= 2; type++)
            {
                GameObject balloon = prefab("Prefab/BalloonFight/BalloonFightPlayer" + type);
                balloon.AddComponent<BoxCollider>();
                balloon.AddComponent<BalloonObject>();
                LPParticleGroupCircle water = prefab(type == 1 ? "Prefab/BalloonFight/BalloonWaterBlue" : "Prefab/BalloonFight/BalloonWaterRed")
                    .AddComponent<LPParticleGroupCircle>();
                water.Radius = 0.5f;
                water._Color = type == 1 ? Color.blue : Color.red;
            }
            return game;
        }

        /// <summary>
        /// Waits for a balloon of that type (1 blue, 2 red) and bursts it on a dart at the point.
        /// </summary>
        static void burst(Transform game, int type, float x, float y)
        {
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
            balloonPrefab();
            play(Constant.ITEM_BALLOONFIGHT_GAME);
            Transform game = view.transform.Find("BalloonFight");
            Assert.Equal(0f, Time.timeScale);
            Player.Click(game.Find("BalloonFightUI/newgame").gameObject);
            Assert.Equal(1f, Time.timeScale);

            LPParticleSystem liquid = LiquidManager.instance.LpMan.getParticle(3);
            burst(game, 2, -4f, 0f);
            int one = liquid.Particles.Count;
            Assert.True(one >= 60);
            Assert.Equal(Color.red, liquid.Particles[0]._Color);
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
            balloonPrefab();
            play(Constant.ITEM_BALLOONFIGHT_GAME);
            Transform game = view.transform.Find("BalloonFight");
            Player.Click(game.Find("BalloonFightUI/newgame").gameObject);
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
            burst(game, 1, 0f, -10f);
            Player.Frame(20);
            Assert.True(game.Find("wrongTag").gameObject.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Player.Frame(55);
            Assert.True(shown(view, "gameover"));
            Player.Frame(200);
            game = view.transform.Find("BalloonFight");
            Player.Click(game.Find("BalloonFightUI/newgame").gameObject);
            press(KeyCode.Escape);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(game.Find("BalloonFightUI/restart").gameObject.activeSelf);
            Player.Click(game.Find("BalloonFightUI/exit").gameObject);
            Player.Frame();
            Assert.True(game == null);
        }

        static void menuPrefab()
        {
            GameObject root = prefab("Prefab/GameMenus/FCGameMenu");
            foreach (string name in new[] { "tetris", "balloonfight", "mario", "twinbee", "exit" })
            {
                button(root, name);
            }
            FCGameMenuUI menu = root.AddComponent<FCGameMenuUI>();
            menu.tetrisTag = child(root, "tetrisTag");
            menu.balloonTag = child(root, "balloonTag");
            menu.marioTag = child(root, "marioTag");
            menu.twinbeeTag = child(root, "twinbeeTag");
            menu.textBetaCode = child(root, "code", typeof(TextMesh)).GetComponent<TextMesh>();
        }

        [Fact]
        public void J27_fc_scene_shows_the_menu_a_button_starts_its_game_and_a_win_returns_to_the_menu_with_the_game_tagged()
        {
            Stage.start();
            System.Collections.Generic.List<int> won = Singleton<GConfig>.Instance.betaExtraGame;
            won.RemoveAll(id => id == Constant.ITEM_MARIOBROS_GAME);
            won.AddRange(new[] { Constant.ITEM_TETRIS_GAME, Constant.ITEM_BALLOONFIGHT_GAME, Constant.ITEM_TWINBEE_GAME });
            menuPrefab();
            marioPrefab(-3f, 3f, new[] { 1f }, 1f);
            Singleton<DWSceneManager>.Instance.loadScene(UIFrameWork.UIResourceDefine.SceneInBuild[UIFrameWork.SceneID.SceneID_FCGame]);
            Player.Frame(2);
            FCGameView view = UnityEngine.Object.FindObjectOfType<FCGameView>();
            Transform menu = view.transform.Find("FCGameMenu");
            Assert.False(menu.Find("marioTag").gameObject.activeSelf);
            Assert.True(menu.Find("tetrisTag").gameObject.activeSelf);
            Assert.Equal("", menu.Find("code").GetComponent<TextMesh>().text);

            Player.Click(menu.Find("mario").gameObject);
            Player.Frame();
            Assert.True(menu == null);
            Transform game = view.transform.Find("mariobros");
            Assert.True(game.Find("MariobrosUI/newgame").gameObject.activeSelf);
            Player.Click(game.Find("MariobrosUI/newgame").gameObject);
            Player.Frame(60);
            Assert.True(shown(view, "youwin"));

            Player.Frame(260);
            Assert.True(game == null);
            Assert.False(shown(view, "youwin"));
            menu = view.transform.Find("FCGameMenu");
            Assert.True(menu.Find("marioTag").gameObject.activeSelf);
            Assert.NotEqual("", menu.Find("code").GetComponent<TextMesh>().text);

            Player.Click(menu.Find("exit").gameObject);
            Player.Frame(2);
            Assert.Equal("Logo2", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        static GameObject[] tips(GameObject root, string name)
        {
            return Enumerable.Range(0, 3).Select(i => hidden(root, name + i)).ToArray();
        }

        /// <summary>
        /// The gun at the bottom aims up through its target; clouds every 3 s from 1.5 s; one bell wins.
        /// </summary>
        static void twinbeePrefab()
        {
            GameObject root = prefab("Prefab/Twinbee/Twinbee");
            GameObject ui = child(root, "TwinbeeUI");
            foreach (string name in new[] { "continue", "restart", "exit", "newgame" })
            {
                button(ui, name);
            }
            ui.AddComponent<TwinbeeUI>();
            GameObject gun = child(root, "gun", typeof(BoxCollider), typeof(LPParticleGroupCircle));
            gun.transform.localPosition = new Vector3(-4f, -2f, 0.2f);
            Target target = child(gun, "target", typeof(Target)).GetComponent<Target>();
            target.transform.localPosition = new Vector3(0f, 1f, 0f);
            target.source = gun.transform;
            TwinbeeEmitter emitter = gun.AddComponent<TwinbeeEmitter>();
            emitter._pg = gun.GetComponent<LPParticleGroupCircle>();
            emitter._target = target;
            emitter.redParticle = child(gun, "red", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            emitter.blueParticle = child(gun, "blue", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            emitter.windParticle = child(gun, "wind");
            TwinbeeGame game = root.AddComponent<TwinbeeGame>();
            game.gunEmitter = emitter;
            game.bgRender = child(root, "bg", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            game.m_text = child(root, "bells", typeof(TextMesh)).GetComponent<TextMesh>();
            game.m_text2 = child(root, "toWin", typeof(TextMesh)).GetComponent<TextMesh>();
            game.wrongTag = hidden(root, "wrongTag");
            game.objTwinbeeUI = ui;
            game.cloudCreateCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
            game.shotInterval = 0.1f;
            game.bellToWin = 1;
            game.shotSpdLvTips = tips(root, "shotLv");
            game.moveSpdLvTips = tips(root, "moveLv");

            GameObject cloud = prefab("Prefab/Twinbee/Cloud");
            TwinbeeCloud c = cloud.AddComponent<TwinbeeCloud>();
            c.cloudBody = cloud.AddComponent<LPBody>();
            c.fixture = cloud.AddComponent<LPFixtureBox>();
            c.disappearAnim = hidden(cloud, "disappear");
            c.cloudBg = child(cloud, "bg");
            GameObject bell = prefab("Prefab/Twinbee/bell");
            bell.AddComponent<BoxCollider>();
            TwinbeeBell b = bell.AddComponent<TwinbeeBell>();
            b.bellBody = bell.AddComponent<LPBody>();
            bell.AddComponent<LPFixtureBox>();
            b.bell = bell.AddComponent<SpriteRenderer>();
            GameObject thunder = prefab("Prefab/Twinbee/thunder");
            thunder.AddComponent<BoxCollider>();
            thunder.AddComponent<TwinbeeThunder>();
        }

        [Fact]
        public void J31_twinbee_gun_moves_and_fires_a_hit_cloud_drops_a_bell_that_hits_recolour_and_catching_it_wins()
        {
            FCGameView view = chapterWithConsole();
            twinbeePrefab();
            play(Constant.ITEM_TWINBEE_GAME);
            Transform game = view.transform.Find("Twinbee");
            Assert.Equal(0f, Time.timeScale);
            Assert.False(game.Find("bg").gameObject.activeSelf);
            Player.Click(game.Find("TwinbeeUI/newgame").gameObject);
            Assert.True(game.Find("bg").gameObject.activeSelf);

            Transform gun = game.Find("gun");
            float x = gun.localPosition.x;
            Player.Key(KeyCode.D, true);
            Player.Frame(10);
            Player.Key(KeyCode.D, false);
            Assert.Equal(x + 10 * 0.02f * 0.1f, gun.localPosition.x, 4);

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

            bell.position = gun.position;
            Color white = bell.GetComponent<SpriteRenderer>().color;
            Player.MouseButton(0, true);
            Player.Frame(40);
            Player.MouseButton(0, false);
            Color changed = bell.GetComponent<SpriteRenderer>().color;
            Assert.NotEqual(white, changed);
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
                place.SetActive(false);
                place.AddComponent<BoxCollider2D>();
                spot = place.AddComponent<PlaceItemEvent>();
                spot.itemID = Constant.ITEM_TWINBEE_GAME;
                spot.canPlace = true;
                spot.eventIDs = new[] { (int)GameEvent.GAME_OVER };
                spot.eventParams = new[] { "" };
                place.SetActive(true);
            });
            EventManager.dispatchEvent((int)ItemController.EItemSatuts.ItemSetShow, true);
            Singleton<DWSceneManager>.Instance.isResume = false;
            Player.Frame(2);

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
