// The start: loads the start scene, runs frames and prints what the player would see, then reads commands from
// standard input until it ends: "click <object path>", "key <KeyCode>", "frames <n>".
using System;
using System.Linq;
using System.Text;
using Game;
using UIFrameWork;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// register must run before LoadScene so that the scene builders and prefabs are in place.
        /// Ten frames pass before the first print, and the loop ends at the end of input or once
        /// quit is requested.
        /// </summary>
        public static void Main()
        {
            StartScene.register();
            SceneManager.LoadScene(StartScene.Logo);
            Player.Frame(10);
            Console.WriteLine(screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Splits at the first space only, so "click Canvas/LogoView/newgame" keeps the
                // whole path in words[1]. An empty line gives "" and falls to default.
                string[] words = line.Trim().Split(new[] { ' ' }, 2);
                switch (words[0])
                {
                    case "click":
                        // GameObject.Find returns only active objects, and a path with slashes is
                        // matched from a root down.
                        GameObject target = GameObject.Find(words[1]);
                        if (target == null)
                        {
                            Console.WriteLine("no object " + words[1]);
                            // continue skips the frames and the print, so a click on a missing
                            // object prints only the error line.
                            continue;
                        }
                        Player.Click(target);
                        break;
                    case "key":
                        // The name must match a KeyCode member exactly, for example "key Space".
                        KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
                        // The key is held for exactly one frame, then released.
                        Player.Key(key, true);
                        Player.Frame();
                        Player.Key(key, false);
                        break;
                    case "frames":
                        Player.Frame(int.Parse(words[1]));
                        break;
                    // Unknown commands are ignored, with no frames run and no print.
                    default:
                        continue;
                }
                // Every accepted command is followed by ten frames and a print, then quitRequested
                // is checked.
                Player.Frame(10);
                Console.WriteLine(screen());
                if (Application.quitRequested)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// The windows and message boxes shown, each with its texts and buttons; in the FC scene the menu or game
        /// shown, with its buttons and texts, and its win or game over overlay.
        /// </summary>
        public static string screen()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("scene " + SceneManager.GetActiveScene().name);
            foreach (UIBaseWindow window in UnityEngine.Object.FindObjectsOfType<UIBaseWindow>())
            {
                sb.AppendLine("window " + window.windowID + " (" + window.name + ")");
                texts(sb, window);
            }
            // Message boxes are found by name: an instance made from the "MessageUI" prefab
            // carries Unity's "(Clone)" suffix. A null root makes path give the full scene path.
            foreach (Transform box in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                if (box.name == "MessageUI(Clone)")
                {
                    sb.AppendLine("message box " + path(box, null));
                    texts(sb, box);
                }
            }
            foreach (FCGameView host in UnityEngine.Object.FindObjectsOfType<FCGameView>())
            {
                // Only direct children of the host count, and only those active in themselves that
                // carry a game or the menu script. Their paths are printed relative to that child.
                foreach (Transform game in host.transform)
                {
                    if (game.gameObject.activeSelf && (game.GetComponent<FcGameBase>() != null || game.GetComponent<FCGameMenuUI>() != null))
                    {
                        sb.AppendLine("game " + host.name + "/" + game.name);
                        foreach (SceneButton button in game.GetComponentsInChildren<SceneButton>())
                        {
                            sb.AppendLine("  " + path(button, game) + " [button]");
                        }
                        foreach (TextMesh text in game.GetComponentsInChildren<TextMesh>())
                        {
                            sb.AppendLine("  " + path(text, game) + ": " + text.text);
                        }
                    }
                }
                foreach (string overlay in new[] { "youwin", "gameover", "mutilGame/player1_win", "mutilGame/player2_win" })
                {
                    // The overlay children are the ones makeFCGameView creates. activeInHierarchy
                    // also requires every ancestor up through the host to be active.
                    if (host.transform.Find(overlay).gameObject.activeInHierarchy)
                    {
                        sb.AppendLine("shown " + overlay);
                    }
                }
            }
            return sb.ToString().TrimEnd();
        }

        /// <summary>
        /// For each Text under root, the nearest Selectable on it or above it picks the suffix:
        /// none, " [button]", or " [button, disabled]" when it is not interactable.
        /// </summary>
        static void texts(StringBuilder sb, Component root)
        {
            foreach (Text text in root.GetComponentsInChildren<Text>())
            {
                Selectable button = text.GetComponentInParent<Selectable>();
                string state = button == null ? "" : button.interactable ? " [button]" : " [button, disabled]";
                sb.AppendLine("  " + text.name + ": " + text.text + state);
            }
        }

        /// <summary>
        /// Walks up from the component, prefixing each parent's name until it reaches root, which
        /// is left out. root must be null or an ancestor. For example, a "continue" button under
        /// "TerisUI" under a game root gives "TerisUI/continue".
        /// </summary>
        static string path(Component component, Transform root)
        {
            string path = component.name;
            for (Transform parent = component.transform.parent; parent != root; parent = parent.parent)
            {
                path = parent.name + "/" + path;
            }
            return path;
        }
    }
}
