/*
 * Runs the in-game settings menu window with six buttons (continue, restart, options, exit, load,
 * next) wired in Start, plus keyboard and mouse-hover selection and the action behind each button.
 * The Up and Down arrows step a shared index, id, through _btnList with wraparound. Hovering a
 * button moves id to that button, so both inputs stay in step. Every click handler returns early
 * while BootStrap's inReloading is set, and restart, exit and next set that flag themselves, so
 * once a reload starts further clicks are ignored. Showing the window turns the ViewManager blur
 * on, and hiding it turns the blur off.
 */
using UnityEngine;
using System.Collections;
using FrameWork;
using Game;
using UIFrameWork;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using AssemblyCSharp;


namespace Game
{
    public class SettingView : UIBaseWindow
    {
        private GameObject _continue;
        private GameObject _restart;
        private GameObject _options;
        private GameObject _exit;
        private GameObject _load;
        private GameObject _next;

        private List<UIButton> _btnList;

        /// <summary>
        /// Index of the highlighted button in _btnList. It starts at 0 with nothing highlighted, so
        /// the first Down press selects Index 1, not 0.
        /// </summary>
        private int id;

        // Use this for initialization
        protected override void Awake()
        {
            base.Awake();
            _btnList = new List<UIButton>();
        }


        private void Start()
        {
            _continue = gameObject.F("Continue");
            _restart = gameObject.F("Restart");
            _options = gameObject.F("Options");
            _exit = gameObject.F("Exit");
            _load = gameObject.F("Load");
            _next = gameObject.F("Next");
            SetBtnClick(_continue, onContinue);
            SetBtnClick(_restart, onRestart);
            SetBtnClick(_load, onLoad);
            SetBtnClick(_options, onOptions);
            SetBtnClick(_exit, onExit);
            SetBtnClick(_next, onNext);
            // Fills the list that arrow keys and hovering select from, each button's Index its place.
            foreach (GameObject obj in new GameObject[] { _continue, _restart, _options, _exit, _load, _next })
            {
                UIButton btn = obj.GetComponent<UIButton>();
                // Objects without a UIButton are skipped, so Index values stay dense.
                // onpointerEnter relies on this when it reads _btnList[btn.Index].
                if (btn != null)
                {
                    btn.Index = _btnList.Count;
                    btn.DeleOnPointerEnter = onpointerEnter;
                    _btnList.Add(btn);
                }
            }
        }

        public override void InitWindowOnAwake()
        {
            // windowID is set before the base call so it is already in place when
            // base.InitWindowOnAwake runs.
            this.windowID = WindowID.WindowID_Setting;
            base.InitWindowOnAwake();
            this.InitWindowData();
            ViewManager.GetInstance().localWindowID = WindowID.WindowID_Setting;

        }

        public override void ShowWindow()
        {
            base.ShowWindow();
            ViewManager.GetInstance().setBlur(true);
        }

        public override void HideWindow(Action action = null)
        {
            ViewManager.GetInstance().setBlur(false);
            base.HideWindow(action);
        }

        public override void InitWindowData()
        {
            base.InitWindowData();
            this.windowData.showMode = UIWindowShowMode.NeedBackHide;
            this.windowData.windowType = UIWindowType.Normal;
            this.windowData.colliderMode = UIWindowColliderMode.Normal;
        }




        public void onNextSelect()
        {
            if (_btnList == null)
            {
                _btnList = new List<UIButton>();
            }
            // Wraps to the first button after the last one: with six buttons, id 5 becomes 0.
            // Every other button is reset to its normal state, so only one looks selected.
            if (_btnList.Count <= id + 1)
            {
                id = 0;
            }
            else
            {
                id++;
            }
            foreach (var item in _btnList)
            {
                if (item.Index == id)
                {
                    item.Select();
                }
                else
                {
                    item.SetBtnNormalState();
                }
            }
        }

        public void onPreSelect()
        {
            if (_btnList == null)
            {
                _btnList = new List<UIButton>();
            }
            // Wraps to the last button, so id 0 becomes Count-1, which is 5 with six buttons. On
            // an empty list, id becomes -1 and no button matches.
            if (id - 1 < 0)
            {
                id = _btnList.Count - 1;
            }
            else
            {
                id--;
            }
            foreach (var item in _btnList)
            {
                if (item.Index == id)
                {
                    item.Select();
                }
                else
                {
                    item.SetBtnNormalState();
                }
            }
        }


        public void onpointerEnter(UIButton btn)
        {
            // Keeps id in step with the mouse, so the next arrow key moves on from the hovered
            // button. Other buttons are not reset here.
            id = btn.Index;
            _btnList[id].Select();
        }
        public void onContinue(GameObject obj)
        {
            if (ABootStrap.GetInstance<BootStrap>().inReloading == true)
            {
                return;
            }
            // Resumes play by broadcasting a UI change and a filter change with true, clearing
            // FilterService's mask, re-enabling the camera, and then hiding this window.
            EventManager.dispatchEvent((int)EventHandleType.EventHandleType_UIChange);
            EventManager.dispatchEvent((int)EventHandleType.EventHandleType_FilterChange, true);
            FilterService.instance.InMask = false;
            ViewManager.GetInstance().enableCamera();
            
            ViewManager.GetInstance().HideWindow(WindowID.WindowID_Setting);
        }
        public void onRestart(GameObject obj)
        {
            if (ABootStrap.GetInstance<BootStrap>().inReloading == true)
            {
                return;
            }
            // Asks for confirmation with localized text 927. Only an OK result in OnRestartResult
            // starts the restart.
            ViewManager.GetInstance().ShowMessageBox(LanguageManager.Instance.getLocalization(927), MessageBoxEnum.Style.OkAndCancel, new MessageBoxEnum.OnReceiveMessageBoxResult(OnRestartResult));
            
        }

