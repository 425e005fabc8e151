using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using FrameWork;
using UnityEngine;
using Game;
using System.Text;
using LitJson;
using System.Threading;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
/// <summary>
/// 存盘数据
/// </summary>
public class ResumeManager : Singleton<ResumeManager>
{
    /// <summary>
    /// Cache filled by readGateData with the trigger IDs of gates that were saved as open and are
    /// present in the scene; getGateState(int) answers from it. readGateData and clear both empty
    /// it.
    /// </summary>
    private Dictionary<int, bool> dirgateState = new Dictionary<int, bool>();
    /// <summary>
    /// Set by init; getAllParticle and readParticle ask it for the particle system that matches
    /// each saved index.
    /// </summary>
    private LPManager LpMan;
    /// <summary>
    /// Filled by saveSyncScene or savaNewChapter. saveFile and saveNewFile write its text, so a
    /// save routine must fill it before they run; saveAsyncFile writes whatever it currently holds.
    /// </summary>
    private StringBuilder sb;

    /// <summary>
    /// Parsed save data, replaced by each load call and set to null by clear; every reader takes
    /// its values from here.
    /// </summary>
    private JsonData jsonData;

    /// <summary>
    /// Saved and loaded on its own as sceneData.bin with BinaryFormatter, separate from the JSON
    /// save.
    /// </summary>
    public SceneData sceneData = new SceneData();

    /// <summary>
    /// Protected, so outside code cannot create another instance; the LPManager lookup also runs
    /// here.
    /// </summary>
    protected ResumeManager()
    {
        init();
    }
    private void init()
    {
        // FindObjectOfType returns null when the loaded scenes hold no active LPManager. The
        // particle readers then have nothing to ask for systems.
        LpMan = GameObject.FindObjectOfType<LPManager>();
    }
    /// <summary>
    /// 读取存档
    /// </summary>
    public void loadSceneData(saveType type)
    {
        // Looked up again because the scene may have changed since construction, and the particle
        // readers depend on LpMan.
        init();

        // The file name is the enum member's name plus ".dat", the same scheme saveFile uses with
        // DWSceneManager.savetype. Whatever readFile returns replaces the previous data.
        jsonData = FrameWork.JsonHelper.readFile(type + ".dat");
        if (jsonData != null)
        {
            Debug.Log("数据加载成功: " + type);
        }
    }
    /// <summary>
    /// 新读取接口
    /// </summary>
    /// <param name="type"></param>
    public void loadNewSceneData(saveType type)
    {
        init();
        // Reads the file that saveNewFile writes. Because it replaces jsonData, the full save
        // stays unavailable until loadSceneData runs again.
        jsonData = FrameWork.JsonHelper.readFile(type + "_new.dat");
    }

