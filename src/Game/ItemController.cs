/*
 * Manages the player's item inventory and item placement through events. handleEvent routes each
 * event in EventList. Picking up an item not yet held sends a flying icon to the view and records
 * collection or minigame rewards. Selecting an item switches to a placement cursor and enables
 * PlaceItemEvent responses. Using it checks that the target accepts it, plays a sound, takes one
 * use, removes and reflows the slot at zero, and may fire minigame events. CurrentSelectItem and
 * CurrentUseItem are shared state with 0 meaning none, and useItemOver resets both.
 */
#region Namespaces

using System.Collections;
using System.Collections.Generic;
using FrameWork;
using UnityEngine;

#endregion

namespace Game
{
    public partial class ItemController : BaseController
    {
        #region Fields
        /// <summary>
        /// Items held, keyed by item ID; the AllModels getter creates the dictionary on first
        /// access.
        /// </summary>
        private Dictionary<int, ItemModel> _allModels;
        public bool takingItem;
       
        #endregion

        /// <summary>
        /// IDs of items used at least once, with no duplicates; only a full allclear empties it.
        /// </summary>
        public List<int> itemUsedList = new List<int>();
        #region Constructors and Destructors

        public ItemController()
        {
            // 0 means no item is selected and none is in use, and the rest of the class tests
            // against 0.
            CurrentSelectItem = 0;
            CurrentUseItem = 0;
        }

        #endregion

        #region Properties
        public override List<int> EventList
        {
            get
            {
                // A new list is built on every read and holds exactly the eight events that
                // handleEvent has cases for.
                List<int> evList = new List<int>();
                evList.Add((int)EItemSatuts.ItemPick);
                evList.Add((int)EItemSatuts.ItemSelect);
                evList.Add((int)EItemSatuts.ItemUse);
                evList.Add((int)EItemSatuts.ItemUseEnd);
                evList.Add((int)EItemSatuts.ItemUnSelect);
                evList.Add((int)EItemSatuts.ItemClearGlobe);
                evList.Add((int)EItemSatuts.ItemAllClear);
                evList.Add((int)EItemSatuts.ItemSetShow);//控制道具栏是否显示
                return evList;
            }
        }

        public int CurrentSelectItem { get; set; }

        public int CurrentUseItem { get; set; }

        public ItemView SelfView
        {
            get
            {
                // Null when the current entity is not an ItemView.
                return CurrentEntity as ItemView;
            }
        }

        public Dictionary<int, ItemModel> AllModels
        {
            get
            {
                if (_allModels == null)
                {
                    _allModels = new Dictionary<int, ItemModel>();
                }

                return _allModels;
            }
        }

        #endregion

        #region Public Methods and Operators