        public void OnRestartResult(MessageBoxEnum.Result result)
        {
            if (result == MessageBoxEnum.Result.OK)
            {
                StartCoroutine(IenumRestart());
            }
        }
        public void onExit(GameObject obj)
        {

            if (ABootStrap.GetInstance<BootStrap>().inReloading == true)
            {
                return;
            }
            // Confirmation uses localized text 928. The move to the main scene happens in
            // onExitResult, and only on OK.
            ViewManager.GetInstance().ShowMessageBox(LanguageManager.Instance.getLocalization(928), MessageBoxEnum.Style.OkAndCancel, new MessageBoxEnum.OnReceiveMessageBoxResult(onExitResult));
            
            
        }

        public void onExitResult(MessageBoxEnum.Result result)
        {
            if (result == MessageBoxEnum.Result.OK)
            {
                // Time scale goes back to 1 before the coroutine starts, because the
                // WaitForSeconds in IenumMainScene counts scaled time.
                Time.timeScale = 1;
                EventManager.dispatchEvent((int)EventHandleType.EventHandleType_GameLvelChange);
                EventManager.dispatchEvent( (int)EventHandleType.EventHandleType_GameStateChange);
                DWSceneManager.Instance.isResume = false;
                StartCoroutine(IenumMainScene());
            }
        }


        public void onNext(GameObject obj)
        {
            if (ABootStrap.GetInstance<BootStrap>().inReloading == true)
            {
                return;
            }
            // Loading starts and inReloading is set in the same click. The clicked Next object is
            // also deactivated.
            Time.timeScale = 1;
            ViewManager.GetInstance().HideWindow(WindowID.WindowID_Setting);
            DWSceneManager.Instance.clear();
            DWSceneManager.Instance.LoadNextScene();
            ABootStrap.GetInstance<BootStrap>().inReloading = true;
            obj.SetActive(false);
        }
        public void onOptions(GameObject obj)
        {
            if (ABootStrap.GetInstance<BootStrap>().inReloading == true)
            {
                return;
            }
            ViewManager.GetInstance().ShowWindow(WindowID.WindowID_Options);

            Debug.Log("onOptions");
        }
        public void onLoad(GameObject obj)
        {
            if (ABootStrap.GetInstance<BootStrap>().inReloading == true)
            {
                return;
            }
            Debug.Log("onLoad");
            ViewManager.GetInstance().ShowWindow(WindowID.WindowID_Load);

        }


        IEnumerator IenumRestart()
        {
            // Time scale is reset first so the 2-second WaitForSeconds below, which uses scaled
            // time, actually elapses. inReloading is set at once so clicks during the wait are
            // ignored. The DWSceneManager flags and percent are set before reloadScene runs.
            Time.timeScale = 1;
            ABootStrap.GetInstance<BootStrap>().inReloading = true;
            CollectionManager.Instance.clearCollection();
            EventManager.dispatchEvent( (int)EventHandleType.EventHandleType_GameLvelChange);
            EventManager.dispatchEvent( (int)EventHandleType.EventHandleType_GameStateChange);
            EventManager.dispatchEvent( (int)EventHandleType.TaskMissionType_ContinueGame, null, "1");
            DWSceneManager.Instance.isResume = false;
            DWSceneManager.Instance.isNewChapter = true;
            DWSceneManager.Instance.isNeedSave = false;
            DWSceneManager.Instance.percent = 0;
            yield return new WaitForSeconds(2f);
            ViewManager.GetInstance().HideWindow(WindowID.WindowID_Setting);
            DWSceneManager.Instance.reLoadScene();
        }

        IEnumerator IenumMainScene()
        {
            // The flag is set before the 2-second wait so the menu ignores clicks until the
            // main-scene load.
            ABootStrap.GetInstance<BootStrap>().inReloading = true;
            yield return new WaitForSeconds(2f);
            EventManager.dispatchEvent((int)EventHandleType.EventHandleType_GameLvelChange);
            EventManager.dispatchEvent((int)EventHandleType.EventHandleType_FilterChange, false);
            ViewManager.GetInstance().HideWindow(WindowID.WindowID_Setting);
            // The scene to load comes from UIResourceDefine.SceneInBuild, indexed by
            // SceneID_Logo2.
            DWSceneManager.Instance.loadScene(UIResourceDefine.SceneInBuild[SceneID.SceneID_Logo2]);

        }


        void Update()
        {
            // The else-if handles at most one direction per frame.
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                this.onNextSelect();
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                this.onPreSelect();
            }
        }
    }
}
