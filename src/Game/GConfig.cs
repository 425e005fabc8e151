/*
 * Holds the player's settings and save-slot records and mirrors them to a JSON file through
 * JsonHelper. init must run before anything else, because it creates the collections and then
 * either loads the file or fills in defaults and writes them at once. Every method that changes
 * state ends in saveData, which rewrites the whole file. When a slot is active, saveData also
 * pulls the current slot type and scene parameter from DWSceneManager. dictSaveInfo is keyed by
 * slot type, so each type holds at most one record.
 */
using UnityEngine;
using System.Collections;
using FrameWork;
using LitJson;
using System.Collections.Generic;
using System.Text;
using System;

namespace Game
{
    public class GConfig:Singleton<GConfig>
    {
		public static int lpfixNum=0;
        private const string fileName = "config.dat";

        public bool isNewPlayer;

        public int soundVolume;

        public int musicVolume;

        public saveType lastSceneType;

        public string lastSceneParm;

        public List<int> extramGame;

		public List<int> globalCollection;

        public Dictionary<saveType, SaveInfo> dictSaveInfo;

        private JsonData jsonData;

        public List<int> betaExtraGame;

		/// <summary>
		/// Singleton's Instance looks up this private parameterless constructor by reflection;
		/// without it, Instance throws.
		/// </summary>
		private GConfig()
        {
        }
        /// <summary>
        /// A separate method from Singleton's virtual init(params object[]), not an override.
        /// Calling it again rebuilds every collection and reloads from the file, discarding unsaved
        /// changes in memory.
        /// </summary>
        public void init()
        {
            JsonData jd = JsonHelper.readFile(fileName);
            dictSaveInfo = new Dictionary<saveType, SaveInfo>();
            extramGame = new List<int>();
			globalCollection = new List<int> ();
            betaExtraGame = new List<int>();
            // When nothing is read, defaults are written immediately so the file exists on the
            // next launch.
            if (jd == null)
            {
                isNewPlayer = true;
				soundVolume = 100;
				musicVolume = 100;
                lastSceneParm = string.Empty;
                lastSceneType = saveType.NONE;

                saveData();
            }
            else
            {
                // These four keys are cast without a presence check, unlike the optional keys
                // below, so a file missing one of them throws here.
                isNewPlayer = (bool)jd["isNewPlayer"];
                soundVolume = (int)jd["soundVolume"];
                musicVolume = (int)jd["musicVolume"];
                lastSceneType = (saveType)(int)jd["lastSceneType"];
                // Entries are stored by their Type, so when two entries share a type only the
                // later one survives.
                if (((IDictionary)jd).Contains("Load"))
                {
                    JsonData array = jd["Load"];
                    for (int i = 0; i < array.Count; i++)
                    {
                        SaveInfo info = new SaveInfo();
                        info.type = (saveType)(int)array[i]["Type"];
                        info.isNewChapter = (bool)array[i]["isNewChapter"];
                        info.index = (int)array[i]["Index"];
                        info.time = (string)array[i]["time"];
                        info.name = (string)array[i]["SceneName"];
                        // percent is stored as text; see saveData.
                        info.percent = float.Parse((string)array[i]["percent"]);
                        dictSaveInfo[info.type] = info;
                    }
                }
                if (((IDictionary)jd).Contains("extramGame"))
                {
                    string strExtraGame = (string)jd["extramGame"];
                    // Empty pieces are skipped, so "3,7," yields [3, 7]; a non-numeric piece makes
                    // int.Parse throw.
                    string[] arrExtraGame = strExtraGame.Split(',');
                    foreach (string strTemp in arrExtraGame)
                    {
                        if (!string.IsNullOrEmpty(strTemp))
                        {
                            extramGame.Add(int.Parse(strTemp));
                        }
                    }
                }
                if (((IDictionary)jd).Contains("betaExtraGame"))
                {
                    // Parsed the same way as extramGame.
                    string strExtraGame = (string)jd["betaExtraGame"];
                    string[] arrExtraGame = strExtraGame.Split(',');
                    
                    foreach (string strTemp in arrExtraGame)
                    {
                        if (!string.IsNullOrEmpty(strTemp))
                        {
                            betaExtraGame.Add(int.Parse(strTemp));
                        }
                    }
                }
				if (((IDictionary)jd).Contains("globalCollection"))
				{
					// Parsed the same way as extramGame.
					string strExtraGame = (string)jd["globalCollection"];
					string[] arrExtraGame = strExtraGame.Split(',');
					
					foreach (string strTemp in arrExtraGame)
					{
						if (!string.IsNullOrEmpty(strTemp))
						{
							globalCollection.Add(int.Parse(strTemp));
						}
					}
				}


                // A missing key or a JSON null here leaves lastSceneParm at its default.
                if (((IDictionary)jd).Contains("lastSceneParm") && jd["lastSceneParm"] != null)
                {
                    lastSceneParm = (string)jd["lastSceneParm"];
                }

            }
        }

