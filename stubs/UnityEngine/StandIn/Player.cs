// Engine stand-in, host side: what the Unity player does for the game (scenes, assets, frames, input), driven by
// example/ and the tests.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.StandIn
{
    public static class Player
    {
        public static readonly Dictionary<string, System.Action> Scenes = new Dictionary<string, System.Action>();  // scene name -> builds its objects; loading a scene runs it
        public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();         // Resources path -> prefab or asset

        /// <summary>Each frame: 0.02 s scaled by Time.timeScale (unscaled 0.02 s), one FixedUpdate.</summary>
        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++) Engine.frame();
        }

        /// <summary>GetKeyDown/GetKeyUp true for the next frame only.</summary>
        public static void Key(KeyCode key, bool down) { Input.key(key, down); }

        public static void Mouse(Vector3 screenPosition) { Input.mousePosition = screenPosition; }

        public static void MouseButton(int button, bool down) { Input.key(KeyCode.Mouse0 + button, down); }

        /// <summary>The mouse wheel for the next frame only.</summary>
        public static void Wheel(float delta) { Input.scroll(delta); }

        /// <summary>The OnGUI button or toggle with this label is pressed in the next OnGUI pass (a toggle flips).</summary>
        public static void Press(string label) { GUI.press = label; }

        /// <summary>Pointer down, up and click on target's handlers, EventTrigger and Button. As the EventSystem delivers
        /// them inside a frame, what they destroy or load goes when they are done.</summary>
        public static void Click(GameObject target, int button = 0)
        {
            PointerEventData data = pointer(target, button);
            data.pointerPress = target;
            Engine.inFrame = true;
            try
            {
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
            }
            finally
            {
                Engine.inFrame = false;
            }
            Engine.endDelivery();
        }

        /// <summary>Pointer enter / exit.</summary>
        public static void Hover(GameObject target, bool enter)
        {
            PointerEventData data = pointer(target, 0);
            if (enter) ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerEnterHandler);
            else ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerExitHandler);
        }

        /// <summary>Trigger enter (or exit) both ways, 2D or 3D by their colliders.</summary>
        public static void Contact(GameObject a, GameObject b, bool enter = true)
        {
            touching.RemoveAll(p => p.Key == a && p.Value == b);
            if (enter) touching.Add(new KeyValuePair<GameObject, GameObject>(a, b));
            touch(a, b, enter);
            touch(b, a, enter);
        }

        // Pairs in contact since their enter: each physics step they get trigger stay, as in Unity, until the exit.
        static readonly List<KeyValuePair<GameObject, GameObject>> touching = new List<KeyValuePair<GameObject, GameObject>>();

        internal static void stay()
        {
            touching.RemoveAll(p => p.Key == null || p.Value == null);
            foreach (KeyValuePair<GameObject, GameObject> p in touching.ToArray())
            {
                touch(p.Key, p.Value, null);
                touch(p.Value, p.Key, null);
            }
        }

        static void touch(GameObject self, GameObject other, bool? enter)
        {
            if (self == null || other == null) return;
            Collider2D other2D = other.GetComponent<Collider2D>();
            Collider other3D = other.GetComponent<Collider>();
            string phase = enter == null ? "Stay" : enter.Value ? "Enter" : "Exit";
            string message = "OnTrigger" + phase + (other2D != null ? "2D" : "");
            object arg = other2D != null ? (object)other2D : other3D;
            foreach (MonoBehaviour mb in self.GetComponents<MonoBehaviour>().ToArray())
            {
                if (mb.isActiveAndEnabled) Engine.call(mb, message, arg, true);
            }
        }

        static PointerEventData pointer(GameObject target, int button)
        {
            return new PointerEventData(EventSystem.current)
            {
                button = (PointerEventData.InputButton)button,
                position = Input.mousePosition,
                pointerEnter = target,
                clickCount = 1
            };
        }
    }
}
