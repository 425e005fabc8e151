/*
 * Drives a clickable gate. A click or a scripted openGate call flips the sensor flag of its
 * LPFixtureBox, opens sibling Target objects, sets the animator's "open" bool and swaps a sign
 * effect under the gate's transform. init caches components, records the initial sensor and target
 * state, and replays an opened state saved in ResumeManager through resumeOpenGate. onClick starts
 * two countdowns that Update advances: a click cooldown that hides and then reshows the sign, and
 * an optional back timer that calls back2Initial to return to the recorded state. createEffect
 * keeps the animator and the sign in step with the current open state.
 */
namespace Game
{
    using FMODUnity;
    using FrameWork;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    
    
    /// <summary>
    /// The collider is used without null checks in init, onClick and checkPointInBoxCollider, so
    /// the required BoxCollider2D must be present.
    /// </summary>
    [RequireComponent(typeof (BoxCollider2D))]
    public class GateEvent : BaseEvent
    {
        /// <summary>
        /// Sentinel for both timers. It is below zero, so Update treats it as idle. openGate
        /// compares against it to tell whether anything has touched the back timer yet.
        /// </summary>
        private const float INIT_TIMER = -100f;
        private LPFixtureBox _fixtureBox;
        public bool canClick;
        /// <summary>
        /// Cooldown in seconds copied into _clickTimer on each accepted click. While it runs,
        /// clicks are ignored and the sign is hidden.
        /// </summary>
        public float clickCD;
        private Animator _gateAnim;
        [HideInInspector]
        public bool IsResumeActive;
        public bool isEffect = true;
        public bool isLoadSendMsg;
        [HideInInspector]
        public bool isOpendSatae;
        /// <summary>
        /// Passed to every Target.openTarget call as the duration argument.
        /// </summary>
        public float actionTime;
        /// <summary>
        /// When positive, each click or ctrlSensor openGate arms _backTimer with this many seconds,
        /// after which the gate returns to its initial state.
        /// </summary>
        public float backTime;
        private List<Target> _targets;
        private bool _isClicked;
        /// <summary>
        /// Seconds left before back2Initial(true) runs. Any value at or below zero, including
        /// INIT_TIMER and -1, means no countdown.
        /// </summary>
        private float _backTimer;
        /// <summary>
        /// Click cooldown remaining. A negative value means a click is accepted. Zero or above
        /// means cooling down.
        /// </summary>
        private float _clickTimer;
        [Divider("red")]
        public E_GateType gateType;
        /// <summary>
        /// The sign object currently shown for this gate. createEffect sets it, and onClick and
        /// Update toggle it.
        /// </summary>
        private GameObject _btnEffect;
        private BoxCollider2D _collider;
        /// <summary>
        /// Open state of the last sibling Target at init. back2Initial sends it, or its inverse,
        /// back to every target.
        /// </summary>
        private bool _initialOpen;
        /// <summary>
        /// Sensor flag of the fixture box at init, the reference state for back2Initial.
        /// </summary>
        private bool _initialSensor;
        public GameObject gateOpenEffect;
        public GameObject gateCloseEffect;
        /// <summary>
        /// Once the gate is clicked or resumed, it disables its collider. Update then skips both
        /// timers, so no automatic return happens.
        /// </summary>
        public bool openOnce;
        
