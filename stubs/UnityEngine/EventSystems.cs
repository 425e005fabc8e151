// Engine stand-in: UnityEngine.EventSystems. Pointer events reach handlers through ExecuteEvents, which the host's
// Player.Click / Player.Hover call as Unity's input module would after its raycast.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem _current;
        public static EventSystem current { get { return _current; } set { _current = value; } }
        public GameObject currentSelectedGameObject { get; private set; }
        protected override void OnEnable() { if (_current == null) _current = this; }
        protected override void OnDisable() { if (_current == this) _current = null; }
        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
            // Only the new selection gets Select here; Unity's SetSelectedGameObject first sends
            // Deselect to the object that was selected before.
            if (selected != null) ExecuteEvents.Execute(selected, new BaseEventData(this), ExecuteEvents.selectHandler);
        }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system passed in is dropped; Unity's BaseEventData keeps it and reads the
        /// selected object and input module through it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public int clickCount { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel }

    /// <summary>Runs the entries of its triggers list whose event type matches.</summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, ISelectHandler, IUpdateSelectedHandler
    {
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public Events.UnityEvent<BaseEventData> callback = new Events.UnityEvent<BaseEventData>();
        }

        List<Entry> _delegates;
        public List<Entry> triggers { get { return _delegates ?? (_delegates = new List<Entry>()); } set { _delegates = value; } }

        /// <summary>
        /// Only ten trigger types have a handler interface on this class, so entries for Drop,
        /// Scroll, Deselect, Move, InitializePotentialDrag, Submit and Cancel never run, unlike in
        /// Unity's EventTrigger.
        /// </summary>
        void execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in triggers.ToArray())
            {
                if (e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { execute(EventTriggerType.PointerEnter, eventData); }
        public virtual void OnPointerExit(PointerEventData eventData) { execute(EventTriggerType.PointerExit, eventData); }
        public virtual void OnPointerDown(PointerEventData eventData) { execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnBeginDrag(PointerEventData eventData) { execute(EventTriggerType.BeginDrag, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { execute(EventTriggerType.Drag, eventData); }
        public virtual void OnEndDrag(PointerEventData eventData) { execute(EventTriggerType.EndDrag, eventData); }
        public virtual void OnSelect(BaseEventData eventData) { execute(EventTriggerType.Select, eventData); }
        public virtual void OnUpdateSelected(BaseEventData eventData) { execute(EventTriggerType.UpdateSelected, eventData); }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        /// <summary>
        /// Only these six handler functions exist here; Unity's ExecuteEvents also has handler
        /// functions for drag, drop, scroll, deselect, submit and the other events.
        /// </summary>
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler = (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<ISelectHandler> selectHandler = (h, d) => h.OnSelect(d);

        /// <summary>Every active, enabled component of target that handles T.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            T[] handlers = target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
            foreach (T h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Length > 0;
        }

        /// <summary>The first object from target up through its parents that handles T.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            }
            return null;
        }
    }
}
