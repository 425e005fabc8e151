/*
 * Turns clicks on its GameObject into framework notifications, as a Unity EventTrigger.
 * OnPointerClick drops the click while the filter service is masked or refuses this component's
 * type. A left click goes to onClick, which passes it to notifyEvent; with eventOnce set, only the
 * first click passes. notifyEvent puts the GameObject in front of the click data. It sends
 * commands first, when notifyType is a command kind, and then dispatches each configured event ID.
 * Start initializes the sound events and then calls init, and OnDestroy tears the sound events
 * down.
 */
using UnityEngine.EventSystems;

namespace FrameWork
{
    /// <summary>
    /// 事件触发基础组件。 通过绑定物件出发指定事件。
    /// </summary>
    [HideBase("delegates", "m_Script", "m_Delegates")]
    public class BaseEvent : EventTrigger
    {
        /// <summary>
        /// When true, onClick forwards only the first click for the component's lifetime, counted
        /// through eventCount.
        /// </summary>
        public bool eventOnce = false;
        /// <summary>
        /// Start calls init on each entry, OnDestroy calls destroy on each, and handleSound
        /// forwards emitter events to each.
        /// </summary>
        public SoundEvent[] soundEvents;

        /// <summary>
        /// CmdEvent sends only commands, CommandEvent sends commands and then events, and any other
        /// value sends only events.
        /// </summary>
        [UnityEngine.HideInInspector]
        public E_NotifyType notifyType = E_NotifyType.Event;
        /// <summary>
        /// Read in parallel with eventParams: notifyEvent indexes eventParams[i] for every i here,
        /// so eventParams must be at least as long.
        /// </summary>
        [UnityEngine.HideInInspector]
        public int[] eventIDs;
        [UnityEngine.HideInInspector]
        public string[] eventNames;
        /// <summary>
        /// A non-empty entry replaces the click data for its event with the GameObject plus this
        /// string.
        /// </summary>
        [UnityEngine.HideInInspector]
        public string[] eventParams;
        /// <summary>
        /// Dispatched by name only while _cmdIndex is above zero.
        /// </summary>
        [UnityEngine.HideInInspector]
        public string cmdName;
        [UnityEngine.HideInInspector]
        public string moduleName;
        /// <summary>
        /// Only set through CmdIndex; a positive value turns on sending cmdName.
        /// </summary>
        int _cmdIndex;


        /// <summary>
        /// When set, this is sent by its FullName; Start clears it just before init, so only a
        /// value assigned in init or later is used.
        /// </summary>
        protected System.Type command;
        protected E_EventType eventType;
        public int triggerID;
        /// <summary>
        /// Only counted while eventOnce is true.
        /// </summary>
        int eventCount = 0;
        [UnityEngine.HideInInspector]
        public bool isPause = false; //是否暂停

        private void Start() 
        {
            if (soundEvents.Length > 0)
            {
                foreach (SoundEvent se in soundEvents)
                {
                    se.init();
                }
            }

            // Cleared before init so a subclass's init decides which command type, if any, is
            // sent.
            command = null;
           
                init();
           
        }

        protected virtual void OnDestroy() 
        {
            if (soundEvents.Length > 0)
            {
                foreach (SoundEvent se in soundEvents)
                {
                    se.destroy();
                }
            }
        }
        /* 初始化相关数据 */
        protected virtual void init() 
        { 
        
        }

        /* 通知指定事件发生 */
        protected virtual void notifyEvent(params object[] paramList)
        {
            //对外通知 优先级 静态调用->载入调用->事件
            object[] objParms = new object[paramList.Length + 1];
            // The source object always comes first; one click with its PointerEventData gives
            // [gameObject, eventData].
            objParms[0] = gameObject;
            for (int i = 0; i < paramList.Length; i++)
            {
                objParms[i + 1] = paramList[i];
            }

            // Commands go out before any event for the same click.
            if (notifyType == E_NotifyType.CmdEvent || notifyType == E_NotifyType.CommandEvent) //优先执行命令
            {
                /* 载入命令 */
                if (command != null)
                {
                    sendCmd(command, objParms);
                }
                if (_cmdIndex > 0)
                {
                    sendCmd(cmdName, objParms);
                }
            }

            /* 通知所有指定ID的事件发生 */
            if (notifyType != E_NotifyType.CmdEvent && eventIDs != null && eventIDs.Length > 0)
            {
                for (int i = 0; i < eventIDs.Length; i++)
                {
                    // A configured string sends (gameObject, string) and drops the click data for
                    // that event ID only.
                    if (!string.IsNullOrEmpty(eventParams[i]))
                    {
                        sendEvent(eventIDs[i], gameObject, eventParams[i]);
                    }
                    else
                    {
                        sendEvent(eventIDs[i], objParms);
                    }
                }
            }
            
           
        }