        protected override void init()
        {
            // The timers are reset before anything else, because createEffect below reads
            // _clickTimer to decide whether the sign is visible.
            this._backTimer = INIT_TIMER;
            this._clickTimer = INIT_TIMER;
            this._isClicked = false;
            this._gateAnim = this.Get<Animator>();
            this._fixtureBox = this.Get<LPFixtureBox>();
            if (this._fixtureBox != null)
            {
                // Recorded before any call can toggle IsSensor, so it holds the authored starting
                // state.
                this._initialSensor = this._fixtureBox.IsSensor;
            }
            this._collider = this.Get<BoxCollider2D>();
            this._targets = new List<Target>();
            Target[] targets = this.GetSiblings<Target>();
            if (targets.Length > 0)
            {
                foreach (Target target in targets)
                {
                    // With several targets, only the last one's isOpen is kept as the initial open
                    // state used by back2Initial.
                    this._initialOpen = target.isOpen;
                    this._targets.Add(target);
                }
            }
            // Only a gate that is both enabled and clickable gets its sign now. The child
            // StudioEventEmitter is removed, so the emitter does not stay on this clickable gate.
            if (this._collider.enabled && this.canClick)
            {
                this.createEffect();
                StudioEventEmitter emitter = this.GetChild<StudioEventEmitter>();
                if (emitter != null)
                {
                    GameObject.Destroy(emitter);
                }
            }
            switch (this.gateType)
            {
                case E_GateType.COMMON:
                    break;

                case E_GateType.TRANS:
                    // A TRANS gate is routed through the TransItem command instead of toggling
                    // targets. onClick and resumeOpenGate both skip the target and sensor path for
                    // this type.
                    base.command = typeof(TransItem);
                    base.notifyType = E_NotifyType.Command;
                    break;

                case E_GateType.PUMP:
                case E_GateType.EMITTER:
                    // PUMP and EMITTER gates need at least one Target sibling. Without one, an
                    // error is logged, but init still continues.
                    if (this._targets.Count == 0)
                    {
                        Debug.LogError("抽水跟发射事件的兄弟物件必须存在target");
                    }
                    break;
            }
            if (this._gateAnim != null)
            {
                this._gateAnim.enabled = true;
            }
            // If ResumeManager reports this triggerID as opened, the open state is replayed in a
            // coroutine after init has finished.
            if (Singleton<ResumeManager>.Instance.getGateState(base.triggerID))
            {
                base.StartCoroutine(this.resumeOpenGate());
            }
        }
        
        /// <summary>
        /// Replays the open path of onClick without sound or cooldown. It forces the collider on
        /// and sets the animator to open, so a reloaded gate matches its saved state.
        /// </summary>
        public IEnumerator resumeOpenGate()
        {
            yield return 0.3f;

            // Same target and sensor steps as in onClick. isOpendSatae stays true when there is no
            // fixture box, and otherwise copies the toggled sensor flag.
            if (this.gateType != E_GateType.TRANS)
            {
                this.openTarget(new bool[0]);
                GateEvent[] siblings = this.GetSiblings<GateEvent>();
                this.isOpendSatae = true;
                for (int i = 0; i < siblings.Length; i++)
                {
                    siblings[i].changeSensor(true);
                }
                if (this._fixtureBox != null)
                {
                    this.isOpendSatae = this._fixtureBox.IsSensor;
                }
                this._collider.enabled = true;
                if (this._gateAnim != null)
                {
                    if (!this._gateAnim.enabled)
                    {
                        this._gateAnim.enabled = true;
                    }
                    this._gateAnim.SetBool("open", true);
                    if (this._fixtureBox != null)
                    {
                        this._fixtureBox.setDirtyTime(0.5f);
                    }
                }
            }
            // An openOnce gate is made unclickable again after the resume, because the collider
            // was enabled above.
            if (this.openOnce)
            {
                if (this._btnEffect != null)
                {
                    this._btnEffect.SetActive(false);
                }
                this._collider.enabled = false;
            }
            // Resends the gate's events on load. Each eventIDs entry with a non-empty eventParams
            // entry sends [gameObject, param]. Every other entry sends sendList, which is the
            // gameObject followed by all event IDs. eventParams is expected to have an entry for
            // each eventIDs index.
            if (this.isLoadSendMsg)
            {
                object[] sendList = new object[this.eventIDs.Length + 1];
                sendList[0] = this.gameObject;
                for (int i = 0; i < this.eventIDs.Length; i++)
                {
                    sendList[i + 1] = this.eventIDs[i];
                }
                if ((this.eventIDs != null) && (this.eventIDs.Length > 0))
                {
                    for (int i = 0; i < this.eventIDs.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(this.eventParams[i]))
                        {
                            object[] paramList = new object[] { this.gameObject, this.eventParams[i] };
                            base.sendEvent(this.eventIDs[i], paramList);
                        }
                        else
                        {
                            base.sendEvent(this.eventIDs[i], sendList);
                        }
                    }
                }
            }
        }
        
