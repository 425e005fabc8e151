/*
 * Credits window. Awake wires the back button to ViewManager's ReturnWindow, and InitWindowOnAwake
 * sets the window ID and window data and records it as ViewManager's local window. Showing the
 * window turns the background blur on, and hiding it turns the blur off before the base hide runs.
 */
using System;
using UIFrameWork;
using UnityEngine;
using UnityEngine.Events;

public class CreditsView : UIBaseWindow
{
    UIButton objBack;

    public CreditsView()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        this.objBack = FrameWork.GoExtension.F<UIButton>(this.gameObject, "back");
        this.SetBtnClick(this.objBack, onBack);
    }

    void Start()
    {

    }

    public void onBack(UIButton obj)
    {
        Game.ViewManager.GetInstance().ReturnWindow();
    }

    public override void InitWindowOnAwake()
    {
        windowID = UIFrameWork.WindowID.WindowID_Credits;
        base.InitWindowOnAwake();

        InitWindowData();
        // Marks the credits screen as ViewManager's current local window.
        Game.ViewManager.GetInstance().localWindowID = UIFrameWork.WindowID.WindowID_Credits;
    } 

    public override void ShowWindow()
    {
        base.ShowWindow();
        Game.ViewManager.GetInstance().setBlur(true);
    }

    public override void HideWindow(Action action = null)
    {
        // Blur is cleared before the base hide, which receives the caller's action unchanged.
        Game.ViewManager.GetInstance().setBlur(false);
        base.HideWindow(action);
    }

    public override void InitWindowData()
    {
        base.InitWindowData();

        windowData.showMode = UIWindowShowMode.NeedBackHide;
        windowData.windowType = UIWindowType.Normal;
        windowData.colliderMode = UIWindowColliderMode.Normal;
    }  
}
