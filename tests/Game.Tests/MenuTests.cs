/*
 * Drives the title menu, options, credits, collection, load screen, pause menu and extra-games
 * screen through simulated clicks, key presses and frames, then checks which views are shown,
 * label texts, GConfig values, config.dat and the active scene. The small helpers compose: click
 * and key advance frames themselves, go boots the stage through started before loading a scene,
 * and shown checks that a view both exists and is active. All tests share global state (the
 * DWSceneManager singleton, GConfig, config.dat, the screen resolution), so most of them end by
 * going back to the title or restoring 1920x1080 for the next test. loadScreen writes config.dat
 * before GConfig.init reads it, then opens the load screen from a chapter's pause menu.
 */
using System.IO;
using System.Linq;
using FrameWork;
using UIFrameWork;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Resolved through the singleton on every access rather than cached, so each read sees
        /// whichever DWSceneManager instance currently exists.
        /// </summary>
        static DWSceneManager scenes { get { return Singleton<DWSceneManager>.Instance; } }

        /// <summary>
        /// The title scene, reached as the game goes back to it.
        /// </summary>
        static void title()
        {
            // Goes through go, so calling title first in a test also boots the stage when it is
            // not yet running.
            go(Example.StartScene.Logo2);
        }

        static void started()
        {
            // Stage.start runs only when no BootStrap instance exists, so repeated calls across
            // tests reuse one running stage instead of building another.
            if (ABootStrap.GetInstance<BootStrap>() == null)
            {
                Stage.start();
            }
        }

        static void go(string scene)
        {
            started();
            scenes.loadScene(scene);
            // Gives the loaded scene three frames before the caller looks up its objects.
            Player.Frame(3);
        }

        static void click(string path)
        {
            // GameObject.Find takes a hierarchy path, so the path must name an active object; the
            // assert message names the missing path instead of failing later on a null.
            GameObject target = GameObject.Find(path);
            Assert.True(target != null, "no object " + path);
            Player.Click(target);
            // One frame after the click lets the click's effects appear before the caller asserts.
            Player.Frame();
        }

        static void key(KeyCode code)
        {
            // Press and release fall in separate frames so code polling for the key going down and
            // the key coming up sees each edge once.
            Player.Key(code, true);
            Player.Frame();
            Player.Key(code, false);
            Player.Frame();
        }

        static bool shown<T>() where T : Component
        {
            T window = Object.FindObjectOfType<T>();
            // False when no instance is found or when its object, or any parent, is inactive.
            return window != null && window.gameObject.activeInHierarchy;
        }

        static string text(string path)
        {
            // Unlike click this has no assert, so a wrong path fails with a null reference rather
            // than a message.
            return GameObject.Find(path).GetComponent<Text>().text;
        }

        /// <summary>
        /// Each of options, credits and bonus replaces LogoView, and ReturnWindow brings the title
        /// back before the next button is clicked.
        /// </summary>
        [Fact]
        public void J02_title_menu_opens_options_credits_and_bonus_and_exit_quits()
        {
            title();
            click("Canvas/LogoView/options");
            Assert.True(shown<OptionsView>() && !shown<LogoView>());
            ViewManager.GetInstance().ReturnWindow();
            click("Canvas/LogoView/Credits");
            Assert.True(shown<CreditsView>() && !shown<LogoView>() && !shown<OptionsView>());
            ViewManager.GetInstance().ReturnWindow();
            click("Canvas/LogoView/bonus");
            Assert.True(shown<ExtraGameView>() && !shown<LogoView>());
            ViewManager.GetInstance().ReturnWindow();
            Assert.True(shown<LogoView>());

            GameObject menu = Object.FindObjectOfType<LogoView>().gameObject;
            foreach (string name in new[] { "continue", "load", "collectables" })
            {
                // On this title the continue, load and collectables buttons are all expected to be
                // non-interactable.
                Assert.False(menu.F<UIButton>(name).interactable);
            }
            click("Canvas/LogoView/exit");
            // The exit button is checked through Application.quitRequested rather than by the
            // process ending.
            Assert.True(Application.quitRequested);
        }

        [Fact]
        public void J02_new_game_locks_the_title_and_starts_chapter0_two_seconds_later()
        {
            title();
            // Save info is cleared before clicking new game so the start does not depend on saves
            // left by other tests.
            GConfig.Instance.dictSaveInfo.Clear();
            click("Canvas/LogoView/newgame");
            // Right after the click the other title buttons are locked, shown here through
            // options.
            Assert.False(Object.FindObjectOfType<LogoView>().gameObject.F<UIButton>("options").interactable);
            // After 90 frames the scene is still Logo2 and after 20 more it is Chapter0, so the
            // switch falls between frame 90 and frame 110 after the click.
            Player.Frame(90);
            Assert.Equal("Logo2", SceneManager.GetActiveScene().name);
            Player.Frame(20);
            Assert.Equal("Chapter0", SceneManager.GetActiveScene().name);
            title();
        }

        [Fact]
        public void J03_options_sliders_set_volumes_and_save_on_release_resolution_steps_and_applies()
        {
            // Starts from 1920x1080 fullscreen so the resolution steps below have a known starting
            // point.
            Screen.SetResolution(1920, 1080, true);
            title();
            click("Canvas/LogoView/options");
            UISlider sound = GameObject.Find("Canvas/Options(Clone)/sound").GetComponent<UISlider>();
            UISlider music = GameObject.Find("Canvas/Options(Clone)/music").GetComponent<UISlider>();
            // 0.296 shows as 30 and sets soundVolume to 30, so 29.6 is rounded to the nearest
            // whole percent rather than truncated to 29.
            sound.value = 0.296f;
            music.value = 0.6f;
            Assert.Equal("30", text("Canvas/Options(Clone)/sound/Label Percent"));
            Assert.Equal("60", text("Canvas/Options(Clone)/music/Label Percent"));
            Assert.Equal(30, GConfig.Instance.soundVolume);
            Assert.Equal(60, GConfig.Instance.musicVolume);
            // Moving a slider updates GConfig at once, while config.dat holds the new volumes only
            // after this click on the slider.
            Player.Click(sound.gameObject);
            Assert.Equal(30, (int)JsonHelper.readFile("config.dat")["soundVolume"]);
            Assert.Equal(60, (int)JsonHelper.readFile("config.dat")["musicVolume"]);

            // From 1920x1080 Right leaves the text at 1920x1080, so that entry is the end of the
            // list; Left then steps to 1600x900.
            click("Canvas/Options(Clone)/resolution/Right");
            Assert.Equal("1920x1080", text("Canvas/Options(Clone)/resolution/progress"));
            click("Canvas/Options(Clone)/resolution/Left");
            click("Canvas/Options(Clone)/fullscreen/Left");
            Assert.Equal("1600x900", text("Canvas/Options(Clone)/resolution/progress"));
            Assert.Equal("OFF", text("Canvas/Options(Clone)/fullscreen/progress"));
            // Stepping resolution and fullscreen only changes the labels; the screen stays 1920
            // wide until apply is clicked.
            Assert.Equal(1920, Screen.width);
            click("Canvas/Options(Clone)/apply");
            Assert.Equal(1600, Screen.width);
            Assert.Equal(900, Screen.height);
            Assert.False(Screen.fullScreen);

            click("Canvas/Options(Clone)/back");
            Assert.True(shown<LogoView>() && !shown<OptionsView>());
            // Restores the resolution so later tests start from the same screen.
            Screen.SetResolution(1920, 1080, true);
        }

        [Fact]
        public void J03_options_arrow_keys_move_the_highlight_and_the_sliders_take_the_mouse_after_reopening()
        {
            Screen.SetResolution(1920, 1080, true);
            title();
            click("Canvas/LogoView/options");
            Text resolution = GameObject.Find("Canvas/Options(Clone)/resolution/progress").GetComponent<Text>();
            // Two Down presses move the highlight from music to sound: the highlighted label turns
            // yellow and the one left behind turns back to white.
            key(KeyCode.DownArrow);
            key(KeyCode.DownArrow);
            Assert.Equal(Color.white, GameObject.Find("Canvas/Options(Clone)/music/Label Percent").GetComponent<Text>().color);
            Assert.Equal(Color.yellow, GameObject.Find("Canvas/Options(Clone)/sound/Label Percent").GetComponent<Text>().color);
            key(KeyCode.DownArrow);
            Assert.Equal(Color.yellow, resolution.color);
            // With the highlight on resolution, Left steps it exactly as the Left button does.
            key(KeyCode.LeftArrow);
            Assert.Equal("1600x900", resolution.text);
            click("Canvas/Options(Clone)/back");
            // Going back clears the highlight colour, so the reopened window starts unhighlighted.
            Assert.Equal(Color.white, resolution.color);

            click("Canvas/LogoView/options");
            UISlider sound = GameObject.Find("Canvas/Options(Clone)/sound").GetComponent<UISlider>();
            // After a keyboard session and a reopen, the sound slider still saves on click: 0.5 is
            // written as 50.
            sound.value = 0.5f;
            Player.Click(sound.gameObject);
            Assert.Equal(50, (int)JsonHelper.readFile("config.dat")["soundVolume"]);
        }

        [Fact]
        public void J04_credits_and_collectables_open_and_go_back_to_the_title()
        {
            title();
            click("Canvas/LogoView/Credits");
            Assert.True(shown<CreditsView>());
            click("Canvas/Credits(Clone)/back");
            Assert.True(shown<LogoView>() && !shown<CreditsView>());

            // The collectables button is not interactable on this title (see the first test), so
            // the collection window is opened through ViewManager directly.
            ViewManager.GetInstance().ShowWindow(WindowID.WindowID_Collection);
            Assert.True(shown<LogoCollectionView>() && !shown<LogoView>());
            click("Canvas/Collection(Clone)/back");
            Assert.True(shown<LogoView>() && !shown<LogoCollectionView>());
        }

        /// <summary>
        /// config.dat with a new-chapter save in slot 1, a save in slot 2 and slot 3 empty, read
        /// as the game reads it; then the load screen from the pause menu of a chapter played
        /// from slot 1.
        /// </summary>
        static void loadScreen()
        {
            started();
            // Written before GConfig.init so the config is read from this file; slot 2 carries
            // isNewChapter false, and slot 3 has no entry and stays empty.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "config.dat"),
                "{\"isNewPlayer\":false,\"soundVolume\":100,\"musicVolume\":100,\"lastSceneType\":2,\"lastSceneParm\":\"\",\"Load\":["
                + "{\"Type\":1,\"isNewChapter\":true,\"SceneName\":\"Chapter1\",\"Index\":0,\"time\":\"2026-01-02 10:20:30\",\"percent\":\"0.456\"},"
                + "{\"Type\":2,\"isNewChapter\":false,\"SceneName\":\"Chapter0\",\"Index\":3,\"time\":\"2026-02-03 11:12:13\",\"percent\":\"0.25\"}]}");
            GConfig.Instance.init();
            go(Example.StartScene.Chapter0);
            // Set after go, so the chapter counts as played from slot 1 when the load screen
            // opens; Escape then opens the pause menu whose Load button is clicked.
            scenes.savetype = saveType.FIRSSAVE;
            key(KeyCode.Escape);
            click("Setting(Clone)/Load");
        }

        [Fact]
        public void J05_load_screen_shows_the_slots_deletes_after_asking_and_a_double_click_loads()
        {
            loadScreen();
            Assert.True(shown<LoadView>());
            // The stored date and time are shown on two lines, split at the space.
            Assert.Equal("2026-01-02\n10:20:30", text("Load(Clone)/1/time"));
            Assert.Equal(LanguageManager.Instance.getLocalization(902), text("Load(Clone)/1/heart/chapter"));
            // The stored fraction 0.456 is shown as 46%, that is 45.6 percent rounded to the
            // nearest whole number.
            Assert.Equal("46%", text("Load(Clone)/1/heart/percent"));
            // The new-chapter save in slot 1 and the save in slot 2 get different localized
            // chapter labels, 902 and 901.
            Assert.Equal(LanguageManager.Instance.getLocalization(901), text("Load(Clone)/2/heart/chapter"));
            Assert.Equal("", text("Load(Clone)/3/time"));

            click("Load(Clone)/1/heart");
            // Slot 1 is the slot the current chapter was played from, and its delete button is not
            // interactable.
            Assert.False(GameObject.Find("Load(Clone)/1/delete").GetComponent<UIButton>().interactable);
            click("Load(Clone)/2/heart");
            Assert.NotNull(GameObject.Find("Load(Clone)/2/load"));
            click("Load(Clone)/2/delete");
            Assert.Equal(LanguageManager.Instance.getLocalization(920), text("MessageUI(Clone)/text"));
            // Cancel in the confirm box leaves the slot 2 save in place.
            click("MessageUI(Clone)/cancel");
            Assert.True(GConfig.Instance.dictSaveInfo.ContainsKey(saveType.SCCONDSAVE));
            click("Load(Clone)/2/delete");
            click("MessageUI(Clone)/ok");
            Assert.False(GConfig.Instance.dictSaveInfo.ContainsKey(saveType.SCCONDSAVE));
            // config.dat started with lastSceneType 2; after the delete it is NONE, and the file
            // keeps one Load entry.
            Assert.Equal(saveType.NONE, GConfig.Instance.lastSceneType);
            Assert.Equal(1, JsonHelper.readFile("config.dat")["Load"].Count);
            Assert.Equal("", text("Load(Clone)/2/heart/percent"));

            GameObject heart = GameObject.Find("Load(Clone)/1/heart");
            // Two clicks on the same heart act as a double click and load the slot; 120 frames
            // allow the load to finish.
            Player.Click(heart);
            Player.Click(heart);
            Player.Frame(120);
            Assert.Equal("Chapter1", SceneManager.GetActiveScene().name);
            Assert.Equal(saveType.FIRSSAVE, scenes.savetype);
            // Loading the new-chapter save restores both the slot type and the isNewChapter flag.
            Assert.True(scenes.isNewChapter);
            title();
        }

        [Fact]
        public void J05_a_saved_slot_double_clicked_twice_loads_once()
        {
            loadScreen();
            // Wraps the Chapter0 builder in Player.Scenes to count how many times the scene is
            // built.
            int builds = 0;
            System.Action chapter = Player.Scenes["Chapter0"];
            Player.Scenes["Chapter0"] = () => { builds++; chapter(); };
            try
            {
                GameObject heart = GameObject.Find("Load(Clone)/2/heart");
                Player.Click(heart);
                Player.Click(heart);
                Player.Frame(5);
                // as the new game and new chapter slots, a loading slot takes no more clicks
                Assert.False(heart.GetComponent<UIButton>().interactable);
                Player.Click(heart);
                Player.Click(heart);
                // The extra double click must not start a second load: after 150 frames Chapter0
                // has been built exactly once.
                Player.Frame(150);
                Assert.Equal("Chapter0", SceneManager.GetActiveScene().name);
                Assert.Equal(1, builds);
            }
            finally
            {
                // Restores the builder and clears isResume even when an assert fails, so later
                // tests see the usual Chapter0 and no resume flag.
                Player.Scenes["Chapter0"] = chapter;
                scenes.isResume = false;
            }
            title();
        }

        [Fact]
        public void J05_an_empty_slot_starts_a_new_game()
        {
            loadScreen();
            click("Load(Clone)/3/heart");
            // An empty slot shows a new game button and no load button.
            Assert.True(GameObject.Find("Load(Clone)/3/newgame").activeInHierarchy);
            Assert.Null(GameObject.Find("Load(Clone)/3/load"));
            click("Load(Clone)/3/newgame");
            Player.Frame(110);
            Assert.Equal("Chapter0", SceneManager.GetActiveScene().name);
            // Starting a new game from slot 3 sets THIRDSAVE and neither the new-chapter nor the
            // resume flag.
            Assert.Equal(saveType.THIRDSAVE, scenes.savetype);
            Assert.False(scenes.isNewChapter || scenes.isResume);
            title();
        }

        [Fact]
        public void J06_escape_in_a_chapter_opens_the_pause_menu_whose_windows_come_back_to_it()
        {
            go(Example.StartScene.Chapter0);
            key(KeyCode.Escape);
            Assert.True(shown<SettingView>());
            // From the just-opened pause menu one Down selects Restart.
            key(KeyCode.DownArrow);
            Assert.Equal("Restart", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
            // Hovering moves the EventSystem selection to the hovered button, just as the arrow
            // keys do.
            Player.Hover(GameObject.Find("Setting(Clone)/Exit"), true);
            Assert.Equal("Exit", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
            // Options and Load each replace the pause menu, and their back buttons bring it back
            // rather than the title.
            click("Setting(Clone)/Options");
            Assert.True(shown<OptionsView>() && !shown<SettingView>());
            click("Options(Clone)/back");
            Assert.True(shown<SettingView>() && !shown<OptionsView>());
            click("Setting(Clone)/Load");
            click("Load(Clone)/back");
            Assert.True(shown<SettingView>() && !shown<LoadView>());
            click("Setting(Clone)/Continue");
            Assert.False(shown<SettingView>());

            key(KeyCode.Escape);
            // Next moves on to the following chapter, Chapter1 after three frames.
            click("Setting(Clone)/Next");
            Player.Frame(3);
            Assert.Equal("Chapter1", SceneManager.GetActiveScene().name);
            title();
        }

        [Fact]
        public void J06_restart_and_exit_ask_first()
        {
            go(Example.StartScene.Chapter1);
            key(KeyCode.Escape);
            // Captured before restart; after the restart this reference reads as null because
            // Unity's equality treats a destroyed object as null.
            CameraView camera = Object.FindObjectOfType<CameraView>();
            click("Setting(Clone)/Restart");
            Assert.Equal(LanguageManager.Instance.getLocalization(927), text("MessageUI(Clone)/text"));
            // Cancel keeps the running scene: 110 frames later the same camera exists and the
            // pause menu is still shown.
            click("MessageUI(Clone)/cancel");
            Player.Frame(110);
            Assert.True(camera != null && shown<SettingView>());
            click("Setting(Clone)/Restart");
            click("MessageUI(Clone)/ok");
            Player.Frame(110);
            Assert.True(camera == null);
            Assert.Equal("Chapter1", SceneManager.GetActiveScene().name);
            // Confirmed restart reloads Chapter1 with isNewChapter set.
            Assert.True(scenes.isNewChapter);

            key(KeyCode.Escape);
            click("Setting(Clone)/Exit");
            Assert.Equal(LanguageManager.Instance.getLocalization(928), text("MessageUI(Clone)/text"));
            // Confirmed exit returns to the Logo2 title with LogoView shown.
            click("MessageUI(Clone)/ok");
            Player.Frame(110);
            Assert.Equal("Logo2", SceneManager.GetActiveScene().name);
            Assert.True(shown<LogoView>());
        }

        [Fact]
        public void J07_extra_games_show_the_cards_and_once_all_four_are_won_the_code_written_once()
        {
            // Starts with no BetaCode.dat so the test can see when, and how often, the file is
            // written.
            string file = FileManager.getAppPath("BetaCode.dat");
            File.Delete(file);
            title();
            GConfig.Instance.betaExtraGame.Clear();
            // Three entries, 6, 7 and 9, show the cards but leave the machine text empty and write
            // no file.
            GConfig.Instance.betaExtraGame.AddRange(new[] { 6, 7, 9 });
            click("Canvas/LogoView/bonus");
            Image[] cards = GameObject.Find("Canvas/FCGame(Clone)/FC/Gamecard").GetComponentsInChildren<Image>();
            Assert.Equal(Example.StartWindows.FCCards, cards.Select(c => c.sprite.name).ToArray());
            Assert.Equal("", text("Canvas/FCGame(Clone)/intmac"));
            Assert.False(File.Exists(file));
            click("Canvas/FCGame(Clone)/back");

            // Adding 8 completes the four; reopening then shows a number in three dash-separated
            // groups and a non-empty code, and writes both to the file separated by CRLF.
            GConfig.Instance.betaExtraGame.Add(8);
            click("Canvas/LogoView/bonus");
            string mac = text("Canvas/FCGame(Clone)/intmac");
            string code = text("Canvas/FCGame(Clone)/code");
            Assert.Matches(@"^\d+-\d+-\d+$", mac);
            Assert.NotEqual("", code);
            Assert.Equal(mac + "\r\n" + code, File.ReadAllText(file));
            // Overwriting the file and reopening shows the same texts while the file keeps "kept",
            // so the file is written only when absent.
            File.WriteAllText(file, "kept");
            click("Canvas/FCGame(Clone)/back");
            click("Canvas/LogoView/bonus");
            Assert.Equal(mac, text("Canvas/FCGame(Clone)/intmac"));
            Assert.Equal(code, text("Canvas/FCGame(Clone)/code"));
            Assert.Equal("kept", File.ReadAllText(file));
            File.Delete(file);

            // The Play button loads the FCGame scene.
            click("Canvas/FCGame(Clone)/FC/Play");
            Player.Frame(3);
            Assert.Equal("FCGame", SceneManager.GetActiveScene().name);
            title();
        }
    }
}