        protected override void onRightClick(params object[] paramList)
        {
            // Only TRANS gates respond to a right click. For these it behaves exactly like a left
            // click.
            if (this.gateType == E_GateType.TRANS)
            {
                this.onClick(paramList);
            }
        }
        
        /// <summary>
        /// Goes through the full click path, so cooldown, sound and back timer all apply. It acts
        /// only while the sensor flag is set, which IsOpen reports as open.
        /// </summary>
        public void closeGate()
        {
            if ((this._fixtureBox != null) && this._fixtureBox.IsSensor)
            {
                this.onClick(new object[0]);
            }
        }
        
        public bool isSensor()
        {
            if (this._fixtureBox == null)
            {
                return false;
            }
            return this._fixtureBox.IsSensor;
        }
        
        public void disableClick()
        {
            this._collider.enabled = false;
        }
        
        /// <summary>
        /// Scripted click. Like a real click, it is dropped while paused or cooling down.
        /// </summary>
        public void OpenGate()
        {
            this.onClick(new object[0]);
        }
        
        protected override void onClick(params object[] paramList)
        {
            // Clicks are ignored while the game is paused, that is when timeScale is near zero.
            if (Math.Abs(Time.timeScale) >= 0.001f)
            {
                // INIT_TIMER (-100) passes this check, so the first click always goes through.
                if (this._clickTimer < 0f)
                {
                    if (this.gateType != E_GateType.TRANS)
                    {
                        this.openTarget(new bool[0]);
                        GateEvent[] siblings = this.GetSiblings<GateEvent>();
                        this.isOpendSatae = true;
                        for (int i = 0; i < siblings.Length; i++)
                        {
                            siblings[i].changeSensor(true);
                        }
                        if (this._fixtureBox != null)
                        {
                            this.isOpendSatae = this._fixtureBox.IsSensor;
                        }
                    }
                    // When event 0x11 is registered, it is sent instead of the base click
                    // handling, carrying the first target's isOpen. That needs at least one
                    // Target.
                    if (base.containEvent(0x11))
                    {
                        base.sendEvent(0x11, new object[] { base.gameObject, this._targets[0].isOpen });
                    }
                    else
                    {
                        base.onClick(paramList);
                    }
                    this._isClicked = true;
                    // The sensor flag has already been toggled above. So a click that leaves the
                    // gate open plays ClickOpenEvent, and one that leaves it closed plays
                    // ClickCloseEvent. Without sound events or a fixture box, the shared click
                    // sound from BootStrap is played instead.
                    if ((this.soundEvents.Length > 0) && (this._fixtureBox != null))
                    {
                        if (this._fixtureBox.IsSensor)
                        {
                            this.handleSound(EmitterGameEvent.ClickOpenEvent);
                        }
                        else
                        {
                            this.handleSound(EmitterGameEvent.ClickCloseEvent);
                        }
                    }
                    else
                    {
                        SoundEvent clickSound = this.Boot<BootStrap>().clickSound;
                        if (clickSound != null)
                        {
                            clickSound.handle(EmitterGameEvent.CollisionEnter, base.gameObject);
                            clickSound.play();
                        }
                    }
                    // Example: with clickCD 1.5, the sign is hidden now, and Update shows it again
                    // once 1.5 s of deltaTime have passed.
                    this._clickTimer = this.clickCD;
                    if (this._btnEffect != null)
                    {
                        this._btnEffect.SetActive(false);
                    }
                    if (this.backTime > 0f)
                    {
                        this._backTimer = this.backTime;
                    }
                    if (this.openOnce)
                    {
                        if (this._btnEffect != null)
                        {
                            this._btnEffect.SetActive(false);
                        }
                        this._collider.enabled = false;
                    }
                }
            }
        }
        
