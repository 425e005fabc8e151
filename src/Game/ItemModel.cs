/*
 * Wraps an item the player has picked up. The constructor copies the pick source's data and turns
 * its scene object into a hidden, inert carrier. placeItem later destroys that object, or mounts
 * it on a place target and optionally animates it, and then calls the target's own placeItem. The
 * ItemUI setter binds a row widget and fills it with the stored icon and ID. ItemUI must be
 * assigned before arrangePos, getRect or DestroyModel is called, because all three go through that
 * widget.
 */
using UnityEngine;
using FrameWork;


namespace Game
{
    //item模型类
    [RequireComponent(typeof(BoxCollider2D))]
    public class ItemModel: BaseModel
    {
        public int ItemID { get; set; }
        public int UseNum { get; set; }
        public Texture2D Cursor { get; set; }

        public Texture2D zeroGravityCursor { get; set; }
        public Texture2D antiGravityGravityCursor { get; set; }

        
        public GameObject Item { get; set; }
        public int ViewSort { get; set; }


        private Sprite _icon;
        private ItemCmpt _itemUI;
        public bool isGlobe = false;
        public SoundEvent clickMusic;


        //构造函数
        public ItemModel(PickItemEvent pickEv)
        {
            this.ItemID = pickEv.itemID;
            this.UseNum = pickEv.useNum;
            this.isGlobe = pickEv.isGlobe;
            this._icon = pickEv.icon;
            this.Cursor = pickEv.cursor;
            this.clickMusic = pickEv.clickMusic;
            // Unity object truthiness: a missing gravity-specific cursor falls back to the
            // ordinary cursor, so all three cursor fields are set whenever pickEv.cursor is.
            if (pickEv.zeroGravityCursor)
            {
                this.zeroGravityCursor = pickEv.zeroGravityCursor;
            }else
            {
                this.zeroGravityCursor = pickEv.cursor;

            }
            if (pickEv.antiGravityGravityCursor)
            {
                this.antiGravityGravityCursor = pickEv.antiGravityGravityCursor;
            }else
            {
                this.antiGravityGravityCursor = pickEv.cursor;

            }
            this.Item = pickEv.gameObject;

            // Trigger components are removed and fixtures become sensors, so the carried object
            // neither fires events nor collides while it is held.
            TriggerEvent[] triggers = pickEv.GetChildren<TriggerEvent>();
            foreach(TriggerEvent trigger in triggers)
            {
                GameObject.Destroy(trigger);
            }
            LPFixture[] fixtures = pickEv.GetChildren<LPFixture>();
            foreach(LPFixture fixture in fixtures)
            {
                fixture.IsSensor = true;
            }

            // Hiding waits 0.1 seconds instead of happening at once; the Item check skips the step
            // if the object was destroyed in the meantime.
            Timer.create(() => {
                if(Item)
                {
                    this.Item.SetActive(false);
                               
                }
            }, 0.1f, true);
            
        }

        public void DestroyModel()
        {
            this._itemUI.destroy();
        }

        //放置道具 如果是save就直接放置
        public float placeItem(PlaceItemEvent placeEv,int itemID)
        {
            //移除
            if(placeEv.action == E_PlaceAction.DESTROY)
            {
                // For the coin hook, a DESTROY action mounts the object on the target instead of
                // destroying it. It replays trick_coins from the start, opens any child Target for
                // emitTime and marks the target used without calling its placeItem.
                if(itemID == Constant.ITEM_COIN_HOOK)//做音效的道具为持续
                {
                    Item.transform.localPosition = Vector3.zero;
                    Item.setParent(placeEv.gameObject.transform);
                    Item.SetActive(true);
                    Animator itemAnim = Item.GetChild<Animator>();
                    if(itemAnim!=null)
                    {
                        itemAnim.enabled = true;
                        itemAnim.Play("trick_coins", 0, 0);
                    }
                    Target target = placeEv.GetChild<Target>();

                    if(target!=null)
                    {
                        target.openTarget(placeEv.emitTime, true);
                    }
                    placeEv.isUse = true;
                    return -1;
                }
                // Destroy is deferred to the end of the frame, so the object still tests non-null
                // in the shared tail below and the target's placeItem still runs.
                GameObject.Destroy(this.Item);
            }
            //放置指定位置
            else if(placeEv.action == E_PlaceAction.PLACE_POS || placeEv.action == E_PlaceAction.PLAY_ANIM)
            {
                // -1 means there is nothing to wait for; only PLAY_ANIM with a child Animator
                // returns a positive duration.
                if(this.Item == null)
                {
                    return -1;
                }
                Item.transform.localPosition = Vector3.zero;
                Item.setParent(placeEv.gameObject.transform);
                Item.SetActive(true);
                Animator anim = Item.GetChild<Animator>();
                if (anim != null)
                {
                    if(placeEv.action == E_PlaceAction.PLAY_ANIM)
                    {
                        anim.enabled = true;
                        // The length of layer 0's current state sets the delay. For example, a 1.5
                        // s state schedules placeEv.placeItem and switches the animator off after
                        // 1.5 s, and 1.5 is returned so the caller can wait the same time.
                        AnimatorStateInfo currentState = anim.GetCurrentAnimatorStateInfo(0);
                        //尽可能回调
                        Timer.create(()=> {
                            placeEv.placeItem();
                            anim.enabled = false;
                        } , currentState.length);
                        return currentState.length;
                    }

                    // PLACE_POS keeps the object mounted with its animator switched off, then
                    // continues to the shared tail.
                    anim.enabled = false;
                }
            }
            //放置本体道具 判断为null
            if (Item == null)
            {
                return -1;
            }
            PickItemEvent itemScript = Item.GetComponent<PickItemEvent>();
            if (itemScript)
            {
                // Placed objects can no longer be picked up again.
                itemScript.canPick = false;
            }

            placeEv.placeItem();

            return -1;

        }

        public void arrangePos()
        {
            // Moves this model one slot toward index 0, then lets the widget reposition itself.
            ViewSort--;
            ItemUI.arrangePos();
        }
        public ItemCmpt ItemUI
        {
            get { return _itemUI; }
            set
            {
                _itemUI = value;

                // Every assignment reinitialises the new widget with the icon and ID captured from
                // the pick event.
                _itemUI.initAll(_icon,ItemID);
                
            }
        }

        public Rect getRect()
        {
            // Requires a child named icon under the widget. The size is scaled by localScale, so a
            // 64x64 icon at scale 1.5 yields a 96x96 rect at the icon's world position.
            RectTransform iconRect = this._itemUI.transform.Find("icon").GetComponent<RectTransform>();

            return new Rect(
                iconRect.position.x,
                iconRect.position.y,
                iconRect.rect.width * iconRect.localScale.x,
                iconRect.rect.height * iconRect.localScale.y
                );
        }
    }
}
