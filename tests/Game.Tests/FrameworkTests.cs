/*
 * xUnit tests that drive the game framework's localization, local database, socket client, file
 * compression, mouse gestures, template reading, UI buttons, scene effects and asset preloading.
 * Scenes are built inside Stage.load callbacks and advanced frame by frame with Player.Frame,
 * while Player's mouse, click, hover and contact calls feed input between frames. The small types
 * at the top serve the tests: GestureOwner pumps GeneralInput each frame, WakeProbe records an
 * instantiated object, SampleTplt extends template reading, and Listener turns socket callbacks
 * into strings. Tests that change process-wide statics, such as the system language, the language
 * table or the version string, put them back in finally blocks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using FrameWork;
using UIFrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The owner that GeneralInput expects: it calls Update once a frame.</summary>
    public class GestureOwner : MonoBehaviour
    {
        /// <summary>
        /// Created together with the owner, so the gesture test can attach its Press, Drag and
        /// Swipe handlers right after Stage.load returns and before any frame runs.
        /// </summary>
        public GeneralInput input = new GeneralInput();

        /// <summary>
        /// Each Player.Frame therefore advances the gesture state by exactly one step, which is why
        /// the gesture test interleaves one frame with each mouse change.
        /// </summary>
        void Update() { input.Update(); }
    }

    /// <summary>Keeps the last object it woke on: a prefab's copy once the game instantiates it.</summary>
    public class WakeProbe : MonoBehaviour
    {
        /// <summary>
        /// Static so the test can read it after the game instantiates the prefab out of its reach;
        /// it holds whichever object woke last, so any later WakeProbe overwrites it.
        /// </summary>
        public static GameObject last;

        void Awake() { last = gameObject; }
    }

    /// <summary>
    /// The template test feeds it one XML element; id and name are filled by the base reader, and
    /// this class adds three typed attributes on top.
    /// </summary>
    public class SampleTplt : BaseTplt
    {
        public float speed;
        public int[] rewards;
        public Vector3 spawn;

        public override void read(XmlElement e)
        {
            // The get helpers below take only an attribute name, so they depend on base.read
            // having been given the element first.
            base.read(e);
            // With the test's element, speed "2.5" reads as 2.5f, rewards "3,5,8" as the array {3,
            // 5, 8}, and spawn "1,-2,0.5" as the vector (1, -2, 0.5).
            speed = getFloat("speed");
            rewards = getIntArr("rewards");
            spawn = getVec("spawn");
        }
    }

    /// <summary>
    /// The BlockingCollection lets the client's callbacks, from whatever thread they arrive on,
    /// hand their results to the test thread that waits in next, in arrival order.
    /// </summary>
    class Listener : ISocketListener
    {
        public readonly BlockingCollection<string> heard = new BlockingCollection<string>();

        public string next()
        {
            // Waits up to 5000 ms for the oldest entry and fails with a message when none arrives,
            // so a lost callback ends the test instead of hanging it.
            Assert.True(heard.TryTake(out string what, 5000), "the listener heard nothing");
            return what;
        }

        public void onConnected() { heard.Add("connected"); }
        public void onConnectedError(Exception ex) { heard.Add("connect error"); }
        public void onServerDisconnect() { heard.Add("disconnected"); }
        public void onRecvData(ByteBuffer buffer, CallBack.voidCallBack free)
        {
            // Reads a short and then a UTF string, so an answer carrying the code 7 and the text
            // "hello" is heard as "7 hello".
            heard.Add(buffer.readShort() + " " + buffer.readUTF());
            // The release callback is called only after both values have been read, since the
            // buffer is not touched again.
            free();
        }
        public void onRecvError(Exception ex) { heard.Add("receive error"); }
        public void onSendError(Exception ex) { heard.Add("send error"); }
    }

    public class FrameworkTests
    {
        /// <summary>
        /// Polls the query up to 100 times, 50 ms apart (about five seconds), and returns the first
        /// non-null result; used where database writes land later than the call that queued them.
        /// </summary>
        static T waitFor<T>(Func<T> query) where T : class
        {
            for (int i = 0; i < 100; i++)
            {
                T found = query();
                if (found != null) return found;
                Thread.Sleep(50);
            }
            throw new TimeoutException("the writer thread did not write");
        }

        [Fact]
        public void J34_localization_shows_the_text_of_its_key_in_the_language_font()
        {
            string xml = Path.Combine(AppContext.BaseDirectory, "Lang", "lang_en.xml");
            // Reads the expected text straight from the English language file, reloading it on
            // every call, so the assertions compare against the file rather than copied strings.
            Func<int, string> value = key => XDocument.Load(xml).Descendants("Lang").First(e => (string)e.Attribute("key") == key.ToString()).Attribute("value").Value;
            Localization label = null;
            Localization renamed = null;
            Stage.load(() =>
            {
                label = Stage.make("label", typeof(Text), typeof(Localization)).GetComponent<Localization>();
                label.key = 901;
                renamed = Stage.make("renamed", typeof(Text), typeof(Localization)).GetComponent<Localization>();
                renamed.key = 901;
                // As ItemCmpt does: a new key before the first Start.
                renamed.setLang(902);
            });
            // One frame lets both components start; the texts are checked only after it.
            Player.Frame();

            Text text = label.GetComponent<Text>();
            Assert.Equal(value(901), text.text);
            // The English language also sets the label's font, named EnFont here.
            Assert.Equal("EnFont", text.font.name);
            Assert.Equal(value(902), renamed.GetComponent<Text>().text);
            // Chapter names come from the same table: Chapter1 answers with the text of key 902.
            Assert.Equal(value(902), Singleton<LanguageManager>.Instance.getChapterName("Chapter1"));
            // Once started, setLang rewrites the text at once, without another frame.
            label.setLang(902);
            Assert.Equal(value(902), text.text);
        }

        [Fact]
        public void J34_a_simplified_chinese_system_gets_the_chinese_texts_and_font()
        {
            Stage.start();
            // The private static table is reached by reflection so the test can force it to be
            // read again under another system language.
            System.Reflection.FieldInfo table = typeof(LanguageManager).GetField("_langHash", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            SystemLanguage language = Application.systemLanguage;
            Localization label = null;
            Text plain = null;
            try
            {
                // the table is read once a run, when the first LanguageManager is made
                Application.systemLanguage = SystemLanguage.ChineseSimplified;
                // Clearing the cached table makes the next LanguageManager read it again for the
                // language just set.
                table.SetValue(null, null);
                // Passing true lets Activator use a non-public constructor; the instance is made
                // directly rather than through Singleton.
                LanguageManager chinese = (LanguageManager)Activator.CreateInstance(typeof(LanguageManager), true);
                string xml = Path.Combine(AppContext.BaseDirectory, "Lang", "lang_cn.xml");
                Assert.Equal(XDocument.Load(xml).Descendants("Lang").First(e => (string)e.Attribute("key") == "901").Attribute("value").Value, chinese.getLocalization(901));
                Stage.load(() =>
                {
                    label = Stage.make("label", typeof(Text), typeof(Localization)).GetComponent<Localization>();
                    plain = Stage.make("plain", typeof(Text)).GetComponent<Text>();
                });
                Player.Frame();
                Assert.Equal("CnFont", label.GetComponent<Text>().font.name);
                // Even a plain Text without a Localization component gets the Chinese font.
                Assert.Equal("CnFont", plain.font.name);
            }
            finally
            {
                // Restores the language, clears the table and builds one more manager, so later
                // tests see tables for the original language again.
                Application.systemLanguage = language;
                table.SetValue(null, null);
                Activator.CreateInstance(typeof(LanguageManager), true);
            }
        }

        [Fact]
        public void J35_a_player_record_is_saved_found_updated_and_deleted_in_the_local_database()
        {
            Stage.start();
            DBService db = DBService.Instance;
            // Starting the stage is enough to create the database file under the persistent data
            // path.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "game_db.sqlite")));
            db.createTable<PlayerPo>();

            new PlayerPo { isNewPlayer = 1, SoundVolume = 70, MusicVolume = 0.5f }.save();
            // Saving is not checked at once; the record is waited for until find returns it.
            PlayerPo player = waitFor(() => db.find<PlayerPo>(p => p.SoundVolume == 70));
            Assert.Equal(0.5f, player.MusicVolume);

            player.SoundVolume = 40;
            player.update();
            // Signals a pending write after the update; the wait below then polls until the stored
            // row shows volume 40.
            db.setWriteFlag(true);
            waitFor(() => db.find<PlayerPo>(p => p.SoundVolume == 40));

            // saveOrUpdate updates a stored record and inserts a new one.
            player.MusicVolume = 0.25f;
            player.saveOrUpdate();
            db.setWriteFlag(true);
            waitFor(() => db.find<PlayerPo>(p => p.MusicVolume == 0.25f));
            // A record never saved is inserted by saveOrUpdate, so the table then holds two rows:
            // the updated player and this one.
            new PlayerPo { SoundVolume = 5 }.saveOrUpdate();
            waitFor(() => db.find<PlayerPo>(p => p.SoundVolume == 5));
            Assert.Equal(2, db.getAll<PlayerPo>().Count);

            player.delete();
            // Checked straight after delete with no wait, so the removal must be visible at once.
            Assert.Null(db.find<PlayerPo>(p => p.Id == player.Id));
        }

        [Fact]
        public void J36_socket_client_sends_to_the_server_and_hears_its_answer_and_its_end()
        {
            Listener listener = new Listener();
            SocketClient client;
            // Port 0 lets the system pick a free port, read back through Port; leaving the using
            // block disposes the server and ends the session.
            using (GameServer server = new GameServer(0))
            {
                client = new SocketClient(IPAddress.Loopback.ToString(), server.Port, listener);
                client.connect();
                Assert.Equal("connected", listener.next());

                ByteBuffer message = ByteBuffer.create(7);
                message.writeUTF("hello");
                client.send(message);
                // The answer comes back to the listener as the code 7 followed by the text just
                // written.
                Assert.Equal("7 hello", listener.next());

                // A pooled buffer too small for the length asked is not reused as it is.
                ByteBuffer.freeBuffer(ByteBuffer.createFixSize(4), false);
                // Asks for 64 bytes of room, more than the 4-byte buffer just freed can hold, so
                // the longer text must still arrive whole.
                ByteBuffer longer = ByteBuffer.create(8, 64);
                longer.writeUTF("hello again");
                client.send(longer);
                Assert.Equal("8 hello again", listener.next());
            }
            // Disposing the server is reported to the client's listener as a disconnect.
            Assert.Equal("disconnected", listener.next());
            // The listener hears of it before the client closes.
            Assert.True(SpinWait.SpinUntil(() => !client.Connected, 5000));

            // Opening and closing a listener yields a port that most likely nobody listens on, so
            // the connect below is refused.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            Listener refused = new Listener();
            new SocketClient(IPAddress.Loopback.ToString(), port, refused).connect();
            // A refused connection arrives through onConnectedError rather than as an exception
            // thrown by connect.
            Assert.Equal("connect error", refused.next());
        }

        [Fact]
        public void J36_socket_client_hears_every_message_of_a_long_session()
        {
            Listener listener = new Listener();
            using (GameServer server = new GameServer(0))
            {
                SocketClient client = new SocketClient(IPAddress.Loopback.ToString(), server.Port, listener);
                client.connect();
                Assert.Equal("connected", listener.next());
                // All 100000 messages are sent before any answer is read, so every answer must be
                // queued and kept in order.
                for (int i = 0; i < 100000; i++)
                {
                    // Each fixed 16-byte buffer holds an int 0, the code 7 and a short text; the
                    // listener expects 7 with the same text back.
                    ByteBuffer message = ByteBuffer.createFixSize(16);
                    message.writeInt(0);
                    message.writeShort(7);
                    message.writeUTF("m" + i);
                    client.send(message);
                }
                for (int i = 0; i < 100000; i++)
                {
                    // Answers must arrive in sending order with none lost or merged; for instance
                    // the 43rd read must be "7 m42".
                    Assert.Equal("7 m" + i, listener.next());
                }
                // The connection is still up after the whole session.
                Assert.True(client.Connected);
            }
        }

        [Fact]
        public void J37_compressed_file_decompresses_to_the_original_bytes()
        {
            // A fresh folder per run keeps the three files apart from other runs.
            string folder = Path.Combine(Path.GetTempPath(), "compress-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            byte[] noise = new byte[2048];
            // The fixed seed keeps the noise the same on every run.
            new System.Random(7).NextBytes(noise);
            // Two hundred lines built from thirteen repeating patterns compress well while the
            // 2048 random bytes barely do, so the whole must still shrink and both kinds must
            // round-trip exactly.
            byte[] original = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Range(0, 200).Select(i => "line " + i % 13 + " of the save\n")))
                .Concat(noise).ToArray();
            string source = Path.Combine(folder, "save.json");
            File.WriteAllBytes(source, original);

            CompressCoder.CompressFile(source, Path.Combine(folder, "save.z"));
            CompressCoder.DecompressFile(Path.Combine(folder, "save.z"), Path.Combine(folder, "back.json"));

            // The compressed file must be smaller than the input and decompress to the same bytes.
            Assert.True(new FileInfo(Path.Combine(folder, "save.z")).Length < original.Length);
            Assert.Equal(original, File.ReadAllBytes(Path.Combine(folder, "back.json")));
        }

        [Fact]
        public void J38_mouse_input_raises_press_drag_and_swipe()
        {
            GestureOwner owner = null;
            Stage.load(() => owner = Stage.make("gestures", typeof(GestureOwner)).GetComponent<GestureOwner>());
            List<string> heard = new List<string>();
            owner.input.Press += (s, e) => heard.Add("press " + e.IsPress + " " + e.PressPosition.x);
            owner.input.Drag += (s, e) => heard.Add("drag " + e.Delta.x + " " + e.TotalDelta.x);
            float swipe = 0f;
            owner.input.Swipe += (s, e) => swipe = e.Axis.x;
            // A first frame with the button up gives the gesture state a clean start before any
            // press.
            Player.Frame();

            // Press at x 100, move to x 500 with the button held, then release, one frame after
            // each change.
            Player.Mouse(new Vector3(100f, 300f, 0f));
            Player.MouseButton(0, true);
            Player.Frame();
            Player.Mouse(new Vector3(500f, 300f, 0f));
            Player.Frame();
            Player.MouseButton(0, false);
            Player.Frame();

            // The single move gives a drag delta and total of 400 each; the release reports
            // IsPress False at the last position, 500.
            Assert.Equal(new[] { "press True 100", "drag 400 400", "press False 500" }, heard);
            // 400 of 1920 pixels within the rollback window, less the decay of one frame.
            Assert.InRange(swipe, 0.2f, 400f / Screen.width);

            // A press elsewhere that does not move is no swipe.
            Player.Mouse(new Vector3(1500f, 300f, 0f));
            Player.MouseButton(0, true);
            Player.Frame();
            // Reset after the press frame so only what the release raises is measured.
            swipe = 0f;
            Player.MouseButton(0, false);
            Player.Frame();
            // The press and release happen at the same spot, so no swipe is raised.
            Assert.Equal(0f, swipe);
        }

        [Fact]
        public void J39_template_reads_its_attributes_and_version_is_parsed()
        {
            XmlDocument doc = new XmlDocument();
            // One element carries the base id and name plus the three attributes SampleTplt reads.
            doc.LoadXml("<tplt id=\"12\" name=\"pump\" speed=\"2.5\" rewards=\"3,5,8\" spawn=\"1,-2,0.5\"/>");
            SampleTplt tplt = new SampleTplt();
            tplt.read(doc.DocumentElement);

            Assert.Equal(12, tplt.id);
            Assert.Equal("pump", tplt.name);
            Assert.Equal(2.5f, tplt.speed);
            Assert.Equal(new[] { 3, 5, 8 }, tplt.rewards);
            Assert.Equal(new Vector3(1f, -2f, 0.5f), tplt.spawn);

            // VerStr is static and CreateVersion overwrites it, so it is saved here and restored
            // in finally.
            string before = Framework.Version.VerStr;
            try
            {
                Framework.Version version = Framework.Version.CreateVersion("2.10.3");
                Assert.Equal("2.10.3", Framework.Version.VerStr);
                // "2.10.3" is split on its dots into 2, 10 and 3 as numbers, so the middle part is
                // 10, not 1.
                Assert.Equal(new[] { 2, 10, 3 }, new[] { version.BigVersion, version.MiddleVersion, version.SmallVersion });
            }
            finally
            {
                Framework.Version.VerStr = before;
            }
        }

        [Fact]
        public void J40_buttons_play_hover_sound_double_click_highlight_and_report_release_and_drags()
        {
            UIButton button = null;
            SceneButton sceneButton = null;
            UISlider slider = null;
            UIScrollRect scroll = null;
            Stage.load(() =>
            {
                button = Stage.make("load", typeof(Image), typeof(UIButton)).GetComponent<UIButton>();
                sceneButton = Stage.make("arcade", typeof(SpriteRenderer), typeof(SceneButton)).GetComponent<SceneButton>();
                slider = Stage.make("music", typeof(UISlider)).GetComponent<UISlider>();
                scroll = Stage.make("list", typeof(UIScrollRect)).GetComponent<UIScrollRect>();
            });
            BootStrap boot = ABootStrap.GetInstance<BootStrap>();
            int updates = 0;
            // Counts the boot object's update event to show it fires once a frame.
            boot.onUpdate += () => updates++;
            int doubles = 0;
            button.onDoubleClick = b => doubles++;
            List<string> heard = new List<string>();
            button.DeleOnPointerEnter = b => heard.Add("enter " + b.name);
            sceneButton.deleOnPointerEnter = b => heard.Add("enter " + b.name);
            slider.onCustomerPointerUp = () => heard.Add("released " + slider.name);
            scroll.DelOnDragBegin = s => heard.Add("begin");
            scroll.DelOnDrag = s => heard.Add("drag");
            scroll.DelOnDragEnd = s => heard.Add("end");
            Player.Frame(3);
            // Three frames raise onUpdate three times.
            Assert.Equal(3, updates);

            // Stopped first, so the assertion below sees the hover itself start the sound.
            boot.menuMouseOverSound.stop();
            Player.Hover(button.gameObject, true);
            Assert.True(boot.menuMouseOverSound.IsPlaying());

            Player.Click(button.gameObject);
            Player.Frame(2);
            Player.Click(button.gameObject);
            // Two clicks two frames apart count as one double click.
            Assert.Equal(1, doubles);
            Player.Click(button.gameObject);
            Player.Frame(20);
            Player.Click(button.gameObject);
            // The click right after a double click starts a new count, and a click 20 frames later
            // is too late, so the total stays at one.
            Assert.Equal(1, doubles);

            Player.Hover(sceneButton.gameObject, true);
            // Hovering a scene button tints its sprite with the highlighted colour, and leaving
            // restores the normal colour.
            Assert.Equal(sceneButton.colors.highlightedColor, sceneButton.GetComponent<SpriteRenderer>().color);
            Player.Hover(sceneButton.gameObject, false);
            Assert.Equal(sceneButton.colors.normalColor, sceneButton.GetComponent<SpriteRenderer>().color);

            // A click on the slider ends with a pointer up, which is what raises
            // onCustomerPointerUp.
            Player.Click(slider.gameObject);
            // The drag handlers are called directly with an empty event, so only the order of the
            // callbacks is checked.
            PointerEventData drag = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            scroll.OnBeginDrag(drag);
            scroll.OnDrag(drag);
            scroll.OnEndDrag(drag);
            // Callbacks from all four controls land in one list in the order they were triggered.
            Assert.Equal(new[] { "enter load", "enter arcade", "released music", "begin", "drag", "end" }, heard);
        }

        [Fact]
        public void J40_animated_button_rotating_texture_particle_scale_and_camera_tracking()
        {
            GameObject switchButton = null;
            GameObject spinner = null;
            ParticleSystem particle = null;
            GameObject scaled = null;
            Camera main = null;
            Camera overlay = null;
            MeshFilter quad = null;
            Stage.load(() =>
            {
                // The switch button has an animator, a physics body with a box fixture, and
                // BtnAnim driving them.
                switchButton = Stage.make("switch", typeof(Animator), typeof(SceneButton), typeof(LPBody), typeof(LPFixtureBox), typeof(BtnAnim));
                spinner = Stage.make("loading", typeof(RotateTexture));
                scaled = Stage.make("sparks");
                scaled.transform.localScale = new Vector3(2f, 2f, 2f);
                GameObject system = Stage.make("system", typeof(ParticleSystem));
                system.transform.SetParent(scaled.transform, false);
                particle = system.GetComponent<ParticleSystem>();
                particle.startSize = 0.5f;
                // Added after the child particle system exists, so it can scale the child's start
                // size by the parent's scale.
                scaled.AddComponent<ScaleParticle>();
                main = Stage.make("view", typeof(Camera)).GetComponent<Camera>();
                main.orthographicSize = 7f;
                GameObject child = Stage.make("overlay", typeof(Camera));
                child.transform.SetParent(main.transform, false);
                quad = Stage.make("quad", typeof(MeshFilter)).GetComponent<MeshFilter>();
                // The overlay camera is a child of the main camera and is given the quad to fit.
                overlay = child.AddComponent<TrackParentCamera>().GetComponent<Camera>();
                child.GetComponent<TrackParentCamera>().quadFilter = quad;
                Stage.make("fps", typeof(FPSLabel));
            });
            Player.Frame();
            float started = Time.time;

            Player.Click(switchButton);
            // The second click comes while the button is not interactable, so it does not flip the
            // open flag back.
            Player.Click(switchButton);
            Assert.True(switchButton.GetComponent<Animator>().GetBool("open"));
            Assert.False(switchButton.GetComponent<SceneButton>().interactable);
            Assert.True(switchButton.GetComponent<LPFixtureBox>().isDirty);
            // Eighty frames let the animation finish: the button is interactable again and the
            // fixture is no longer dirty.
            Player.Frame(80);
            Assert.True(switchButton.GetComponent<SceneButton>().interactable);
            Assert.False(switchButton.GetComponent<LPFixtureBox>().isDirty);
            Player.Click(switchButton);
            // A click once the animation is over closes the switch again.
            Assert.False(switchButton.GetComponent<Animator>().GetBool("open"));

            // One turn in 2 s: 7.2 degrees back every 0.04 s of game time, each wait ending on a frame.
            float turned = (360f - spinner.transform.localEulerAngles.z) / 7.2f;
            // The turn must be a whole number of 7.2-degree steps.
            Assert.Equal(Mathf.Round(turned), turned, 2);
            // Steps are bounded by elapsed game time over 0.06 s and over 0.04 s, each with one
            // step of slack, since every wait ends on a frame.
            Assert.InRange(turned, (Time.time - started) / 0.06f - 1f, (Time.time - started) / 0.04f + 1f);
            // The start size is scaled by the parent's scale magnitude: 0.5 times the length of
            // (2, 2, 2), about 1.732.
            Assert.Equal(0.5f * scaled.transform.localScale.magnitude, particle.startSize, 4);
            // The overlay copies the orthographic size of its parent camera, 7.
            Assert.Equal(7f, overlay.orthographicSize);
            // The quad is sized to the main view: twice the orthographic size, 14, high and 14
            // times the aspect wide.
            Assert.Equal(new Vector3(14f * main.aspect, 14f, 1f), quad.transform.localScale);

            Singleton<TimeManager>.GetInstance();
            // Getting TimeManager hooks it into BootStrap's per-frame update event.
            Assert.Contains(ABootStrap.GetInstance<BootStrap>().onUpdate.GetInvocationList(), d => d.Target is TimeManager);
        }

        [Fact]
        public void J41_preload_instantiates_the_listed_assets_behind_the_loading_screen_one_a_frame()
        {
            GameObject loader = null;
            Stage.load(() =>
            {
                Directory.CreateDirectory(Application.streamingAssetsPath);
                // An empty bundle file is enough for the chapter to be found in streaming assets.
                File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "Chapter1.assetbundle"), "");
                // The preload list maps Chapter1 to entries; the PreLoad0 entry names pipe and
                // valve, and its copies are the ones checked below.
                JsonHelper.writeFile("PreLoad", "{\"Chapter1\":[{\"PreLoad0\":\"pipe,valve\"},{\"Other\":\"pipe\"}]}");
                // The loading screen prefab carries WakeProbe so its instantiated copy can be
                // found after preload creates it.
                Player.Assets[Game.Constant.UI_LOADING] = Stage.make("LoadingUI", typeof(WakeProbe));
                GameObject pipe = Stage.make("pipe");
                pipe.transform.localPosition = new Vector3(1f, 2f, 0f);
                // Assets are looked up under the chapter name and the asset name, as in
                // "Chapter1/pipe".
                Player.Assets["Chapter1/pipe"] = pipe;
                Player.Assets["Chapter1/valve"] = Stage.make("valve");
                loader = Stage.make("PreLoad", typeof(PreLoad));
            });
            Player.Frame(2);
            GameObject loading = WakeProbe.last;
            // After two frames the loading screen copy is up and one asset has already been
            // instantiated.
            Assert.Equal("LoadingUI(Clone)", loading.name);
            Assert.Equal(1, loader.transform.childCount);
            Player.Frame();
            // One asset is copied per frame, so the second appears a frame later.
            Assert.Equal(2, loader.transform.childCount);
            Transform pipeCopy = loader.transform.Find("pipe(Clone)");
            // The copy keeps the prefab's local position under the loader.
            Assert.Equal(new Vector3(1f, 2f, 0f), pipeCopy.localPosition);
            Assert.Equal(new Vector3(4f, 4f, 4f), pipeCopy.localScale);
            Assert.NotNull(loader.transform.Find("valve(Clone)"));
            Player.Frame();
            // A frame after the last copy the loading screen is hidden.
            Assert.False(loading.activeSelf);
        }
    }
}
