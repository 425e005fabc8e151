/*
 * Shows the collection window, which LogoView opens. Its only control is a back button that
 * returns through ViewManager to the previous window. It registers as WindowID_Collection, blurs
 * the background while it is shown, and clears the blur before hiding.
 */
using FrameWork;
using UIFrameWork;
using Game;
using UnityEngine.UI;

public class LogoCollectionView : UIBaseWindow
{
    UIButton objBack;
    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        // The back button is wired in Awake, after base.Awake has run.
        objBack = this.gameObject.F<UIButton>("back");
        SetBtnClick(objBack, onBack);
    
        
    }
    void Start()
    {

    }
    public void onBack(UIButton obj)
    {
        UnityEngine.Debug.Log("onback");
        ViewManager.GetInstance().ReturnWindow();
    }

    public override void InitWindowOnAwake()
    {
        windowID = UIFrameWork.WindowID.WindowID_Collection;
        base.InitWindowOnAwake();
        InitWindowData();

        // Marks this window as ViewManager's current local window.
        ViewManager.GetInstance().localWindowID = UIFrameWork.WindowID.WindowID_Collection;
    }

    public override void ShowWindow()
    {
        base.ShowWindow();
        ViewManager.GetInstance().setBlur(true);
    }

    public override void HideWindow(System.Action action = null)
    {
        // The blur is cleared before the base hide, which reverses the order used in ShowWindow.
        ViewManager.GetInstance().setBlur(false);
        base.HideWindow(action);
    }

    public override void InitWindowData()
    {
        base.InitWindowData();

        windowData.showMode = UIFrameWork.UIWindowShowMode.NeedBackHide;
        windowData.windowType = UIWindowType.Normal;
        windowData.colliderMode = UIWindowColliderMode.Normal;
    }
}
