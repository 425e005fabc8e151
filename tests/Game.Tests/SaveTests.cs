using System.Collections.Generic;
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
        static string dataFile(string name)
        {
            return Path.Combine(Application.persistentDataPath, name);
        }

        [Fact]
        public void J08_config_defaults_written_when_absent_and_settings_read_back()
        {
            Stage.start();
            GConfig config = Singleton<GConfig>.Instance;
            DWSceneManager scenes = Singleton<DWSceneManager>.Instance;
            saveType oldType = scenes.savetype;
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
                Assert.Equal(0.46f, slot.percent);
                Assert.Equal(12, slot.index);
                Assert.Equal(scenes.getCureSceneName(), slot.name);
                Assert.Equal(saveType.FIRSSAVE, config.getNewSaveType());
            }
            finally
            {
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
            BaseEvent trigger = Stage.make("save" + triggerID, typeof(BoxCollider2D), typeof(BaseEvent)).GetComponent<BaseEvent>();
            trigger.eventIDs = new[] { eventID };
            trigger.eventParams = new[] { param };
            trigger.triggerID = triggerID;
            return trigger.gameObject;
        }

        [Fact]
        public void J10_checkpoint_trigger_writes_the_slot_once_per_trigger()
        {
            Stage.start();
            DWSceneManager scenes = Singleton<DWSceneManager>.Instance;
            scenes.savetype = saveType.THIRDSAVE;
            scenes.percent = 0;
            scenes.loadScene("Chapter0");
            Player.Frame(2);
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
            Assert.False(slot.isNewChapter);

            File.Delete(dataFile("THIRDSAVE.dat"));
            Player.Click(trigger);
            waitSave();
            Assert.False(File.Exists(dataFile("THIRDSAVE.dat")));
        }
    
        [Fact]
        public void J11_chapter_start_and_portal_saves()
        {
            Stage.start();
            DWSceneManager scenes = Singleton<DWSceneManager>.Instance;
            scenes.savetype = saveType.SCCONDSAVE;
            scenes.isNeedSave = true;
            scenes.percent = 0.5f;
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
            Player.Click(saveTrigger(GameEventID.GameEvent_SavePortal, "60,5,6,0", 9));
            JsonData data = JsonHelper.readFile("SCCONDSAVE.dat");
            Assert.Equal("5,6,0", (string)data["CameraPostion"]);
            Assert.Equal("9", (string)data["TriggerIndex"]);
            slot = Singleton<GConfig>.Instance.getSaveInfo(saveType.SCCONDSAVE);
            Assert.False(slot.isNewChapter);
            Assert.Equal(0.6f, slot.percent);
            Assert.Equal("resume_poral", Singleton<GConfig>.Instance.lastSceneParm);
        }
    }
}