    /// <summary>
    /// 颜色数据转换为字符
    /// </summary>
    /// <param name="color"></param>
    public string serializeColor(Color color)
    {
        // Gives Unity's own colour text, not the four-integer list that getShowColorState and the
        // particle readers parse.
        return color.ToString();
    }
    /// <summary>
    /// 坐标值转换为字符
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    public string serializeVector2(Vector2 val)
    {
        // Each component is rounded to two decimals and formatted with the invariant culture, so
        // the decimal mark is always a dot and cannot clash with the comma separator; for example
        // (1.234, -5.678) becomes "1.23,-5.68".
        return Math.Round(val.x, 2).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(val.y, 2).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// 坐标值转换为字符
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    public string serializeVector3(Vector3 val)
    {
        // Same format as serializeVector2 with a third component; for example (0, 1.5, -2) becomes
        // "0,1.5,-2".
        return Math.Round(val.x, 2).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(val.y, 2).ToString(CultureInfo.InvariantCulture) + "," + Math.Round(val.z, 2).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// 保存粒子数据
    /// </summary>
    public void setParticleData(JsonWriter jsonwriter)
    {
        // When there is no list, or it is empty, the ParticleSystems property is left out
        // entirely, and both particle readers skip a missing key.
        List<ParticleInfo> particleInfoList = DWSceneManager.Instance.particleInfoList;
        if (particleInfoList == null || particleInfoList.Count <= 0) return;

        jsonwriter.WritePropertyName("ParticleSystems");
        jsonwriter.WriteArrayStart();
        foreach (ParticleInfo info in particleInfoList)
        {
            // All particles of one system are flattened into a single comma string. The readers
            // step through it eight fields at a time (x, y, four colour fields, lifetime, user
            // data), so the MYColor text must supply exactly four comma-separated integers between
            // position and lifetime.
            List<LPParticle> listParticles = info.listParticles;
            var size = listParticles.Count;
            string dataStr = string.Empty;
            var index = 0;
            foreach (LPParticle item in listParticles)
            {
                Vector2 pos = item.Position;
                MYColor color = new MYColor(item._Color);
                float lifeTime = item.LifeTime;
                Vector2 v = item.Velocity;
                int id = item.UserData;

                var str = serializeVector2(pos) + "," + color.ToString() + "," + lifeTime.ToString(CultureInfo.InvariantCulture) + "," + id;
                // No comma goes after the last particle, so Split(',') yields exactly eight fields
                // per particle; for example two particles give 16 fields.
                if (index < size - 1)
                {
                    str += ",";
                }
                index++;

                dataStr += str;
            }
            // One object per system. Its index is what readParticle passes to LpMan.getParticle to
            // find the system to refill.
            jsonwriter.WriteObjectStart();
            jsonwriter.WritePropertyName("index");
            jsonwriter.Write(info.Index);
            jsonwriter.WritePropertyName("data");
            jsonwriter.Write(dataStr);
            jsonwriter.WriteObjectEnd();
        }
        jsonwriter.WriteArrayEnd();
    }
    /// <summary>
    /// 保存镜头数据
    /// </summary>
    public void saveCameraData(JsonWriter jsonwriter)
    {
        // The three camera values are written as DWSceneManager holds them. The readers cast each
        // one back to string, and readCameraPos expects CameraPostion to hold three invariant
        // floats separated by commas. Key names must match the readers exactly, spelling included.
        jsonwriter.WritePropertyName("CameraZone");
        jsonwriter.Write(DWSceneManager.Instance.wallZone);

        jsonwriter.WritePropertyName("CameraPostion");
        jsonwriter.Write(DWSceneManager.Instance.cameraInfo);

        jsonwriter.WritePropertyName("CameraParameter");
        jsonwriter.Write(DWSceneManager.Instance.mainCameraInfo);
    }
    /// <summary>
    /// 保存场景
    /// </summary>
    public void saveSceneID(JsonWriter jsonwriter)
    {
        // The current scene name from DWSceneManager.
        jsonwriter.WritePropertyName("SceneID");
        jsonwriter.Write(DWSceneManager.Instance.getCurSceneName());
    }
    /// <summary>
    /// 保存门
    /// </summary>
    public void saveGateData(JsonWriter jsonwriter)
    {
        // When there is no gate array, "Gate" is left out, and readGateData then returns before
        // touching the cache.
        GateEvent[] gateEvents = DWSceneManager.Instance.gateEvents;
        if (gateEvents == null) return;

        jsonwriter.WritePropertyName("Gate");
        jsonwriter.WriteArrayStart();
        foreach (var item in gateEvents)
        {
            // Only open gates are written, so every stored state is true. A gate missing from the
            // array reads back as closed.
            if (item.isOpendSatae)
            {
                jsonwriter.WriteObjectStart();
                jsonwriter.WritePropertyName("id");
                jsonwriter.Write(item.triggerID);
                jsonwriter.WritePropertyName("state");
                jsonwriter.Write(item.isOpendSatae);

                jsonwriter.WriteObjectEnd();
            }
        }
        jsonwriter.WriteArrayEnd();
    }
    /// <summary>
    /// 保存机关开关状态
    /// </summary>
    public void saveTriggerIndex(JsonWriter jsonwriter)
    {
        jsonwriter.WritePropertyName("TriggerIndex");
        // readTriggerIndex splits this value on commas and parses each piece as an int.
        var val = Utils.listToString(DWSceneManager.Instance.saveTriggerIndex);
        jsonwriter.Write(val);
    }
    /// <summary>
    /// 保存游戏对象
    /// </summary>
    public void saveGameObjs(JsonWriter jsonwriter)
    {
        // Maps object names to position strings. getGateObjPos keeps only the text between the
        // outer parentheses before splitting, so values in Vector3.ToString form such as "(1.0,
        // 2.0, 3.0)" read back as three numbers.
        Dictionary<string, string> objPos = DWSceneManager.Instance.savaObjs;
        if (objPos == null) return;

        jsonwriter.WritePropertyName("GameObject");
        jsonwriter.WriteArrayStart();
        foreach (KeyValuePair<string,string> pair in objPos)
        {
            jsonwriter.WriteObjectStart();

            jsonwriter.WritePropertyName("name");
            jsonwriter.Write(pair.Key);
            jsonwriter.WritePropertyName("pos");
            jsonwriter.Write(pair.Value);

            jsonwriter.WriteObjectEnd();
        }
        jsonwriter.WriteArrayEnd();

        // Keyed by name and read back by getGateState(string). Unlike saveGateData, entries here
        // carry both true and false values.
        Dictionary<string,bool> gateEvents = DWSceneManager.Instance.saveGateObj;
        jsonwriter.WritePropertyName("GateEvent");
        jsonwriter.WriteArrayStart();
        foreach (KeyValuePair<string, bool> pair in gateEvents)
        {
            jsonwriter.WriteObjectStart();

            jsonwriter.WritePropertyName("name");
            jsonwriter.Write(pair.Key);
            jsonwriter.WritePropertyName("val");
            jsonwriter.Write(pair.Value);

            jsonwriter.WriteObjectEnd();
        }
        jsonwriter.WriteArrayEnd();

        // Visibility per object name. A colour is added only when saveShowColObj has the same key,
        // and getShowColorState returns white for an entry that has no colour.
        Dictionary<string, bool> showObj = DWSceneManager.Instance.saveShowObj;
        Dictionary<string, Color> objColor =  DWSceneManager.Instance.saveShowColObj;
        jsonwriter.WritePropertyName("ShowObj");
        jsonwriter.WriteArrayStart();
        foreach (KeyValuePair<string, bool> pair in showObj)
        {
            jsonwriter.WriteObjectStart();

            jsonwriter.WritePropertyName("name");
            jsonwriter.Write(pair.Key);
            jsonwriter.WritePropertyName("val");
            jsonwriter.Write(pair.Value);
            //存储颜色
            if (objColor.ContainsKey(pair.Key))
            {
                jsonwriter.WritePropertyName("color");
                MYColor color = new MYColor(objColor[pair.Key]);
                jsonwriter.Write(color.ToString());
            }

            jsonwriter.WriteObjectEnd();
        }
        jsonwriter.WriteArrayEnd();
    }
    /// <summary>
    /// 存储物品的拾取状态
    /// </summary>
    /// <param name="jsonwriter"></param>
    public void saveItemData(JsonWriter jsonwriter)
    {
        // Both arrays are needed: if either is null, neither PickItem nor PlaceItem is written.
        PickItemEvent[] pickEvs = DWSceneManager.Instance.pickEvs;
        if (pickEvs == null)
            return;
        PlaceItemEvent[] placeEvs = DWSceneManager.Instance.placeEvs;
        if (placeEvs == null)
            return;
        jsonwriter.WritePropertyName("PickItem");
        jsonwriter.WriteArrayStart();
        ItemController itemController = EventManager.getController<ItemController>();
        foreach (PickItemEvent item in pickEvs)
        {
            // Items marked isInvaild get no entry. On load, readItemData destroys any scene pick
            // item whose ID has no PickItem entry.
            if (item.isInvaild)
                continue;
            jsonwriter.WriteObjectStart();
            jsonwriter.WritePropertyName("itemID");
            jsonwriter.Write(item.itemID);
            jsonwriter.WritePropertyName("picked");
            // Unpicked entries carry picked=false and canPick. readItemData reopens clicking for
            // the ones whose canPick is true.
            jsonwriter.Write(false);

            jsonwriter.WritePropertyName("canPick");
            jsonwriter.Write(item.canPick);
            jsonwriter.WriteObjectEnd();
        }

        //保存物品拾取的使用数量

        Dictionary<int, ItemModel> models = DWSceneManager.Instance.allItemCtrol;

        // Picked items come from allItemCtrol and go into the same PickItem array with picked=true
        // and their useNum. One ID can therefore appear twice, and readItemData handles every
        // entry that matches.
        if (models != null)
        {
            foreach (var item in models)
            {
                jsonwriter.WriteObjectStart();
                jsonwriter.WritePropertyName("itemID");
                jsonwriter.Write(item.Value.ItemID);
                jsonwriter.WritePropertyName("picked");
                jsonwriter.Write(true);
                jsonwriter.WritePropertyName("useNum");
                jsonwriter.Write(item.Value.UseNum);
                jsonwriter.WriteObjectEnd();
            }
        }

        jsonwriter.WriteArrayEnd();

        // Each slot is stored by itemID and index, the pair PlaceItemEvent.GetItemByItemId(itemId,
        // index) uses on load. "used" holds isUse and "isBreak" holds breakedPlace.
        jsonwriter.WritePropertyName("PlaceItem");
        jsonwriter.WriteArrayStart();
        foreach (PlaceItemEvent item in placeEvs)
        {
            jsonwriter.WriteObjectStart();
            jsonwriter.WritePropertyName("itemID");
            jsonwriter.Write(item.itemID);
            jsonwriter.WritePropertyName("index");
            jsonwriter.Write(item.index);
            jsonwriter.WritePropertyName("canPlace");
            jsonwriter.Write(item.canPlace);
            //是否使用
            jsonwriter.WritePropertyName("used");
            jsonwriter.Write(item.isUse);
            jsonwriter.WritePropertyName("isBreak");
            jsonwriter.Write(item.breakedPlace);
            jsonwriter.WritePropertyName("triggerNum");
            jsonwriter.Write(item.triggerNum);
            jsonwriter.WriteObjectEnd();
        }
        jsonwriter.WriteArrayEnd();
    }

    //保存物品使用过的数量
    public void saveItemModelData(JsonWriter jsonwriter)
    {
        // Only savaNewChapter writes this array. Its keys are capitalised ("ItemID", "UseNum"),
        // unlike PickItem's, and readItemModelData reads them in that exact form.
        ItemController itemController = EventManager.getController<ItemController>();
        jsonwriter.WritePropertyName("ItemModel");
        jsonwriter.WriteArrayStart();

        foreach (var item in itemController.AllModels)
        {
            jsonwriter.WriteObjectStart();
            jsonwriter.WritePropertyName("ItemID");
            jsonwriter.Write(item.Value.ItemID);
            jsonwriter.WritePropertyName("UseNum");
            jsonwriter.Write(item.Value.UseNum);
            jsonwriter.WriteObjectEnd();
        }

        jsonwriter.WriteArrayEnd();
    }
    /// <summary>
    /// 机关的数据保存和读取
    /// </summary>
    public void saveTriggerData(JsonWriter jsonwriter)
    {
        // Four parallel comma lists, one entry per trigger in array order, so position i in every
        // list describes the same trigger. For example, triggers 3 (shown, unchecked, active) and
        // 7 (hidden, checked, inactive) give ID "3,7", IsShow "1,0", IsCheck "0,1", IsActive
        // "1,0".
        string idStr = string.Empty;
        string showStr = string.Empty;
        string checkStr = string.Empty;
        string activeStr = string.Empty;
        TriggerEvent[] events = DWSceneManager.Instance.events;
        // When there is no trigger array, "Trigger" is left out and readTriggerData returns at
        // once. An empty array instead writes four empty strings.
        if (events == null) return;

        jsonwriter.WritePropertyName("Trigger");
        jsonwriter.WriteObjectStart();
        foreach (TriggerEvent item in events)
        {
            idStr += item.triggerID;
            showStr += item.IsShow ? "1" : "0";
            checkStr += item.CheckTrigger ? "1" : "0";
            activeStr += item.IsResumeActive ? "1" : "0";
            // The separator is skipped only for the element that equals events.Last(), so no list
            // ends in a comma.
            if (item != events.Last())
            {
                idStr += ",";
                showStr += ",";
                checkStr += ",";
                activeStr += ",";
            }
        }
        jsonwriter.WritePropertyName("ID");
        jsonwriter.Write(idStr);
        jsonwriter.WritePropertyName("IsShow");
        jsonwriter.Write(showStr);

        jsonwriter.WritePropertyName("IsCheck");
        jsonwriter.Write(checkStr);

        jsonwriter.WritePropertyName("IsActive");
        jsonwriter.Write(activeStr);
        jsonwriter.WriteObjectEnd();
    }
    /// <summary>
    /// 保存毒水数据
    /// </summary>
    public void saveLiquidData(JsonWriter jsonwriter)
    {
        // Always written. An empty expiry list gives an empty string, which readLiquidData skips.
        jsonwriter.WritePropertyName("Liquid");
        var str = string.Empty;
        foreach (var item in LiquidManager.instance.expireLiquidList)
        {
            // Every entry except the one equal to the list's last item gets a trailing comma.
            if (item != LiquidManager.instance.expireLiquidList.Last())
            {
                str += item + ",";
            }
            else
            {
                str += item;
            }
        }
        jsonwriter.Write(str);
    }

    public void saveLadle(JsonWriter jsonwriter)
    {
        // Written only when true. getLadleState returns false for a missing key, so an absent key
        // and false read the same.
        if (DWSceneManager.Instance.ladleState)
        {
            jsonwriter.WritePropertyName("ladle");
            jsonwriter.Write(DWSceneManager.Instance.ladleState);
        }
    }

    /// <summary>
    /// 保存风铃
    /// </summary>
    public void saveCollection(JsonWriter jsonwriter)
    {
        // Written only when the list is non-empty; without the key, readCollect leaves
        // CollectionManager unchanged instead of clearing it.
        List<int> list = FrameWork.Singleton<CollectionManager>.Instance.getAllCollection();
        if (list.Count > 0)
        {
            string listInt = Utils.listToString(list);
            jsonwriter.WritePropertyName("Collection");
            jsonwriter.Write(listInt);
        }
    }

    /// <summary>
    /// 保存鱼状态
    /// </summary>
    /// <param name="jsonwriter"></param>
    public void saveFish(JsonWriter jsonwriter)
    {
        // Vector3.zero stands for "nothing to save", so a fish sitting exactly at the origin saves
        // neither position nor state. The position goes out as Vector3.ToString text, which
        // getFishPos parses by stripping the parentheses.
        if (DWSceneManager.Instance.fishPos != Vector3.zero)
        {
            jsonwriter.WritePropertyName("FishPos");
            jsonwriter.Write(DWSceneManager.Instance.fishPos.ToString());

            jsonwriter.WritePropertyName("FishState");
            jsonwriter.Write(DWSceneManager.Instance.fishState);
        }
    }

    /// <summary>
    /// 保存染颜料水罐
    /// </summary>
    /// <param name="jsonwriter"></param>
    public void saveColorItem(JsonWriter jsonwriter)
    {
        // Always written here; getColorItem falls back to false when the key is absent.
        jsonwriter.WritePropertyName("ChangeColorItem");
        jsonwriter.Write(DWSceneManager.Instance.changeColorItem);
    }

    /// <summary>
    /// 读取颜料水罐
    /// </summary>
    /// <returns></returns>
    public bool getColorItem()
    {
        if (jsonData != null)
        {
            if (jsonData.Contains("ChangeColorItem"))
            {
                return (bool)jsonData["ChangeColorItem"];
            }
        }
        return false;
    }

    #region 读取存盘
    /// <summary>
    /// 读取数据
    /// </summary>
    public void readLiquidData()
    {
        if (jsonData != null)
        {
            // Each comma-separated entry is parsed as an int and handed to
            // LiquidManager.addExpireLiquid.
            string liquidStr = (string)jsonData["Liquid"];
            if (string.IsNullOrEmpty(liquidStr))
                return;

            string[] strArr = liquidStr.Split(',');
            foreach (var item in strArr)
            {
                LiquidManager.instance.addExpireLiquid(int.Parse(item));
            }
        }
    }
    /// <summary>
    /// 读取相机
    /// </summary>
    public string readCameraParameter()
    {
        if (jsonData != null)
        {
           
            // Returns null, not an empty string, when there is no data, no key, or an empty value.
            if (jsonData["CameraParameter"] != null && !string.IsNullOrEmpty((string)jsonData["CameraParameter"]))
            {
                return (string)jsonData["CameraParameter"];
            }
        }
        return null;
    }

    public Vector3 readCameraPos()
    {
        // Returns zero when nothing is saved, so a caller cannot tell a saved origin from no saved
        // position.
        Vector3 value = Vector3.zero;

        if (jsonData != null)
        {
            if (jsonData.Contains("CameraPostion"))
            {
                if (jsonData["CameraPostion"] != null && !string.IsNullOrEmpty((string)jsonData["CameraPostion"]))
                {
                    // Takes the first three comma fields as invariant-culture floats; for example
                    // "1.5,2,-10" gives (1.5, 2, -10).
                    var arr = ((string)jsonData["CameraPostion"]).Split(',');
                    value.x = float.Parse(arr[0], CultureInfo.InvariantCulture);
                    value.y = float.Parse(arr[1], CultureInfo.InvariantCulture);
                    value.z = float.Parse(arr[2], CultureInfo.InvariantCulture);
                    return value;
                }
            }
        }
        return value;
    }
    //门
    public bool getGateState(string name)
    {
        if (jsonData != null)
        {
            if (jsonData.Contains("GateEvent"))
            {
                // Linear scan where the first entry with a matching name wins. No data, no key or
                // no match all give false.
                JsonData gate = jsonData["GateEvent"];
                if (gate.Count > 0)
                {
                    for (int i = 0; i < gate.Count; i++)
                    {
                        var gateName = (string)gate[i]["name"];
                        if (name == gateName)
                        {
                            bool state = (bool)gate[i]["val"];
                            return state;
                        }
                    }
                }
            }
        }
        return false;
    }

    //读取物体的显示状态
    public bool getShowState(string name)
    {
        if (jsonData != null)
        {
            if (jsonData.Contains("ShowObj"))
            {
                // Same scan as getGateState(string), over ShowObj. A missing name gives false,
                // which looks the same as a hidden object.
                JsonData gate = jsonData["ShowObj"];
                if (gate.Count > 0)
                {
                    for (int i = 0; i < gate.Count; i++)
                    {
                        var gateName = (string)gate[i]["name"];
                        if (name == gateName)
                        {
                            bool state = (bool)gate[i]["val"];
                            return state;
                        }
                    }
                }
            }
        }
        return false;
    }

    //读取物体的颜色
    public Color getShowColorState(string name)
    {
        // Three outcomes: Color.clear when there is no data or no matching name, white when the
        // entry has no colour, otherwise the parsed colour.
        if (jsonData != null)
        {
            if (jsonData.Contains("ShowObj"))
            {
                JsonData gate = jsonData["ShowObj"];
                if (gate.Count > 0)
                {
                    for (int i = 0; i < gate.Count; i++)
                    {
                        var gateName = (string)gate[i]["name"];
                        if (name == gateName)
                        {
                            // An entry saved without a colour leaves the sprite untinted.
                            if (!gate[i].Contains("color"))
                            {
                                return Color.white;
                            }
                            string objCol = (string)gate[i]["color"];
                            string[] colSplit = objCol.Split(',');
                            // Four integers from 0 to 255, each divided by 255; for example
                            // "255,220,0,255" gives roughly (1, 0.863, 0, 1).
                            Color colVal = new Color(int.Parse(colSplit[0])/255.0f, int.Parse(colSplit[1]) / 255.0f, int.Parse(colSplit[2]) / 255.0f, int.Parse(colSplit[3]) / 255.0f);
                            return colVal;
                        }
                    }
                }
            }
        }
        return Color.clear;
    }

    /// <summary>
    /// Returns the saved ladle flag, or false when there is no data or no "ladle" key.
    /// </summary>
    public bool getLadleState()
    {
        if (jsonData != null)
        {
            if (jsonData.Contains("ladle"))
            {
                return (bool)jsonData["ladle"];
            }
        }
        return false;
    }

    //读取鱼的状态
    public bool getFishState()
    {
        if (jsonData != null)
        {
            if (jsonData.Contains("FishState"))
            {
                return (bool)jsonData["FishState"];
            }
        }
        return false;
    }
    //鱼的存储位置
    public Vector3 getFishPos()
    {
        if (jsonData != null)
        {
            if (jsonData.Contains("FishPos"))
            {
                string val = (string)jsonData["FishPos"];
                // The greedy groups keep only the text between the last "(" and the last ")", so
                // "(1.0, 2.0, 3.0)" becomes "1.0, 2.0, 3.0". Text without parentheses passes
                // through unchanged. The floats are parsed with the current culture, unlike
                // readCameraPos.
                val = Regex.Replace(val, @"(.*\()(.*)(\).*)", "$2");
                var arr = val.Split(',');
                return new Vector3(float.Parse(arr[0]), float.Parse(arr[1]), float.Parse(arr[2]));
            }
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Returns the saved position of the first GameObject entry with a matching name, or
    /// Vector3.zero when there is no data, no key or no match.
    /// </summary>
    public Vector3 getGameObjPos(string name)
    {
        if (jsonData != null)
        {
            if (jsonData.Contains("GameObject"))
            {
                JsonData gate = jsonData["GameObject"];
                for (int i = 0; i < gate.Count; i++)
                {
                    var gateName = (string)gate[i]["name"];
                    if (name == gateName)
                    {
                        var posVal = (string)gate[i]["pos"];
                        // Same parenthesis stripping and current-culture parse as getFishPos.
                        posVal = Regex.Replace(posVal, @"(.*\()(.*)(\).*)", "$2");
                        var posArr = posVal.Split(',');

                        return new Vector3(float.Parse(posArr[0]), float.Parse(posArr[1]), float.Parse(posArr[2]));
                    }
                }
            }
        }
        return Vector3.zero;
    }
    /// <summary>
    /// 是否有存宫场景镜头数据
    /// </summary>
    public string readCamerZone()
    {
        // Returns an empty string when no CameraZone was saved.
        var zone = string.Empty;
        if (jsonData.Contains("CameraZone"))
        {
            zone = (string)jsonData["CameraZone"];
        }

        return zone;
    }

    public void readItemModelData()
    {
        // Searches the scene for pick items on every call. Every scene item whose ID matches a
        // saved ItemModel gets the saved useNum, autoClick and no pick condition, and EV_PICK_ITEM
        // is then dispatched for it, so the pickup is replayed through the event system.
        PickItemEvent[] pickEvs = GameObject.FindObjectsOfType<PickItemEvent>();

        if (jsonData != null)
        {
            if (jsonData.Contains("ItemModel"))
            {
                JsonData items = jsonData["ItemModel"];

                for (int i = 0; i < items.Count; i++)
                {
                    int itemId = (int)items[i]["ItemID"];
                    int useNum = (int)items[i]["UseNum"];
                    foreach (var item in pickEvs)
                    {
                        if (item.itemID == itemId)
                        {
                            item.useNum = useNum;
                            item.autoClick = true;
                            item.pickConditon = E_PickCond.NONE;
                            EventManager.dispatchEvent(EventID.EV_PICK_ITEM, new object[] { item });
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Restores items in two passes. First each scene pick item is matched against PickItem: it is
    /// picked again, made clickable, or destroyed. Then each PlaceItem entry restores its slot.
    /// </summary>
    public void readItemData()
    {
        PickItemEvent[] pickEvs = GameObject.FindObjectsOfType<PickItemEvent>();

        if (jsonData != null)
        {
            foreach (var item in pickEvs)
            {
                // This return leaves the whole method, so PlaceItem is skipped too whenever the
                // scene has at least one pick item and the save has no PickItem.
                if (!jsonData.Contains("PickItem"))
                {
                    return;
                }
                JsonData items = jsonData["PickItem"];
                //如果json文件没有此物品则直接删除
                var equal = false;
                for (int i = 0; i < items.Count; i++)
                {
                    // "picked" is read before the ID comparison, so every PickItem entry must
                    // contain it.
                    int itemId = (int)items[i]["itemID"];

                    bool picked = (bool)items[i]["picked"];
                    if (itemId == item.itemID)
                    {
                        equal = true;
                        if (picked)
                        {
                            // Only picked entries carry useNum, matching what saveItemData writes
                            // for them.
                            int useNum = (int)items[i]["useNum"];
                            item.useNum = useNum;
                            item.autoClick = true;
                            item.pickConditon = E_PickCond.NONE;
                            EventManager.dispatchEvent(EventID.EV_PICK_ITEM, new object[] { item });
                        }
                        else
                        {
                            bool canPick = (bool)items[i]["canPick"];
                            if (canPick)
                            {
                                item.openClick(true);
                            }
                        }
                    }
                }
                // No entry shares this item's ID, so its LP fixture and its GameObject are both
                // removed and useNum is reset to 0.
                if (!equal)
                {
                    item.useNum = 0;
                    LPShapeTools.DestroyLPFixture(item.gameObject);
                    GameObject.Destroy(item.gameObject);
                }
            }

            JsonData entitys = jsonData["PlaceItem"];

            for (int i = 0; i < entitys.Count; i++)
            {
                int itemId = (int)entitys[i]["itemID"];
                int index = (int)entitys[i]["index"];
                bool canPlace = (bool)entitys[i]["canPlace"];

                // Finds the slot by item ID and index; an entry whose slot is not found is skipped
                // entirely.
                PlaceItemEvent placeEvent = PlaceItemEvent.GetItemByItemId(itemId, index);
                if (placeEvent)
                {
                    bool isUsed = false;
                    // "used", "isBreak" and "triggerNum" are optional. A missing key counts as
                    // false, or leaves triggerNum as it is.
                    if (((IDictionary)entitys[i]).Contains("used"))
                    {
                        isUsed = (bool)entitys[i]["used"];
                    }

                    if (isUsed)
                    {
                        //如果需要的自动存储的话，特殊处理...
                        if (itemId == 2)
                        {
                            PickItemEvent item = PickItemEvent.GetItemByItemId(itemId);
                            item.transform.localPosition = Vector3.zero;
                            item.gameObject.setParent(placeEvent.gameObject.transform, true);
                            item.pickConditon = E_PickCond.NONE;
                            item.gameObject.SetActive(true);
                        }
                        else if (itemId == 5)
                        {
                            // For item 5, the pick item is removed together with its LP fixture
                            // instead of being placed.
                            PickItemEvent item = PickItemEvent.GetItemByItemId(itemId);
                            LPShapeTools.DestroyLPFixture(item.gameObject);
                            GameObject.Destroy(item.gameObject);
                        }
                        //金币特殊处理下
                        else if (itemId == 4)
                        {
                            // For item 4, the object placed into the slot is the pick item with ID
                            // 3. It is checked for presence, unlike items 2 and 5, and its child
                            // Animator plays "trick_coins" from the start.
                            PickItemEvent item = PickItemEvent.GetItemByItemId(3);
                            if (item)
                            {
                                LPShapeTools.DestroyLPFixture(item.gameObject);
                                item.transform.localPosition = Vector3.zero;
                                item.gameObject.setParent(placeEvent.gameObject.transform, true);
                                item.gameObject.SetActive(true);
                                item.pickConditon = E_PickCond.NONE;
                                var animator = item.gameObject.GetChild<Animator>();
                                if (animator != null)
                                {
                                    animator.enabled = true;
                                    animator.Play("trick_coins", 0, 0);
                                }
                            }
                        }

                        // Every used slot, whatever the item, has its collider disabled and its
                        // item placed.
                        placeEvent.disableCollider();
                        placeEvent.placeItem(true);

                        if (((IDictionary)entitys[i]).Contains("triggerNum"))
                        {
                            placeEvent.triggerNum = (int)entitys[i]["triggerNum"];
                        }
                    }

                    //调整花瓶状态
                    if (itemId == 2)
                    {
                        bool isBreak = false;
                        if (((IDictionary)entitys[i]).Contains("isBreak"))
                        {
                            isBreak = (bool)entitys[i]["isBreak"];
                        }
                        if (isBreak)
                        {
                            placeEvent.onBreakVase(null);
                        }
                    }

                    //调整水罐状态
                    if (itemId == 5)
                    {
                        bool isBreak = false;
                        if (((IDictionary)entitys[i]).Contains("isBreak"))
                        {
                            isBreak = (bool)entitys[i]["isBreak"];
                        }
                        if (isBreak)
                        {
                            placeEvent.onBreakVase(null);
                        }
                    }

                    // canPlace is applied last, after any placing or breaking above.
                    placeEvent.canPlace = canPlace;
                }
            }
        }
    }
    /// <summary>
    /// 获取所有的粒子
    /// </summary>
    /// <returns></returns>
    public List<LPParticle> getAllParticle()
    {
        // Parses the saved particles into a list without creating them in any system; the result
        // is empty when there is no data or no ParticleSystems key.
        var list = new List<LPParticle>();
        if (jsonData != null)
        {
            if (jsonData.Contains("ParticleSystems"))
            {
                JsonData particles = jsonData["ParticleSystems"];

                for (int i = 0; i < particles.Count; i++)
                {
                    int index = (int)particles[i]["index"];
                    string val = (string)particles[i]["data"];

                    if (string.IsNullOrEmpty(val))
                        continue;

                    var arr = val.Split(',');

                    LPParticleSystem sys = LpMan.getParticle(index);

                    LPParticle part = new LPParticle();
                    // Steps eight fields per particle; a field count that is not a multiple of
                    // eight makes the last step index past the array.
                    for (int j = 0; j < arr.Length; j += 8)
                    {
                        part.Position = new Vector2(float.Parse(arr[j + 0], CultureInfo.InvariantCulture), float.Parse(arr[j + 1], CultureInfo.InvariantCulture));
                        part._Color = new Color(int.Parse(arr[j + 2]) / 255.0f, int.Parse(arr[j + 3]) / 255.0f, int.Parse(arr[j + 4]) / 255.0f, int.Parse(arr[j + 5]) / 255.0f);
                        part.LifeTime = float.Parse(arr[j + 6], CultureInfo.InvariantCulture);
                        part.Velocity = Vector2.zero;
                        part.UserData = int.Parse(arr[j + 7]);
                        list.Add(part);
                    }
                }
            }
        }

        return list;
    }
    /// <summary>
    /// Parses the particles the same way as getAllParticle, then creates each one in the system
    /// LpMan.getParticle(index) returns.
    /// </summary>
    public void readParticle()
    {
        if (jsonData != null)
        {
            if (jsonData.Contains("ParticleSystems"))
            {
                JsonData particles = jsonData["ParticleSystems"];

                for (int i = 0; i < particles.Count; i++)
                {
                    int index = (int)particles[i]["index"];
                    string val = (string)particles[i]["data"];

                    if (string.IsNullOrEmpty(val))
                        continue;

                    var arr = val.Split(',');

                    LPParticleSystem sys = LpMan.getParticle(index);

                    LPParticle part = new LPParticle();
                    for (int j = 0; j < arr.Length; j += 8)
                    {
                        part.Position = new Vector2(float.Parse(arr[j + 0], CultureInfo.InvariantCulture), float.Parse(arr[j + 1], CultureInfo.InvariantCulture));
                        part._Color = new Color(int.Parse(arr[j + 2]) / 255.0f, int.Parse(arr[j + 3]) / 255.0f, int.Parse(arr[j + 4]) / 255.0f, int.Parse(arr[j + 5]) / 255.0f);
                        part.LifeTime = float.Parse(arr[j + 6], CultureInfo.InvariantCulture);
                        part.Velocity = Vector2.zero;
                        part.UserData = int.Parse(arr[j + 7]);
                        //发现当金币和其他物件碰撞时有问题，把撞到的物体的颜色变色了，为了控制，偷懒修改为只有金币的反色为 16进制的FFDC00FF
                        if (int.Parse(arr[j + 2]) == 255 && int.Parse(arr[j + 3]) == 220 && int.Parse(arr[j + 4]) == 0 && int.Parse(arr[j + 5]) == 255)
                        {
                            sys.CreateParticle(part, 128);
                        }
                        else
                        {
                            sys.CreateParticle(part);
                        }
                    }
                }
            }
        }
    }

    public void readTriggerIndex()
    {
        if (jsonData != null)
        {
            if (jsonData.Contains("TriggerIndex"))
            {
                // The parsed IDs are appended to DWSceneManager.saveTriggerIndex; the list is not
                // cleared here first.
                string str = (string)jsonData["TriggerIndex"];
                if (!string.IsNullOrEmpty(str))
                {
                    string[] strArr = str.Split(',');
                    foreach (var item in strArr)
                    {
                        DWSceneManager.Instance.saveTriggerIndex.Add(int.Parse(item));
                    }
                }
            }
        }
    }
    public void readTriggerData()
    {
        if (jsonData != null)
        {
            if (!jsonData.Contains("Trigger"))
            {
                return;
            }
            // The four lists are indexed with the same i, so they must have equal length. For each
            // saved ID, every scene trigger with that ID is updated: "0" means false and any other
            // text means true, and tips are switched off for restored triggers.
            string[] idstr = ((string)jsonData["Trigger"]["ID"]).Split(',');
            string[] showstr = ((string)jsonData["Trigger"]["IsShow"]).Split(',');
            string[] checkstr = ((string)jsonData["Trigger"]["IsCheck"]).Split(',');
            string[] activestr = ((string)jsonData["Trigger"]["IsActive"]).Split(',');
            TriggerEvent[] events = GameObject.FindObjectsOfType<TriggerEvent>();
            for (int i = 0; i < idstr.Length; i++)
            {
                foreach (TriggerEvent e in events)
                {
                    if (e.triggerID == int.Parse(idstr[i]))
                    {
                        e.IsShow = !showstr[i].Equals("0");
                        e.IsResumeActive = !activestr[i].Equals("0");
                        e.isCanShowTips = false;

                        e.CheckTrigger = !checkstr[i].Equals("0");
                    }
                }
            }
        }
    }
    #endregion 读取文件

    public void saveSceneData()
    {
        // FileMode.Create replaces any earlier sceneData.bin, and BinaryFormatter requires
        // SceneData to be serializable.
        IFormatter formatter = new BinaryFormatter();
        string path = FileManager.getAppPath("sceneData.bin");
        using (Stream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
        {
            formatter.Serialize(stream, sceneData);
        }
    }

    public void readSceneData()
    {
        IFormatter formatter = new BinaryFormatter();
        string path = FileManager.getAppPath("sceneData.bin");
        // FileMode.Open throws when sceneData.bin does not exist yet.
        using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            sceneData = (SceneData)formatter.Deserialize(stream);
        }
    }
    public void readCollect()
    {
        if (jsonData != null)
        {
            if (jsonData.Contains("Collection"))
            {
                // Clears the collection, then adds each saved ID, but only when the key is
                // present.
                string[] colStr = ((string)jsonData["Collection"]).Split(',');
                Singleton<CollectionManager>.Instance.clearCollection();
                foreach (var item in colStr)
                {
                    Singleton<CollectionManager>.Instance.addCollection(int.Parse(item));
                }
            }
        }
    }

    //火圈玩法的存儲
    public void saveRingGame(JsonWriter jsonwriter)
    {
        // Only true is ever written. readRingGame copies the value into the scene's RingGame when
        // both the key and the object exist; otherwise isActive keeps its current value.
        if (DWSceneManager.Instance.isActiveRingGame)
        {
            jsonwriter.WritePropertyName("RingGame");
            jsonwriter.Write(true);
        }
    }
    public void readRingGame()
    {
        if (jsonData != null)
        {
            if (jsonData.Contains("RingGame"))
            {
                RingGame ringgame = GameObject.FindObjectOfType<RingGame>();
                if (ringgame)
                {
                    ringgame.isActive = (bool)jsonData["RingGame"];
                }
            }
        }
    }

    public void saveUseItemList(JsonWriter jsonwriter)
    {
        ItemController itemController = EventManager.getController<ItemController>();
        // Written only when the list is non-empty; readUseItemList clears and refills the list
        // only when the key exists.
        if (itemController.itemUsedList != null && itemController.itemUsedList.Count > 0)
        {
            var str = Utils.listToString(itemController.itemUsedList);
            jsonwriter.WritePropertyName("UsedItem");
            jsonwriter.Write(str);
        }
    }

    public void readUseItemList()
    {
        ItemController itemController = EventManager.getController<ItemController>();
        if (jsonData != null)
        {
            if (jsonData.Contains("UsedItem"))
            {
                var val = ((string)jsonData["UsedItem"]).Split(',');
                itemController.itemUsedList.Clear();
                foreach (var item in val)
                {
                    itemController.itemUsedList.Add(int.Parse(item));

                }
            }
        }
    }
    public void readGateData()
    {
        // Cleared first so that gates from an earlier load do not linger. Only IDs saved with
        // state true and found on a scene gate are stored.
        dirgateState.Clear();
        if (jsonData != null)
        {
            if (!jsonData.Contains("Gate"))
            {
                return;
            }
            GateEvent[] events = GameObject.FindObjectsOfType<GateEvent>();
            JsonData gate = jsonData["Gate"];
            foreach (GateEvent e in events)
            {
                for (int i = 0; i < gate.Count; i++)
                {
                    var id = (int)gate[i]["id"];
                    var state = (bool)gate[i]["state"];
                    if (id == e.triggerID && state)
                    {
                        dirgateState[id] = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Answers from the cache readGateData built, not from jsonData; any ID not in the cache gives
    /// false.
    /// </summary>
    public bool getGateState(int id)
    {
        if (dirgateState.ContainsKey(id))
        {
            return dirgateState[id];
        }

        return false;
    }

    /// <summary>
    /// Set by savaAsyncMemory before it starts the thread and reset in saveSyncScene's finally
    /// block, so at most one async full save is pending at a time. Both flags gate only
    /// savaAsyncMemory; direct calls to the save routines ignore them.
    /// </summary>
    public bool isSaveing = false;
    public bool forbidSave = false;

    #region 异步多线程存档保存

    /// <summary>
    /// Runs on the autosave thread as well as on the main thread, so it holds the lock that
    /// savaNewChapter and DWSceneManager's snapshots take while it reads them.
    /// </summary>
    public void saveSyncScene()
    {
        lock (this)
        {
            try
            {
                Debug.Log("正在保存....");
                sb = new StringBuilder();
                JsonWriter writer = new JsonWriter(sb);
                writer.WriteObjectStart();
                // Readers look keys up by name, so this call order only fixes the property order
                // inside the file.
                saveSceneID(writer);
                saveColorItem(writer);
                saveUseItemList(writer);
                //存盘点亮的图鉴
                this.saveCollectionDiary(writer);
                this.saveCollection(writer);
                this.saveRingGame(writer);
                this.saveTriggerIndex(writer);
                this.saveGateData(writer);
                this.saveCameraData(writer);
                this.saveLiquidData(writer);
                this.saveTriggerData(writer);
                this.saveItemData(writer);
                this.saveLadle(writer);
                this.saveFish(writer);
                this.saveGameObjs(writer);
                setParticleData(writer);
                writer.WriteObjectEnd();
                // The file is written while the lock is still held, so another save cannot replace
                // sb between building and writing.
                saveFile();
            }
            finally
            {
                // Runs even if a writer throws, so a failed save does not block every later
                // savaAsyncMemory call.
                this.isSaveing = false;
            }
        }

        Debug.Log("保存完成");
    }
    /// <summary>
    /// Chapter save: a smaller set of properties, including ItemModel, written to
    /// "&lt;savetype&gt;_new.dat". saveNewFile calls setSaveInfo(false) and the call below then
    /// sets it to true, so the final value is true; percent is reset to 0 as well.
    /// </summary>
    public void savaNewChapter()
    {
        lock (this)
        {
            Debug.Log("正在保存....");
            sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            saveSceneID(writer);
            saveCollectionDiary(writer);
            saveColorItem(writer);
            saveCollection(writer);
            saveUseItemList(writer);
            saveItemModelData(writer);
            writer.WriteObjectEnd();
            saveNewFile();

            DWSceneManager.Instance.percent = 0;

            Singleton<GConfig>.Instance.setSaveInfo(true);

            Debug.Log("保存完成");
        }
    }
    /// <summary>
    /// Returns at once when saving is forbidden or already under way; otherwise the save completes
    /// later on a new thread.
    /// </summary>
    public void savaAsyncMemory()
    {
        if (forbidSave)
        {
            return;
        }
        if (isSaveing)
        {
            return;
        }
        isSaveing = true;
        //开启线程，保存数据存档
        Thread thread = new Thread(new ThreadStart(this.saveSyncScene));
        thread.Start();
    }

    public void saveAsyncFile()
    {
        // Writes sb on a new thread without taking the lock, using whatever the last save left in
        // the buffer.
        Thread thread = new Thread(new ThreadStart(this.saveFile));
        thread.Start();
    }

    public void saveFile()
    {
        // Uses DWSceneManager.savetype for the name, the same scheme loadSceneData applies to its
        // argument.
        string savePath = Singleton<DWSceneManager>.Instance.savetype.ToString() + ".dat";
        FrameWork.JsonHelper.writeFile(savePath, this.sb.ToString());

        Singleton<GConfig>.Instance.setSaveInfo(false);
    }


    #endregion

    #region 图鉴点亮存储

    public void saveCollectionDiary(JsonWriter jsonwriter)
    {
        // Written only when non-empty. readCollectionDiary only adds IDs that are not already
        // listed and never removes any.
        if (Singleton<AchieveManager>.Instance.collectionDiaryList.Count > 0)
        {
            jsonwriter.WritePropertyName("collect");
            jsonwriter.Write(Utils.listToString(Singleton<AchieveManager>.Instance.collectionDiaryList));
        }
        
    }

    public void readCollectionDiary()
    {
        if (jsonData != null)
        {
            if (jsonData.Contains("collect"))
            {
                var arr = ((string)jsonData["collect"]).Split(',');
                foreach (var item in arr)
                {
                    var id = int.Parse(item);
                    if (!Singleton<AchieveManager>.Instance.collectionDiaryList.Contains(id))
                    {
                        Singleton<AchieveManager>.Instance.collectionDiaryList.Add(id);
                    }
                }
            }
        }
    }

    #endregion


    public void saveNewFile()
    {
        // The "_new" name is the one loadNewSceneData reads.
        var name = Singleton<DWSceneManager>.Instance.savetype.ToString() + "_new.dat";
        FrameWork.JsonHelper.writeFile(name, this.sb.ToString());

        Singleton<GConfig>.Instance.setSaveInfo(false);
    }

    /// <summary>
    /// Drops the gate cache and the loaded data, so readers that check jsonData return their
    /// defaults afterward. sb and sceneData are left unchanged.
    /// </summary>
    public override void clear()
    {
        dirgateState.Clear();
        jsonData = null;
    }
   
}
