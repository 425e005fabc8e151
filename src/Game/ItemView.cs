/*
 * Manages the inventory list and the per-frame handling of two click-activated items.
 * DestroyTempPicked builds an ItemModel from a pick. After an optional delay, DestroyPickItem
 * removes the temporary pickup and, unless the ID is on a fixed exclusion list, registers the
 * model in the controller's AllModels and clones a row from the hidden Item template. Update
 * reacts to left clicks while the gravity item is selected by cycling world gravity. While the
 * colour item is selected, a left click consumes it and turns liquid particles red.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using FrameWork;


namespace Game
{
    //UI类 注册相关监听
    public class ItemView : BaseEntity
    {
        public enum ItemEvent
        {
            ItemChanged = 108
        }

        private GameObject _template;

        public RectTransform _scrollRectContent;
        public UIScrollRect _scrollView;

        public GameObject itemDesc;

        public GameObject lastPickedTemp;
        public ItemModel lastItemModel;
        public float clickOffset = 15;
        public float rowHeight = 96;
        /// <summary>
        /// Gravity state advanced by clicks: 0 is normal (-9.8), -1 is zero, 1 is reversed (+9.8).
        /// Each instance starts at 0.
        /// </summary>
        int curGravity = 0;


        //awake在所有对象生成后进行初始化
        protected override void Awake()
        {
            // The template stays hidden and is only ever cloned, so it never shows as a row
            // itself.
            _template = this.F("Item");
            _template.SetActive(false);
            _isSingleton = true;
            // Dragging the list locks the camera and ending the drag releases it, so scrolling
            // does not move the view.
            _scrollView.DelOnDragBegin += (rect) => {
                EventManager.dispatchEvent(ItemEventType.LOCK_CAMERA);
            };
            _scrollView.DelOnDragEnd += (rect) => {
                EventManager.dispatchEvent(ItemEventType.RELEASE_CAMERA);
            };
        }
        void Update()
        {
            //检测鼠标左键点击
            if (Input.GetMouseButtonDown(0))
            {
                if (SelfController.CurrentSelectItem == Constant.ITEM_GRAVITY_SCALE)
                {
                    // Clicks over UI are ignored, so pressing inventory buttons does not change
                    // gravity.
                    if (SelfController.checkUI())
                    {
                        return;
                    }
                    // Each click advances the state 0 → -1 → 1 → 0, swapping cursor and gravity
                    // together. For example, from 0 a click sets gravity to (0,0) and shows the
                    // zero-gravity cursor.
                    if (curGravity==1)
                    {
                        curGravity = 0;
                        Utils.SetCursor(SelfController.AllModels[SelfController.CurrentSelectItem].Cursor, Vector2.zero, CursorMode.ForceSoftware);
                        LiquidManager.instance.LpMan.SetWorldGravity(new Vector2(0, -9.8f));
                    }else if(curGravity == 0)
                    {
                        curGravity = -1;
                        Utils.SetCursor(SelfController.AllModels[SelfController.CurrentSelectItem].zeroGravityCursor, Vector2.zero, CursorMode.ForceSoftware);
                        LiquidManager.instance.LpMan.SetWorldGravity(new Vector2(0, 0));
                    }else if(curGravity == -1)
                    {
                        curGravity = 1;
                        Utils.SetCursor(SelfController.AllModels[SelfController.CurrentSelectItem].antiGravityGravityCursor, Vector2.zero, CursorMode.ForceSoftware);
                        LiquidManager.instance.LpMan.SetWorldGravity(new Vector2(0, 9.8f));
                    }



                    // Action mode is set only when the selected model has a click sound.
                    if (SelfController.AllModels[SelfController.CurrentSelectItem].clickMusic!=null)
                    {
                        SelfController.AllModels[SelfController.CurrentSelectItem].clickMusic.play();
                        ABootStrap.GetInstance<BootStrap>().onActionMode = true;

                    }
                }
                else if (SelfController.CurrentSelectItem == Constant.ITEM_CHANGECOLOR)
                {
                    if (SelfController.checkUI())
                    {
                        return;
                    }
                    // The colour item is single use: it is consumed and deselected before the
                    // particles turn red.
                    SelfController.useItem(SelfController.CurrentSelectItem);
                    SelfController.CurrentSelectItem = 0;

                    LiquidManager.instance.changeParticleColor(Color.red);
                    SoundEvent clickSound = ABootStrap.GetInstance<BootStrap>().liquidTurnRedSound;
                    if(clickSound!=null)
                    {
                        clickSound.play();
                    }
                    
                }
            }
        }
        //添加一个view 子类重写时可以进行调用
        public void addView(ItemModel model, int sort)
        {
            // Rows are offset from the template by rowHeight per slot. With rowHeight 96 and sort
            // 2, the row's y is 192 above the template's, and the content height becomes (96+20)*2
            // = 232.
            Vector3 v = _template.transform.localPosition;
            v.y += rowHeight * sort;

            GameObject obj = UnityEngine.Object.Instantiate(_template);
            obj.transform.localPosition = v;
            obj.setParent(_template.transform.parent);
            obj.name = model.ItemID.ToString();
            model.ViewSort = sort;
            //设置是后几位
            obj.transform.SetSiblingIndex(transform.parent.childCount);
            model.ItemUI = obj.Get<ItemCmpt>();
            // This back-reference lets the row widget reach this view.
            model.ItemUI.ItemView = this;

            _scrollRectContent.sizeDelta = new Vector2(0, (rowHeight + 20) * sort);
            // This view's own y is reset to 0 after every addition.
            transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);

        }

        public override System.Type ControllerType
        {
            get { return typeof(ItemController); }
        }

        public ItemController SelfController
        {
            get
            {
                return this.Controller as ItemController;
            }
        }

        public void DestroyTempPicked(float delay,PickItemEvent pickEv)
        {
            // The model waits in lastItemModel until DestroyPickItem reads it, so only the latest
            // pick is pending at a time.
            this.lastItemModel = new ItemModel(pickEv);

            if (delay == 0)
            {
                this.DestroyPickItem();
            }
            else
            {
                // Invoke looks the method up by name, so renaming DestroyPickItem requires
                // changing this string too.
                Invoke("DestroyPickItem", delay);
            }
        }

        //添加道具到背包  二线程可能存在多个进入这里
        public void addItemToview()
        {
            // IDs already present are skipped. A new row's slot is Count-1, for example 0 for the
            // first item added.
            if (this.lastItemModel != null&&!SelfController.AllModels.ContainsKey(lastItemModel.ItemID))
            {
                SelfController.AllModels.Add(this.lastItemModel.ItemID, this.lastItemModel);
                this.addView(this.lastItemModel,SelfController.AllModels.Count-1);
            }
            // Cleared whether or not a model was added, which releases the pick lock that blocks
            // further pick clicks.
            SelfController.takingItem = false;

        }

        private void DestroyPickItem()
        {
            if (this.lastPickedTemp)
            {
                GameObject.Destroy(this.lastPickedTemp);
            }

            // Items with these IDs only lose their pickup and never get an inventory row, and this
            // path leaves takingItem untouched.
            if (this.lastItemModel.ItemID != Constant.ITEM_1STAR_DRAGONBALL && this.lastItemModel.ItemID != Constant.ITEM_4STAR_DRAGONBALL && this.lastItemModel.ItemID != Constant.ITEM_DIARY_1 && this.lastItemModel.ItemID != Constant.ITEM_DIARY_2 && this.lastItemModel.ItemID != Constant.ITEM_DIARY_3 && this.lastItemModel.ItemID != Constant.ITEM_BLOG)
            {
                this.addItemToview();

            }
        }

    }
}
