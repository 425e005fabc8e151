// The FC games menu and the four games that FCGameView loads from Resources, with the clouds, bells, thunder,
// balloons and waters that the games load in turn: each built once in code with the child names and components that
// its scripts look up, kept under an inactive store as prefabs are, and registered in Player.Assets.
using System.Linq;
using Game;
using UnityEngine;
using UnityEngine.StandIn;
using static Example.StartScene;

namespace Example
{
    /// <summary>
    /// Every builder here creates its roots through prefab, which parents them under one store
    /// created on first use. Each call therefore adds another set of roots under that store rather
    /// than reusing earlier ones.
    /// </summary>
    public static class FCGames
    {
        /// <summary>
        /// Null until the first prefab call, then shared by every root built here. Because it is
        /// inactive, all those roots stay inactive in the hierarchy while their fields are wired,
        /// and it survives scene loads.
        /// </summary>
        static GameObject _store;

        /// <summary>
        /// Builds the menu and the four games. The balloon, water, cloud, bell and thunder prefabs
        /// are made inside balloonFight and twinbee, so these five calls cover everything.
        /// </summary>
        public static void register()
        {
            menu();
            tetris();
            mario();
            balloonFight();
            twinbee();
        }

        /// <summary>
        /// Lays out five SceneButton children, one per game plus "exit", one tag child per game and
        /// a "code" TextMesh, then hands the tags and the text to FCGameMenuUI. The buttons go into
        /// no field, only into the hierarchy under their names.
        /// </summary>
        public static FCGameMenuUI menu()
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
            // child is given typeof(TextMesh), so GetComponent returns that instance rather than
            // null.
            menu.textBetaCode = child(root, "code", typeof(TextMesh)).GetComponent<TextMesh>();
            return menu;
        }