        protected virtual void onClick(params object[] paramList)
        {
            if (eventOnce)
            {
                // Post-increment: the first click compares 0 < 1 and notifies, and eventCount
                // becomes 1, so every later click fails the test.
                if (eventCount++ < 1)
                {
                    notifyEvent(paramList);
                }
            }
            else
            {
                notifyEvent(paramList);
            }
        }

        protected virtual void onRightClick(params object[] paramList)
        {
        
        }

        #region 子类用到的方法
        /// <summary>
        /// The base EventTrigger handler is not called, so delegates configured on the trigger for
        /// clicks do not run; buttons other than left and right are ignored.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            /*  处于模态情况下不接受事件 */
            if (FilterService.instance.InMask)
                return;
            /* 根据过滤服务管理比较器类型 */
            if (FilterService.instance.canClick(GetType()))
            {
                if (eventData.button == PointerEventData.InputButton.Left)
                {
                    onClick(eventData);
                }
                else if(eventData.button == PointerEventData.InputButton.Right)
                {
                    onRightClick(eventData);
                }
            }
            
        }
        /// <summary>
        /// These empty overrides replace EventTrigger's, so its configured delegates for these
        /// events are not invoked.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            
        }

        public override void OnDrag(PointerEventData eventData)
        {
        }
        public override void OnPointerEnter(PointerEventData eventData)
        {
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
        }
        public override void OnPointerUp(PointerEventData eventData)
        {
        }
        public override void OnSelect(BaseEventData eventData)
        {


        }
        public override void OnUpdateSelected(BaseEventData eventData)
        {

           
        }
        #endregion

        #region  工具函数
        /// <summary>
        /// 直接触发事件
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="paramList"></param>
        protected void sendEvent(int eventID,params object[] paramList)
        {
             EventManager.dispatchEvent(eventID, paramList);
           

        }
        /// <summary>
        /// 通过名称发送命令
        /// </summary>
        /// <param name="cmdName"></param>
        /// <param name="paramList"></param>
        protected void sendCmd(string cmdName, params object[] paramList)
        {
          

            EventManager.dispatchCmd(cmdName, paramList);

        }
        /// <summary>
        /// 通过类发送命令
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="paramList"></param>
        protected void sendCmd<T >(params object[] paramList) where T:ICommand
        {
          

            EventManager.dispatchCmd<T>(paramList);

        }
        /// <summary>
        /// 通过type发送命令
        /// </summary>
        /// <param name="cmdName"></param>
        /// <param name="paramList"></param>
        protected void sendCmd(System.Type type, params object[] paramList)
        {
          
            // Type-based commands reuse name-based dispatch, keyed by the namespace-qualified type
            // name.
            string cmdName = type.FullName;
            sendCmd(cmdName, paramList);
        }
        // 判断是否包含某ID的事件
        protected bool containEvent(int eventID)
        {
            // A linear search; with no IDs configured it reports false.
            if (eventIDs == null)
            {
                return false;
            }
            for (int i = 0; i < eventIDs.Length; i++)
            {
                if (eventID == eventIDs[i])
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Each sound event receives the FMOD emitter event together with this GameObject.
        /// </summary>
        public void handleSound(FMODUnity.EmitterGameEvent gameEvent)
        {
            if (soundEvents.Length > 0)
            {
                foreach (SoundEvent se in soundEvents)
                {
                    se.handle(gameEvent,gameObject);
                }
            }
        }
        
        #endregion

        /// <summary>
        /// Always true here; subclasses may override to report otherwise.
        /// </summary>
        public virtual bool ShowEvent
        {
            get { return true; }
        }
        public virtual bool ShowCmd
        {
            get { return true; }
        }

        /// <summary>
        /// Write-only; it controls whether notifyEvent sends cmdName.
        /// </summary>
        public int CmdIndex
        {
            set { _cmdIndex = value; }
        }
        
    }
}