        public void setOldPlayer()
        {
            isNewPlayer = false;
            saveData();
        }

        public void setSaveInfo(bool isNewChapter = false)
        {
            // The flag is cleared in memory even when no slot is active, but it reaches the file
            // only on a later saveData.
            if (isNewPlayer) isNewPlayer = false;
            // A record is built only while DWSceneManager has an active slot, and it replaces any
            // older record of that type.
            if (Singleton<DWSceneManager>.Instance.savetype != saveType.NONE)
            {
                SaveInfo info;
                info = new SaveInfo();
                info.time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                info.percent = Singleton<DWSceneManager>.Instance.percent;
                info.index = Singleton<DWSceneManager>.Instance.getCurSaveIndex();
                info.name = Singleton<DWSceneManager>.Instance.getCurSceneName();
                info.isNewChapter = isNewChapter;
                info.type = Singleton<DWSceneManager>.Instance.savetype;
                dictSaveInfo[info.type] = info;
                saveData();
            }
        }
        public void saveVolume()
        {
            // The volume fields are public and set directly elsewhere; this only writes them out
            // along with everything else.
            saveData();
        }
        /// <summary>
        /// Returns the first free slot in the order FIRSSAVE, SCCONDSAVE, THIRDSAVE, e.g.
        /// SCCONDSAVE when only FIRSSAVE is stored. Returns NONE when all three are taken.
        /// </summary>
        public saveType getNewSaveType()
        {
            saveType newType = saveType.NONE;
            if (!dictSaveInfo.ContainsKey(saveType.FIRSSAVE))
            {
                newType = saveType.FIRSSAVE;
            }
            else if (!dictSaveInfo.ContainsKey(saveType.SCCONDSAVE))
            {
                newType = saveType.SCCONDSAVE;
            }
            else if (!dictSaveInfo.ContainsKey(saveType.THIRDSAVE))
            {
                newType = saveType.THIRDSAVE;
            }
            return newType;
        }
        public SaveInfo getSaveInfo(saveType type)
        {
            if (dictSaveInfo.ContainsKey(type))
                return dictSaveInfo[type];
            // Null means the slot has no record.
            return null;
        }
        public void saveData()
        {
            // The whole configuration is rebuilt and the file replaced on every call; there is no
            // partial update.
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("isNewPlayer");
            writer.Write(isNewPlayer);
            writer.WritePropertyName("soundVolume");
            writer.Write(soundVolume);
            writer.WritePropertyName("musicVolume");
            writer.Write(musicVolume);
            writer.WritePropertyName("lastSceneType");
            // Both values are taken from DWSceneManager once a slot is played; until then the ones
            // init loaded stay.
            if (Singleton<DWSceneManager>.Instance.savetype != saveType.NONE) lastSceneType = Singleton<DWSceneManager>.Instance.savetype;
            writer.Write((int)lastSceneType);
            writer.WritePropertyName("lastSceneParm");
            if (Singleton<DWSceneManager>.Instance.savetype != saveType.NONE) lastSceneParm = Singleton<DWSceneManager>.Instance.curSceneParm;
            writer.Write(lastSceneParm);
            writer.WritePropertyName("extramGame");
            writer.Write(Utils.listToString(extramGame));
            writer.WritePropertyName("betaExtraGame");
            writer.Write(Utils.listToString(betaExtraGame));
			writer.WritePropertyName("globalCollection");
			writer.Write(Utils.listToString(globalCollection));
            // "Load" is left out when there are no slots, which matches init treating that key as
            // optional.
            if (dictSaveInfo.Count > 0)
            {

                writer.WritePropertyName("Load");
                writer.WriteArrayStart();

                foreach (var entry in dictSaveInfo)
                {

                    writer.WriteObjectStart();
                    SaveInfo info = entry.Value;

                    writer.WritePropertyName("Type");
                    writer.Write((int)info.type);

                    writer.WritePropertyName("isNewChapter");
                    writer.Write(info.isNewChapter);

                    writer.WritePropertyName("SceneName");
                    writer.Write(info.name);

                    writer.WritePropertyName("Index");
                    writer.Write(info.index);

                    writer.WritePropertyName("time");
                    writer.Write(info.time);

                    writer.WritePropertyName("percent");
                    // Rounded to two decimals and stored as text, e.g. 37.456 becomes "37.46",
                    // which init reads back with float.Parse.
                    writer.Write(Math.Round(info.percent, 2) + "");
                    
                    writer.WritePropertyName("version");
                    writer.Write(Framework.Version.VerStr);


                    writer.WriteObjectEnd();
                }


                writer.WriteArrayEnd();
            }
            writer.WriteObjectEnd();
            JsonHelper.writeFile(fileName, sb.ToString());
        }

    }
}
