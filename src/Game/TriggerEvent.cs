/*
 * Runs an action when liquid particles stay inside this object's sensor box for long enough.
 * Depending on triggerType, the action opens sibling gates, shows text, reveals background liquid
 * and renderers, or raises a QTE event. FixedUpdate counts the time and calls triggerOpen, which
 * goes through onClick and doClick. After that, a one-shot trigger removes its fixture and stops
 * checking, while a repeating one waits loopTime seconds first. triggerData.checkTrigger gates
 * every path. On resume, IsResumeActive makes init keep checking off and replay the action from a
 * coroutine. advanceLimit adds item-use and particle-count conditions to both clicks and
 * notifications.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FrameWork;

namespace  Game
{
    [RequireComponent(typeof(LPFixtureBox))]
    public class TriggerEvent : BaseEvent
    {

        [Divider("red")]
        public E_TriggerType triggerType;
        /// <summary>
        /// Inspector starting value for IsShow. The getter copies this flag into triggerData on
        /// every read.
        /// </summary>
        public bool isShow;
        /// <summary>
        /// When set, a resumed trigger keeps checking even if triggerOnce turned checking off.
        /// </summary>
        public bool isLoadSendMsg;


        /// <summary>
        /// 游戏恢复后，如果为true，代表会被激活.
        /// </summary>

        [HideInInspector]
        public bool isCanShowTips = false;   
         
        [HideInInspector]
        public bool IsResumeActive = false;
        /// <summary>
        /// 需要动画控制
        /// </summary>
        public Animator[] animators;
        /// <summary>
        /// Particle index passed to existParticle in FixedUpdate.
        /// </summary>
        public int particleIndex;
        [Tooltip("trigger激活图片自动隐藏")]
        public bool autoHideSptrie = false;
        [Tooltip("trigger close")]
        public TriggerEvent hideTrigger;
        /// <summary>
        /// 触发后改变的材质
        /// </summary>
        public Material ActiveMterial;
        /// <summary>
        /// The getter copies the inspector flag into triggerData every read.
        /// </summary>
        public bool IsShow { get { triggerData.isShow = isShow; return triggerData.isShow; } set { triggerData.isShow = isShow = value; } }

        /// <summary>
        /// Passed through to GateEvent.openGate for gate triggers.
        /// </summary>
        public bool controlSensor = false;
        /// <summary>
        /// When set and no particles are present, FixedUpdate calls onClick(true) on every step
        /// unless loopTime is above zero and starts a cooldown.
        /// </summary>
        public bool checkEmpty = false;

        /// <summary>
        /// Cooldown in seconds after a fire when triggerOnce is false; a value of zero or less
        /// means no cooldown.
        /// </summary>
        public float loopTime;
        //只执行一次，
        public bool triggerOnce = true;
        /// <summary>
        /// Extra seconds after BootStrap.triggerTime before triggerOpen runs.
        /// </summary>
        public float deleyTime;

        /// <summary>
        /// Becomes true once particles have stayed past triggerTime. From then on, the opening
        /// continues on schedule even if the particles leave.
        /// </summary>
        public bool IsActiveTrigger;
        public TriggerData triggerData = new TriggerData();
        GateEvent[] _gateEvents;
        MeshRenderer _textRender;
        SpriteRenderer _spRender;
        List<Renderer> _bgRenders;
        List<MeshRenderer> _meshRenders;
        List<LPParticleGroup> _bgGroups;
        LPParticleSystem[] _bgSys;

        /// <summary>
        /// Negative while idle. When it is zero or more, FixedUpdate only counts it down and skips
        /// the particle check, which is how loopTime holds off repeats.
        /// </summary>
        float _countTimer;
        /// <summary>
        /// Seconds accumulated while particles are present or the trigger is already active.
        /// </summary>
        float _triggerTimer;
        LPFixtureBox _fixtureBox;

        /// <summary>
        /// An item id that must have been used before doClick or notifyEvent proceed; zero turns
        /// this condition off. Checked only when advanceLimit is set.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        public int requireUseItemId;
        /// <summary>
        /// Minimum particle count in particleCheckBox at checkParticleIndex; zero or a null box
        /// turns the condition off.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        public int limitParticleNum;
        [HideInInspector]
        [SerializeField]
        public LPFixtureBox particleCheckBox;
        [HideInInspector]
        [SerializeField]
        public int checkParticleIndex;
        public bool advanceLimit;

        public override bool ShowEvent { get { return true; } }
        /// <summary>
        /// The single switch that doClick, onClick and FixedUpdate all test before acting.
        /// </summary>
        public bool CheckTrigger
        {
            set { triggerData.checkTrigger = value; }
            get { return triggerData.checkTrigger; }
        }
        public override bool ShowCmd
        {
            get
            {
                return false;
            }
        }

        protected override void init()
        {
            // triggerData takes the trigger id here, so init has to run before triggerData is
            // used.
            triggerData.id = triggerID;
            // Each type caches only the objects its doClick branch uses, so a type other than the
            // one cached here leaves those fields null.
            switch (triggerType)
            {
                case E_TriggerType.GATE_TRIGGER:
                    _gateEvents = this.GetSiblings<GateEvent>();
                    break;
                case E_TriggerType.TEXT_TRIGGER:
                    _textRender = this.GetParent<MeshRenderer>();
                    if (_textRender != null) _textRender.enabled = false;
                    break;
                case E_TriggerType.BG_TRIGGER:
                    initBg();
                    break;
                case E_TriggerType.SPRITE_TRIGGER:
                    _spRender = this.GetParent<SpriteRenderer>();
                    break;
            }
            initTrigger();
            initSensor();
            initRenderer();

            // A resumed trigger starts with checking off, so FixedUpdate cannot fire it again
            // before resumeActive replays its saved result.
            if (IsResumeActive)
            {
                triggerData.checkTrigger = false;              
                StartCoroutine(resumeActive());
            }
            else
            {
                triggerData.checkTrigger = true;
            }
           
        }


        /// <summary>
        /// Replays an already-fired trigger after a 0.2-second wait. It calls doClick directly,
        /// skipping onClick's sound and base handling. For BG_TRIGGER, IsShow is forced false first
        /// so the reveal branch in doClick runs, and checking is switched on only so that doClick
        /// is not blocked. Afterwards it follows the same triggerOnce and loopTime rules as
        /// triggerOpen.
        /// </summary>
        public IEnumerator resumeActive()
        {
            yield return new WaitForSeconds(0.2f);
            if (triggerType == E_TriggerType.BG_TRIGGER)
            {
                IsShow = false;
            }
            triggerData.checkTrigger = true;
            triggerData.IsResumeActive = true;
            doClick(new object[] { false });
            SpriteRenderer sp = GetComponent<SpriteRenderer>();
            if (sp)
            {
                sp.enabled = false;
                Destroy(sp);
            }
            if (hideTrigger != null) hideTrigger.TriggerClose();
            
            if (triggerOnce)
            {
                if (_fixtureBox) _fixtureBox.Remove();
                triggerData.checkTrigger = false;
            }
            else
            {
                if (loopTime > 0)
                {
                    _countTimer = loopTime;

                }
            }

            //特殊处理，这种Trigger永远执行指定函数
            if (isLoadSendMsg)
            {
                triggerData.checkTrigger = true;
            }

        }
        /// <summary>
        /// _countTimer starts at -1, so FixedUpdate begins in the checking state rather than a
        /// cooldown.
        /// </summary>
        void initTrigger()
        {          
            _fixtureBox = this.Get<LPFixtureBox>();
            _triggerTimer = 0;
            _countTimer = -1;
            IsActiveTrigger = false;
        }
        void initSensor()
        {
            // As a sensor, the box detects particles without pushing them.
            _fixtureBox.IsSensor = true;
            if (animators != null)
            {
                foreach (var item in animators)
                {
                    if (item != null)
                    {
                        // Animators are enabled only when the trigger starts shown; doClick later
                        // flips each one.
                        item.enabled = IsShow;
                        if (item.enabled) item.Play(0);
                    }
                }
            }
        }


        /// <summary>
        /// Syncs every cached renderer's visibility to IsShow at start, and makes parent pick items
        /// pickable or not to match.
        /// </summary>
        void initRenderer()
        {
            if (_spRender != null)
                _spRender.enabled = IsShow;
            if (_bgRenders != null)
            {
                for (int i = 0; i < _bgRenders.Count; i++)
                {
                    _bgRenders[i].enabled = IsShow;
                    //关卡启动时物品可出现控制
                    PickItemEvent pickItem = _bgRenders[i].transform.GetComponentInParent<PickItemEvent>();
                    if (pickItem != null)
                    {
                        pickItem.setCanPick(IsShow, true);
                    }

                }
            }
            if (_meshRenders != null)
            {
                for (int i = 0; i < _meshRenders.Count; i++)
                {
                    _meshRenders[i].enabled = IsShow;
                }
            }
            // Liquid is shown at start only when IsShow is true, and only for groups whose
            // GameObject is active.
            if (_bgGroups != null && _bgGroups.Count > 0 && IsShow)
            {
                for (int i = 0; i < _bgGroups.Count; i++)
                {
                    if (_bgGroups[i].gameObject.active)
                        LiquidManager.instance.showLiquid(_bgGroups[i], _bgSys[i]);
                }
            }
        }
        /// <summary>
        /// Collects what a BG_TRIGGER reveals: particle groups among its siblings, except those
        /// holding a Target child, and child groups filtered by their parent. It also collects its
        /// own and its parent's sprites, the meshes under the top-level object's DrawTunnel, and
        /// its own and its parent's mesh renderers.
        /// </summary>
        void initBg()
        {

            //遍历兄弟级别的内容
            _bgGroups = new List<LPParticleGroup>();
            foreach (Transform item in this.transform.parent)
            {
                LPParticleGroup group = item.Get<LPParticleGroup>();
                if (group != null)
                {
                    //排除trigger里面包含的目标。
                    if (group.gameObject.GetChild<Target>() == null)
                        _bgGroups.Add(group);
                }
            }
          
            LPParticleGroup[] childGroups = this.GetChildren<LPParticleGroup>();
            if (childGroups.Length > 0)
            {
                for (int i = 0; i < childGroups.Length; i++)
                {

                    if (!childGroups[i].transform.parent.H<PlaceItemEvent>())
                        _bgGroups.Add(childGroups[i]);
                    
                }
            }
            if (_bgGroups.Count > 0)
            {
                // _bgSys is filled index for index with _bgGroups; showLiquid pairs them by that
                // index.
                _bgSys = new LPParticleSystem[_bgGroups.Count];
                for (int i = 0; i < _bgGroups.Count; i++)
                {
                    _bgSys[i] = this.Boot<BootStrap>().LpManager.getParticle(_bgGroups[i].ParticleSystemImIn);
                }
            }

            _bgRenders = new List<Renderer>();
            //整理液体显示
            SpriteRenderer[] sps = this.GetChildren<SpriteRenderer>();
            if (sps.Length > 0)
            {
                for (int i = 0; i < sps.Length; i++)
                {
                    _bgRenders.Add(sps[i]);
                }
            }
            //遍历兄弟级别的内容
            SpriteRenderer parentSprite = this.transform.parent.Get<SpriteRenderer>();
            if (parentSprite != null)
                _bgRenders.Add(parentSprite);

            Transform topLevel = this.transform;
            // This climbs until the parent's parent is null, stopping at a direct child of the
            // scene root; it requires the trigger to have a parent. Example: Root/A/B/trigger
            // gives A.
            while (topLevel.parent.parent != null)
                topLevel = topLevel.parent;
            if (topLevel != null)
            {
                DrawTunnel dTunnel = topLevel.GetComponentInChildren<DrawTunnel>();
                if (dTunnel != null)
                {
                    MeshRenderer[] mrs = dTunnel.gameObject.GetChildren<MeshRenderer>();
                    if (mrs.Length > 0)
                    {
                        for (int j = 0; j < mrs.Length; j++)
                        {
                            _bgRenders.Add(mrs[j]);
                        }
                    }
                }
            }


            //TSD隐藏内容
            _meshRenders = new List<MeshRenderer>();
            MeshRenderer[] childMeshes = this.GetChildren<MeshRenderer>();
            if (childMeshes.Length > 0)
            {
                for (int i = 0; i < childMeshes.Length; i++)
                {
                    _meshRenders.Add(childMeshes[i]);
                }
            }
            //遍历兄弟级别的内容
            MeshRenderer parentMesh = this.transform.parent.Get<MeshRenderer>();
            if (parentMesh != null)
                _meshRenders.Add(parentMesh);
        }
        /// <summary>
        /// Returns early while checking is off or an advanceLimit condition is unmet; in that case
        /// the type action and the animator flips are both skipped.
        /// </summary>
        void doClick(params object[] paramList)
        {
            if (!triggerData.checkTrigger) return;
            if (advanceLimit && requireUseItemId != 0 && !EventManager.getController<ItemController>().IsItemUsed(requireUseItemId))
            {
                return;
            }
            if (advanceLimit && limitParticleNum > 0 && particleCheckBox != null)
            {
                int currentNum = LiquidManager.instance.getParticleNum(particleCheckBox, checkParticleIndex);
                if (currentNum < limitParticleNum)
                {
                    return;
                }
            }
            switch (triggerType)
            {
                case E_TriggerType.GATE_TRIGGER:
                    //控制开门
                    for (int i = 0; i < _gateEvents.Length; i++)
                    {
                        // Gates that ResumeManager already reports as open are skipped.
                        // paramList[0] must be a bool: triggerOpen passes false and the checkEmpty
                        // path passes true.
                        if (!Singleton<ResumeManager>.Instance.getGateState(_gateEvents[i].triggerID))
                            _gateEvents[i].openGate((bool)paramList[0], controlSensor);
                    }
                    break;
                case E_TriggerType.TEXT_TRIGGER: //文字显示
                    if (_textRender != null)
                        sendEvent((int)GameEvent.TEXT_SHOW, _textRender);
                    break;
                case E_TriggerType.BG_TRIGGER:
                    // IsShow becomes true at the end of this branch, so the reveal runs only once
                    // until something sets IsShow back to false.
                    if (!IsShow)
                    {
                        if (_bgGroups != null && _bgGroups.Count > 0)
                        {
                            for (int i = 0; i < _bgGroups.Count; i++)
                            {
                                LiquidManager.instance.showLiquid(_bgGroups[i], _bgSys[i]);
                            }
                        }

                        //气球物品控制
                        PickItemEvent pickItem = this.transform.GetComponentInParent<PickItemEvent>();
                        if (pickItem != null)
                        {
                            // triggerOpen sets IsResumeActive only after its onClick call, so a
                            // live first trigger takes the else branch. During a resumed replay,
                            // only the POWER item is made pickable again.
                            if (IsResumeActive)
                            {
                                if (pickItem.itemID == (int)ItemType.POWER)
                                {
                                    pickItem.setCanPick(true, pickItem.pickConditon == E_PickCond.BG_SHOW);
                                }
                            }
                            else
                            {
                                pickItem.setCanPick(true, pickItem.pickConditon == E_PickCond.BG_SHOW);
                            }
                        }

                        PlaceItemEvent[] placeItems = this.GetChildren<PlaceItemEvent>();
                        foreach (PlaceItemEvent item in placeItems)
                        {
                            item.enableCollider();
                        }

                        IsShow = true;
                        if (advanceLimit && requireUseItemId != 0)
                        {
                            // With an item requirement, the component disables itself after
                            // revealing, so no further FixedUpdate checks run.
                            this.enabled = false;
                        }

                        //显示平台
                        sendEvent((int)GameEvent.LIQUID_SHOW, _bgRenders, _meshRenders);
                    }
                    break;
                case E_TriggerType.SPRITE_TRIGGER:
                    if (_spRender != null)
                        sendEvent((int)GameEvent.ACTIVE_QTE, _spRender);
                    break;
            }
            //需要动画控制
            if (animators != null)
            {
                foreach (var item in animators)
                {
                    if (item != null)
                    {
                        // Each successful click flips every animator, so a second click disables
                        // the animators that the first one enabled.
                        item.enabled = !item.enabled;
                        if (item.enabled) item.Play(0);

                        if (advanceLimit && limitParticleNum > 0 && particleCheckBox != null)
                        {
                            this.enabled = false;
                        }
                    }

                }
            }

        }

        protected override void notifyEvent(params object[] paramList)
        {
            // Applies the same item-use and particle-count conditions as doClick before passing
            // the notification on.
            if (advanceLimit)
            {
                if (requireUseItemId != 0)
                {
                    if (!EventManager.getController<ItemController>().IsItemUsed(requireUseItemId))
                    {
                        return;
                    }
                }
                if (limitParticleNum > 0 && particleCheckBox != null)
                {
                    int currentNum = LiquidManager.instance.getParticleNum(particleCheckBox, checkParticleIndex);
                    if (currentNum < limitParticleNum)
                    {
                        return;
                    }
                }
            }
           
            base.notifyEvent(paramList);
        }
        protected override void onClick(params object[] paramList)
        {
            doClick(paramList);
            // This runs after doClick, so when checking is off, the liquid sound and base.onClick
            // are skipped as well.
            if (!triggerData.checkTrigger) return;
            //添加模拟粒子音效
            handleSound(FMODUnity.EmitterGameEvent.LiquidEvent);


            base.onClick();
        }

        void FixedUpdate()
        {
            if (isPause) return;
            // Example with BootStrap.triggerTime T, deleyTime 0.3 and fixedDeltaTime 0.02:
            // IsActiveTrigger turns true once the accumulated time passes T, and triggerOpen runs
            // once it passes T + 0.3.
            if (triggerData.checkTrigger && _countTimer <0)
            {
                if (LiquidManager.instance.existParticle(_fixtureBox, particleIndex))
                {
                    _triggerTimer += Time.fixedDeltaTime;
                    if (_triggerTimer > this.Boot<BootStrap>().triggerTime)
                    {
                        IsActiveTrigger = true;
                    }
                    if (_triggerTimer > this.Boot<BootStrap>().triggerTime + deleyTime)
                    {
                        triggerOpen();
                        IsActiveTrigger = false;
                    }
                }
                else if (IsActiveTrigger)
                {
                    _triggerTimer += Time.fixedDeltaTime;
                    if (_triggerTimer > this.Boot<BootStrap>().triggerTime + deleyTime)
                    {
                        triggerOpen();
                        IsActiveTrigger = false;
                    }
                }
                else if (checkEmpty)
                {

                    onClick(true);                  
                    //重复执行
                    if (loopTime > 0)
                    {
                        _countTimer = loopTime;
                    }
                }
            }
          
            // The countdown runs even while checking is off; once it drops below zero, checking
            // can resume on the next step.
            if (_countTimer >=0)
                _countTimer -= Time.fixedDeltaTime;
        }



        /// <summary>
        /// Fires the trigger. IsResumeActive and isCanShowTips are set afterwards to mark it as
        /// fired. With triggerOnce, the fixture is removed and checking ends for good; otherwise a
        /// positive loopTime starts the cooldown that FixedUpdate waits out.
        /// </summary>
        public void triggerOpen()
        {

            onClick(false);
            IsResumeActive = true;
            isCanShowTips = true;


            // The linked trigger gets its parent's material swapped by TriggerClose, while this
            // trigger's own state is left unchanged.
            if (hideTrigger != null)
            {
                hideTrigger.TriggerClose();
            }
            if (autoHideSptrie)
            {
                var sprite = GetComponent<SpriteRenderer>();
                if (sprite)
                    sprite.enabled = false;
            }

           
            if (triggerOnce)
            {
                if (_fixtureBox)
                {
                     _fixtureBox.Remove();
                }
               
                triggerData.checkTrigger = false;
            }
            else
            {
                if (loopTime > 0)
                {
                    _countTimer = loopTime;

                }
            }


        }


     
        /// <summary>
        /// Gives the parent's mesh or sprite a fresh copy of ActiveMterial so other users of the
        /// shared material are not changed.
        /// </summary>
        public void TriggerClose()
        {
            MeshRenderer meshT = this.transform.parent.Get<MeshRenderer>();
            if (meshT != null)
            {
                meshT.material = Instantiate(ActiveMterial);
            }

            SpriteRenderer spT = this.transform.parent.Get<SpriteRenderer>();
            if (spT != null)
            {
                spT.material = Instantiate(ActiveMterial);
            }
        }
    }

}
