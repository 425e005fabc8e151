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

        public static readonly string[] LogoButtons = { "continue", "load", "options", "exit", "Credits", "bonus", "collectables" };

        public static void register()
        {
            Player.Scenes[Logo] = buildLogo;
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
            title.AddComponent<LogoView>();
            cameraRoot.AddComponent<CameraView>();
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

        static GameObject child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
