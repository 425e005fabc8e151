/*
 * Drag handler that moves target to follow the mouse: each OnDrag call turns target's line display
 * on and places it at the pointer's world position, and pointer up turns the line off.
 */
using UnityEngine;
using FrameWork;

namespace Game
{
    /// <summary>
    /// 玩家拖拽事件
    /// </summary>
    public class DragEvent : BaseEvent
    {
        public Target target;

        #region monoBehaviour
        void Awake()
        {

        }
        #endregion

        #region 事件函数
        protected override void onClick(params object[] paramList)
        {
        }

        public override void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            Debug.Log("drag...");
            target.IsShowLine = true;
            // The z of 25 is the distance from the camera that ScreenToWorldPoint maps the pointer
            // to.
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 25));
            target.transform.position = pos;
        }

        public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {

        }

        #endregion
        public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
            target.IsShowLine = false;
        }
    }
}
