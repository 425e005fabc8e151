/*
 * Extra-games window, with the same back button, blur and window-ID lifecycle as the other menu
 * windows. Each ShowWindow refreshes every console item. When betaExtraGame contains all of 6, 7,
 * 8 and 9, it displays a code from BetaUtil and stores that code in a file once.
 */
using System;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using FrameWork;
using Game;

public class ExtraGameView : UIBaseWindow
{
    UIButton objBack;
    /// <summary>
    /// Filled in the Inspector; ShowWindow calls refreshView on every entry.
    /// </summary>
    public GameConsoleItem[] gameConsole;
    private Text m_textIntMac;
    private Text m_textCode;
    
    public ExtraGameView()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        this.objBack = FrameWork.GoExtension.F<UIButton>(this.gameObject, "back");
        // Both texts are child objects looked up by name; the "intmac" text gets the first three
        // code parts and the "code" text gets the fourth.
        this.m_textIntMac = FrameWork.GoExtension.F<Text>(this.gameObject, "intmac");
        this.m_textCode = FrameWork.GoExtension.F<Text>(this.gameObject, "code");
        this.SetBtnClick(this.objBack,onBack);
	}

    void Start()
    {

    }

    public void onBack(UIButton obj)
    {
        Debug.Log("onback");
        Game.ViewManager.GetInstance().ReturnWindow();
    }

    public override void InitWindowOnAwake()
    {
        windowID = UIFrameWork.WindowID.WindowID_FCGame;
        base.InitWindowOnAwake();

        InitWindowData();    
        Game.ViewManager.GetInstance().localWindowID = UIFrameWork.WindowID.WindowID_FCGame;
    }
	
	public override void ShowWindow()
    {
        base.ShowWindow();
        Game.ViewManager.GetInstance().setBlur(true);    

        Debug.Log("Refresh gameconsole");
        for (int i = 0; i < gameConsole.Length;i++)
        {
            gameConsole[i].refreshView();
        }

		// All four ids must be present; if any is missing, both code texts are cleared.
		if (FrameWork.Singleton<GConfig>.Instance.betaExtraGame.Contains(6) && FrameWork.Singleton<GConfig>.Instance.betaExtraGame.Contains(8)
			&& FrameWork.Singleton<GConfig>.Instance.betaExtraGame.Contains(9) && FrameWork.Singleton<GConfig>.Instance.betaExtraGame.Contains(7))
		{
			// Indices 0 to 2 are joined with dashes for one text, and index 3 goes alone to the
			// other.
			string[] code = BetaUtil.generateCode();
			m_textIntMac.text = code[0] + "-" + code[1] +"-"+ code[2];
			m_textCode.text = code[3];

			// Written only when the file is absent, so the first code stays on disk even though
			// later shows regenerate the displayed one; the two lines are separated by CRLF.
			if (!FileManager.isExists("BetaCode.dat"))
			{
				string codeStr = code[0] + "-" + code[1] +"-"+ code[2] + "\r\n" + code[3];
				JsonHelper.writeFileUnderExe("BetaCode.dat", codeStr);
			}
		}
		else
		{
			m_textIntMac.text = string.Empty;
			m_textCode.text = string.Empty;

		}
    }

    public override void HideWindow(Action action = null)
    {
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