        public override void handleEvent(int eventID, params object[] paramList)
        {
            // paramList[0] must match the event: a PickItemEvent for ItemPick, the clicked slot
            // GameObject for ItemSelect, a PlaceItemEvent or ArrayList for ItemUse, and a bool for
            // ItemSetShow. ItemUse is ignored while nothing is selected.
            switch (eventID)
            {
                case (int)EItemSatuts.ItemPick:
                    PickItemEvent pickEv = paramList[0] as PickItemEvent;
                    pickItem(pickEv);
                    break;
                case (int)EItemSatuts.ItemSelect:
                    GameObject obj = paramList[0] as GameObject;
                    selectItem(obj);
                    break;
                case (int)EItemSatuts.ItemUse:
                    if(CurrentSelectItem != 0)
                    {
                        useItem(paramList);
                    }
                    break;
                case (int)EItemSatuts.ItemUseEnd:
                    useItemOver();
                    break;
                case (int)EItemSatuts.ItemUnSelect:
                    unselectItem(-1);
                    break;
                case (int)EItemSatuts.ItemSetShow:
                    // Shows or hides both the item bar and the collection entrance; the bar step
                    // is skipped when no view is attached.
                    bool show = (bool)paramList[0];
                    if(SelfView)
                    {
                        SelfView.gameObject.SetActive(show);
                    }
                    ViewManager.GetInstance().showCollectionEntrance(show);
                    break;
                case (int)EItemSatuts.ItemAllClear:
                    allclear(true);
                    break;
                case (int)EItemSatuts.ItemClearGlobe:
                    allclear(false);
                    break;
            }
        }
		private void pickItem(PickItemEvent pickEv)
        {
            // Items already held are ignored. Otherwise a temporary UI image of the icon is
            // created at the picked object's screen position, parented under the BootStrap object
            // and handed to SelfView.
            if (!AllModels.ContainsKey(pickEv.itemID))
            {
                GameObject pickedTemp = new GameObject();
                pickedTemp.transform.parent = ABootStrap.GetInstance<BootStrap>().transform;
                pickedTemp.transform.position = Camera.main.WorldToScreenPoint(pickEv.gameObject.transform.position);
                pickedTemp.transform.localScale = Vector3.one;
                pickedTemp.name = "TestItem";
                UnityEngine.UI.Image image = pickedTemp.AddComponent<UnityEngine.UI.Image>();
                image.sprite = pickEv.icon;
                SelfView.lastPickedTemp = pickedTemp;
                // Auto-click items skip the flight and are passed on with a delay of 0. All other
                // items fly for one second and are passed on after that same second.
                if (pickEv.autoClick)
                {
                    SelfView.DestroyTempPicked(0, pickEv);
                }
                else
                {
                    // Dragon balls, diaries and the blog fly to the right edge (x = Screen.width);
                    // everything else flies to the left (x = -20). Both targets sit just below the
                    // screen at y = -20.
                    if (pickEv.itemID == Constant.ITEM_1STAR_DRAGONBALL || pickEv.itemID == Constant.ITEM_4STAR_DRAGONBALL || pickEv.itemID == Constant.ITEM_DIARY_1
                        || pickEv.itemID == Constant.ITEM_DIARY_2 || pickEv.itemID == Constant.ITEM_DIARY_3 || pickEv.itemID == Constant.ITEM_BLOG)
                    {
                        iTween.MoveTo(pickedTemp, iTween.Hash("time", 1.0f, "easeType", iTween.EaseType.easeInBack, "islocal", false
                                , "position", new Vector3(Screen.width, -20, 0)));
                    }
                    else
                    {
                        iTween.MoveTo(pickedTemp, iTween.Hash("time", 1.0f, "easeType", iTween.EaseType.easeInBack, "islocal", false
                        , "position", new Vector3(-20, -20, 0)));
                    }
                    SelfView.DestroyTempPicked(1.0f, pickEv);
                }

                // The four minigame items are also recorded in GConfig.extramGame.
                if (pickEv.itemID == Constant.ITEM_TETRIS_GAME || pickEv.itemID == Constant.ITEM_MARIOBROS_GAME
                    || pickEv.itemID == Constant.ITEM_BALLOONFIGHT_GAME || pickEv.itemID == Constant.ITEM_TWINBEE_GAME)
                {
                    Singleton<GConfig>.Instance.extramGame.Add(pickEv.itemID);
                }

                // Each collectible item ID adds its own collection entry.
                if (pickEv.itemID == Constant.ITEM_1STAR_DRAGONBALL)
                {
                    Singleton<CollectionManager>.Instance.addCollection(Constant.COLLECTION_1STAR_DRAGONBALL);
                }
                if (pickEv.itemID == Constant.ITEM_4STAR_DRAGONBALL)
                {
                    Singleton<CollectionManager>.Instance.addCollection(Constant.COLLECTION_4STAR_DRAGONBALL);
                }
                if (pickEv.itemID == Constant.ITEM_BLOG)
                {
                    Singleton<CollectionManager>.Instance.addCollection(Constant.COLLECTION_BLOG);
                }
                if (pickEv.itemID == Constant.ITEM_DIARY_1)
                {
                    Singleton<CollectionManager>.Instance.addCollection(Constant.COLLECTION_DIARY_1);
                }
                if (pickEv.itemID == Constant.ITEM_DIARY_2)
                {
                    Singleton<CollectionManager>.Instance.addCollection(Constant.COLLECTION_DIARY_2);
                }
                if (pickEv.itemID == Constant.ITEM_DIARY_3)
                {
                    Singleton<CollectionManager>.Instance.addCollection(Constant.COLLECTION_DIARY_3);
                }
            }
        }

