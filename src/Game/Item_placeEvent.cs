/*
 * Implements a scene spot where an inventory item can be used, plus the serializable record of its
 * state. Clicking an enabled spot sends USE_NOTIFY with itself, plus eventIDs and eventParams when
 * present. ItemModel.placeItem later calls this class's placeItem, which applies the cooldown and
 * marks the spot used. Unless the spot is broken, placeItem also starts particles and targets,
 * activates linked bodies, reveals sprites, opens a gate and plays animations. A spot with
 * canBreak breaks on trigger contact; after that, enableCollider, placement effects and hover
 * hints are all suppressed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using FrameWork;
using FMODUnity;
using System;



namespace Game
{
    //数据保存对象
    [Serializable]
    public class PlaceItemData
    {
        public int id;

        //是否可放置
        public bool canPlace;
        //是否使用
        public bool isUse;
        //是否打碎
        public bool breakedPlace;

        public PlaceItemData()
        {
        }
    }

    [RequireComponent(typeof(Collider2D))]
    public class PlaceItemEvent : BaseEvent
    {

        [Divider("red")]
        public int itemID;
        public int index;
        public int[] moreIDs;
        public E_PlaceAction action;

        


        //临时记录使用道具 用来打开body和移除_item
        public LPBody activeBody;
        public GateEvent gateEv;

        /// <summary>
        /// Kept in step with the collider by enableCollider and disableCollider; init applies the
        /// inspector value to the collider.
        /// </summary>
        public bool canPlace;

        public float cdTime;

        public bool canBreak;
        public LPFixture trigger;


        public GameObject activeToDisableObj;


        public SoundEvent breakSound;

        /// <summary>
        /// breakedPlace reads and writes this record, so the broken state travels with
        /// PlaceItemData.
        /// </summary>
        public PlaceItemData placeItemData = new PlaceItemData();

        public float emitTime = 1f;
        public int triggerNum = 1;
        /// <summary>
        /// When true, any placement closes the spot for good and cdTime is ignored.
        /// </summary>
        public bool clickOnce = true;

        /// <summary>
        /// Break animation played by onBreakVase. It is separate from _anim, the first child
        /// Animator, which placeItem plays.
        /// </summary>
        public Animator _Animator;
        private Collider2D _collider;
        private Animator _anim;

        public bool breakedPlace
        {
            get
            {
                return placeItemData.breakedPlace;
            }
            set
            {
                placeItemData.breakedPlace = value;
            }
        }

        [HideInInspector]
        public bool isUse = false;

        

        public static PlaceItemEvent GetItemByItemId(int itemID,int index)
        {
            // Linear scan of all active instances; returns the first one matching both itemID and
            // index, or null.
            PlaceItemEvent[] events = GameObject.FindObjectsOfType<PlaceItemEvent>();
            foreach (PlaceItemEvent ev in events)
            {
                if (ev.itemID == itemID&&index==ev.index)
                {
                    return ev;
                }
            }
            return null;
        }

        protected override void init()
        {
            _collider = this.Get<Collider2D>();
            _anim = this.GetChild<Animator>();

            if(_anim!=null)
            {
                // The child animation stays off until placeItem starts it.
                _anim.enabled = false;
            }
            
            _collider.enabled = canPlace;
            // init clears the broken state held in placeItemData.
            breakedPlace = false;
        }

        public void enableCollider()
        {
            if(breakedPlace)
            {
                return;
            }

            // A spot with this ID stays closed once it has been used.
            if(this.itemID ==20006&&isUse)
            {


                return;
            }
          
            _collider.enabled = true;
            canPlace = true;
        }

        public void disableCollider()
        {
            _collider.enabled = false;
            canPlace = false;
        }

        public void placeItem(bool isSave = false)
        {
            // The cooldown runs and isUse is set even for a broken spot, so a broken spot counts
            // as used but shows no effects.
            this.setCDTime();

            isUse = true;
            if(this.breakedPlace)
            {
                return;
            }
            // Saved restores skip particle groups and targets, but the bodies, sprites, gate and
            // animations below still run.
            if(!isSave)
            {
                //判断是否有粒子系统
                LPParticleGroup particleGroup = this.GetChild<LPParticleGroup>();

                if (particleGroup != null)
                {
                    // Binds the child group to the particle system that LpManager returns for its
                    // ParticleSystemImIn.
                    particleGroup.Initialise(this.Boot<BootStrap>().LpManager.getParticle(particleGroup.ParticleSystemImIn));
                }

                Target target = this.GetChild<Target>();
                if(target!=null)
                {
                    target.openTarget(emitTime, true);
                }
            }

            //有打开body就打开
            if (activeBody != null)
            {
                GameObject bodyParent = activeBody.gameObject;
                // Child bodies are initialised with LpManager before their parent object is
                // activated.
                LPBody[] bodies = bodyParent.GetChildren<LPBody>();
                foreach (LPBody body in bodies)
                {
                    body.Initialise(this.Boot<BootStrap>().LpManager);
                }
                bodyParent.SetActive(true);
            }
            if(activeToDisableObj!=null)
            {
                LPShapeTools.DestroyLPFixtureSoft(activeToDisableObj);
            }
            // The true argument includes inactive children, so a hidden sprite is found,
            // reactivated and given full white on both renderer and material.
            SpriteRenderer renderer = base.GetComponentInChildren<SpriteRenderer>(true);
            if (renderer != null)
            {
                renderer.gameObject.SetActive(true);
                renderer.enabled = true;

                renderer.color = new Color(1, 1, 1, 1);
                if (renderer.material)
                {
                     renderer.material.color =new Color(1, 1, 1, 1);
                }

                Animator anim = renderer.GetComponentInChildren<Animator>(true);
                if (anim)
                {
                    if (anim.GetComponent<SpriteRenderer>())
                    {
                        anim.GetComponent<SpriteRenderer>().enabled = true;
                    }
                    anim.enabled = true;
                    anim.Play(0);
                }
            }
            if (gateEv!=null)
            {
                this.gateEv.openGate(false, true);
            }

            if (_anim!=null)
            {
                _anim.gameObject.SetActive(true);
                _anim.enabled = true;
                _anim.Play(0);
            }




        }


        void OnTriggerEnter2D(Collider2D other)
        {
            if(canBreak)
            {
                // Any trigger contact breaks a breakable spot; the other collider is not checked
                // here.
                this.onBreakVase(other);
            }
        }

        public void onBreakVase(Collider2D other)
        {
            UnityEngine.Debug.Log("花瓶被打碎！！！！！");
            this.breakedPlace = true;
            this.canPlace = false;
            if(trigger)
            {
                // The linked fixture is deleted so it stops sensing.
                trigger.Delete();
            }
            
            if(_Animator)
            {
                // The collider is disabled only when a break animation exists.
                _collider.enabled = false;
                _Animator.enabled = true;
                _Animator.Play(0);
            }

             // The sound plays only for an object named vaseBreakCollider, so calls with a null
             // other stay silent.
             if(other!=null&&other.gameObject.name == "vaseBreakCollider"&&breakSound!=null)
            {
                breakSound.handle(EmitterGameEvent.None,this.gameObject);
                breakSound.play();
            }

        }
        public void setCDTime()
        {
            // Example: with clickOnce false and cdTime 2, the spot closes and reopens 2 s later.
            // With cdTime 0, canPlace is left unchanged.
            if(this.clickOnce)
            {
                canPlace = false;
                return;
            }

            if (cdTime > 0)
            {
                //变为可用的时间
                canPlace = false;
                //结束时间后可用
                Timer.create(() =>
                {
                    canPlace = true;
                }, cdTime);
            }
        }

        protected override void onClick(params object[] paramList)
        {
            if (canPlace)
            {
                //响应消耗道具
                if (eventIDs.Length > 0)
                {
                    ArrayList sendParams = new ArrayList();

                    sendParams.Add(this);
                    sendParams.Add(eventIDs);
                    sendParams.Add(eventParams);

                    this.sendEvent(PlaceItemEventType.USE_NOTIFY, sendParams);
                }
                else
                {
                    this.sendEvent(PlaceItemEventType.USE_NOTIFY, this);
                    
                }

            }
            else if(breakedPlace)
            {

                // Clicking a broken spot shows an error message instead of sending anything.
                UIManager.instance.showErrorMsg(1007);

            }


        }

        public override void OnPointerEnter(PointerEventData eventData)
        {

            // No hover effect while the view is masked, the camera is moving, no triggers remain,
            // or the spot is broken.
            if (FilterService.instance.InMask||ABootStrap.GetInstance<BootStrap>().CameraView.cameraStateList.Contains(Game.CameraState.MOVE))
            {
                return;
            }
            if (this.triggerNum <= 0)
            {
                return;
            }

            //被打碎
            if (breakedPlace)
            {
                return;
            }
            ItemController controller = EventManager.getController<ItemController>();
            ABootStrap.GetInstance<BootStrap>().onActionMode = true;

            // onActionMode is set regardless. The operation cursor appears only when nothing is
            // selected or in use and the spot accepts placement.
            if (controller.CurrentSelectItem == 0 && controller.CurrentUseItem == 0 && canPlace)
            {
                Utils.SetCursor(ABootStrap.GetInstance<BootStrap>().CameraView.operationCursor, Vector2.zero, CursorMode.ForceSoftware);
            }
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            if (FilterService.instance.InMask)
            {
                return;
            }

            ItemController controller = EventManager.getController<ItemController>();

            ABootStrap.GetInstance<BootStrap>().onActionMode = false;

            // Restores the default cursor under the same condition as on enter, but without the
            // trigger or broken checks.
            if (controller.CurrentSelectItem == 0 && controller.CurrentUseItem == 0 && canPlace)
            {
                Cursor.SetCursor(ABootStrap.GetInstance<BootStrap>().CameraView.cursorIcon, Vector2.zero, CursorMode.Auto);
            }

        }
    }
}
