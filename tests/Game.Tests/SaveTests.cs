/*
 * Checks saving and loading through GConfig, DWSceneManager and save triggers, with the files kept
 * in the persistent data folder. The slot tests start through newGame and load a chapter through
 * Player.Scenes. They click BaseEvent triggers that carry a save event and a comma-separated
 * parameter, then wait for ResumeManager's save thread. They then read the written JSON back, or
 * reload the slot with loadLastScene and compare the restored objects, items, camera and liquid.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using FrameWork;
using LitJson;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// Full path of a file in the persistent data folder, where the config and slot files are
        /// checked for and deleted.
        /// </summary>
        static string dataFile(string name)
        {
            return Path.Combine(Application.persistentDataPath, name);
        }

        /// <summary>
        /// The game started, and a new game in the given slot set up as the load screen sets it before it
        /// loads a chapter.
        /// </summary>
        internal static DWSceneManager newGame(saveType type)
        {
            // Clears flags that the other tests set, such as isNewChapter, which the chapter-start
            // test turns on. The next loadScene then starts the chosen slot as a new game at
            // percent 0.
            Stage.start();
            DWSceneManager scenes = Singleton<DWSceneManager>.Instance;
            scenes.isResume = false;
            scenes.isNewChapter = false;
            scenes.isNeedSave = true;
            scenes.percent = 0;
            scenes.savetype = type;
            return scenes;
        }

        [Fact]
        public void J08_config_defaults_written_when_absent_and_settings_read_back()
        {
            // The shared scene manager's savetype is kept so finally can put it back.
            Stage.start();
            GConfig config = Singleton<GConfig>.Instance;
            DWSceneManager scenes = Singleton<DWSceneManager>.Instance;
            saveType oldType = scenes.savetype;
            // With config.dat gone, init should write defaults: a new player, sound at 100, no
            // slot info, and the file on disk.
            File.Delete(dataFile("config.dat"));
            try
            {
                config.init();
                Assert.True(config.isNewPlayer);
                Assert.Equal(100, config.soundVolume);
                Assert.Empty(config.dictSaveInfo);
                Assert.True(File.Exists(dataFile("config.dat")));

                config.soundVolume = 30;
                config.musicVolume = 60;
                config.extramGame.AddRange(new[] { 6, 7 });
                config.globalCollection.Add(51);
                // setSaveInfo takes slot, percent and index from the scene manager at the moment
                // of the call. saveVolume then writes with savetype already reset to NONE.
                scenes.savetype = saveType.SCCONDSAVE;
                scenes.percent = 0.456f;
                scenes.curSaveIndex = 12;
                config.setSaveInfo();
                scenes.savetype = saveType.NONE;
                config.saveVolume();

                config.init();
                Assert.False(config.isNewPlayer);
                Assert.Equal(30, config.soundVolume);
                Assert.Equal(60, config.musicVolume);
                Assert.Equal(new List<int> { 6, 7 }, config.extramGame);
                Assert.Empty(config.betaExtraGame);
                Assert.Equal(new List<int> { 51 }, config.globalCollection);
                // the last played slot stays the one to continue after a save on the title screen
                Assert.Equal(saveType.SCCONDSAVE, config.lastSceneType);
                SaveInfo slot = config.getSaveInfo(saveType.SCCONDSAVE);
                // The percent comes back at two decimal places: 0.456 is read as 0.46.
                Assert.Equal(0.46f, slot.percent);
                Assert.Equal(12, slot.index);
                Assert.Equal(scenes.getCurSceneName(), slot.name);
                // With the second slot taken, FIRSSAVE is the slot offered for a new game.
                Assert.Equal(saveType.FIRSSAVE, config.getNewSaveType());
            }
            finally
            {
                // Deletes and re-inits the config so later tests start from a new-player file.
                scenes.savetype = oldType;
                File.Delete(dataFile("config.dat"));
                config.init();
            }
        }
    
        /// <summary>
        /// Waits for the save thread to end.
        /// </summary>
        static void waitSave()
        {
            // Polls every 10 ms for at most 200 rounds, about two seconds. It returns as soon as
            // isSaveing is false, and returns anyway when the rounds run out.
            for (int i = 0; i < 200 && ResumeManager.Instance.isSaveing; i++)
            {
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// A scene trigger that dispatches the given save event with its parameters when clicked.
        /// </summary>
        static GameObject saveTrigger(int eventID, string param, int triggerID)
        {
            // The box collider lets Player.Click hit the trigger, and eventIDs and eventParams are
            // parallel one-entry arrays. The tests read the parameter's first number as a percent
            // in hundredths and the rest as the camera position, so "40,3,4,0" gives percent 0.4
            // and CameraPostion "3,4,0"; triggerID is saved as TriggerIndex.
            BaseEvent trigger = Stage.make("save" + triggerID, typeof(BoxCollider2D), typeof(BaseEvent)).GetComponent<BaseEvent>();
            trigger.eventIDs = new[] { eventID };
            trigger.eventParams = new[] { param };
            trigger.triggerID = triggerID;
            return trigger.gameObject;
        }

        [Fact]
        public void J10_checkpoint_trigger_writes_the_slot_once_per_trigger()
        {
            // Two frames let Chapter0 start before the extra objects are made.
            DWSceneManager scenes = newGame(saveType.THIRDSAVE);
            scenes.loadScene("Chapter0");
            Player.Frame(2);
            // A shown trigger with ID 3, the box at (1.5, -2) in saveObjList and the expired red
            // flag liquid should appear in the file as Trigger ID 3 with IsShow 1, a GameObject
            // entry named box and Liquid 1.
            TriggerEvent liquidTrigger = Stage.make("trigger", typeof(LPFixtureBox), typeof(TriggerEvent)).GetComponent<TriggerEvent>();
            liquidTrigger.triggerID = 3;
            liquidTrigger.isShow = true;
            GameObject box = Stage.make("box", typeof(LPFixtureBox));
            box.transform.position = new Vector3(1.5f, -2, 0);
            SaveGameObject saved = Stage.make("SaveGameObject", typeof(SaveGameObject)).GetComponent<SaveGameObject>();
            saved.saveObjList = new List<GameObject> { box };
            LiquidManager.instance.addExpireLiquid(LiquidType.LiquidType_redFlag);
            GameObject trigger = saveTrigger(GameEventID.GameEvent_SceneSave, "40,3,4,0", 7);
            Player.Frame();

            // The click starts the save on ResumeManager's thread, so the file is read only after
            // waitSave.
            Player.Click(trigger);
            waitSave();

            JsonData data = JsonHelper.readFile("THIRDSAVE.dat");
            Assert.Equal("Chapter0", (string)data["SceneID"]);
            Assert.Equal("3,4,0", (string)data["CameraPostion"]);
            Assert.Equal("wall1", (string)data["CameraZone"]);
            Assert.Equal("7", (string)data["TriggerIndex"]);
            Assert.Equal("1", (string)data["Liquid"]);
            Assert.Equal("3", (string)data["Trigger"]["ID"]);
            Assert.Equal("1", (string)data["Trigger"]["IsShow"]);
            Assert.Equal("box", (string)data["GameObject"][0]["name"]);
            SaveInfo slot = Singleton<GConfig>.Instance.getSaveInfo(saveType.THIRDSAVE);
            Assert.Equal(0.4f, slot.percent);
            Assert.Equal(7, slot.index);
            // A checkpoint save leaves the slot unmarked as a chapter start.
            Assert.False(slot.isNewChapter);

            // With the file removed, a second click on trigger 7 must not write it again.
            File.Delete(dataFile("THIRDSAVE.dat"));
            Player.Click(trigger);
            waitSave();
            Assert.False(File.Exists(dataFile("THIRDSAVE.dat")));
        }
    
        [Fact]
        public void J11_chapter_start_and_portal_saves()
        {
            // Right after loading, the chapter-start file does not exist yet. The test expects it
            // after 110 frames, once the mask has faded.
            DWSceneManager scenes = newGame(saveType.SCCONDSAVE);
            scenes.loadScene("Chapter1");
            Player.Frame(2);
            Assert.False(File.Exists(dataFile("SCCONDSAVE_new.dat")));

            // the mask fades out in 2 s, then the camera enters the chapter's logo path
            Player.Frame(110);
            Assert.Equal(CameraState.LOGOING, Object.FindObjectOfType<CameraView>().curCameraState);
            Assert.Equal("Chapter1", (string)JsonHelper.readFile("SCCONDSAVE_new.dat")["SceneID"]);
            SaveInfo slot = Singleton<GConfig>.Instance.getSaveInfo(saveType.SCCONDSAVE);
            Assert.True(slot.isNewChapter);
            Assert.Equal(0f, slot.percent);

            // clicks reach the scene once the path has ended
            Player.Frame(150);
            Assert.Equal(CameraState.DEFAULT, Object.FindObjectOfType<CameraView>().curCameraState);
            // The file is read straight after the click, with no waitSave, so the portal save is
            // expected to finish within the click. It also clears isNewChapter and sets
            // lastSceneParm.
            Player.Click(saveTrigger(GameEventID.GameEvent_SavePortal, "60,5,6,0", 9));
            JsonData data = JsonHelper.readFile("SCCONDSAVE.dat");
            Assert.Equal("5,6,0", (string)data["CameraPostion"]);
            Assert.Equal("9", (string)data["TriggerIndex"]);
            slot = Singleton<GConfig>.Instance.getSaveInfo(saveType.SCCONDSAVE);
            Assert.False(slot.isNewChapter);
            Assert.Equal(0.6f, slot.percent);
            Assert.Equal("resume_poral", Singleton<GConfig>.Instance.lastSceneParm);
        }
    
        /// <summary>
        /// What a chapter holds for its saves: the saved objects (a physics box, a gate, a sprite, the ladle and
        /// the fish), a liquid trigger and two items.
        /// </summary>
        static void savedScene()
        {
            GameObject box = Stage.make("box", typeof(LPBody), typeof(LPFixtureBox), typeof(MeshRenderer));
            GateEvent gate = Stage.make("gate", typeof(BoxCollider2D), typeof(LPFixtureBox), typeof(GateEvent)).GetComponent<GateEvent>();
            SpriteRenderer flower = Stage.make("flower", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            // The ladle object is inactive while Ladle, its sprite and its joint are set, so its
            // start-up code sees them on activation.
            GameObject ladleObject = Stage.make("ladle");
            ladleObject.SetActive(false);
            Ladle ladle = ladleObject.AddComponent<Ladle>();
            ladle.sprite = Stage.make("ladleSprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            ladle.mj = ladleObject.AddComponent<LPJointMouse>();
            ladleObject.SetActive(true);
            Fish fish = Stage.make("fish", typeof(Fish)).GetComponent<Fish>();
            fish.sprite = fish.gameObject.AddComponent<SpriteRenderer>();
            fish.deadSprite = Stage.make("deadFish", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            Stage.make("trigger", typeof(LPFixtureBox), typeof(TriggerEvent)).GetComponent<TriggerEvent>().triggerID = 3;
            // Items 1 and 3 are both placed so a load test can pick one and check that only that
            // one comes back.
            foreach (int id in new[] { 1, 3 })
            {
                Stage.make("item" + id, typeof(BoxCollider2D), typeof(PickItemEvent)).GetComponent<PickItemEvent>().itemID = id;
            }
            // made last, so the objects it restores have started before it
            SaveGameObject saved = Stage.make("SaveGameObject", typeof(SaveGameObject)).GetComponent<SaveGameObject>();
            saved.saveObjList = new List<GameObject> { box };
            saved.saveGateList = new List<GateEvent> { gate };
            saved.savaShowList = new List<SpriteRenderer> { flower };
            saved.saveLadle = ladle;
            saved.saveFish = fish;
        }

        static void pick(int id)
        {
            // Looks the item up by ID, sets autoClick, and dispatches the pick event with the item
            // as its payload.
            PickItemEvent item = PickItemEvent.GetItemByItemId(id);
            item.autoClick = true;
            EventManager.dispatchEvent((int)ItemController.EItemSatuts.ItemPick, item);
        }

        [Fact]
        public void J12_loading_a_slot_restores_the_saved_scene()
        {
            DWSceneManager scenes = newGame(saveType.FIRSSAVE);
            ItemTests.bar();
            ItemController items = EventManager.getController<ItemController>();
            // Wraps the Chapter0 builder so any load of it through Player.Scenes also builds
            // savedScene. finally puts the original back, since Player.Scenes is shared between
            // tests.
            System.Action chapter = Player.Scenes["Chapter0"];
            Player.Scenes["Chapter0"] = () => { chapter(); savedScene(); };
            try
            {
                items.allclear(true);
                scenes.loadScene("Chapter0");
                Player.Frame(2);
                // Moves the saved state away from its built values before the checkpoint at
                // trigger 5. Item 1 is picked, the box moved to (2, 3), the gate activated, the
                // flower's material made red, the ladle turned on, the fish shown at (4, 1), the
                // trigger shown, red flag expired and the field of view set to 20.
                pick(1);
                SaveGameObject saved = Object.FindObjectOfType<SaveGameObject>();
                saved.saveObjList[0].transform.position = new Vector3(2, 3, 0);
                saved.saveGateList[0].activeClick(true);
                saved.savaShowList[0].material.color = Color.red;
                saved.saveLadle.setActive(true);
                saved.saveFish.isShow = true;
                saved.saveFish.transform.position = new Vector3(4, 1, 0);
                Object.FindObjectOfType<TriggerEvent>().isShow = true;
                LiquidManager.instance.addExpireLiquid(LiquidType.LiquidType_redFlag);
                Camera.main.fieldOfView = 20;
                Player.Click(saveTrigger(GameEventID.GameEvent_SceneSave, "40,3,4,0", 5));
                waitSave();

                // as the load screen does
                items.allclear(true);
                scenes.loadLastScene(saveType.FIRSSAVE);
                Player.Frame(3);
                // The reload should bring back item 1 but not the unpicked 3. The box should
                // return at its moved spot, under its plain name, with its body initialised. The
                // flower should be red on both its colour and its material, even though only the
                // material was set, and the camera should be at (3, 4, 0) in OUTMASK state.
                Assert.True(items.AllModels.ContainsKey(1));
                Assert.False(items.AllModels.ContainsKey(3));
                saved = Object.FindObjectOfType<SaveGameObject>();
                Assert.Equal(new Vector3(2, 3, 0), saved.saveObjList[0].transform.position);
                Assert.Equal("box", saved.saveObjList[0].name);
                Assert.True(saved.saveObjList[0].GetComponent<LPBody>().Initialised);
                Assert.True(saved.saveGateList[0].IsResumeActive);
                Assert.Equal(Color.red, saved.savaShowList[0].color);
                Assert.Equal(Color.red, saved.savaShowList[0].material.color);
                Assert.True(saved.saveLadle.getActive());
                Assert.Equal(new Vector3(4, 1, 0), Object.FindObjectOfType<Fish>().transform.position);
                Assert.True(Object.FindObjectOfType<TriggerEvent>().IsShow);
                Assert.Contains(LiquidType.LiquidType_redFlag, LiquidManager.instance.expireLiquidList);
                Assert.Contains(5, scenes.saveTriggerIndex);
                CameraView view = Object.FindObjectOfType<CameraView>();
                Assert.Equal(new Vector3(3, 4, 0), view.transform.position);
                Assert.Equal(20f, Camera.main.fieldOfView);
                Assert.Equal(CameraState.OUTMASK, view.curCameraState);
            }
            finally
            {
                Player.Scenes["Chapter0"] = chapter;
            }
        }
    
        [Fact]
        public void J12_a_checkpoint_saved_where_a_comma_marks_decimals_restores_the_camera_and_the_liquid()
        {
            DWSceneManager scenes = newGame(saveType.FIRSSAVE);
            CultureInfo culture = CultureInfo.CurrentCulture;
            // the save thread takes the default culture
            CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            try
            {
                scenes.loadScene("Chapter0");
                Player.Frame(2);
                // The drop is created directly in the liquid manager's system 0, which the reload
                // is expected to refill from the save.
                LPAPIParticles.CreateParticleInSystem(LiquidManager.instance.LpMan.getParticle(0).GetPtr(), 0, 1.5f, -2.25f, 0, 0, 0, 0, 255, 255, 0);
                Camera.main.fieldOfView = 20.5f;
                Player.Click(saveTrigger(GameEventID.GameEvent_SceneSave, "40,3,4,0", 6));
                waitSave();

                scenes.loadLastScene(saveType.FIRSSAVE);
                Player.Frame(3);
                Assert.Equal(20.5f, Camera.main.fieldOfView);
                LPParticle drop = LiquidManager.instance.LpMan.getParticle(0).Particles[0];
                Assert.Equal(1.5f, drop.Position.x);
                Assert.Equal(-2.25f, drop.Position.y);
            }
            finally
            {
                // Restores this thread's culture and clears the default, so threads made later go
                // back to the system culture.
                CultureInfo.CurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }

        [Fact]
        public void J12_a_chapter_start_slot_restores_its_items_and_collection_once()
        {
            DWSceneManager scenes = newGame(saveType.SCCONDSAVE);
            ItemTests.bar();
            ItemController items = EventManager.getController<ItemController>();
            CollectionManager collection = Singleton<CollectionManager>.Instance;
            System.Action chapter = Player.Scenes["Chapter0"];
            Player.Scenes["Chapter0"] = () => { chapter(); savedScene(); };
            try
            {
                // Item 1 and collection entry 51 are gained before the 110 frames in which the
                // chapter-start save is written, and 52 after them. A restore from that save
                // should therefore hold 51 only.
                items.allclear(true);
                collection.clearCollection();
                scenes.loadScene("Chapter0");
                Player.Frame(2);
                pick(1);
                collection.addCollection(51);
                Player.Frame(110);
                collection.addCollection(52);

                // as the load screen starts a chapter-start slot
                items.allclear(true);
                collection.clearCollection();
                // Loading with isResume false and isNewChapter true should restore item 1 and
                // collection 51, with the fish at the origin because it was never moved.
                scenes.isResume = false;
                scenes.isNewChapter = true;
                scenes.loadScene("Chapter0");
                Player.Frame(3);
                Assert.True(items.AllModels.ContainsKey(1));
                Assert.Equal(new List<int> { 51 }, collection.getAllCollection());
                Assert.Equal(Vector3.zero, Object.FindObjectOfType<Fish>().transform.position);

                // the next chapter keeps what was gained since
                collection.addCollection(52);
                // The test expects 51 and 52 after three frames, so the re-added 52 is neither
                // lost nor doubled.
                scenes.LoadNextScene();
                Player.Frame(3);
                Assert.Equal(new List<int> { 51, 52 }, collection.getAllCollection());
            }
            finally
            {
                Player.Scenes["Chapter0"] = chapter;
            }
        }
    
        [Fact]
        public void J12_a_portal_slot_keeps_the_items_picked_since_the_game_began()
        {
            DWSceneManager scenes = newGame(saveType.THIRDSAVE);
            ItemTests.bar();
            ItemController items = EventManager.getController<ItemController>();
            System.Action chapter = Player.Scenes["Chapter0"];
            Player.Scenes["Chapter0"] = () => { chapter(); savedScene(); };
            try
            {
                items.allclear(true);
                scenes.loadScene("Chapter0");
                Player.Frame(2);
                pick(3);
                // As in the portal test above, the slot is reloaded without waitSave. "50,1,1,0"
                // should put the camera at (1, 1, 0).
                Player.Click(saveTrigger(GameEventID.GameEvent_SavePortal, "50,1,1,0", 8));

                items.allclear(true);
                scenes.loadLastScene(saveType.THIRDSAVE);
                Player.Frame(3);
                // Only item 3, picked before the portal save, should return.
                Assert.Equal(new[] { 3 }, items.AllModels.Keys);
                Assert.Equal(new Vector3(1, 1, 0), Object.FindObjectOfType<CameraView>().transform.position);
            }
            finally
            {
                Player.Scenes["Chapter0"] = chapter;
            }
        }
    
        [Fact]
        public void J12_a_checkpoint_with_no_object_to_place_still_keeps_the_gates_and_sprites()
        {
            DWSceneManager scenes = newGame(saveType.FIRSSAVE);
            System.Action chapter = Player.Scenes["Chapter0"];
            Player.Scenes["Chapter0"] = () =>
            {
                chapter();
                savedScene();
                // Emptying saveObjList after the build leaves the checkpoint with no objects to
                // place, while the gate and sprite lists stay filled.
                Object.FindObjectOfType<SaveGameObject>().saveObjList.Clear();
            };
            try
            {
                scenes.loadScene("Chapter0");
                Player.Frame(2);
                SaveGameObject saved = Object.FindObjectOfType<SaveGameObject>();
                saved.saveGateList[0].activeClick(true);
                saved.savaShowList[0].material.color = Color.red;
                Player.Click(saveTrigger(GameEventID.GameEvent_SceneSave, "20,0,0,0", 4));
                waitSave();

                scenes.loadLastScene(saveType.FIRSSAVE);
                Player.Frame(3);
                saved = Object.FindObjectOfType<SaveGameObject>();
                // The gate's activation, the flower's active state and its red colour should still
                // be restored.
                Assert.True(saved.saveGateList[0].IsResumeActive);
                Assert.True(saved.savaShowList[0].gameObject.activeSelf);
                Assert.Equal(Color.red, saved.savaShowList[0].color);
            }
            finally
            {
                Player.Scenes["Chapter0"] = chapter;
            }
        }
    }
}