        private void selectItem(GameObject o)
        {
            // Selection is refused with message 1003 while an item is in use.
            if (CurrentUseItem != 0)
            {
                UIManager.instance.showErrorMsg(1003, 3.0f);
                return;
            }
            // The slot object's name must parse as an integer item ID. Clicking the already
            // selected slot makes unselectItem end the selection instead.
            int itemID = int.Parse(o.name);
            bool selected = unselectItem(itemID);
            if (selected)
            {
                CurrentSelectItem = itemID;
                if (AllModels.ContainsKey(CurrentSelectItem))
                {
                    ItemModel model = AllModels[CurrentSelectItem];
                    model.ItemUI.onSelect();
                    // For the gravity-scale item the cursor follows world gravity: y > 0 uses the
                    // anti-gravity cursor, y == 0 the zero-gravity cursor and y < 0 the normal
                    // cursor.
                    Vector3 g = LiquidManager.instance.LpMan.getWorldGravity();
                    if (CurrentSelectItem == Constant.ITEM_GRAVITY_SCALE)
                    {
                        if (g.y > 0)
                        {
                            enableClick(false, model.antiGravityGravityCursor);
                        }
                        else if (g.y == 0)
                        {
                            enableClick(false, model.zeroGravityCursor);
                        }
                        else if (g.y < 0)
                        {
                            enableClick(false, model.Cursor);
                        }
                    }
                    else
                    {
                        enableClick(false, model.Cursor);
                    }
                }
            }
        }

