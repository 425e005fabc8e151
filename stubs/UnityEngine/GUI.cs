// Engine stand-in: immediate-mode GUI (GUI, GUILayout, GUIStyle) for the OnGUI debug tools, Gizmos and Cursor. Nothing
// is drawn; only the host's press clicks a control: a button returns false and a toggle the value it was given, unless
// it has the pressed label. A field returns the value it was given.
namespace UnityEngine
{
    public static class GUI
    {
        internal static string press;  // the label the host pressed, for the next OnGUI pass only

        /// <summary>True for the first control with the pressed label, which takes the press.</summary>
        internal static bool pressed(string text)
        {
            if (press == null || text != press) return false;
            press = null;
            return true;
        }

        public static bool Button(Rect position, string text) { return pressed(text); }
        public static string TextField(Rect position, string text) { return text; }
    }

    public sealed class GUILayoutOption { internal GUILayoutOption() { } }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.pressed(text) ? !value : value; }
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public sealed class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public enum CursorMode { Auto, ForceSoftware }
    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }
}