        /// <summary>
        /// The root carries TetrisGame, a "TerisUI" child with five buttons and its TerisUI script,
        /// and two boards. The UI is handed the game back, so each side holds a reference to the
        /// other.
        /// </summary>
        public static TetrisGame tetris()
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
            // Two boards of the same shape, "player01" and "player02", each set up by board.
            game.player01 = board(root, "player01");
            game.player02 = board(root, "player02");
            return game;
        }

        /// <summary>
        /// Adds TetrisPlayer to a new child and gives it a "block" child with a SpriteRenderer and
        /// a "lines" TextMesh. The block field receives the GameObject, not the renderer.
        /// </summary>
        static TetrisPlayer board(GameObject root, string name)
        {
            GameObject obj = child(root, name);
            TetrisPlayer player = obj.AddComponent<TetrisPlayer>();
            player.block = child(obj, "block", typeof(SpriteRenderer));
            player.textLines = child(obj, "lines", typeof(TextMesh)).GetComponent<TextMesh>();
            return player;
        }

        /// <summary>
        /// Slimes A spawn at -3 at 1 and 3 s, B at 3 at 1 s, where the destroyers stand; one jelly point makes a
        /// purple jelly at 0.5 + 2 s; a pipe links the boxes at 5 and -5.
        /// </summary>
        public static Mariobros mario()
        {
            GameObject root = prefab("Prefab/Mariobros/mariobros");
            GameObject slime = child(root, "slime");
            // Both slime groups sit at x 0 under "slime". Only B has its type set, so A keeps the
            // Slime_Type field's default.
            at<LPParticleGroupCircle>(slime, "slimeA", 0f).gameObject.AddComponent<Slime>();
            at<LPParticleGroupCircle>(slime, "slimeB", 0f).gameObject.AddComponent<Slime>().type = Slime.Slime_Type.SLIMEB;
            at<Transform>(slime, "slimeSpwanA", -3f);
            at<Transform>(slime, "slimeSpwanB", 3f);
            // Two jelly circles at the origin, each given an LPBody beside its fixture circle.
            at<LPFixtureCircle>(slime, "jellyA", 0f).gameObject.AddComponent<LPBody>();
            at<LPFixtureCircle>(slime, "jellyB", 0f).gameObject.AddComponent<LPBody>();
            // The "bgPower" button sits under a "trigger" child; the game keeps no field for it.
            button(child(root, "trigger"), "bgPower");
            at<Transform>(root, "Destroyer", -3f);
            at<Transform>(root, "Destroyer1", 3f);
            GameObject ui = child(root, "MariobrosUI");
            Mariobros game = root.AddComponent<Mariobros>();
            // Add and AddRange append to the lists, so a freshly added Mariobros must start with
            // non-null SlimeTimeA and SlimeTimeB.
            game.SlimeTimeA.AddRange(new[] { 1f, 3f });
            game.SlimeTimeB.Add(1f);
            game.jellyPoints = child(root, "jellyPoints");
            // The single jelly point stands at x -1 under "jellyPoints", and its timeList gains
            // 0.5.
            at<JellyConfig>(game.jellyPoints, "point", -1f).timeList.Add(0.5f);
            game.m_purpleParticleSys = child(root, "purple", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            game.m_yellowParticleSys = child(root, "yellow", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            game.m_textPurpleSlimeNum = child(root, "purpleNum", typeof(TextMesh)).GetComponent<TextMesh>();
            game.m_textYellowSlimeNum = child(root, "yellowNum", typeof(TextMesh)).GetComponent<TextMesh>();
            // Resources.Load returns null for a name with no matching Sprite, which would leave
            // the field null.
            game._spriteFullPower = Resources.Load<Sprite>("full");
            game._spriteHalfPower = Resources.Load<Sprite>("half");
            // wrongTag starts with activeSelf false.
            game.wrongTag = hidden(root, "wrongTag");
            // Here each UI button is both created and stored in a field, unlike the tetris and
            // menu buttons.
            MariobrosUI menu = ui.AddComponent<MariobrosUI>();
            menu.btnContinue = button(ui, "continue");
            menu.btnRestart = button(ui, "restart");
            menu.btnExit = button(ui, "exit");
            menu.btnNewGame = button(ui, "newgame");
            game.objMariobrosUI = ui;
            GameObject pipe = child(root, "pipe");
            // Each pipe end is a box with a "point" child set one unit inward: the Left box at x
            // -5 has its point at -4, and the Right box at 5 has its point at 4. Both positions
            // are world positions, set after parenting.
            child(at<LPFixtureBox>(pipe, "Left", -5f).gameObject, "point").transform.position = new Vector3(-4f, 0f, 0f);
            child(at<LPFixtureBox>(pipe, "Right", 5f).gameObject, "point").transform.position = new Vector3(4f, 0f, 0f);
            // MariobrosPotal goes on last, after both ends and their points exist.
            pipe.AddComponent<MariobrosPotal>();
            return game;
        }

        /// <summary>
        /// One bowl: a child carrying LPJointMouse at (x, 0, 0), with BalloonFightBowl, a single 3
        /// by 3 check box as a child at its origin, three hidden signal children, a "bg" child and
        /// a SpriteRenderer on the bowl object itself.
        /// </summary>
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
            // Crack frames run in order, crack1 to crack3. Any frame Resources cannot find is
            // stored as a null entry in the array.
            bowl.bowlAnimFrame = new[] { Resources.Load<Sprite>("crack1"), Resources.Load<Sprite>("crack2"), Resources.Load<Sprite>("crack3") };
            return bowl;
        }

        /// <summary>
        /// Bowls red at -4, purple at 0, blue at 4; the spill box below them; balloons every second.
        /// </summary>
        public static BalloonFightGame balloonFight()
        {
            GameObject root = prefab("Prefab/BalloonFight/BalloonFight");
            GameObject ui = child(root, "BalloonFightUI");
            foreach (string name in new[] { "continue", "restart", "exit", "newgame" })
            {
                button(ui, name);
            }
            // BalloonFightUI gets no references; its four buttons exist only by name under
            // "BalloonFightUI".
            ui.AddComponent<BalloonFightUI>();
            BalloonFightBowl red = bowl(root, "red", -4f);
            BalloonFightBowl purple = bowl(root, "purple", 0f);
            BalloonFightBowl blue = bowl(root, "blue", 4f);
            // at places the spill box at x 0, then its position is overwritten to (0, -10, 0), ten
            // units below the bowls' row at y 0. Being 20 wide, it spans x -10 to 10, past the
            // outer bowls' boxes, which reach -5.5 and 5.5.
            LPFixtureBox spill = at<LPFixtureBox>(root, "spill", 0f);
            spill.transform.position = new Vector3(0f, -10f, 0f);
            spill.Size = new Vector2(20f, 3f);
            BalloonFightGame game = root.AddComponent<BalloonFightGame>();
            game.redBowl = red;
            game.purpleBowl = purple;
            game.blueBowl = blue;
            game.wholeContainer = spill;
            game.m_statusText = child(root, "status", typeof(TextMesh)).GetComponent<TextMesh>();
            game.m_waterObj = child(root, "water");
            game.deadLine = child(root, "deadLine");
            game.wrongTag = hidden(root, "wrongTag");
            game.objBalloonFightUI = ui;
            // A flat curve: value 1 at key 0 and at key 1.
            game.balloonCreateCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
            // type 1 builds "BalloonFightPlayer1" with the blue water, and type 2 builds
            // "BalloonFightPlayer2" with the red. Each is its own root in the store under its full
            // path, not a child of the game.
            for (int type = 1; type <= 2; type++)
            {
                GameObject balloon = prefab("Prefab/BalloonFight/BalloonFightPlayer" + type);
                balloon.AddComponent<BoxCollider>();
                balloon.AddComponent<BalloonObject>();
                LPParticleGroupCircle water = prefab(type == 1 ? "Prefab/BalloonFight/BalloonWaterBlue" : "Prefab/BalloonFight/BalloonWaterRed")
                    .AddComponent<LPParticleGroupCircle>();
                // Radius and color are set on the LPParticleGroupCircle of the water root, 0.5 for
                // both kinds.
                water.Radius = 0.5f;
                water._Color = type == 1 ? Color.blue : Color.red;
            }
            return game;
        }

        /// <summary>
        /// The gun at the bottom aims up through its target; clouds every 3 s from 1.5 s.
        /// </summary>
        public static TwinbeeGame twinbee()
        {
            GameObject root = prefab("Prefab/Twinbee/Twinbee");
            GameObject ui = child(root, "TwinbeeUI");
            foreach (string name in new[] { "continue", "restart", "exit", "newgame" })
            {
                button(ui, name);
            }
            ui.AddComponent<TwinbeeUI>();
            // The gun gets its BoxCollider and particle group when it is created, at local (-4,
            // -2, 0.2). Its "target" child sits one unit above it locally, so the line from source
            // to target points along the gun's local up.
            GameObject gun = child(root, "gun", typeof(BoxCollider), typeof(LPParticleGroupCircle));
            gun.transform.localPosition = new Vector3(-4f, -2f, 0.2f);
            Target target = child(gun, "target", typeof(Target)).GetComponent<Target>();
            target.transform.localPosition = new Vector3(0f, 1f, 0f);
            target.source = gun.transform;
            TwinbeeEmitter emitter = gun.AddComponent<TwinbeeEmitter>();
            // The emitter takes the particle group already on the gun rather than adding another.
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
            // Three hidden tips per kind, "shotLv0" to "shotLv2" and "moveLv0" to "moveLv2", built
            // by tips.
            game.shotSpdLvTips = tips(root, "shotLv");
            game.moveSpdLvTips = tips(root, "moveLv");

            // The cloud, bell and thunder are separate roots in the store under their own paths;
            // the game holds no reference to them.
            GameObject cloud = prefab("Prefab/Twinbee/Cloud");
            TwinbeeCloud c = cloud.AddComponent<TwinbeeCloud>();
            // The cloud's body and box fixture both sit on the cloud root itself.
            c.cloudBody = cloud.AddComponent<LPBody>();
            c.fixture = cloud.AddComponent<LPFixtureBox>();
            c.disappearAnim = hidden(cloud, "disappear");
            c.cloudBg = child(cloud, "bg");
            GameObject bell = prefab("Prefab/Twinbee/bell");
            bell.AddComponent<BoxCollider>();
            TwinbeeBell b = bell.AddComponent<TwinbeeBell>();
            b.bellBody = bell.AddComponent<LPBody>();
            // The bell's box fixture is added but kept in no field. b.bell is the SpriteRenderer,
            // not a GameObject.
            bell.AddComponent<LPFixtureBox>();
            b.bell = bell.AddComponent<SpriteRenderer>();
            GameObject thunder = prefab("Prefab/Twinbee/thunder");
            thunder.AddComponent<BoxCollider>();
            thunder.AddComponent<TwinbeeThunder>();
            return game;
        }

        /// <summary>
        /// Builds name plus 0, 1 and 2, each through hidden, in index order.
        /// </summary>
        static GameObject[] tips(GameObject root, string name)
        {
            return Enumerable.Range(0, 3).Select(i => hidden(root, name + i)).ToArray();
        }

        /// <summary>
        /// A prefab root, active in itself, stored under its Resources path.
        /// </summary>
        static GameObject prefab(string path)
        {
            // The first call creates the store and deactivates it before any root is parented, so
            // every root is inactive in the hierarchy from the start. DontDestroyOnLoad keeps them
            // across scene loads.
            if (_store == null)
            {
                _store = new GameObject("FCPrefabs");
                _store.SetActive(false);
                UnityEngine.Object.DontDestroyOnLoad(_store);
            }
            // The root is named after the last path segment, so "Prefab/Twinbee/Cloud" gives
            // "Cloud". A path with no slash yields -1 + 1 = 0 and keeps the whole string.
            GameObject root = child(_store, path.Substring(path.LastIndexOf('/') + 1));
            // The asset is keyed by the full path, not the short name.
            Player.Assets[path] = root;
            return root;
        }

        /// <summary>
        /// A world-space button: a sprite the mouse hits.
        /// </summary>
        static GameObject button(GameObject parent, string name)
        {
            // All three components go on one child: the sprite, a 2D box collider and SceneButton,
            // which Program.screen lists as a button.
            return child(parent, name, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(SceneButton));
        }

        /// <summary>
        /// Makes a child carrying T, moves it to world (x, 0, 0) and returns that T. With Transform
        /// as T it serves as a bare marker.
        /// </summary>
        static T at<T>(GameObject parent, string name, float x) where T : Component
        {
            GameObject obj = child(parent, name, typeof(T));
            obj.transform.position = new Vector3(x, 0f, 0f);
            return obj.GetComponent<T>();
        }

        /// <summary>
        /// activeSelf is false, so the object stays off even once its ancestors are active.
        /// </summary>
        static GameObject hidden(GameObject parent, string name)
        {
            GameObject obj = child(parent, name);
            obj.SetActive(false);
            return obj;
        }
    }
}