        public bool unselectItem(int selectID)
        {
            // The currently selected slot is unhighlighted if it is still held.
            if (AllModels.ContainsKey(CurrentSelectItem))
            {
                ItemModel oldModel = AllModels[CurrentSelectItem];
                oldModel.ItemUI.unSelect();
            }
            // A negative ID or the current ID ends the selection and returns false. Any other ID
            // turns off BootStrap's action mode and returns true. With 5 selected, unselectItem(5)
            // resets state and returns false; unselectItem(7) returns true.
            if (selectID < 0 || selectID == CurrentSelectItem)
            {
                useItemOver();
                return false;
            }
            else
            {
                ABootStrap.GetInstance<BootStrap>().onActionMode = false;
                return true;
            }
        }
        /// <summary>
        /// 用道具
        /// </summary>
        /// <param name="itemID"></param>
        public void useItem(int itemID)
        {
            // itemID must be held, or the lookup throws. One use is taken without a placement
            // target; at zero uses the slot is destroyed, removed and the later slots reflow, and
            // the selection is reset right away.
            ItemModel model = AllModels[itemID];
            model.UseNum--;
            if (model.UseNum == 0)
            {
                model.ItemUI.destroy();
                AllModels.Remove(CurrentSelectItem);
                rearrangeItem(model.ViewSort);
            }
            CurrentUseItem = CurrentSelectItem;
            if (model.UseNum == 0)
            {
                useItemOver();
            }
            // The cursor is reset whether or not uses remain.
            this.Boot<BootStrap>().setCursor(false);
        }
        /// <summary>
        /// 带参数用道具
        /// </summary>
        /// <param name="paramList"></param>
        public void useItem(object[] paramList)
        {
            // paramList[0] is either a PlaceItemEvent or an ArrayList. In the ArrayList, element 0
            // is the PlaceItemEvent, element 1 an int[] of event IDs and element 2 a string[] of
            // paths.
            PlaceItemEvent placeEv;
            if (paramList[0] is PlaceItemEvent)
            {
                placeEv = paramList[0] as PlaceItemEvent;
            }
            else
            {
                ArrayList arrList = paramList[0] as ArrayList;
                placeEv = arrList[0] as PlaceItemEvent;
            }
            // When the target rejects the selected item, the wrong-place sound and effect play and
            // message 1001 is shown; nothing is consumed.
            if (canNotUse(placeEv))
            {
                SoundEvent wrongSe = this.Boot<BootStrap>().placeWrongSound;
                if (wrongSe != null)
                {
                    wrongSe.play();
                }
                MouseEffect effect = MouseEffect.FindObjectOfType<MouseEffect>();
                effect.playWrong(placeEv.transform.position);
                UIManager.instance.showErrorMsg(1001, 3.0f);
            }
            else
            {
                // 音效处理
                if (placeEv.soundEvents.Length > 0)
                {
                    // The target's own sound events take precedence over BootStrap's shared place
                    // sound.
                    placeEv.handleSound(FMODUnity.EmitterGameEvent.TriggerEnter);
                }
                else
                {
                    SoundEvent placeSe = this.Boot<BootStrap>().placeSound;
                    if (placeSe != null)
                    {
                        placeSe.handle(FMODUnity.EmitterGameEvent.TriggerEnter, placeEv.gameObject);
                        placeSe.play();
                    }
                }

                if (AllModels.ContainsKey(CurrentSelectItem))
                {
                    ItemModel model = AllModels[CurrentSelectItem];
                    // Only a model with uses left is consumed; at UseNum 0 or below nothing
                    // further happens.
                    if (model.UseNum > 0)
                    {
                        model.UseNum--;
                        if (model.UseNum == 0)
                        {
                            model.ItemUI.destroy();
                            AllModels.Remove(CurrentSelectItem);
                            rearrangeItem(model.ViewSort);
                        }
                        // Each use also counts down the target, and once its triggerNum reaches 0
                        // its collider is turned off.
                        placeEv.triggerNum--;
                        if (placeEv.triggerNum <= 0)
                        {
                            Collider2D coll = placeEv.Get<Collider2D>();
                            if (coll != null)
                            {
                                coll.enabled = false;
                            }
                        }
                        // From here on selectItem refuses other items until useItemOver runs.
                        CurrentUseItem = CurrentSelectItem;

                        // The flower and the coin hook each dispatch their own transition event.
                        if (CurrentUseItem == Constant.ITEM_FLOWER)
                        {
                            EventManager.dispatchEvent((int)CVS_TRAN.CVS_SLEEP_TRAN);
                        }
                        if (CurrentUseItem == Constant.ITEM_COIN_HOOK)
                        {
                            EventManager.dispatchEvent((int)CVS_TRAN.CVS_SHARP_TRAN);
                        }
                        if (CurrentUseItem == Constant.ITEM_TETRIS_GAME ||
                            CurrentUseItem == Constant.ITEM_MARIOBROS_GAME ||
                            CurrentUseItem == Constant.ITEM_BALLOONFIGHT_GAME ||
                            CurrentUseItem == Constant.ITEM_TWINBEE_GAME)
                        {
                            // Only the ArrayList form carries minigame events. Each ID in eventIds is
                            // sent with the path at the same index, so paths must be at least as
                            // long as eventIds. PLAY_EXTRA_GAME with the item ID follows.
                            if (paramList[0] is ArrayList)
                            {
                                ArrayList arrList = paramList[0] as ArrayList;
                                int[] eventIds = arrList[1] as int[];
                                string[] paths = arrList[2] as string[];
                                if (eventIds != null && eventIds.Length > 0)
                                {
                                    for (int i = 0; i < eventIds.Length; i++)
                                    {
                                        sendEvent(eventIds[i], placeEv.gameObject, paths[i]);
                                    }

                                    sendEvent((int)BootStrap.BOOTSTPAPEVENT.PLAY_EXTRA_GAME, CurrentUseItem);
                                }
                            }
                        }

                        // Each item ID is recorded once, however many times it is used.
                        if (!itemUsedList.Contains(model.ItemID))
                        {
                            itemUsedList.Add(model.ItemID);
                        }
                        UIManager.instance.showErrorMsg(1004, 3.0f);
                        // Gravity scale stops here after being recorded and showing message 1004.
                        // It skips placeItem and the cleanup below, so CurrentSelectItem and
                        // CurrentUseItem stay set.
                        if (model.ItemID == Constant.ITEM_GRAVITY_SCALE)
                        {
                            return;
                        }
                        // placeItem returns a delay in seconds. When uses ran out, state is reset
                        // after that delay, or at once when the delay is 0 or less; a delay of 2
                        // keeps the item marked in use for 2 seconds.
                        float timer = model.placeItem(placeEv, CurrentUseItem);
                        // Coin items send ItemChanged after placing.
                        if (model.ItemID == Constant.ITEM_COIN_ID || model.ItemID == Constant.ITEM_COIN_HOOK)
                        {
                            sendEvent((int)ItemView.ItemEvent.ItemChanged);
                        }
                        if (model.UseNum == 0)
                        {
                            if (timer > 0)
                            {
                                Timer.create(() =>
                                    {
                                        useItemOver();
                                    }, timer);
                            }
                            else
                            {
                                useItemOver();
                            }
                        }
                        // Fingerprint ends its selection right after each use, even when uses
                        // remain.
                        if (model.ItemID == Constant.ITEM_FINGERPRINT)
                        {
                            unselectItem(model.ItemID);
                        }
                    }
                }
            }
        }

