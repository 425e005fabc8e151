/*
 * Drives the options window, where music and sound volume sliders take effect and are stored in
 * GConfig as they move. The resolution and fullscreen pickers only stage a choice until Apply
 * calls Screen.SetResolution. Awake keeps the controls, wires their handlers and seeds the sliders
 * from GConfig. OnEnable, which Unity runs after Awake, resyncs the pickers with the real screen
 * each time the window opens. Keyboard control runs through _buttonList, whose fixed order gives
 * rows 0 music, 1 sound, 2 resolution, 3 fullscreen and 4 back. Up and Down move _curSelectVBtnId,
 * and Left and Right act on the current row.
 */
using UnityEngine;
using FrameWork;
using Game;
using UIFrameWork;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Xml.Serialization;



public class OptionsView : UIBaseWindow
{


    private UIButton _objResolutionLeft;
    private UIButton _objResolutionRight;

    private UIButton _objFullscreenLeft;
    private UIButton _objFullscreenRight;
    private UnityEngine.UI.Text _objResolutionText;
    private UnityEngine.UI.Text _objFullScreenText;

    private UIButton _objApply;
    private UIButton _objBack;
    /// <summary>
    /// Staged fullscreen choice, applied only by onApply.
    /// </summary>
    private bool _isFullScreen = true;

    private UnityEngine.UI.Text _objMusicPercent;

    private UnityEngine.UI.Text _objSoundPercent;

    private List<GameObject> _buttonList;

    private UISlider _objMusicProgress;
    private UISlider _objSoundProgress;



    protected override void Awake()
    {
        base.Awake();

        _buttonList = new List<GameObject>();

        _objResolutionLeft = gameObject.F<UIButton>("resolution/Left");
        // changeResolution and changeFullscreen are shared by both arrow buttons and tell them
        // apart by the GameObject name "Left".
        SetBtnClick(_objResolutionLeft, changeResolution, false);


        _objResolutionRight = gameObject.F<UIButton>("resolution/Right");
        SetBtnClick(_objResolutionRight, changeResolution, false);

        _objFullscreenLeft = gameObject.F<UIButton>("fullscreen/Left");
        SetBtnClick(_objFullscreenLeft, changeFullscreen, false);
        

        _objFullscreenRight = gameObject.F<UIButton>("fullscreen/Right");
        SetBtnClick(_objFullscreenRight, changeFullscreen, false);

        _objResolutionText = gameObject.F<Text>("resolution/progress");


        _objFullScreenText = gameObject.F<Text>("fullscreen/progress");
        if (Screen.fullScreen)
        {
            _objFullScreenText.text="ON";
        }
        else
        {
            _objFullScreenText.text = "OFF";
        }

        // Looks for the current screen size in Screen.resolutions. If no entry matches, _curResId
        // stays at its default of 0.
        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            if (Screen.width == Screen.resolutions[i].width && Screen.height == Screen.resolutions[i].height)
            {
                _curResId = i;
                break;
            }
        }

        _objBack = gameObject.F<UIButton>("back");
        SetBtnClick(_objBack, onBack,false);


        _objApply = gameObject.F<UIButton>("apply");

        SetBtnClick(_objApply, onApply,false);

        _objMusicPercent = gameObject.F<UnityEngine.UI.Text>("music/Label Percent");

        _objSoundPercent = gameObject.F<UnityEngine.UI.Text>("sound/Label Percent");

        _objMusicProgress = gameObject.F<UISlider>("music");
        _objSoundProgress = gameObject.F<UISlider>("sound");
        // GConfig holds volumes as whole percents while the sliders take 0 to 1, so 75 becomes
        // 0.75.
        _objSoundProgress.value = GConfig.Instance.soundVolume / 100f;
        _objMusicProgress.value = GConfig.Instance.musicVolume / 100f;

        setSliderChange(_objSoundProgress,UpdateSoundText);
        setSliderChange(_objMusicProgress,UpdateMusicText);

        // These are called directly because the slider values were set before the listeners were
        // attached, so the labels and volumes are filled in here.
        UpdateSoundText(GConfig.Instance.soundVolume / 100f);
        UpdateMusicText(GConfig.Instance.musicVolume / 100f);

