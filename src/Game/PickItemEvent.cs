/*
 * Implements a pickable scene item whose availability depends on pickConditon. It becomes pickable
 * through openClick, on trigger contact (COLLIDER), when its animator nearly finishes (ANIMATOR,
 * COLLIDER_ANIM), or after liquid has stayed in its fixture long enough (TRIGGER). setCanPick
 * keeps the collider, canPick and child particles in step, and _triggered stops further checks
 * once a condition has fired. Clicking a pickable item plays a sound, sets the controller's
 * takingItem lock, sends PICK_ITEM with itself and disables further picks; ItemView's add flow
 * later clears that lock.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using FrameWork;

namespace Game
{
    [RequireComponent(typeof(Collider2D))]
    public class PickItemEvent : BaseEvent
    {
        [Divider("red")]
        public int itemID = 1;

        public int useNum = 1;
        public Sprite icon;
        public Texture2D cursor;
        public Texture2D zeroGravityCursor;
        public Texture2D antiGravityGravityCursor;



        public bool canPick;
        public E_PickCond pickConditon;

        public Animator animator;
        public bool autoClick = false;

        [Tooltip("道具是否全局ITEM")]
        public bool isGlobe = false;
        [Tooltip("道具使用点击音效")]
        public SoundEvent clickMusic;

        [Tooltip("条件未达成隐藏trigger")]
        public GameObject disableTrigger;

       [Tooltip("道具在本章节不可失去，只获得存储数据")]
        public bool isInvaild;



        public static PickItemEvent GetItemByItemId(int itemID)
        {
            // Linear scan over active instances; returns the first match by itemID, or null.
            PickItemEvent[] events = GameObject.FindObjectsOfType<PickItemEvent>();
            foreach (PickItemEvent ev in events)
            {
                if (ev.itemID == itemID)
                {
                    return ev;
                }
            }
            return null;
        }

        private float _countTime = 0f;
        private bool _triggered = false;
        private LPFixture _itemFixture;
        private Collider2D _collider;

        protected override void init()
        {
            //取第一个碰撞器为流速检测器
            LPFixture[] fixtureList = this.GetChildren<LPFixture>();
            // The first fixture for which H<GateEvent>() is false becomes the liquid detector used
            // by FixedUpdate; if no fixture qualifies, TRIGGER never fires.
            for (int i = 0; i < fixtureList.Length; i++)
            {
                if (!fixtureList[i].H<GateEvent>())
                {
                    _itemFixture = fixtureList[i];
                    break;
                }
            }

            _triggered = false;


            if (pickConditon == E_PickCond.COLLIDER_ANIM)
            {
                //创建流程默认false
                animator = this.Get<Animator>();
                // The animator starts disabled; trigger contact enables it, and FixedUpdate then
                // waits for it to finish.
                animator.enabled = false;
            }


            // Applies the inspector canPick to the collider and particles.
            setCanPick(canPick,true);

            _countTime = 0;

            if(itemID ==Constant.ITEM_CHANGECOLOR)
            {
                // When the scene manager's changeColorItem flag is off, the colour item and its
                // disableTrigger are destroyed and init stops.
                if (!FrameWork.Singleton<DWSceneManager>.Instance.changeColorItem)
                {
                    if (disableTrigger)
                    {
                        Destroy(disableTrigger);
                    }
                    Destroy(this.gameObject);
                    return;
                }
            }

            // Auto-pick items send PICK_ITEM during init unless the scene is resuming. This path
            // bypasses onClick, so takingItem is not set.
            if (!FrameWork.Singleton<DWSceneManager>.Instance.isResume&&autoClick)
            {
                this.sendEvent(PickItemEventType.PICK_ITEM, this);
                this.setCanPick(false);
            }




        }

        //链接时使用
        public void openClick(bool isCanClick)
        {
            canPick = isCanClick;
            setCanPick(canPick,true);
            if(isCanClick)
            {
                // Setting _triggered stops the automatic conditions from firing later;
                // openClick(false) does not reset it. The flower item is excluded from the
                // animation.
                _triggered = true;
                if (animator != null && itemID!=Constant.ITEM_FLOWER)
                {
                    animator.enabled = true;
                    animator.Play(0);
                }
            }
        }


        public override void OnPointerEnter(PointerEventData eventData)
        {
            if (FilterService.instance.InMask)
            {
                return;
            }
            Debug.Log("Mouse on Item");
            ItemController controller = EventManager.getController<ItemController>();
            ABootStrap.GetInstance<BootStrap>().onActionMode = true;

            // While an item is selected, hovering leaves the cursor alone, though action mode is
            // still set.
            if (controller.CurrentSelectItem != 0)
            {
                return;
            }

            if (canPick)
            {
                Utils.SetCursor(ABootStrap.GetInstance<BootStrap>().CameraView.itemPickCursor,Vector2.zero,CursorMode.ForceSoftware);
            }
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            if (FilterService.instance.InMask)
            {
                return;
            }

            Debug.Log("Mouse exit Item");

            ItemController controller = EventManager.getController<ItemController>();

            ABootStrap.GetInstance<BootStrap>().onActionMode = false;

            if (controller.CurrentSelectItem != 0)
            {
                return;
            }
            Cursor.SetCursor(ABootStrap.GetInstance<BootStrap>().CameraView.cursorIcon, Vector2.zero, CursorMode.Auto);

        }

        protected override void onClick(params object[] paramList)
        {
            ItemController controller = EventManager.getController<ItemController>();
            // Ignored while an item is selected or while another pick is still being processed.
            if (controller.CurrentSelectItem != 0)
            {
                return;
            }

            if(controller.takingItem)
            {
                return;
            }

            if (canPick)
            {
                //插入音效
                if(soundEvents.Length>0)
                {
                    handleSound(FMODUnity.EmitterGameEvent.TriggerEnter);
                }else
                {


                    SoundEvent pickSound = this.Boot<BootStrap>().pickSound;
                    if (pickSound != null)
                    {
                        pickSound.handle(FMODUnity.EmitterGameEvent.TriggerEnter, this.gameObject);
                        pickSound.play();
                    }
                }
                // The lock is set before PICK_ITEM is sent, so a second click cannot start another
                // pick until ItemView.addItemToview releases it.
                controller.takingItem = true;
              
                base.onClick(paramList);
                this.sendEvent(PickItemEventType.PICK_ITEM, this);
                ABootStrap.GetInstance<BootStrap>().onActionMode = false;
                Cursor.SetCursor(ABootStrap.GetInstance<BootStrap>().CameraView.cursorIcon, Vector2.zero, CursorMode.Auto);
                this.setCanPick(false);
            }
            else
            {
                // A refused pick shows an error message, plays the wrong-placement sound if one is
                // set, and plays a mouse effect at the item's position.
                UIManager.instance.showErrorMsg(1002);
                SoundEvent noCanPickSoundEv = this.Boot<BootStrap>().placeWrongSound;
                if(noCanPickSoundEv!=null)
                {
                    noCanPickSoundEv.play();
                }
                FindObjectOfType<MouseEffect>().playWrong(this.transform.position);
            }
        }

        public void setCanPick(bool enable,bool setPick = true)
        {
            // The lazy lookup allows calls before init has run.
            if(_collider == null)
            {
                _collider = this.Get<Collider2D>();
            }
            _collider.enabled = enable;
            // With setPick false only the collider changes; canPick and the particles are left as
            // they were.
            if (setPick)
            {
                canPick = enable;

                ParticleSystem[] particles = this.GetChildren<ParticleSystem>();
                if (canPick)
                {
                    foreach (ParticleSystem particle in particles)
                    {
                        particle.Play();
                    }
                }
                else
                {

                    foreach (ParticleSystem particle in particles)
                    {
                        particle.Stop();
                    }
                }
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {

            // Each condition fires once; after _triggered is set, neither contact nor FixedUpdate
            // re-evaluates.
            if(_triggered)
            {
                return;
            }
            //能否采摘
            if (!canPick)
            {
                if (pickConditon == E_PickCond.COLLIDER)
                {
                    //直接开启
                    setCanPick(true);
                    _triggered = true;
                }
                else if (pickConditon == E_PickCond.COLLIDER_ANIM)
                {

                    // COLLIDER_ANIM only starts the animation here; FixedUpdate opens picking when
                    // the animation nearly ends.
                    if (animator != null)
                    {
                        animator.enabled = true;
                        animator.Play(0);
                    }

                }


            }

        }

        void FixedUpdate()
        {
            if(_triggered)
            {
                return;
            }
            //能否采摘
            if (!canPick)
            {

                if (pickConditon == E_PickCond.TRIGGER)
                {

                    //计算流速时间
                    if (_itemFixture != null)
                    {
                        // Time accumulates only on steps where liquid is present and is not reset
                        // when the liquid leaves. With triggerTime 1 and a 0.02 s step, picking
                        // opens after roughly 50 wet steps.
                        if (LiquidManager.instance.existParticle(_itemFixture))
                        {
                            _countTime += Time.fixedDeltaTime;
                        }

                        if (_countTime > this.Boot<BootStrap>().triggerTime)
                        {
                            //直接开启
                            setCanPick(true);
                            _triggered = true;
                        }
                    }

                }
                else if (pickConditon == E_PickCond.ANIMATOR || pickConditon == E_PickCond.COLLIDER_ANIM)
                {
                    if (animator != null&&animator.enabled)
                    {
                        // A normalized time of 0.98 on layer 0 counts as finished, for example
                        // 0.98 s into a 1 s clip.
                        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.98f)
                        {
                            setCanPick(true);
                            _triggered = true;
                        }
                    }
                }
            }
        }

        
    }
}