        public bool checkUI()
        {
            // Reports whether the mouse is over any held item's rect. The test treats rect.x and
            // rect.y as a centre and width and height as half-extents: for a rect at (100, 50) of
            // size (40, 20), a mouse at (130, 60) hits because |30| <= 40 and |10| <= 20.
            Vector2 mouseP = Input.mousePosition;
            foreach (KeyValuePair<int, ItemModel> mkv in AllModels)
            {
                Rect rect = mkv.Value.getRect();
                Vector2 worldDir = new Vector2(mouseP.x - rect.x, mouseP.y - rect.y);
                if (Mathf.Abs(worldDir.x) <= rect.width && Mathf.Abs(worldDir.y) <= rect.height)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Methods

        private bool canNotUse(PlaceItemEvent placeEv)
        {
            // A target accepts the selected item if it matches its itemID or appears in moreIDs,
            // and gravity scale is accepted everywhere. Selected 12 on a target with itemID 3 and
            // moreIDs {12} is accepted.
            if (CurrentSelectItem == placeEv.itemID)
            {
                return false;
            }
            if (CurrentSelectItem == Constant.ITEM_GRAVITY_SCALE)
            {
                return false;
            }
            if (placeEv.moreIDs.Length > 0)
            {
                foreach (int mid in placeEv.moreIDs)
                {
                    if (mid == CurrentSelectItem)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private void useItemOver()
        {
            // Called when an item runs out, on deselect and on ItemUseEnd; it resets both IDs to 0
            // and restores normal clicking.
            CurrentSelectItem = 0;
            CurrentUseItem = 0;
            enableClick(true);
        }

        private void enableClick(bool enable, Texture2D cursor = null)
        {
            // true removes the PlaceItemEvent filter and gives the cursor back to BootStrap. false
            // adds that filter and sets a software cursor from the texture with its hotspot at (0,
            // 0).
            if (enable)
            {
                FilterService.instance.removeResponseType<PlaceItemEvent>();
                this.Boot<BootStrap>().setCursor(false, cursor);
            }
            else
            {
                FilterService.instance.addResponseType<PlaceItemEvent>();
                Utils.SetCursor(cursor, Vector2.zero, CursorMode.ForceSoftware);
            }
        }

        private void rearrangeItem(int viewSort)
        {
            // Every model sorted after the removed slot recalculates its position.
            foreach (ItemModel im in AllModels.Values)
            {
                if (im.ViewSort > viewSort)
                {
                    im.arrangePos();
                }
            }
        }
        
        public bool IsItemUsed(int itemid)
        {
            return itemUsedList.Contains(itemid);
        }
        
        public void allclear(bool isAll)
        {
            // true destroys every model and clears the used list; false destroys only non-globe
            // models and keeps the used list.
            if (isAll)
            {
                foreach (KeyValuePair<int, ItemModel> im in AllModels)
                {
                    im.Value.DestroyModel();
                }
                AllModels.Clear();
                itemUsedList.Clear();
            }
            else
            {
                if (AllModels != null)
                {
                    List<ItemModel> all = new List<ItemModel>(AllModels.Values);
                    List<int> destroyIDs = new List<int>();
                    // Models are destroyed first but stay in AllModels, because the sort and the
                    // removal below read their ViewSort.
                    for (int i = all.Count - 1; i >= 0; i--)
                    {
                        if (!all[i].isGlobe)
                        {
                            all[i].DestroyModel();
                            destroyIDs.Add(all[i].ItemID);
                        }
                    }
                    if (destroyIDs.Count > 0)
                    {
                        // Removal runs from the highest ViewSort down, with a rearrange after each
                        // one; sorts 4 and 1 are removed as 4, then 1.
                        destroyIDs.Sort((x, y) => AllModels[y].ViewSort.CompareTo(AllModels[x].ViewSort));
                        foreach (int destroy in destroyIDs)
                        {
                            int sort = AllModels[destroy].ViewSort;
                            AllModels.Remove(destroy);
                            rearrangeItem(sort);
                        }
                        destroyIDs.Clear();
                    }
                }
            } 
        }
        #endregion
    }
}
