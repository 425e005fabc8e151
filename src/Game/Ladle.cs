/*
 * A draggable ladle moved through an LP mouse joint once it becomes active. It becomes active
 * either through setActive, used when restoring saved state, or after blue water has spent more
 * than BootStrap.triggerTime seconds inside the trigger box; activation fades the sprite in over
 * ChangeTime. Pointer down marks dragging and pauses the camera, Update then pulls the joint
 * toward the pointer each frame, and pointer up or any camera resume event ends the drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using FrameWork;
using Game;

namespace Game
{
    public class Ladle : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler,
        IPointerDownHandler, IPointerUpHandler
    {
        public LPJointMouse mj;
        public LPFixtureBox trigger;
        public SpriteRenderer sprite;
        private AnimationCurve maskCurve;
        private bool buttonactive;

        private bool isActive;
        /// <summary>
        /// Counts seconds with blue water in the trigger and is never reset, so time from separate
        /// visits adds up: 0.6 s plus 0.6 s passes a triggerTime of 1.
        /// </summary>
        private float tankTimer;
        private float nowtime;
        private float ChangeTime = 1.0f;
        private float mult = 1;
        //是否在激活下显示mask
        bool isShow;

        void Awake()
        {
            maskCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            // isShow is still false on wake, so an inactive ladle with a sprite starts fully
            // transparent.
            if (!isShow && sprite != null)
            {
                if (!isActive)
                    sprite.color = new Color(0, 0, 0, 0);
            }
            // The camera resume event is also sent by this ladle on pointer up, so any sender of it stops
            // dragging.
            EventManager.addAction(EventID.EV_CAMER_RESUME, stopLadle);
        }

        void OnDestroy()
        {
            EventManager.removeAction(EventID.EV_CAMER_RESUME, stopLadle);
        }

        public void stopLadle(object o)
        {
            buttonactive = false;
        }

        public void setActive(bool isActive)
        {
            this.isActive = isActive;
            isShow = isActive;
            // Because isShow is set as well, the following Update frames run showTrigger, which
            // overrides the alpha written here with the fade curve from nowtime's current value.
            if (isActive)
            {
                sprite.gameObject.SetActive(true);
                sprite.color = new Color(1, 1, 1, 1);
                if (sprite.material)
                    sprite.material.color = new Color(1, 1, 1, 1);
            }
            else
            {
                sprite.color = new Color(1, 1, 1, 0);
                if (sprite.material)
                    sprite.material.color = new Color(1, 1, 1, 0);
            }
        }

        public bool getActive()
        {
            return this.isActive;
        }
        void Update()
        {
            if (!isActive && trigger != null && LiquidManager.instance.existParticle(trigger, Game.WaterType.WATER_BLUE))
            {
                // Adds the frame's time, so the wait matches triggerTime in seconds.
                tankTimer += Time.deltaTime;
                if (tankTimer > ABootStrap.GetInstance<BootStrap>().triggerTime)
                {
                    sprite.gameObject.SetActive(true);
                    isActive = true;
                    isShow = true;
                }
            }
            if (isActive)
            {
                if (isShow)
                {
                    showTrigger();
                }
                // The empty branch means that a spawned joint is released on every frame except
                // the one where the left button goes down; while dragging, the buttonactive block
                // below turns it back on in that same frame.
                if (Input.GetMouseButtonDown(0))
                {
                }
                else
                {
                    if (mj.SpawnOnPlay)
                    {
                        mj.ActiveMouseJoint(false);
                    }
                }
                if (buttonactive == true)
                {
                    Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 20));
                    mj.ActiveMouseJoint(true);
                    mj.SetTarget(pos);
                }
            }
        }

        void showTrigger()
        {
            if (maskCurve != null && sprite != null)
            {
                float per = 0;
                // Example with ChangeTime 1: after 0.25 s the ease-in-out curve gives about 0.16
                // alpha; at 1 s it gives 1 and isShow is cleared, ending the fade.
                nowtime += Time.deltaTime * mult;
                if (nowtime >= ChangeTime)
                {
                    isShow = false;
                    mult = 1f;
                }
                else if (nowtime <= 0)
                {
                    mult = 1f;
                    isShow = false;
                }
                per = maskCurve.Evaluate(nowtime / ChangeTime);


                sprite.color = new Color(1, 1, 1, per);
                if (sprite.material)
                    sprite.material.color = new Color(1, 1, 1, per);

            }
        }

        #region interface
        public void OnPointerClick(PointerEventData eventData)
        {

        }

        public void OnPointerEnter(PointerEventData eventData)
        {

        }

        public void OnPointerDown(PointerEventData eventData)
        {
            buttonactive = true;
            EventManager.dispatchEvent(EventID.EV_CAMER_PAUSE);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            EventManager.dispatchEvent(EventID.EV_CAMER_RESUME);
            buttonactive = false;
        }
        #endregion
    }
}
