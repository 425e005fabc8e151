using System.Collections.Generic;
using FrameWork;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// Shows and hides the menu windows. A window registers itself when it wakes; one that is not
    /// in the scene is made from its prefab under Prefab/UI (named as its WindowID after
    /// "WindowID_") beside the windows already there. A NeedBackHide window hides the shown
    /// windows until ReturnWindow brings them back.
    /// </summary>
    public class ViewManager
    {
        private static ViewManager _instance;

        public bool isPause;
        public bool isLock;
        public WindowID localWindowID = WindowID.WindowID_Invaild;

        private Dictionary<WindowID, UIBaseWindow> _windows = new Dictionary<WindowID, UIBaseWindow>();
        private List<UIBaseWindow> _shown = new List<UIBaseWindow>();
        private Stack<List<UIBaseWindow>> _backSequence = new Stack<List<UIBaseWindow>>();
        private bool _isBlur;
        private GameObject _loading;
        private InventoryCollectionUI _collection;
        private InventoryEntranceView _collectionEntrance;

        private ViewManager()
        {
            BootStrap boot = ABootStrap.GetInstance<BootStrap>();
            if (boot != null)
            {
                boot.onUpdate += onEscape;
            }
        }

        public static ViewManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ViewManager();
            }
            return _instance;
        }

        public void addWindow(UIBaseWindow window)
        {
            _windows[window.windowID] = window;
        }

        public void ShowWindow(WindowID id, object data = null)
        {
            UIBaseWindow window = getWindow(id);
            if (window == null)
            {
                Debug.LogError("no window " + id);
                return;
            }
            _shown.RemoveAll(w => w == null || !w.gameObject.activeSelf || w == window);
            if (window.windowData.showMode == UIWindowShowMode.NeedBackHide)
            {
                List<UIBaseWindow> hidden = new List<UIBaseWindow>(_shown);
                foreach (UIBaseWindow w in hidden)
                {
                    w.HideWindow();
                }
                _backSequence.Push(hidden);
                _shown.Clear();
            }
            else if (window.windowData.showMode == UIWindowShowMode.HideOther)
            {
                foreach (UIBaseWindow w in _shown)
                {
                    w.HideWindow();
                }
                _shown.Clear();
                _backSequence.Clear();
            }
            window.ShowWindow();
            _shown.Add(window);
        }

        public void HideWindow(WindowID id)
        {
            UIBaseWindow window;
            if (_windows.TryGetValue(id, out window) && window != null)
            {
                window.HideWindow();
                _shown.Remove(window);
            }
        }

        /// <summary>
        /// Hides the windows shown last and shows again the ones they hid.
        /// </summary>
        public void ReturnWindow()
        {
            foreach (UIBaseWindow w in _shown)
            {
                if (w != null)
                {
                    w.HideWindow();
                }
            }
            _shown.Clear();
            if (_backSequence.Count > 0)
            {
                foreach (UIBaseWindow w in _backSequence.Pop())
                {
                    if (w != null)
                    {
                        w.ShowWindow();
                        _shown.Add(w);
                    }
                }
            }
        }

        /// <summary>
        /// Escape in a chapter, with no window shown and no FC game (which takes Escape itself) running, opens the
        /// pause menu.
        /// </summary>
        private void onEscape()
        {
            DWSceneManager scenes = DWSceneManager.Instance;
            if (Input.GetKeyDown(KeyCode.Escape) && !isHaveUI() && !scenes.isLogoScene && !scenes.isExtraGameScene
                && Object.FindObjectOfType<FcGameBase>() == null)
            {
                ShowWindow(WindowID.WindowID_Setting);
            }
        }

        public bool isHaveUI()
        {
            return _shown.Exists(w => w != null && w.gameObject.activeInHierarchy);
        }

        public void setBlur(bool isBlur)
        {
            _isBlur = isBlur;
        }

        /// <summary>
        /// Gives the scene back its camera after a menu: the camera runs and clicks reach the
        /// scene again.
        /// </summary>
        public void enableCamera()
        {
            isPause = false;
            isLock = false;
        }

        public void showLoading()
        {
            if (_loading == null)
            {
                _loading = createUI(Constant.UI_LOADING);
            }
            if (_loading != null)
            {
                _loading.SetActive(true);
            }
        }

        public void hideLoading()
        {
            if (_loading != null)
            {
                _loading.SetActive(false);
            }
        }

        /// <summary>
        /// The box's children: "text" for the message, "ok" and "cancel" buttons; cancel is shown
        /// only for OkAndCancel. Either button closes the box and answers the callback.
        /// </summary>
        public void ShowMessageBox(string text, MessageBoxEnum.Style style, MessageBoxEnum.OnReceiveMessageBoxResult callback = null)
        {
            GameObject box = createUI(Constant.UI_MEASAGEBOX);
            if (box == null)
            {
                Debug.LogError("no message box");
                return;
            }
            box.F<Text>("text").text = text;
            box.F("cancel").SetActive(style == MessageBoxEnum.Style.OkAndCancel);
            box.F<Button>("ok").onClick.AddListener(() => closeMessageBox(box, callback, MessageBoxEnum.Result.Ok));
            box.F<Button>("cancel").onClick.AddListener(() => closeMessageBox(box, callback, MessageBoxEnum.Result.Cancel));
        }

        private void closeMessageBox(GameObject box, MessageBoxEnum.OnReceiveMessageBoxResult callback, MessageBoxEnum.Result result)
        {
            Object.Destroy(box);
            if (callback != null)
            {
                callback(result);
            }
        }

        /// <summary>
        /// The panel is hidden until shown, so it is looked up beside its entrance, as InventoryMask
        /// finds the entrance beside it.
        /// </summary>
        public void showCollection(bool show)
        {
            if (_collection == null)
            {
                InventoryEntranceView entrance = Object.FindObjectOfType<InventoryEntranceView>();
                _collection = entrance != null ? entrance.transform.parent.GetComponentInChildren<InventoryCollectionUI>(true) : null;
            }
            if (_collection != null)
            {
                _collection.gameObject.SetActive(show);
            }
        }

        public void showCollectionEntrance(bool show)
        {
            if (_collectionEntrance == null)
            {
                _collectionEntrance = Object.FindObjectOfType<InventoryEntranceView>();
            }
            if (_collectionEntrance != null)
            {
                _collectionEntrance.gameObject.SetActive(show);
            }
        }

        private UIBaseWindow getWindow(WindowID id)
        {
            UIBaseWindow window;
            if (_windows.TryGetValue(id, out window) && window != null)
            {
                return window;
            }
            GameObject go = createUI("Prefab/UI/" + id.ToString().Replace("WindowID_", ""));
            if (go == null)
            {
                return null;
            }
            _windows.TryGetValue(id, out window);
            return window;
        }

        /// <summary>
        /// A UI prefab made under the parent of the registered windows.
        /// </summary>
        private GameObject createUI(string path)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                return null;
            }
            Transform root = null;
            foreach (UIBaseWindow w in _windows.Values)
            {
                if (w != null)
                {
                    root = w.transform.parent;
                    break;
                }
            }
            return Object.Instantiate(prefab, root, false);
        }
    }
}