        public override void OnPointerDown(PointerEventData eventData)
        {
        }
        
        public void activeClick(bool isActive)
        {
            this._collider.enabled = isActive;
            this.canClick = isActive;
            this.IsResumeActive = true;
            if (isActive)
            {
                this.createEffect();
            }
        }
        
        /// <summary>
        /// Both countdowns run on scaled deltaTime, so they pause together with the game.
        /// </summary>
        private void Update()
        {
            if (!this.openOnce)
            {
                if (this._backTimer > 0f)
                {
                    this._backTimer -= Time.deltaTime;
                    if (this._backTimer <= 0f)
                    {
                        // Fires once, on the frame the timer crosses zero. A timer starting at 3
                        // reaches back2Initial(true) after about 3 s.
                        this.back2Initial(true);
                    }
                }
                if (this._clickTimer >= 0f)
                {
                    this._clickTimer -= Time.deltaTime;
                    // The sign reappears on the frame the cooldown goes negative. With clickCD 0,
                    // that is the next frame.
                    if ((this._clickTimer < 0f) && (this._btnEffect != null))
                    {
                        this._btnEffect.SetActive(true);
                    }
                }
            }
        }
        
        public void openSensor()
        {
            this.changeSensor(true);
        }
        
        /// <summary>
        /// Scripted open. isEmpty chooses between returning to the initial state (true) and moving
        /// away from it (false). ctrlSensor says whether this call changes the sensor state at all.
        /// </summary>
        public void openGate(bool isEmpty, bool ctrlSensor = false)
        {
            // While the back timer still holds the sentinel, an empty request is ignored. A
            // non-empty one moves the timer to -1, so later calls, empty ones included, get past
            // this check.
            if (Utils.equalFloat(this._backTimer, INIT_TIMER))
            {
                if (isEmpty)
                {
                    return;
                }
                this._backTimer = -1f;
            }
            // A clickable gate whose collider is off becomes clickable again. changeSensor(false)
            // only refreshes the sign, while changeSensor(true) also flips the sensor.
            if (this.canClick && !this._collider.enabled)
            {
                this._collider.enabled = true;
                this.changeSensor(ctrlSensor);
                if (this._fixtureBox != null)
                {
                    this.isOpendSatae = this._fixtureBox.IsSensor;
                }
            }
            if (ctrlSensor)
            {
                // A non-clickable gate is driven directly. Its targets get an explicit true, its
                // sensor flips, and the animator follows IsOpen.
                if (!this.canClick)
                {
                    this.openTarget(new bool[] { true });
                    this.changeSensor(true);
                    if (this._gateAnim != null)
                    {
                        this._gateAnim.SetBool("open", this.IsOpen);
                        if (this._fixtureBox != null)
                        {
                            this._fixtureBox.setDirtyTime(1f);
                        }
                    }
                }
                // With a back time, the state changes only when no countdown is running. Update
                // later restores the initial state through back2Initial(true).
                if (this.backTime > 0f)
                {
                    if (this._backTimer < 0f)
                    {
                        this._backTimer = this.backTime;
                        // Example: with initial sensor false and isEmpty false, back2Initial sets
                        // the sensor to true, sends !_initialOpen to the targets and sends event
                        // 0x10. The timer set just before later restores both.
                        this.back2Initial(isEmpty);
                    }
                }
                else
                {
                    this.back2Initial(isEmpty);
                }
            }
        }
        
        /// <summary>
        /// isClick true flips the fixture sensor. Either way the animator and sign are refreshed,
        /// so false is used as a refresh-only call.
        /// </summary>
        private void changeSensor(bool isClick)
        {
            if (isClick)
            {
                if (this._fixtureBox != null)
                {
                    this._fixtureBox.IsSensor = !this._fixtureBox.IsSensor;
                }
                if (!base.containEvent(0x10))
                {
                    base.sendEvent(0x10, new object[] { base.gameObject });
                }
            }
            this.createEffect();
        }
        
