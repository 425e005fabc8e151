/*
 * Runs the main menu on the logo screen. Awake looks up seven buttons. Start disables continue,
 * load and collection and wires options, exit, credits and bonus. OnEnable turns the options, exit
 * and bonus buttons back on and then uses the save info in GConfig to decide whether continue must
 * be turned off. Continue and new game lock the main controller, disable the buttons, and start a
 * coroutine that waits two seconds before loading a scene and hiding this window. The other
 * handlers open windows through ViewManager or quit the application.
 */
using System.Collections;
using System.Collections.Generic;
using FrameWork;
using UIFrameWork;
using Game;
using UnityEngine.UI;

public class LogoView : UIBaseWindow
{
    UIButton obContinue;
    UIButton obLoad;
    UIButton obOption;
    UIButton obExit;
    UIButton obCredits;
    UIButton obExtraGame;
    UIButton obLogoCollection;

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        obContinue = this.gameObject.F<UIButton>("continue");
        obLoad = this.gameObject.F<UIButton>("load");
        obOption = this.gameObject.F<UIButton>("options");
        obExit = this.gameObject.F<UIButton>("exit");
        obCredits = this.gameObject.F<UIButton>("Credits");
        obExtraGame = this.gameObject.F<UIButton>("bonus");
        obLogoCollection = this.gameObject.F<UIButton>("collectables");


    }
    void Start()
    {
        // Continue, load and collection start disabled and are given no click handlers here.
        obContinue.interactable = false;
        obLoad.interactable = false;
        obLogoCollection.interactable = false;
        SetBtnClick(obOption, onOptions);
        SetBtnClick(obExit, onExit);
        SetBtnClick(obCredits, onCredit);
        SetBtnClick(obExtraGame, onExtraGame);

    }
    public override void ShowWindow()
    {
        // Clears any blur left by a submenu before the menu shows.
        ViewManager.GetInstance().setBlur(false);
        base.ShowWindow();
    }

    /// <summary>
    /// This never turns continue on; it only turns it off in three cases: no saves at all, no save
    /// for the last scene type, or that save at full progress.
    /// </summary>
    void OnEnable()
    {
        enableButton();
        if (GConfig.GetInstance().dictSaveInfo.Count <= 0)
        {
            obContinue.interactable = false;
        }
        else
        {
            if (!GConfig.GetInstance().dictSaveInfo.ContainsKey(GConfig.GetInstance().lastSceneType))
            {
                obContinue.interactable = false;
            }
            else
            {
                // A percent of 1 or more (for example 1.0 for a finished save) makes continue
                // unavailable.
                if (GConfig.GetInstance().dictSaveInfo[GConfig.GetInstance().lastSceneType].percent >= 1f)
                {
                    obContinue.interactable = false;
                }
            }
        }
    }
    public override void InitWindowOnAwake()
    {
        windowID = UIFrameWork.WindowID.WindowID_Logo;
        base.InitWindowOnAwake();
        InitWindowData();

        ViewManager.GetInstance().localWindowID = UIFrameWork.WindowID.WindowID_Logo;
    }

    public override void InitWindowData()
    {
        base.InitWindowData();

        // HideOther mode here, unlike the NeedBackHide mode of the submenus.
        windowData.showMode = UIFrameWork.UIWindowShowMode.HideOther;
        windowData.windowType = UIWindowType.Normal;
        windowData.colliderMode = UIWindowColliderMode.Normal;

    }
    public void onContinue(UIButton obj)
    {
        // Does nothing while no scene has been recorded.
        if (GConfig.GetInstance().lastSceneType != saveType.NONE)
        {
            disableButton();
            EventManager.dispatchEvent((int)EventSystem.MAIN_CONTROLER_LOCK);
            // The collection data and the diary list are cleared before the delayed load starts.
            CollectionManager.GetInstance().clearCollection();
            AchieveManager.GetInstance().collectionDiaryList.Clear();
            StartCoroutine(IenumContinueGame());
        }
    }
    public void onNewGame(UIButton obj)
    {
        // With fewer than three saves the new game starts at once. With three or more, the logo
        // window is hidden and a message box asks the player to confirm.
        if (GConfig.GetInstance().dictSaveInfo.Count < 3)
        {

            disableButton();
            EventManager.dispatchEvent((int)EventSystem.MAIN_CONTROLER_LOCK);
            StartCoroutine(IenumNewGame());
        }
        else
        {
            ViewManager.GetInstance().setBlur(true);

            ViewManager.GetInstance().HideWindow(UIFrameWork.WindowID.WindowID_Logo);
            //select slot window，override the existing save message

            ViewManager.GetInstance().ShowMessageBox(LanguageManager.GetInstance().getLocalization(921), MessageBoxEnum.Style.OkAndCancel, OnMessageBoxResult);
        }
    }
    public void onCredit(UIButton obj)
    {
        ViewManager.GetInstance().ShowWindow(WindowID.WindowID_Credits);
    }
    public void OnMessageBoxResult(MessageBoxEnum.Result result)
    {
        // Whatever the answer, the logo window comes back and the blur is removed; only Ok goes on
        // to open the load window.
        ViewManager.GetInstance().ShowWindow(WindowID.WindowID_Logo);
        ViewManager.GetInstance().setBlur(false);

        if (result == MessageBoxEnum.Result.Ok)
        {
            ViewManager.GetInstance().ShowWindow(WindowID.WindowID_Load);
        }

    }

    IEnumerator IenumContinueGame()
    {
        // The two-second wait runs before lastSceneType is read, so the value used is the one
        // current when the wait ends.
        yield return new UnityEngine.WaitForSeconds(2f);
        saveType type = GConfig.GetInstance().lastSceneType;
        // A save marked as a new chapter loads its named scene with isResume set to false.
        // Otherwise a loading screen is shown and loadLastScene is given the save type.
        if (GConfig.GetInstance().dictSaveInfo[type].isNewChapter)
        {
            DWSceneManager.GetInstance().isResume = false;
            DWSceneManager.GetInstance().loadScene(GConfig.GetInstance().dictSaveInfo[type].name);
            DWSceneManager.GetInstance().savetype = type;
            ViewManager.GetInstance().HideWindow(WindowID.WindowID_Logo);
        }
        else
        {
            ViewManager.GetInstance().showLoading();
            DWSceneManager.GetInstance().loadLastScene(type);
            ViewManager.GetInstance().HideWindow(WindowID.WindowID_Logo);
        }
    }
    IEnumerator IenumNewGame()
    {
        yield return new UnityEngine.WaitForSeconds(2f);
        // A new game begins at the Chapter0 entry of the scene build list.
        DWSceneManager.GetInstance().loadScene(UIResourceDefine.SceneInBuild[SceneID.SceneID_Chapter0]);
        ViewManager.GetInstance().HideWindow(WindowID.WindowID_Logo);
    }
    public void onLoad(UIButton obj)
    {
        UnityEngine.Debug.Log("onLoad");
        ViewManager.GetInstance().ShowWindow(WindowID.WindowID_Load);
    }
    public void onOptions(UIButton obj)
    {
        ViewManager.GetInstance().ShowWindow(WindowID.WindowID_Options);
        UnityEngine.Debug.Log("onOptions");
    }
    public void onLogoCollection(UIButton obj)
    {
        ViewManager.GetInstance().ShowWindow(WindowID.WindowID_Collection);
    }
    public void onExit(UIButton obj)
    {
        // Time scale is reset before quitting. Application.Quit has no effect in the editor, so
        // the log line that follows still runs there.
        UnityEngine.Time.timeScale = 1.0f;
        UnityEngine.Application.Quit();

        UnityEngine.Debug.Log("onExit");
    }

    /// <summary>
    /// The credits and collection buttons are left as they are.
    /// </summary>
    public void disableButton()
    {
        obContinue.interactable = false;
        obLoad.interactable = false;
        obOption.interactable = false;
        obExit.interactable = false;
        obExtraGame.interactable = false;
    }

    /// <summary>
    /// Only options, exit and bonus are turned back on; continue, load, collection and credits keep
    /// their state.
    /// </summary>
    public void enableButton()
    {
        obOption.interactable = true;
        obExit.interactable = true;
        obExtraGame.interactable = true;
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void onExtraGame(UIButton obj)
    {
        ViewManager.GetInstance().ShowWindow(WindowID.WindowID_FCGame);
    }
}
