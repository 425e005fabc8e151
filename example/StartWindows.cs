// The menu windows that ViewManager makes from their prefabs under Resources "Prefab/UI/<window>", the message box
// and the loading screen: each built once in code with the child names and components that its script looks up,
// kept under an inactive store as prefabs are, and registered in Player.Assets.
using FrameWork;
using Game;
using UIFrameWork;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Example.StartScene;

namespace Example
{
    /// <summary>
    /// Builds each window root under its own inactive store, with Text labels and UIButton on the
    /// same objects, and registers each under "Prefab/UI/" plus its name.
    /// </summary>
    public static class StartWindows
    {
        /// <summary>
        /// FC card names in card order: card0 pairs with "tetris" and card3 with "twinbee", and
        /// each sprite takes its name from here.
        /// </summary>
        public static readonly string[] FCCards = { "tetris", "mario", "balloonfight", "twinbee" };

        /// <summary>
        /// Set by register, so prefab only works after register has begun. Each register call makes
        /// a new store.
        /// </summary>
        static GameObject _store;

        public static void register()
        {
            // Deactivated before any root is parented, so every window root is inactive in the
            // hierarchy from the start. It survives scene loads.
            _store = new GameObject("Prefabs");
            _store.SetActive(false);
            Object.DontDestroyOnLoad(_store);

            // Options has two rows, "resolution" and "fullscreen", each with Left and Right
            // buttons and an empty "progress" text, plus "apply" and "back". The "music" and
            // "sound" children each get an empty "Label Percent" text and a UISlider, and
            // OptionsView goes on last, after all of them exist.
            GameObject options = prefab("Options");
            foreach (string row in new[] { "resolution", "fullscreen" })
            {
                GameObject parent = child(options, row);
                button(parent, "Left");
                button(parent, "Right");
                text(parent, "progress", "");
            }
            button(options, "apply");
            button(options, "back");
            foreach (string volume in new[] { "music", "sound" })
            {
                text(child(options, volume), "Label Percent", "");
                options.F(volume).AddComponent<UISlider>();
            }
            options.AddComponent<OptionsView>();

            GameObject credits = prefab("Credits");
            button(credits, "back");
            credits.AddComponent<CreditsView>();
            GameObject collection = prefab("Collection");
            button(collection, "back");
            collection.AddComponent<LogoCollectionView>();

            GameObject extra = prefab("FCGame");
            button(extra, "back");
            text(extra, "intmac", "");
            text(extra, "code", "");
            // This array fixes the order of items. Each console child is named by the enum's
            // ToString, for example "FC", and holds a "Gamecard" child, a "Play" button and a
            // GameConsoleItem.
            GameConsoleType[] consoles = { GameConsoleType.FC, GameConsoleType.MD, GameConsoleType.SFC };
            GameConsoleItem[] items = new GameConsoleItem[consoles.Length];
            for (int i = 0; i < consoles.Length; i++)
            {
                GameObject console = child(extra, consoles[i].ToString());
                GameObject cards = child(console, "Gamecard");
                button(console, "Play");
                items[i] = console.AddComponent<GameConsoleItem>();
                items[i].consoleType = consoles[i];
                // Only FC gets cards: four "card" children with Image and four sprites, with index
                // c pairing "card" + c with FCCards[c]. MD and SFC leave fcCards unset.
                if (consoles[i] == GameConsoleType.FC)
                {
                    items[i].fcCards = new Sprite[FCCards.Length];
                    for (int c = 0; c < FCCards.Length; c++)
                    {
                        child(cards, "card" + c).AddComponent<Image>();
                        items[i].fcCards[c] = new Sprite { name = FCCards[c] };
                    }
                }
            }
            extra.AddComponent<ExtraGameView>().gameConsole = items;

            // Three save slots named "1" to "3". Each has a "heart" with Image, UIButton and
            // Animator holding "chapter", "percent" and a "water" image, plus a "time" text,
            // "delete", "newgame" and "load" buttons, and SaveItem added after its children.
            GameObject load = prefab("Load");
            foreach (string slot in new[] { "1", "2", "3" })
            {
                GameObject item = child(load, slot);
                GameObject heart = child(item, "heart");
                heart.AddComponent<Image>();
                heart.AddComponent<UIButton>();
                heart.AddComponent<Animator>();
                text(heart, "chapter", "");
                text(heart, "percent", "");
                child(heart, "water").AddComponent<Image>();
                text(item, "time", "");
                button(item, "delete");
                button(item, "newgame");
                button(item, "load");
                item.AddComponent<SaveItem>();
            }
            button(load, "back");
            load.AddComponent<LoadView>();

            GameObject setting = prefab("Setting");
            foreach (string name in new[] { "Continue", "Restart", "Options", "Exit", "Load", "Next" })
            {
                button(setting, name);
            }
            setting.AddComponent<SettingView>();

            // The message box gets no script; Program.screen finds its instances by name.
            GameObject box = prefab("MessageUI");
            text(box, "text", "");
            button(box, "ok");
            button(box, "cancel");

            // The loading screen is a root with one "text" child reading "Loading".
            text(prefab("LoadingUI"), "text", "Loading");
        }

        /// <summary>
        /// A prefab root, active in itself, stored under Prefab/UI.
        /// </summary>
        static GameObject prefab(string name)
        {
            // Keyed as "Prefab/UI/" plus the name, for example "Prefab/UI/Options".
            GameObject go = child(_store, name);
            go.AddComponent<RectTransform>();
            Player.Assets["Prefab/UI/" + name] = go;
            return go;
        }

        /// <summary>
        /// A text button: its label is its own Text.
        /// </summary>
        static GameObject button(GameObject parent, string name)
        {
            // The label equals the name: button(options, "apply") gives a child "apply" whose Text
            // reads "apply", with UIButton on the same object.
            GameObject go = text(parent, name, name).gameObject;
            go.AddComponent<UIButton>();
            return go;
        }

        /// <summary>
        /// An empty value leaves the text blank.
        /// </summary>
        static Text text(GameObject parent, string name, string value)
        {
            Text text = child(parent, name).AddComponent<Text>();
            text.text = value;
            return text;
        }
    }
}
