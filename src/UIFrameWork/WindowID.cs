/*
 * Identifies the menu windows and how each is shown; ViewManager loads a missing window's prefab
 * by its WindowID name without the "WindowID_" prefix, so WindowID_Setting comes from
 * Prefab/UI/Setting.
 */
namespace UIFrameWork
{
    public enum WindowID
    {
        WindowID_Invaild = 0,
        WindowID_Logo,
        WindowID_Setting,
        WindowID_Load,
        WindowID_Options,
        WindowID_Credits,
        WindowID_Collection,
        WindowID_FCGame
    }

    /// <summary>
    /// HideOther hides every other window; NeedBackHide hides the shown ones until ReturnWindow.
    /// </summary>
    public enum UIWindowShowMode
    {
        HideOther,
        NeedBackHide
    }

    public enum UIWindowType
    {
        Normal
    }

    public enum UIWindowColliderMode
    {
        Normal
    }

    public class WindowData
    {
        /// <summary>
        /// HideOther by default, as the enum's first value.
        /// </summary>
        public UIWindowShowMode showMode;
        public UIWindowType windowType;
        public UIWindowColliderMode colliderMode;
    }
}