        // A value of -1 means no row is selected, so the first Down press selects row 0.
        _curSelectVBtnId = -1;
        _curSelectHBtnId=-1;
        // The order of these adds sets the row numbers that onUpDownSelect, onLeftSelect and
        // onRightSelect check.
        _buttonList.Add(_objMusicPercent.gameObject);
        _buttonList.Add(_objSoundPercent.gameObject);
        _buttonList.Add(_objResolutionText.gameObject);
        _buttonList.Add(_objFullScreenText.gameObject);
        _buttonList.Add( _objBack.gameObject);
    }

    void OnEnable()
    {
       // Both sliders start enabled on each open. onUpDownSelect(false) disables them when
       // keyboard focus leaves a row.
       _objMusicProgress.enabled = true;
       _objSoundProgress.enabled = true;
       _objResolutionText.text = Screen.width + "x" + Screen.height;
       if (Screen.fullScreen)
       {
           _objFullScreenText.text = "ON";
           _isFullScreen = true;
       }
       else
       {
           _objFullScreenText.text = "OFF";
           _isFullScreen = false;
       }
       // Resets the staged resolution to the live one, dropping any unapplied choice from a
       // previous open. Fullscreen is resynced above for the same reason.
       for (int i = 0; i < Screen.resolutions.Length; i++)
       {
           if (Screen.width == Screen.resolutions[i].width && Screen.height == Screen.resolutions[i].height)
           {
               _curResId = i;
               break;
           }
       }
    }

    private String getStrResolution(Resolution val)
    {
        return val.width + "x" + val.height;
    }

    private delegate void func(float obj);


    private void setSliderChange(UISlider btnObj, func updateText)
    {
        if (btnObj != null)
        {
            // Each change refreshes the label and applies the volume through updateText. Saving
            // happens only on pointer up, not on every step of a drag.
            btnObj.onValueChanged.AddListener(
                delegate(float v)
                {
                    updateText(v);
                }
            );
            btnObj.onCustomerPointerUp = saveSound;
        }
    }

    public void saveSound()
    {
        GConfig.Instance.saveData();
    }



    public void UpdateSoundText(float value)
    {
        if (_objSoundPercent != null)
        {
            // A value of 0.756 shows and stores 76. Besides the label, this pushes the 0-1 value
            // to BootStrap and AudioManager and stores the rounded percent in GConfig, which
            // saveSound later saves.
            _objSoundPercent.text = Mathf.RoundToInt(value * 100).ToString();
            ABootStrap.GetInstance<BootStrap>().changeSoundVolume(value);
            AudioManager.instance.changeAllSoundVolume(value);
            GConfig.Instance.soundVolume = Mathf.RoundToInt(value * 100);
        }
    }

    public void UpdateMusicText(float value)
    {
        if (_objMusicPercent != null)
        {
            _objMusicPercent.text = Mathf.RoundToInt(value * 100).ToString();
            // bgMusic may be null, in which case only AudioManager and GConfig are updated.
            if (ABootStrap.GetInstance<BootStrap>().bgMusic != null)
            {
                for (int i = 0; i < ABootStrap.GetInstance<BootStrap>().bgMusic.Count; i++)
                {
                    ABootStrap.GetInstance<BootStrap>().bgMusic[i].SetVolume(value);
                }
            }
            AudioManager.instance.changeAllMusicVolume(value);
            GConfig.Instance.musicVolume = Mathf.RoundToInt(value * 100);
        }
    }


    private int _curResId;
    
    private void changeResolution(UIButton obj)
    {
        if (obj)
        {
            if (obj.name == "Left")
            {


                // Stepping is clamped, not wrapped. Left at index 0 stays at 0, and Right at the
                // last of five entries stays at 4.
                _curResId--;
                if (_curResId < 0)
                {
                    _curResId = 0;
                }

            }
            else
            {
                _curResId++;
                if (_curResId >= Screen.resolutions.Length)
                {
                    _curResId = Screen.resolutions.Length - 1;
                }

            }
            // Only the label changes here. The resolution itself is applied by onApply.
            _objResolutionText.text = getStrResolution(Screen.resolutions[_curResId]);
            SoundEvent onClickSounds = ABootStrap.GetInstance<BootStrap>().menuClickSound;
            if (onClickSounds != null)
            {
                onClickSounds.play();
            }
        }
    }

    private void changeFullscreen(UIButton obj)
    {
        if (obj)
        {
            // Left means off and any other button means on. Like resolution, this is only staged
            // until Apply.
            if (obj.name == "Left")
            {


                _objFullScreenText.text = "OFF";
                _isFullScreen = false;
            }
            else
            {
                _objFullScreenText.text = "ON";
                _isFullScreen = true;
            }
            SoundEvent onClickSounds = ABootStrap.GetInstance<BootStrap>().menuClickSound;
            if (onClickSounds != null)
            {
                onClickSounds.play();
            }
        }
    }

    public override void InitWindowOnAwake()
    {
        this.windowID = WindowID.WindowID_Options;
        base.InitWindowOnAwake();
        this.InitWindowData();
        ViewManager.GetInstance().localWindowID = WindowID.WindowID_Options;
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        this.windowData.showMode = UIWindowShowMode.NeedBackHide;
        this.windowData.windowType = UIWindowType.Normal;
        this.windowData.colliderMode = UIWindowColliderMode.Normal;
    }
    public void onApply(UIButton obj)
    {
        // Applies the staged resolution index and fullscreen flag together, then calls GConfig's
        // saveData.
        Screen.SetResolution(Screen.resolutions[_curResId].width, Screen.resolutions[_curResId].height, _isFullScreen);
        GConfig.Instance.saveData();
    }

    public void onBack(UIButton obj)
    {
        // Clears the current row's highlight and disables the sliders before leaving. Outside the
        // logo scene, the settings window is shown again after ReturnWindow.
        this.onUpDownSelect(false);
        ViewManager.GetInstance().ReturnWindow();
        if (!DWSceneManager.Instance.isLogoScene)
        {
            ViewManager.GetInstance().ShowWindow(WindowID.WindowID_Setting);
        }
        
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


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            onUpDownSelect(false);
            // Up and Down clamp at the ends rather than wrapping. The old row is unhighlighted
            // before the index moves, and the new one is highlighted after.
            _curSelectVBtnId++;
            if (_curSelectVBtnId >= _buttonList.Count)
            {
                _curSelectVBtnId = _buttonList.Count - 1;
            }
            this.onUpDownSelect(true);
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            onUpDownSelect(false);
            _curSelectVBtnId--;
            if (_curSelectVBtnId < 0)
            {
                _curSelectVBtnId = 0;
            }
            this.onUpDownSelect(true);
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            _curSelectHBtnId--;
            onLeftSelect();
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            _curSelectHBtnId--;
            onRightSelect();
        }
    }

    private void onUpDownSelect(bool isSelect)
    {
        // Out-of-range indices, such as the initial -1, do nothing.
        if (_curSelectVBtnId >= 0 && _curSelectVBtnId < _buttonList.Count)
        {
            GameObject gObj = _buttonList[_curSelectVBtnId];

            if (isSelect)
            {
                // A row with its own UIButton is selected directly. A label under a Slider selects
                // that slider and turns yellow, and any other label just turns yellow.
                if (gObj.GetComponent<UIButton>())
                {
                    gObj.GetComponent<UIButton>().Select();
                }
                else if (gObj.transform.parent.GetComponent<Slider>())
                {
                    gObj.transform.parent.GetComponent<Slider>().Select();
                    if (gObj.GetComponent<Text>())
                    {

                        gObj.GetComponent<Text>().color = Color.yellow;
                    }
                        
                }
                else if (gObj.GetComponent<Text>())
                {
                    gObj.GetComponent<Text>().color = Color.yellow;
                }

                // Both sliders are enabled only when a volume row (0 or 1) gains focus.
                // Deselecting any row disables both.
                if (_curSelectVBtnId == 0)
                {
                    _objMusicProgress.enabled = true;
                    _objSoundProgress.enabled = true;
                }
                else if (_curSelectVBtnId == 1)
                {
                    _objMusicProgress.enabled = true;
                    _objSoundProgress.enabled = true;
                }
            }
            else
            {
                if (gObj.GetComponent<Text>())
                {
                    gObj.GetComponent<Text>().color = Color.white;
                }

                _objMusicProgress.enabled = false;
                _objSoundProgress.enabled = false;

            }

        }
    }
    private int _curSelectVBtnId = -1;
    private int _curSelectHBtnId = -1;
    private void onLeftSelect()
    {

        // Row 2 steps the resolution and row 3 sets fullscreen. On row 4, Left and Right only
        // highlight Apply and Back without pressing them.
        if (_curSelectVBtnId == 2)
        {
            _objResolutionLeft.Select();
            this.changeResolution(_objResolutionLeft);
        }
        else if (_curSelectVBtnId == 3)
        {
            _objFullscreenLeft.Select();
            this.changeFullscreen(_objFullscreenLeft);
        }
        else if (_curSelectVBtnId == 4)
        {
            _objApply.Select();
        }
   }

    private void onRightSelect()
    {

        if (_curSelectVBtnId == 2)
        {
            _objResolutionRight.Select();
            this.changeResolution(_objResolutionRight);
        }
        else if (_curSelectVBtnId == 3)
        {
            _objFullscreenRight.Select();
            this.changeFullscreen(_objFullscreenRight);
        }
        else if (_curSelectVBtnId == 4)
        {
            _objBack.Select();
        }
    }



    public void onpointerEnter(UIButton btn)
    {
    }


}