        /// <summary>
        /// Forwards actionTime and the given flags to every cached Target. The empty array used by
        /// the click paths passes no explicit state.
        /// </summary>
        private void openTarget(params bool[] paramList)
        {
            if (this._targets.Count > 0)
            {
                foreach (Target target in this._targets)
                {
                    target.openTarget(this.actionTime, paramList);
                }
            }
        }
        
        private void createEffect()
        {
            // A non-clickable gate gets no sign or animator update here.
            if (this.canClick)
            {
                bool hasState = false;
                bool isOpen = false;
                // The open state comes from the fixture sensor, or else from the first target.
                // With neither, hasState stays false, and only the animator and TRANS steps below
                // run.
                if (this._fixtureBox != null)
                {
                    isOpen = this._fixtureBox.IsSensor;
                    hasState = true;
                }
                else if (this._targets.Count > 0)
                {
                    hasState = true;
                    isOpen = this._targets[0].isOpen;
                }
                if (this._gateAnim != null)
                {
                    if (!this._gateAnim.enabled)
                    {
                        this._gateAnim.enabled = true;
                    }
                    // The "open" bool is set to false on the first branch-free pass when there is
                    // no state source.
                    this._gateAnim.SetBool("open", isOpen);
                    Debug.Log("动画 " + isOpen);
                    if (this._fixtureBox != null)
                    {
                        this._fixtureBox.setDirtyTime(0.5f);
                    }
                }
                if (this.gateType == E_GateType.TRANS)
                {
                    // A TRANS gate shows no sign of its own. Instead it resets the effect of its
                    // TransItem parent.
                    TransItem parent = base.gameObject.GetParent<TransItem>();
                    if (parent != null)
                    {
                        parent.setEffect(TransState.NONE);
                    }
                }
                else if (hasState)
                {
                    if (!this.isEffect)
                    {
                        return;
                    }
                    // removePath is the sign to remove, showPath the sign to show. They are looked up
                    // as child names derived by Utils.getNameByPath.
                    string removePath = "Effect/sign_close";
                    string showPath = "Effect/sign_open";
                    GameObject effectPrefab = null;
                    // When open, PUMP gates show sign_reseting and the others show sign_close.
                    // When closed, PUMP gates show sign_reset and the others show sign_open.
                    // EMITTER uses the same names as the default branch.
                    if (isOpen)
                    {
                        if (this.gateOpenEffect)
                        {
                            effectPrefab = this.gateOpenEffect;
                        }
                        if (this.gateType == E_GateType.PUMP)
                        {
                            removePath = "Effect/sign_reset";
                            showPath = "Effect/sign_reseting";
                        }
                        else if (this.gateType == E_GateType.EMITTER)
                        {
                            removePath = "Effect/sign_open";
                            showPath = "Effect/sign_close";
                        }
                        else
                        {
                            removePath = "Effect/sign_open";
                            showPath = "Effect/sign_close";
                        }
                    }
                    else
                    {
                        if (this.gateCloseEffect)
                        {
                            effectPrefab = this.gateCloseEffect;
                        }
                        if (this.gateType == E_GateType.PUMP)
                        {
                            removePath = "Effect/sign_reseting";
                            showPath = "Effect/sign_reset";
                        }
                        else if (this.gateType == E_GateType.EMITTER)
                        {
                            removePath = "Effect/sign_close";
                            showPath = "Effect/sign_open";
                        }
                        else
                        {
                            removePath = "Effect/sign_close";
                            showPath = "Effect/sign_open";
                        }
                    }
                    string nameByPath = Utils.getNameByPath(removePath);
                    Transform sign = base.transform.Find(nameByPath);
                    if (sign != null)
                    {
                        UnityEngine.Object.Destroy(sign.gameObject);
                    }
                    nameByPath = Utils.getNameByPath(showPath);
                    sign = base.transform.Find(nameByPath);
                    if (sign == null)
                    {
                        if (effectPrefab)
                        {
                            // The instance is renamed to the derived child name, so the next
                            // createEffect call can find and remove it with transform.Find.
                            this._btnEffect = UnityEngine.Object.Instantiate<GameObject>(effectPrefab);
                            this._btnEffect.name = nameByPath;
                        }
                        else
                        {
                            this._btnEffect = ResManager.createSingle(showPath);
                        }
                        // Parented under the gate, keeping world position (second argument true).
                        this._btnEffect.setParent(base.transform, true);
                    }
                    else
                    {
                        Debug.LogError("hhhhhhhhhhhhhhhhhhhhhh");
                    }
                    // A sign created during a running cooldown starts hidden. Update shows it when
                    // the cooldown ends.
                    if (this._clickTimer > 0f)
                    {
                        this._btnEffect.SetActive(false);
                    }
                    else
                    {
                        this._btnEffect.SetActive(true);
                    }
                }
            }
        }
        
