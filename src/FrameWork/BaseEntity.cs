/*
 * Base Unity component for entities that work with EventManager. It registers itself whenever it
 * is enabled. On disable it unregisters, unless _isSingleton is set, in which case it stays
 * registered while inactive. Start calls init, and the IEntity lifecycle, command and event
 * methods are empty virtual hooks for subclasses. The controller is looked up from EventManager by
 * ControllerType on first use and then cached.
 */
using UnityEngine;
using System.Collections.Generic;


namespace FrameWork
{
    public class BaseEntity : MonoBehaviour, IEntity
    {
        private IController _controller;
        /// <summary>
        /// When set by a subclass, OnDisable skips unregistering.
        /// </summary>
        protected bool _isSingleton;


        public IController Controller
        {
            get
            {
                // A non-null result is cached and reused. While the lookup returns null, each
                // access tries it again.
                if (_controller == null)
                {
                    _controller = EventManager.getController(ControllerType);
                }
                return _controller;
            }
        }

        public virtual List<int> EventList
        {
            get
            {
                // Null by default; subclasses such as Ticker return the event IDs they handle.
                return null;
            }
        }

        public virtual System.Type ControllerType
        {
            get
            {
                return null;
            }
        }

        public virtual BaseEntity this[string viewName]
        {
            get
            {
                return MonoExtension.Get<BaseEntity>(this);
            }
        }

        protected virtual void Awake()
        {
            // do nothing
        }

        protected virtual void Start()
        {
            init();
        }

        protected virtual void OnEnable()
        {
            EventManager.registerEntity(this);
        }

        protected virtual void OnDisable()
        {
            if (!_isSingleton)
            {
                EventManager.unregisterEntity(this);
            }
        }

        protected virtual void Update()
        {
            // do nothing
        }

        protected virtual void FixedUpdate()
        {
            //do nothing
        }

        #region Imp IEntity

        public virtual void init()
        {
            // do nothing
        }

        public virtual void open()
        {
            // do nothing
        }

        public virtual void finishOpen()
        {
            // do nothing
        }

        public virtual void close()
        {
            // do nothing
        }

        public virtual void finishClose()
        {
            // do nothing
        }

        public virtual  void sendCommand(ICommand cmd)
        {
           // do nothing
        }

        public virtual void handleEvent(int eventID, params object[] paramList)
        {
            // do nothing
        }

        #endregion


    }
}
