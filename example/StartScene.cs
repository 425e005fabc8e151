// The start scene (Logo) as the player would load it: the objects the scene holds, built in code, with their fields
// set as the scene sets them. BootStrap wakes first, as the game's execution order has it.
using System.IO;
using FrameWork;
using Game;
using UIFrameWork;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Example
{
    public static class StartScene
    {
        public const string Logo = "Logo";
        public const string Logo2 = "Logo2";
        public const string Chapter0 = "Chapter0";
        public const string Chapter1 = "Chapter1";
        public const string FCGame = "FCGame";

        public static readonly string[] LogoButtons = { "continue", "newgame", "load", "options", "exit", "Credits", "bonus", "collectables" };

        public static void register()
        {
            Player.Scenes[Logo] = buildLogo;
            Player.Scenes[Logo2] = buildLogo2;
            Player.Scenes[Chapter0] = buildChapter;
            Player.Scenes[Chapter1] = buildChapter;
            Player.Scenes[FCGame] = buildFCGame;
            StartWindows.register();
            FCGames.register();
        }

        static void buildLogo()
        {
            GameObject boot = new GameObject("BootStrap");
            boot.SetActive(false);
            BootStrap bootStrap = boot.AddComponent<BootStrap>();
            bootStrap.langENText = new TextAsset(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Lang", "lang_en.xml")));
            bootStrap.langCNText = new TextAsset(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Lang", "lang_cn.xml")));
            bootStrap.EnFont = new Font { name = "EnFont" };
            bootStrap.CnFont = new Font { name = "CnFont" };
            GameObject errorMsg = child(boot, "ErrorMsg");
            child(errorMsg, "text").AddComponent<Text>();
            GameObject canvas = makeCanvas();
            Text version = child(canvas, "version").AddComponent<Text>();
            version.text = "1.0.0";
            bootStrap.version = version;
            GameObject cameraRoot = makeCamera();
            boot.SetActive(true);

            makeTitle(canvas);
            cameraRoot.AddComponent<CameraView>();
        }

        /// <summary>
        /// The title scene the game goes back to: the Logo scene without BootStrap, which stays loaded.
        /// </summary>
        static void buildLogo2()
        {
            makeTitle(makeCanvas());
            makeCamera().AddComponent<CameraView>();
        }

        static void makeTitle(GameObject canvas)
        {
            GameObject events = new GameObject("EventSystem");
            events.AddComponent<UnityEngine.EventSystems.EventSystem>();
            GameObject title = child(canvas, "LogoView");
            foreach (string name in LogoButtons)
            {
                GameObject button = child(title, name);
                button.AddComponent<Image>();
                button.AddComponent<UIButton>();
                child(button, "Text").AddComponent<Text>().text = name;
            }
            // the new game button's onClick, as the scene's inspector holds it
            LogoView logo = title.AddComponent<LogoView>();
            UIButton newGame = title.F<UIButton>("newgame");
            newGame.onClick.AddListener(() => logo.onNewGame(newGame));
        }

        /// <summary>
        /// A chapter: the liquid world, and the camera with its zones ("wall1" the main one), its path
        /// "path1" and the chapter-start path "logo" beside it, each path made of cameraPathCfg nodes 0 and 1.
        /// </summary>
        static void buildChapter()
        {
            new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            new GameObject("LPManager").AddComponent<LPManager>();
            makeCanvas();
            GameObject cameraRoot = makeCamera();
            cameraRoot.SetActive(false);
            CameraView view = makeZone(cameraRoot.AddComponent<CameraView>());
            view.cameraPath = new GameObject("CameraPath");
            makePath(child(view.cameraPath, "path1"), new Vector3(5, 0, 0), new Vector3(10, 5, 0));
            view.logo = makePath(child(view.cameraPath, "logo"), new Vector3(-10, 0, 0), Vector3.zero);
            view.maskCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            view.inMaskCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            cameraRoot.SetActive(true);
        }

        /// <summary>
        /// The camera's zones, "wall1" the main one, that the camera keeps within.
        /// </summary>
        static CameraView makeZone(CameraView view)
        {
            view.zone = new GameObject("Zone");
            GameObject wall = child(view.zone, "wall1");
            view.mainZone = wall.AddComponent<PolygonCollider2D>();
            view.mainZone.points = new[] { new Vector2(-20, -10), new Vector2(20, -10), new Vector2(20, 10), new Vector2(-20, 10) };
            return view;
        }

        static GameObject makePath(GameObject path, Vector3 first, Vector3 second)
        {
            Vector3[] nodes = { first, second };
            for (short i = 0; i < nodes.Length; i++)
            {
                cameraPathCfg node = child(path, "node" + i).AddComponent<cameraPathCfg>();
                node.id = i;
                node.moveTime = 1;
                node.size = 30;
                node.transform.position = nodes[i];
            }
            return path;
        }

        /// <summary>
        /// The scene of the FC game console, with the camera zone the chapters have.
        /// </summary>
        static void buildFCGame()
        {
            new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            makeCanvas();
            GameObject cameraRoot = makeCamera();
            cameraRoot.SetActive(false);
            makeZone(cameraRoot.AddComponent<CameraView>());
            cameraRoot.SetActive(true);
            makeFCGameView();
            new GameObject("FCGameSceneLauncher").AddComponent<FCGameSceneLauncher>();
        }

        /// <summary>
        /// The liquid world and the FC game host with its overlays; the games are prefabs it loads.
        /// </summary>
        public static FCGameView makeFCGameView()
        {
            new GameObject("LPManager").AddComponent<LPManager>();
            GameObject view = new GameObject("FCGameView");
            view.SetActive(false);
            child(view, "youwin");
            child(view, "gameover");
            GameObject multi = child(view, "mutilGame");
            child(multi, "player1_win");
            child(multi, "player2_win");
            FCGameView host = view.AddComponent<FCGameView>();
            view.SetActive(true);
            return host;
        }

        /// <summary>
        /// The UI canvas with the camera's fade mask, which every scene holds.
        /// </summary>
        public static GameObject makeCanvas()
        {
            GameObject canvas = new GameObject("Canvas");
            canvas.AddComponent<RectTransform>();
            canvas.AddComponent<Canvas>();
            child(canvas, "Mask").AddComponent<Image>();
            return canvas;
        }

        /// <summary>
        /// The main camera under the object that holds CameraView in every scene; the caller adds
        /// CameraView once BootStrap is awake.
        /// </summary>
        public static GameObject makeCamera()
        {
            GameObject cameraRoot = new GameObject("CameraView");
            GameObject mainCamera = child(cameraRoot, "Main Camera");
            mainCamera.tag = "MainCamera";
            mainCamera.AddComponent<Camera>();
            mainCamera.transform.localPosition = new Vector3(0, 0, -10);
            return cameraRoot;
        }

        internal static GameObject child(GameObject parent, string name, params System.Type[] components)
        {
            GameObject go = new GameObject(name, components);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
