// Engine stand-in: UnityEngine.UI components as state (text, colour, sprite, value) and the Selectable/Button/Slider
// behaviour the scripts rely on. Nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        /// <summary>
        /// The rect here takes its size from sizeDelta alone, whatever the anchors; in Unity
        /// stretched anchors add the parent's span to sizeDelta.
        /// </summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
        internal void copyFrom(RectTransform o)
        {
            sizeDelta = o.sizeDelta; anchorMin = o.anchorMin; anchorMax = o.anchorMax; pivot = o.pivot; offsetMin = o.offsetMin; offsetMax = o.offsetMax;
        }
        public enum Axis { Horizontal, Vertical }
    }


    public sealed class Canvas : Behaviour { }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; } = new Texture2D();
        public Rect rect { get; set; }
        /// <summary>
        /// The pivot argument is dropped in this stub; Unity keeps it as the sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" }; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        /// <summary>
        /// preferredHeight is the font size whatever the text in this stub; Unity measures the
        /// laid-out text.
        /// </summary>
        public float preferredHeight { get { return fontSize; } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite { get; set; }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        /// <summary>
        /// These defaults are white and gray; Unity's default block uses lighter greys, with the
        /// disabled one half transparent.
        /// </summary>
        public static ColorBlock defaultColorBlock { get { return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.gray, disabledColor = Color.gray }; } }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler
    {
        protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        bool _interactable = true;
        bool _pointerInside, _pointerDown, _selected;

        public bool interactable { get { return _interactable; } set { _interactable = value; DoStateTransition(currentSelectionState, false); } }
        public Graphic targetGraphic { get; set; }
        public Transition transition { get; set; } = Transition.ColorTint;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        protected SelectionState currentSelectionState { get; private set; }

        public virtual bool IsInteractable() { return _interactable; }

        protected override void Awake()
        {
            if (targetGraphic == null) targetGraphic = GetComponent<Graphic>();
        }

        SelectionState evaluate()
        {
            if (!IsInteractable()) return SelectionState.Disabled;
            if (_pointerDown && _pointerInside) return SelectionState.Pressed;
            if (_pointerInside || _selected) return SelectionState.Highlighted;
            return SelectionState.Normal;
        }

        void refresh() { DoStateTransition(evaluate(), false); }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            currentSelectionState = state;
            // ColorTint here writes Graphic.color at once; Unity cross-fades the canvas renderer's
            // colour and leaves Graphic.color unchanged.
            if (transition == Transition.ColorTint && targetGraphic != null)
            {
                ColorBlock c = colors;
                targetGraphic.color = state == SelectionState.Normal ? c.normalColor : state == SelectionState.Highlighted ? c.highlightedColor
                    : state == SelectionState.Pressed ? c.pressedColor : c.disabledColor;
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
            _pointerDown = true;
            refresh();
        }
        public virtual void OnPointerUp(PointerEventData eventData) { _pointerDown = false; refresh(); }
        public virtual void OnPointerEnter(PointerEventData eventData) { _pointerInside = true; refresh(); }
        public virtual void OnPointerExit(PointerEventData eventData) { _pointerInside = false; refresh(); }
        public virtual void OnSelect(BaseEventData eventData) { _selected = true; refresh(); }
        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
            else OnSelect(null);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent _onClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return _onClick; } set { _onClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            _onClick.Invoke();
        }
    }

    public class Slider : Selectable, IDragHandler
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        float _value;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float normalizedValue
        {
            get { return Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, value); }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }
        public virtual float value
        {
            get { return _value; }
            set { set(value, true); }
        }
        protected virtual void set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, minValue, maxValue);
            if (wholeNumbers) v = Mathf.Round(v);
            if (_value == v) return;
            _value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            RectTransform rt = transform as RectTransform;
            float width = rt != null ? rt.sizeDelta.x : 100f;
            // This stub adds the horizontal drag delta over the width, whatever the direction;
            // Unity sets the value from the pointer's position along the slider's axis.
            if (width > 0f) normalizedValue += eventData.delta.x / width;
        }
    }

    /// <summary>Dragging moves the content with the pointer along the allowed axes; no bounds, elasticity or inertia.</summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        Vector2 _pointerStart, _contentStart;
        bool _dragging;

        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
            _pointerStart = eventData.position;
            _contentStart = content.anchoredPosition;
            _dragging = true;
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
            Vector2 pos = _contentStart + (eventData.position - _pointerStart);
            Vector2 now = content.anchoredPosition;
            content.anchoredPosition = new Vector2(horizontal ? pos.x : now.x, vertical ? pos.y : now.y);
        }
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) _dragging = false;
        }
    }

}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
