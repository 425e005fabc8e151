/*
 * Runs a small in-game menu window with Continue, Restart and Exit buttons, using the same
 * arrow-key and hover selection as the settings menu. A shared _id steps through btnList with
 * wraparound, and hovering a button moves _id to it. Continue broadcasts a UI change, re-enables
 * the camera and asks the ViewManager to hide the settings window ID.
 */
using UnityEngine;
using FrameWork;
using Game;
using UIFrameWork;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using AssemblyCSharp;
using UnityEngine.Events;


public class SamllGameView : UIBaseWindow
{

    private GameObject _obContinue;
    private GameObject _restart;
    private GameObject _exit;
    private GameObject load;


    // Use this for initialization
    private void Awake()
    {
        btnList = new List<UIButton>();
    }

    private void Start()
    {
        _obContinue = gameObject.F("Continue");
        _restart = gameObject.F("Restart");
        _exit = gameObject.F("Exit");
        SetBtnClick(_obContinue, onContinue);
        SetBtnClick(_restart, onRestart);
        SetBtnClick(_exit, onExit);
        // Fills the list that arrow keys and hovering select from, each button's Index its place.
        foreach (GameObject obj in new GameObject[] { _obContinue, _restart, _exit })
        {
            UIButton btn = obj.GetComponent<UIButton>();
            if (btn != null)
            {
                // Only objects with a UIButton are added, so Index matches the list position that
                // onpointerEnter reads.
                btn.Index = btnList.Count;
                btn.DeleOnPointerEnter = onpointerEnter;
                btnList.Add(btn);
            }
        }
    }
    public override void InitWindowData()
    {
        base.InitWindowData();
        this.windowData.showMode = UIWindowShowMode.HideOther;
        this.windowData.windowType = UIWindowType.Normal;
        this.windowData.colliderMode = UIWindowColliderMode.Normal;
    }

    private List<UIButton> btnList;

    private int _id;
    public void onNextSelect()
    {
        if (btnList == null)
        {
            btnList = new List<UIButton>();
        }
        // With three buttons, Down from _id 2 wraps to 0 and Up from 0 wraps to 2. _id starts at 0
        // with nothing highlighted, so the first Down press selects Index 1.
        if (btnList.Count <= _id + 1)
        {
            _id = 0;
        }
        else
        {
            _id++;
        }
        foreach (var item in btnList)
        {
            if (item.Index == _id)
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
        if (btnList == null)
        {
            btnList = new List<UIButton>();
        }
        if (_id - 1 < 0)
        {
            _id = btnList.Count - 1;
        }
        else
        {
            _id--;
        }
        foreach (var item in btnList)
        {
            if (item.Index == _id)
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
        // Keeps _id in step with the mouse, so arrow keys continue from the hovered button.
        _id = btn.Index;
        btnList[_id].Select();
    }
    public void onContinue(GameObject obj)
    {

        EventManager.dispatchEvent((int)EventHandleType.EventHandleType_UIChange);
        ViewManager.GetInstance().enableCamera();
        ViewManager.GetInstance().HideWindow(WindowID.WindowID_Setting);
    }
    public void onRestart(GameObject obj)
    {
        Time.timeScale = 1;
    }
    public void onExit(GameObject obj)
    {
        Time.timeScale = 1;
        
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
