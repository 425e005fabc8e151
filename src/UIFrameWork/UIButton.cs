/*
 * Unity Button with double-click detection, a hover sound and optional callbacks for selection,
 * pointer enter and pointer exit. A press opens a short window measured by the bootstrap-driven
 * Update. A second press inside that window fires onDoubleClick.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using FrameWork;
using Game;
using System;

namespace UIFrameWork
{
    public class UIButton : Button
    {
        private const float doubleTime = 0.2f;
        [UnityEngine.HideInInspector]
        public int Index;
        public delegate void DelegateBtnCallback(UIButton obj);
        public DelegateBtnCallback OnSelectCustom;
        public DelegateBtnCallback DeleOnPointerEnter;
        public DelegateBtnCallback DeleOnPointerExit;
        public  DelegateBtnCallback onDoubleClick;
        
        private float clickTime;
        private bool isClick;

        /// <summary>
        /// Update is hooked to the bootstrap's onUpdate only if onDoubleClick is already set; base
        /// Start is not called.
        /// </summary>
        protected override void Start()
        {
            if (onDoubleClick != null)
            {
                ABootStrap.GetInstance<BootStrap>().onUpdate += Update;
            }
        }

        private void Update()
        {
            if (isClick)
            {
                // Each call adds fixedDeltaTime, not the real frame time, so the window ends after
                // enough calls for their sum to pass 0.2 seconds.
                clickTime += UnityEngine.Time.fixedDeltaTime;
                if (clickTime > doubleTime)
                {
                    isClick = false;
                }
            }
        }
        /// <summary>
        /// A second press inside the window fires onDoubleClick and resets. A third press starts a
        /// new pair. A button that is not interactable takes no press.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            // The base handler is not called.
            if (onDoubleClick != null && IsInteractable())
            {
                if (isClick && clickTime < doubleTime)
                {
                    clickTime = 0;
                    isClick = false;
                    onDoubleClick(this);
                }
                else
                {
                    clickTime = 0;
                    isClick = true;
                }
            }
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            // Base runs first so the highlight transition happens before the sound and callback.
            base.OnPointerEnter(eventData);

            BootStrap bootStrap = ABootStrap.GetInstance<BootStrap>();
            SoundEvent sound = bootStrap.menuMouseOverSound;
            if (sound != null)
            {
                sound.play();
            }
            if (DeleOnPointerEnter != null)
            {
                DeleOnPointerEnter(this);
            }
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            if (DeleOnPointerExit != null)
            {
                DeleOnPointerExit(this);
            }
        }

        public void SetBtnNormalState()
        {
            // Forces the Normal visual state with the instant flag off.
            base.DoStateTransition(SelectionState.Normal, false);
        }
    }
}
