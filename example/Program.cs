// The start: loads the start scene, runs frames and prints what the player would see, then reads commands from
// standard input until it ends: "click <object path>", "key <KeyCode>", "frames <n>".
using System;
using System.Linq;
using System.Text;
using UIFrameWork;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            StartScene.register();
            SceneManager.LoadScene(StartScene.Logo);
            Player.Frame(10);
            Console.WriteLine(screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 2);
                switch (words[0])
                {
                    case "click":
                        GameObject target = GameObject.Find(words[1]);
                        if (target == null)
                        {
                            Console.WriteLine("no object " + words[1]);
                            continue;
                        }
                        Player.Click(target);
                        break;
                    case "key":
                        KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
                        Player.Key(key, true);
                        Player.Frame();
                        Player.Key(key, false);
                        break;
                    case "frames":
                        Player.Frame(int.Parse(words[1]));
                        break;
                    default:
                        continue;
                }
                Player.Frame(5);
                Console.WriteLine(screen());
                if (Application.quitRequested)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// The windows shown, each with its texts and buttons.
        /// </summary>
        public static string screen()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("scene " + SceneManager.GetActiveScene().name);
            foreach (UIBaseWindow window in UnityEngine.Object.FindObjectsOfType<UIBaseWindow>())
            {
                sb.AppendLine("window " + window.windowID + " (" + window.name + ")");
                foreach (Text text in window.GetComponentsInChildren<Text>())
                {
                    Selectable button = text.GetComponentInParent<Selectable>();
                    string state = button == null ? "" : button.interactable ? " [button]" : " [button, disabled]";
                    sb.AppendLine("  " + text.name + ": " + text.text + state);
                }
            }
            return sb.ToString().TrimEnd();
        }
    }
}
