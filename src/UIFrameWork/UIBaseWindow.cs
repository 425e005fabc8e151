using System;
using FrameWork;
using Game;

namespace UIFrameWork
{
    /// <summary>
    /// Base of the menu windows. Awake runs InitWindowOnAwake, which registers the window with
    /// ViewManager under its windowID; showing and hiding switch the window's GameObject.
    /// </summary>
    public class UIBaseWindow : UIMonoBehaviour
    {
        public WindowID windowID = WindowID.WindowID_Invaild;
        public WindowData windowData = new WindowData();

        protected virtual void Awake()
        {
            InitWindowOnAwake();
        }

        public virtual void InitWindowOnAwake()
        {
            ViewManager.GetInstance().addWindow(this);
        }

        public virtual void InitWindowData()
        {
            windowData = new WindowData();
        }

        public virtual void ShowWindow()
        {
            gameObject.SetActive(true);
        }

        public virtual void HideWindow(Action action = null)
        {
            gameObject.SetActive(false);
            if (action != null)
            {
                action();
            }
        }
    }
}