        /// <summary>
        /// Does nothing without a fixture box. isBack true restores the recorded sensor and target
        /// state. false moves to the opposite of the recorded state. In both cases, a gate already
        /// in the requested state is left alone, so repeated calls are harmless.
        /// </summary>
        private void back2Initial(bool isBack)
        {
            if (this._fixtureBox != null)
            {
                if (isBack)
                {
                    if (this._fixtureBox.IsSensor != this._initialSensor)
                    {
                        this._fixtureBox.IsSensor = this._initialSensor;
                        this.createEffect();
                        if (this._targets.Count > 0)
                        {
                            foreach (Target target in this._targets)
                            {
                                target.openTarget(this.actionTime, new bool[] { this._initialOpen });
                            }
                        }
                    }
                }
                else
                {
                    if (this._fixtureBox.IsSensor == this._initialSensor)
                    {
                        this._fixtureBox.IsSensor = !this._initialSensor;
                        this.createEffect();
                        if (this._targets.Count > 0)
                        {
                            foreach (Target target in this._targets)
                            {
                                target.openTarget(this.actionTime, new bool[] { !this._initialOpen });
                            }
                        }
                    }
                    // On the away-from-initial path, event 0x10 is sent whenever the sensor ends
                    // up set, even if nothing changed in this call.
                    if (this._fixtureBox.IsSensor)
                    {
                        base.sendEvent(0x10, new object[] { base.gameObject });
                    }
                }
            }
        }
        
        /// <summary>
        /// Tests the point against an axis-aligned box centred on the transform position, not on
        /// collider.offset, with size scaled by lossyScale. Example: size (2, 1) and scale 2 give
        /// half-extents 2 and 1, so an offset of (1.5, 0.5) is inside. An offset of exactly 2 on x
        /// is outside, because the comparison is strict.
        /// </summary>
        public bool checkPointInBoxCollider(Vector2 pos)
        {
            Vector2 offset = new Vector2(pos.x - base.transform.position.x, pos.y - base.transform.position.y);
            if (Mathf.Abs(offset.x) < ((this._collider.size.x * base.transform.lossyScale.x) / 2f))
            {
                if (Mathf.Abs(offset.y) < ((this._collider.size.y * base.transform.lossyScale.y) / 2f))
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Set by the first accepted onClick. Nothing in this class sets it back to false after
        /// init.
        /// </summary>
        public bool IsClicked
        {
            get
            {
                return this._isClicked;
            }
        }
        
        public bool CanResponce
        {
            get
            {
                return this._collider.enabled;
            }
        }
        
        /// <summary>
        /// Reads as open whenever there is no fixture box, so gates without one always report true.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                if (this._fixtureBox != null)
                {
                    return this._fixtureBox.IsSensor;
                }
                return true;
            }
        }
        
        public LPFixtureBox FixtureBox
        {
            get
            {
                return this._fixtureBox;
            }
        }
        
        public override bool ShowEvent
        {
            get
            {
                return true;
            }
        }
        
        public override bool ShowCmd
        {
            get
            {
                return true;
            }
        }
    }
}
