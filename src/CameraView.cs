/*
 * Drives a 2D camera rig through a queue of scripted camera states, and lets the player pan and
 * zoom it when no script is running. Callers push states with setState. Each frame Update takes
 * the head of cameraStateList, or DEFAULT when the list is empty, switches the FSM to the matching
 * StatePath and ticks it. Path states load cameraPathCfg nodes into dicPahts by id and tween
 * between them with iTween. Mask states fade a full-screen UI image and can jump the camera to
 * another node and zone. A finished state removes itself from the list head and sets
 * curCameraState to NONE, and endCamera reports when nothing is left queued.
 */
using FrameWork;
using Game;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class CameraView : FrameWork.BaseEntity
{
    /// <summary>
    /// Width in screen pixels of the edge band in which CheckCursorPos wraps the OS cursor to the
    /// opposite side.
    /// </summary>
    const int WinBorder = 30;
    FrameWork.FSM FSMAI;
    /// <summary>
    /// Maps each CameraState that has FSM callbacks to its StatePath. Update indexes it with the
    /// list head, so only states registered in initFSM can be queued safely.
    /// </summary>
    Dictionary<Game.CameraState, FrameWork.StatePath> dictState;
    readonly FrameWork.StatePath _fsLogo = new FrameWork.StatePath(Game.CameraState.LOGOING.ToString());
    readonly FrameWork.StatePath _fsMask = new FrameWork.StatePath(Game.CameraState.MASK.ToString());
    readonly FrameWork.StatePath _fsMove = new FrameWork.StatePath(Game.CameraState.MOVE.ToString());
    readonly FrameWork.StatePath _fsEnding = new FrameWork.StatePath(Game.CameraState.ENDING.ToString());
    readonly FrameWork.StatePath _fsInmask = new FrameWork.StatePath(Game.CameraState.INMASK.ToString());
    readonly FrameWork.StatePath _fsOutmask = new FrameWork.StatePath(Game.CameraState.OUTMASK.ToString());
    readonly FrameWork.StatePath _fsDefault = new FrameWork.StatePath(Game.CameraState.DEFAULT.ToString());
    readonly FrameWork.StatePath _fsGuide = new FrameWork.StatePath(Game.CameraState.GUIDEING.ToString());
    [Tooltip("游戏的主区域")]
    public PolygonCollider2D mainZone;

    [Tooltip("相机路径的节点")]
    public GameObject cameraPath;

    [Tooltip("相机的区域")]
    public GameObject zone;

    [Tooltip("LOGO动画")]
    public GameObject logo;

    [Tooltip("鼠标缩放速度")]
    public float whellStep = 6.0f;

    /// <summary>
    /// Zone whose PolygonCollider2D points currently bound dragging. Tostring(2) reports its name.
    /// </summary>
    [HideInInspector]
    public GameObject curZone;

    public Texture2D cursorIcon;
    public Texture2D itemPickCursor;
    public Texture2D operationCursor;
    public Texture2D useItemCursor;

    /// <summary>
    /// Full-screen image under Canvas/Mask. Its colour alpha is the fade level for the LOGO, MASK,
    /// INMASK and OUTMASK states.
    /// </summary>
    Image maskRenderer;

    /// <summary>
    /// Path nodes of the active path, keyed by cameraPathCfg.id. Update handlers remove each node
    /// as they take it, so the dictionary shrinks as the path plays.
    /// </summary>
    public System.Collections.Generic.Dictionary<short, cameraPathCfg> dicPahts;

    public AnimationCurve inMaskCurve;
    public AnimationCurve maskCurve;

    /// <summary>
    /// FSM state that Update last switched to. Setting it to NONE makes the next Update re-enter
    /// the state for the list head, even when that is the same enum value.
    /// </summary>
    public CameraState curCameraState = CameraState.NONE;
    string curCameraData;

    /// <summary>
    /// Ordered queue of pending camera states. Index 0 is the active one, and each finished state
    /// is removed with RemoveAt(0).
    /// </summary>
    public List<CameraState> cameraStateList = new List<CameraState>();
    /// <summary>
    /// Per-state data string passed to setState: a path child name for path states, or "node,zone"
    /// for MASK.
    /// </summary>
    Dictionary<CameraState, string> cameraStateDict = new Dictionary<CameraState, string>();

    /// <summary>
    /// Field-of-view limits for wheel zoom. minSize is also the lowest node size that doMove and
    /// moveOrig will tween the field of view to.
    /// </summary>
    public float maxSize = 30;
    public float minSize = 10;
    /// <summary>
    /// Id of the path node that is current or next. It advances only in animationEnd.
    /// </summary>
    private short pathID = 0;
    /// <summary>
    /// Node taken from dicPahts whose stay time is running. It is cleared once its tween starts, so
    /// each node is moved to once.
    /// </summary>
    private cameraPathCfg pathCfg = null;

    /// <summary>
    /// Polygon, in world XY, that must contain the rig for a drag position to be accepted.
    /// </summary>
    Vector2[] _movingArea = null;
    /// <summary>
    /// Last rig position known to be inside _movingArea. A drag that leaves the area tweens back
    /// here on mouse release.
    /// </summary>
    public Vector3 _orgPos;
    /// <summary>
    /// Set to false when a drag leaves _movingArea, which asks for a return tween to _orgPos on
    /// mouse release.
    /// </summary>
    bool isRecover = true;
    /// <summary>
    /// True while the 0.5 s return tween runs; onUpdate ignores input during it.
    /// </summary>
    bool isMoving = false;

    public bool showGUI = false;

    /// <summary>
    /// Seconds since the current node was taken, compared against its stayTime.
    /// </summary>
    float runTime = 0;
    float _nowTime = 0;
    /// <summary>
    /// Fade duration in seconds for the mask states. _nowTime is the elapsed fade time and _mult
    /// scales how fast it advances.
    /// </summary>
    float ChangeTime = 2;
    float _mult = 1;

    /// <summary>
    /// Windows-only user32 calls that read and set the OS cursor in desktop pixel coordinates, used
    /// by CheckCursorPos.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern int SetCursorPos(int x, int y);

    [DllImport("user32.dll")]
    public static extern bool GetCursorPos(ref System.Drawing.Point pt);

    /// <summary>
    /// Previous mouse sample for drag deltas. Vector3.zero means no sample yet, and it is reset on
    /// release or idle frames.
    /// </summary>
    Vector3 oldPos = Vector3.zero;

    [HideInInspector]
    public bool IsPause = false;

    /// <summary>
    /// Rig position and main camera local pose captured in onMaskEnter, which backToZone uses to
    /// return to that view.
    /// </summary>
    Vector3 cameraPos;
    Vector3 mainCameraPos;
    Vector3 mainCameraRotation;
    float mainCameraFieldOfView = 40f;

    string actualWidth;
    string actualHeight;

    string eventName = "0";

    public CameraView() 
    {
        // The FSM is created here so it exists before Start calls initFSM.
        FSMAI = new FrameWork.FSM();
    }

    /// <summary>
    /// Registers enter, update and exit callbacks for each camera state. GUIDEING has none, so no
    /// per-frame work happens while it heads the queue.
    /// </summary>
    void initFSM()
    {
        dictState = new Dictionary<CameraState, FrameWork.StatePath>();
        dictState[Game.CameraState.LOGOING] = _fsLogo;
        dictState[Game.CameraState.MASK] = _fsMask;
        dictState[Game.CameraState.MOVE] = _fsMove;
        dictState[Game.CameraState.ENDING] = _fsEnding;
        dictState[Game.CameraState.INMASK] = _fsInmask;
        dictState[Game.CameraState.OUTMASK] = _fsOutmask;
        dictState[Game.CameraState.DEFAULT] = _fsDefault;
        dictState[Game.CameraState.GUIDEING] = _fsGuide;

        FSMAI.AddState(_fsLogo, OnLogoEnter, logoUpdate, OnLogoExit);
        FSMAI.AddState(_fsMask, onMaskEnter, maskUpdate, onMaskExit);
        FSMAI.AddState(_fsMove, OnMoveEnter, moveUpdate, OnMoveExit);
        FSMAI.AddState(_fsEnding, OnEndingEnter, endUpdate, OnEndingExit);
        FSMAI.AddState(_fsInmask, OnInMaskEnter, inMaskUpdate, OnInMaskExit);
        FSMAI.AddState(_fsOutmask, OnOutMaskEnter, outMaskUpdate, OnOutMaskExit);
        FSMAI.AddState(_fsDefault, OnDefaultEnter, onUpdate, OnDefaultExit);
        FSMAI.AddState(_fsGuide, null, null, null);
    }

    
    /// <summary>
    /// Entered from Update once LOGOING heads the queue. By then curCameraState is LOGOING, so
    /// changePath reads nodes from the logo object.
    /// </summary>
    void OnLogoEnter()
    {
        // Outside the logo scene, a chapter is saved only when isNeedSave is already set. The
        // first pass turns on save info and sets the flag so a later entry saves.
        if (!DWSceneManager.Instance.isLogoScene)
        {
            if (DWSceneManager.Instance.isNeedSave)
            {
                ResumeManager.Instance.savaNewChapter();
            }
            else
            {
                GConfig.Instance.setSaveInfo(true);
                DWSceneManager.Instance.isNeedSave = true;
            }
        }
        disableSceneClick(true);
        // Empties the nodes that startLogo loaded, so the path is rebuilt from the logo object's
        // own children.
        dicPahts.Clear();
        changePath(Game.CameraState.LOGOING);
        EventManager.dispatchEvent(EventID.EV_HIDE_ITEM, false);
    }

    void OnLogoExit()
    {
        // Runs after the state was removed from the list, so endCamera sees only what is still
        // queued.
        endCamera();
        disableSceneClick(false);
        // Items stay hidden in the logo scene and are shown again in any other scene.
        if (DWSceneManager.Instance.isLogoScene)
        {
            EventManager.dispatchEvent(EventID.EV_HIDE_ITEM, false);
        }
        else
        {
            EventManager.dispatchEvent(EventID.EV_HIDE_ITEM, true);
        }
    }

    /// <summary>
    /// Snapshots the rig and main camera pose before the jump, so backToZone can come back to this
    /// view. The data string is read here because changePath is not used for MASK.
    /// </summary>
    void onMaskEnter()
    {
        ViewManager.GetInstance().isPause = true;
        cameraPos = this.transform.position;
        mainCameraPos = Camera.main.transform.localPosition;
        mainCameraRotation = Camera.main.transform.localEulerAngles;
        mainCameraFieldOfView = Camera.main.fieldOfView;

        maskRenderer.enabled = true;
        curCameraData = cameraStateDict[Game.CameraState.MASK];
        disableSceneClick(true);
    }

    void onMaskExit()
    {
        ViewManager.GetInstance().isPause = false;
        maskRenderer.enabled = false;
        disableSceneClick(false);
    }

    void OnMoveEnter()
    {
        changePath(Game.CameraState.MOVE);
        ViewManager.GetInstance().isLock = true;
        disableSceneClick(true);
    }

    void OnMoveExit()
    {
        disableSceneClick(false);
        ViewManager.GetInstance().isLock = false;
    }

    void OnEndingEnter()
    {
        disableSceneClick(true);
    }

    /// <summary>
    /// Called after the ending path has played out. The last scene goes back to the Logo2 scene
    /// with resume turned off, and any other scene loads the next one.
    /// </summary>
    void OnEndingExit()
    {
        endCamera();
        disableSceneClick(false);

        if (DWSceneManager.Instance.isLastScene(string.Empty))
        {
            DWSceneManager.Instance.isResume = false;
            DWSceneManager.Instance.loadScene(UIFrameWork.UIResourceDefine.SceneInBuild[UIFrameWork.SceneID.SceneID_Logo2]);
        }
        else
        {
            DWSceneManager.Instance.LoadNextScene();
        }
    }

    void OnInMaskEnter()
    {
        ViewManager.GetInstance().isPause = true;
    }

    void OnInMaskExit()
    {
        ViewManager.GetInstance().isPause = false;
    }

    /// <summary>
    /// OUTMASK starts fully black, and outMaskUpdate fades it to clear.
    /// </summary>
    void OnOutMaskEnter()
    {
        ViewManager.GetInstance().isPause = true;
        maskRenderer.enabled = true;
        maskRenderer.color = new Color(0, 0, 0, 1);
    }

    /// <summary>
    /// Hides the mask, restores clicks, and lets endCamera report if the queue is now empty.
    /// </summary>
    void OnOutMaskExit()
    {
        ViewManager.GetInstance().isPause = false;
        maskRenderer.enabled = false;
        disableSceneClick(false);
        endCamera();
    }

    void OnDefaultEnter()
    {

    }
    void OnDefaultExit()
    {
        
    }

    /// <summary>
    /// Resets runtime state and takes the main zone polygon as the default drag area. The collider
    /// is disabled because only its points are used.
    /// </summary>
    protected override void Awake()
    {
        IsPause = false;

        isRecover = true;
        isMoving = false;
        pathID = 0;
        runTime = 0;

        cameraStateList = new List<CameraState>();
        cameraStateDict = new Dictionary<CameraState, string>();
        if (mainZone)
        {
            _movingArea = mainZone.points;
            mainZone.enabled = false;
            curZone = mainZone.gameObject;
        }
        
        dicPahts = new System.Collections.Generic.Dictionary<short, cameraPathCfg>();
        // If no BootStrap exists, a Canvas is created from a prefab, so "Canvas/Mask" must exist
        // on whichever canvas is present.
        BootStrap bootStrap = GameObject.FindObjectOfType<BootStrap>();
        if (bootStrap != null)
        {
            Debug.Log("Already have canvas");
        }
        else
        {
            GameObject canvasPrefab = ResManager.createSingle("Prefab/Canvas");
            canvasPrefab.name = "Canvas";
        }
        maskRenderer = GameObject.Find("Canvas/Mask").GetComponent<Image>();
        maskRenderer.enabled = false;
        // A sibling index past the end puts the mask last under its parent, so it draws over the
        // other UI.
        maskRenderer.transform.SetSiblingIndex(1000);
    }

    protected override void Start()
    {
        // The starting position is the first recovery target for drags.
        _orgPos = this.transform.position;
        initFSM(); 
        
        // On resume, a zero saved position is treated as "nothing saved" and the logo plays.
        // Otherwise the saved pose and zone are restored behind an OUTMASK fade-in.
        if (DWSceneManager.Instance.isResume)
        {
            Vector3 cameraPos = ResumeManager.Instance.readCameraPos();
            if (cameraPos.Equals(Vector3.zero))
            {
                startLogo();
            }
            else
            {
                cameraStateList.Add(Game.CameraState.OUTMASK);
                this.transform.position = cameraPos;
                setCameraParameter(ResumeManager.Instance.readCameraParameter(), 0);
                // Restores the drag area from the saved zone name. If no zone is found, the main
                // zone from Awake stays in use.
                GameObject go = zone.F(ResumeManager.Instance.readCamerZone());
                if (go)
                {
                    _movingArea = go.GetComponent<PolygonCollider2D>().points;
                    curZone = go;
                }
            }
        }
        else
        {
            startLogo();
        }
        
    }

    /// <summary>
    /// Queues OUTMASK then LOGOING, so the logo path starts after a fade from black. Nothing
    /// happens when no logo is assigned.
    /// </summary>
    public void startLogo()
    {
        if (logo != null)
        {
            BootStrap.GetInstance<BootStrap>().onActionMode = true;
            EventManager.dispatchEvent(EventID.EV_HIDE_ITEM, false);
            // If the logo is already running, only a fade-in is queued. setState drops it if an
            // OUTMASK is already pending.
            if (curCameraState != Game.CameraState.LOGOING)
            {
                cameraStateList.Add(Game.CameraState.OUTMASK);
                this.setState(Game.CameraState.LOGOING, logo.name);
                // curCameraState is not LOGOING in this branch, so changePath looks up a
                // cameraPath child named like the logo rather than the logo object. The rig is
                // then placed on that path's node 0.
                changePath(Game.CameraState.LOGOING);
                transform.position = dicPahts[0].transform.position;
            }
            else
            {
                cameraStateList.Add(Game.CameraState.OUTMASK);
            }
        }
    }

    /// <summary>
    /// Drops every queued state and its data. The next Update then switches to DEFAULT.
    /// </summary>
    public void clearState()
    {
        cameraStateList.Clear();
        cameraStateDict.Clear();
        curCameraState = Game.CameraState.NONE;

    }

    public void setState(Game.CameraState state)
    {
        setState(state, string.Empty);
    }

    /// <summary>
    /// Applies a camera pose string after a delay in seconds, through a coroutine on this
    /// behaviour.
    /// </summary>
    public void setCameraParameter(string data, float time)
    {
        StartCoroutine(cameraParameter(data, time));
    }

    /// <summary>
    /// Parses comma-separated invariant-culture floats: six values set local position and Euler
    /// angles, and a seventh sets field of view. For example "0,1,-10,0,0,0,40" gives position
    /// (0,1,-10), rotation (0,0,0) and FOV 40. Fewer than six values change nothing, and a
    /// non-numeric item makes float.Parse throw.
    /// </summary>
    IEnumerator cameraParameter(string data, float time)
    {
        yield return new WaitForSeconds(time);

        string[] strArray = data.Split(',');
        float[] floatArray = System.Array.ConvertAll(strArray, s => float.Parse(s, CultureInfo.InvariantCulture));
        if (floatArray.Length >= 6)
        {
            Camera.main.transform.localPosition = new Vector3(floatArray[0], floatArray[1], floatArray[2]);
            Camera.main.transform.localEulerAngles = new Vector3(floatArray[3], floatArray[4], floatArray[5]);
            if (floatArray.Length >= 7)
            {
                Camera.main.fieldOfView = floatArray[6];
            }
        }
    }

    /// <summary>
    /// true blocks scene interaction while a scripted state runs, and false gives it back. Each
    /// enter/exit pair passes both values.
    /// </summary>
    void disableSceneClick(bool enable)
    {
        BootStrap.GetInstance<BootStrap>().onActionMode = enable;
        FilterService.instance.InMask = enable;
    }

    /// <summary>
    /// Appends a state to the queue unless it is already queued. MASK is dropped while an INMASK or
    /// OUTMASK is pending.
    /// </summary>
    public void setState(Game.CameraState state, string data)
    {
        // Event 509 is dispatched on every call, including calls whose request is then dropped.
        EventManager.dispatchEvent(509, new object[0]);
       
        bool inMask = cameraStateList.Contains(Game.CameraState.INMASK) || cameraStateList.Contains(Game.CameraState.OUTMASK);
        if (state == Game.CameraState.MASK && inMask)
            return;
        if (cameraStateList.Contains(state))
            return;
        // ENDING is preceded by an INMASK with no data, so the screen fades to black before the
        // ending path runs.
        if (state == Game.CameraState.ENDING)
        {
            cameraStateList.Add(Game.CameraState.INMASK);
            cameraStateDict[Game.CameraState.INMASK] = null;
        }

        cameraStateList.Add(state);
        cameraStateDict[state] = data;
    }

    public void beforeCamera()
    {
        EventManager.dispatchEvent(EventID.EV_CAMERA_BEFORE, new object[0]);
    }

    /// <summary>
    /// Reports the end of scripted camera work only when the queue is empty: the logo scene opens
    /// the logo window, and other scenes dispatch EV_CAMERA_END.
    /// </summary>
    public void endCamera()
    {
        if (cameraStateList.Count == 0)
        {
            if (DWSceneManager.Instance.isLogoScene)
            {
                ViewManager.GetInstance().ShowWindow(WindowID.WindowID_Logo);
            }
            else
            {
                EventManager.dispatchEvent(EventID.EV_CAMERA_END, new object[0]);
            }
        }
        
    }

    /// <summary>
    /// Returns to the view captured by the last onMaskEnter. It restores the main camera pose after
    /// 1.5 s and queues a MASK jump to a fresh "temp" node at the saved rig position, in zone
    /// "wall1".
    /// </summary>
    public void backToZone()
    {
        string data = mainCameraPos.x.ToString(CultureInfo.InvariantCulture) + "," + mainCameraPos.y.ToString(CultureInfo.InvariantCulture) + "," +
            mainCameraPos.z.ToString(CultureInfo.InvariantCulture) + "," + mainCameraRotation.x.ToString(CultureInfo.InvariantCulture) + "," +
            mainCameraRotation.y.ToString(CultureInfo.InvariantCulture) + "," + mainCameraRotation.z.ToString(CultureInfo.InvariantCulture) + "," + mainCameraFieldOfView.ToString(CultureInfo.InvariantCulture);
        setCameraParameter(data, 1.5f);
        Transform t = cameraPath.transform.FindChild("temp");
        if (t)
        {
            // Destroy completes at the end of the frame, so by the time maskUpdate looks up "temp"
            // only the new node remains.
            Destroy(t.gameObject);
        }
        GameObject newGo = new GameObject { transform = { position = cameraPos, parent = cameraPath.transform } };
        newGo.name = "temp";
        this.setState(Game.CameraState.MASK, "temp,wall1");

    }

    /// <summary>
    /// Path playback: takes node pathID if it is still in dicPahts, waits its stayTime, then starts
    /// its tween. animationEnd advances to the next id.
    /// </summary>
    public void logoUpdate(float deltTime)
    {
        if (dicPahts != null)
        {
            if (dicPahts.ContainsKey(pathID))
            {
                pathCfg = dicPahts[pathID];
                dicPahts.Remove(pathID);
            }
        }
        runTime += Time.deltaTime;

        if (pathCfg != null && runTime > pathCfg.stayTime)
        {
            doMove();
            pathCfg = null;
        }
    }

    /// <summary>
    /// Fades the mask linearly from black to clear over ChangeTime. With ChangeTime 2, after 0.5 s
    /// alpha is 0.25 and the mask opacity is 0.75. At 1 the state is removed.
    /// </summary>
    public void outMaskUpdate(float deltTime)
    {
        if (inMaskCurve != null && maskRenderer != null)
        {
            float alpha = 0;
            _nowTime += Time.deltaTime * _mult;

            alpha = _nowTime / ChangeTime;
            maskRenderer.color = new Color(0, 0, 0, 1 - alpha);
            if (alpha >= 1)
            {
                _nowTime = 0;
                _mult = 1;
                cameraStateList.RemoveAt(0);
                curCameraState = CameraState.NONE;
            }
        }
    }

    /// <summary>
    /// Fades to black along inMaskCurve over normalised time. The state ends only when the curve's
    /// value reaches 1, so the curve must reach 1 for the queue to move on. The exit handler leaves
    /// the mask showing.
    /// </summary>
    public void inMaskUpdate(float deltTime)
    {
        if (inMaskCurve != null && maskRenderer != null)
        {
            float alpha = 0;
            maskRenderer.gameObject.SetActive(true);
            maskRenderer.enabled = true;
            _nowTime += Time.deltaTime * _mult;

            alpha = inMaskCurve.Evaluate(_nowTime / ChangeTime);
            maskRenderer.color = new Color(0, 0, 0, alpha);
            if (alpha >= 1)
            {
                _nowTime = 0;
                cameraStateList.RemoveAt(0);
                curCameraState = CameraState.NONE;
            }
        }
    }


    /// <summary>
    /// Fades the mask along maskCurve over ChangeTime. While the curve is falling it moves the rig
    /// to the node named by the first part of "node,zone" and switches the drag area to the second
    /// part.
    /// </summary>
    public void maskUpdate(float deltTime)
    {
        if (maskCurve != null && maskRenderer != null)
        {
            float alpha = 0;
            _nowTime += deltTime * _mult;
            // oldValue is always 0, so the test below passes on each frame where the curve is
            // positive and lower one step ahead.
            float oldValue =  alpha;
            alpha = maskCurve.Evaluate(_nowTime /ChangeTime);
            float newValue = maskCurve.Evaluate((_nowTime + deltTime) / ChangeTime);
            
            if (oldValue < alpha && alpha > newValue)
            {
                string[] val = curCameraData.Split(',');

                if (val.Length == 2)
                {
                    GameObject go = cameraPath.F(val[0]);
                    if (go)
                    {
                        transform.position = go.transform.position;
                    }
                    else
                    {
                        Debug.LogError(val[0] + "没有找到");
                    }
                }


                if (!string.IsNullOrEmpty(curCameraData))
                {
                    if (val.Length == 2)
                    {
                        GameObject go = zone.F(val[1]);
                        if (go)
                        {
                            _movingArea = go.GetComponent<PolygonCollider2D>().points;
                            curZone = go;
                        }
                        else
                        {
                            Debug.LogError(val[1] + "没有找到");
                        }
                    }
                    else
                    {
                        Debug.LogError("相机MASK参数错误");
                    }
                }

            }
            // After ChangeTime seconds the mask state is removed, and endCamera is called here
            // because onMaskExit does not call it.
            if( _nowTime > ChangeTime)
            {
                _mult = 1;
                _nowTime = 0;
                cameraStateList.RemoveAt(0);
                curCameraState = CameraState.NONE;
                endCamera();
            }
            maskRenderer.color = new Color(0, 0, 0, alpha);
       
        }
    }

    /// <summary>
    /// Loads nodes for a state from the cameraPath child named by its data string, or from the logo
    /// object while LOGOING is current.
    /// </summary>
    public void changePath(Game.CameraState state)
    {
        if (!cameraStateDict.ContainsKey(state))
            return;
        curCameraData = cameraStateDict[state];

        if (!string.IsNullOrEmpty(curCameraData))
        {
            GameObject go = cameraPath.F(curCameraData);
            if (curCameraState == CameraState.LOGOING)
            {
                go = logo;
            }
            if (go == null)
            {
                Debug.Log("相机移动参数错误: " + curCameraData);
                return;
            }
            cameraPathCfg[] arrPath = go.GetComponentsInChildren<cameraPathCfg>();

            // dicPahts is replaced only when nodes were found, so an empty path leaves earlier
            // entries in place. Nodes sharing an id keep the last one found.
            if (arrPath.Length > 0)
            {
                dicPahts.Clear();
                foreach (cameraPathCfg c in arrPath)
                {
                    dicPahts[c.id] = c;
                }
            }
        }
    }

    /// <summary>
    /// Same node stepping as logoUpdate, for MOVE.
    /// </summary>
    public void moveUpdate(float deltTime)
    {
        if (dicPahts != null)
        {
            if (dicPahts.ContainsKey(pathID))
            {
                pathCfg = dicPahts[pathID];
                dicPahts.Remove(pathID);
            }

        }
        runTime += Time.deltaTime;

        if (pathCfg != null && runTime > pathCfg.stayTime)
        {
            doMove();
            pathCfg = null;
        }
    }

    /// <summary>
    /// Ends at once when no nodes are loaded. Otherwise it steps nodes like moveUpdate, and
    /// OnEndingExit loads the next scene afterwards.
    /// </summary>
    public void endUpdate(float deltTime)
    {
        if (dicPahts.Count <= 0)
        {
            cameraStateList.RemoveAt(0);
            curCameraState = CameraState.NONE;
            return;
        }

        if (dicPahts != null)
        {
            if (dicPahts.ContainsKey(pathID))
            {
                pathCfg = dicPahts[pathID];
                dicPahts.Remove(pathID);
            }
        }

        
        runTime += Time.deltaTime;

        if (pathCfg != null && runTime > pathCfg.stayTime)
        {
            doMove();
            pathCfg = null;
        }
        
    }

    public void runPathing()
    {
    }

    /// <summary>
    /// The head of the queue is the state Update should run. An empty queue means free DEFAULT
    /// control.
    /// </summary>
    public CameraState getCameraState()
    {
        if (cameraStateList.Count > 0)
        {
            return cameraStateList[0];
        }
        return CameraState.DEFAULT;
    }

    /// <summary>
    /// Nothing runs while paused or while PLACE_ITEM is current, and the FSM is not ticked either.
    /// </summary>
    protected override void Update()
    {
        if (IsPause || curCameraState == CameraState.PLACE_ITEM)
            return;
        if (curCameraState != getCameraState() )
        {
            curCameraState = getCameraState();
            FSMAI.SetState(dictState[getCameraState()]);
        }
        FSMAI.UpdateState(Time.deltaTime);
    }

    /// <summary>
    /// Called by iTween when a node tween finishes. Ids must be consecutive from 0: for nodes 0, 1
    /// and 2, after node 2 pathID becomes 3, which is missing, so the path state is removed. A gap
    /// in ids ends the path early.
    /// </summary>
    void animationEnd()
    {
        pathID++;
        runTime = 0;
        if (dicPahts.Count <= 0 || !dicPahts.ContainsKey(pathID))
        {
            pathID = 0;
            runTime = 0;
            cameraStateList.RemoveAt(0);
            curCameraState = CameraState.NONE;
        }
    }

    /// <summary>
    /// Tweens the rig linearly in XY, with z fixed at 0, to the node over its moveTime, with
    /// animationEnd as the completion callback.
    /// </summary>
    private void doMove()
    {
        if (!pathCfg)
        {
            runTime = 0;
            curCameraState = CameraState.NONE;
            return;
        }
        Hashtable ht = new Hashtable();
        ht.Add("easeType", iTween.EaseType.linear);
        ht.Add("oncomplete", "animationEnd");
        ht.Add("x", pathCfg.transform.position.x);
		ht.Add("y", pathCfg.transform.position.y);
        ht.Add("z", 0);
        ht.Add("time", pathCfg.moveTime);

        // A node size below minSize leaves the field of view unchanged. Otherwise it is tweened to
        // that size over the same time through changeFieldView.
        if (pathCfg.size >= minSize)
        {
            Hashtable fieldOfView = new Hashtable();
            fieldOfView.Add("from", Camera.main.fieldOfView);
            fieldOfView.Add("to", pathCfg.size);
            fieldOfView.Add("time", pathCfg.moveTime);
            fieldOfView.Add("onupdate", "changeFieldView");
            iTween.ValueTo(this.gameObject, fieldOfView);
        }

        iTween.MoveTo(this.gameObject, ht);
    }

    void changeFieldView(float newValue)
    {
        Camera.main.fieldOfView = newValue;
    }

    /// <summary>
    /// Completion callback for moveOrig: queues the requested state after the rig arrives.
    /// </summary>
    void endFlag(CameraState tstate)
    {
        cameraStateList.Add(tstate);
    }


    /// <summary>
    /// Tweens back to node 0 of the current path, then queues tstate. dicPahts must still hold id 0
    /// here. The field-of-view tween always takes 2 s.
    /// </summary>
    public void moveOrig(CameraState tstate)
    {
        pathID = 0;
        pathCfg = null;
        Hashtable ht = new Hashtable();

        pathCfg = dicPahts[pathID];
        ht.Add("easeType", iTween.EaseType.linear);
        ht.Add("oncomplete", "endFlag");
        ht.Add("oncompleteparams", tstate);
        ht.Add("x", pathCfg.transform.position.x);
        ht.Add("y", pathCfg.transform.position.y);
        ht.Add("z", 0);
        ht.Add("time", pathCfg.moveTime);

        if (pathCfg.size >= minSize)
        {
            Hashtable fieldOfView = new Hashtable();
            fieldOfView.Add("from", Camera.main.fieldOfView);
            fieldOfView.Add("to", pathCfg.size);
            fieldOfView.Add("time", 2);
            fieldOfView.Add("onupdate", "changeFieldView");
            iTween.ValueTo(this.gameObject, fieldOfView);
        }

        iTween.MoveTo(this.gameObject, ht);
    }

    /// <summary>
    /// Clears isMoving after the same 0.5 s as the recovery tween in onUpdate, so input resumes
    /// when the tween ends.
    /// </summary>
    public IEnumerator endMove(float time)
    {
        yield return new WaitForSeconds(time);
        isMoving = false;
    }

    /// <summary>
    /// Wraps the OS cursor when the Unity mouse is within WinBorder pixels of a window edge. On a
    /// 1920-wide screen, x = 1900 exceeds 1890, so the cursor moves 1890 px left. Unity's y grows
    /// upward while the OS y grows downward, so a near-top mouse adds to cp.Y. Returns true if any
    /// move was made.
    /// </summary>
    public static bool CheckCursorPos()
    {
        bool ret = false;
        System.Drawing.Point cp = new System.Drawing.Point(0, 0);
        GetCursorPos(ref cp);
        if (Input.mousePosition.x > Screen.width - WinBorder)
        {
            SetCursorPos(cp.X - Screen.width + WinBorder, cp.Y);
            ret = true;
        }
        else if (Input.mousePosition.x < WinBorder)
        {
            SetCursorPos(cp.X + Screen.width - WinBorder, cp.Y);
            ret = true;
        }

        if (Input.mousePosition.y > Screen.height - WinBorder)
        {
            SetCursorPos(cp.X, cp.Y + Screen.height - WinBorder);
            ret = true;
        }
        else if (Input.mousePosition.y < WinBorder)
        {
            SetCursorPos(cp.X, cp.Y - Screen.height + WinBorder);
            ret = true;
        }
        return ret;
    }

    /// <summary>
    /// DEFAULT-state input: Ctrl pans freely, left drag pans within _movingArea, and the wheel
    /// zooms by field of view. It does nothing in the logo scene, during a recovery tween, or while
    /// UI is open.
    /// </summary>
    void onUpdate(float time)
    {
        if (DWSceneManager.Instance.isLogoScene)
        {
            return;
        }
        if (isMoving)
            return;
        if (ViewManager.GetInstance().isHaveUI())
            return;

        if (Input.GetKey(KeyCode.LeftControl))
        {
            if (oldPos == Vector3.zero)
            {
                oldPos = Input.mousePosition;
            }
            // Both points at the depth of the scene plane, as in the drag below.
            Vector3 worldPoint = Camera.main.ScreenToWorldPoint(new Vector3(oldPos.x, oldPos.y, -(Camera.main.transform.position.z)));
            Vector3 currentPoint = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -(Camera.main.transform.position.z)));
            Vector3 speed = currentPoint - worldPoint;
            float _x = speed.x;
            float _y = speed.y;
            oldPos = Input.mousePosition;
            // Frame motion under 0.1 world units on both axes is dropped, but oldPos still
            // advances, so that motion is lost rather than accumulated.
            if (Math.Abs(_x) > 0.1f || Math.Abs(_y) > 0.1f)
            {
                transform.position = transform.position + new Vector3(_x, _y, 0);
            }
            return;
        }

        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        if (Input.GetMouseButton(0))
        {
            float x = 0, y = 0;
            if (oldPos == Vector3.zero)
            {
                oldPos = Input.mousePosition;
            }
            // Uses the mouse's world delta between frames and moves the rig the opposite way, so
            // the scene follows the cursor.
            var p = new Vector3(Input.mousePosition.x, Input.mousePosition.y, -(Camera.main.transform.position.z));
            oldPos = new Vector3(oldPos.x, oldPos.y, -(Camera.main.transform.position.z));
            Vector3 delta = Camera.main.ScreenToWorldPoint(p) - Camera.main.ScreenToWorldPoint(oldPos);
            x = delta.x;
            y = delta.y;
            oldPos = Input.mousePosition;
            // Within 2 units of _orgPos the move is applied, and an in-area result makes the
            // pre-move position the new recovery point. Farther away no move is applied and only
            // the current position is checked.
            if ((_orgPos - this.transform.position).magnitude <= 2)
            {
                Vector3 previousPos = this.transform.position;
                this.transform.position = new Vector3(-x, -y, 0) + this.transform.position;
                if (Utils.pointInPolygon(new Vector2(this.transform.position.x, this.transform.position.y), _movingArea))
                {
                    _orgPos = previousPos;
                }
                else
                {
                    isRecover = false;
                }
            }
            else
            {
                if (Utils.pointInPolygon(new Vector2(this.transform.position.x, this.transform.position.y), _movingArea))
                {
                    _orgPos = this.transform.position;
                }
                else
                {
                    isRecover = false;
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // On release after leaving the area, the rig tweens back to _orgPos over 0.5 s and
            // input is blocked until endMove clears isMoving.
            oldPos = Vector3.zero;
            if (!isRecover)
            {
                isRecover = true;
                isMoving = true;
                StartCoroutine(endMove(0.5f));
                iTween.MoveTo(this.gameObject, _orgPos, 0.5f);
            }
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            // Wheel down widens the view by whellStep only if it stays within maxSize. With FOV 26
            // and step 6, 32 exceeds 30 and nothing changes, so the limit is not always reached
            // exactly.
            if (Camera.main.fieldOfView + whellStep <= maxSize)
            {
                Camera.main.fieldOfView += whellStep;
            }
        }
        else if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            if (Camera.main.fieldOfView - whellStep >= minSize)
            {
                Camera.main.fieldOfView -= whellStep;
            }
        }
        else
        {
            oldPos = Vector3.zero;
        }
    }
    public override System.Type ControllerType
    {
        get
        {
            return typeof(Game.CameraController);
        }
        
    }

    /// <summary>
    /// Snapshots the main camera's local position, its parent's world position, and its field of
    /// view truncated to an int (40.7 becomes 40). The main camera must have a parent.
    /// </summary>
    public static CameraData getCameraData()
    {
        CameraData data = new CameraData
        {
            localPostion = Camera.main.transform.localPosition,
            postion = Camera.main.transform.parent.position,
            fieldofView = (int)Camera.main.fieldOfView,
        };

        return data;
    }

    /// <summary>
    /// Serialises camera state by type: 0 gives the seven values in the order cameraParameter
    /// reads, 1 gives the recovery position, 2 gives the current zone name, and any other value
    /// gives an empty string.
    /// </summary>
    public static string Tostring(int type = 0)
    {
        CameraView cameraView = GameObject.FindObjectOfType<CameraView>() ;
        if (type ==0)
        {
            return Camera.main.transform.localPosition.x.ToString(CultureInfo.InvariantCulture) + "," + Camera.main.transform.localPosition.y.ToString(CultureInfo.InvariantCulture) + "," + Camera.main.transform.localPosition.z.ToString(CultureInfo.InvariantCulture) + "," +
            Camera.main.transform.localEulerAngles.x.ToString(CultureInfo.InvariantCulture) + "," + Camera.main.transform.localEulerAngles.y.ToString(CultureInfo.InvariantCulture) + "," + Camera.main.transform.localEulerAngles.z.ToString(CultureInfo.InvariantCulture) + "," + Camera.main.fieldOfView.ToString(CultureInfo.InvariantCulture);
        }
        else if (type == 1)
        {
            // Before reporting, the recovery point is moved to the current rig position if it lies
            // inside the drag area.
            if (Utils.pointInPolygon(new Vector2(cameraView.transform.position.x, cameraView.transform.position.y), cameraView._movingArea))
            {
                cameraView._orgPos = cameraView.transform.position;
            }
            return cameraView._orgPos.x.ToString(CultureInfo.InvariantCulture) +"," + cameraView._orgPos.y.ToString(CultureInfo.InvariantCulture) +"," + cameraView._orgPos.z.ToString(CultureInfo.InvariantCulture);
        }
        else if (type == 2)
        {
            return cameraView.curZone.name;
        }
        return string.Empty;
    }

    /// <summary>
    /// Debug buttons drawn only when showGUI is set. They toggle BaseEvent triggers, switch scene,
    /// save, log Steam language settings, zero liquid gravity, and dispatch an event id typed into
    /// the text field.
    /// </summary>
    private void OnGUI()
    {
        if (showGUI)
        {
            if (GUI.Button(new Rect(20, 10, 80, 20), "打开Trigger"))
            {
                BaseEvent[] arrEvents = GameObject.FindObjectsOfType<BaseEvent>();
                foreach (BaseEvent e in arrEvents)
                {
                    e.isPause = false;
                }
            }
            if (GUI.Button(new Rect(20, 40, 80, 20), "关闭Trigger"))
            {
                BaseEvent[] arrEvents = GameObject.FindObjectsOfType<BaseEvent>();
                foreach (BaseEvent e in arrEvents)
                {
                    e.isPause = true;
                }
            }

            if (GUI.Button(new Rect(20, 70, 80, 20), "切换场景"))
            {
                ViewManager.GetInstance().showLoading();
                DWSceneManager.Instance.loadScene(UIResourceDefine.SceneInBuild[SceneID.SceneID_Chapter1]);
            }

            if(GUI.Button(new Rect(20, 130, 80, 20), "保存场景"))
            {
                DWSceneManager.Instance.saveInfo();
                ResumeManager.Instance.savaAsyncMemory();
                
            }
        
            if (GUI.Button(new Rect(20, 160, 80, 20), "成就测试"))
            {

                string currentLanguage = Steamworks.SteamApps.GetCurrentGameLanguage();
                string availableLanguage = Steamworks.SteamApps.GetAvailableGameLanguages();
                Debug.Log("GetCurrentGameLanguage 语言" + currentLanguage);
                Debug.Log("GetAvailableGameLanguages 语言" + availableLanguage);
            }
            if (GUI.Button(new Rect(20, 190, 80, 20), "0重力"))
            {
                LiquidManager.instance.LpMan.SetWorldGravity(new Vector2(0f, 0f));
            }

            eventName = GUI.TextField(new Rect(100, 220, 120, 20), eventName);
            if (GUI.Button(new Rect(20, 220, 80, 20), "发送事件"))
            {
                int id;
                // Only text that parses as an int is dispatched.
                if (int.TryParse(eventName, out id))
                    EventManager.dispatchEvent(id);
            }

            if (GUI.Button(new Rect(20, 250, 80, 20), "反序列化类"))
            {
            }
        }

        
    }
    void changeState()
    {

    }
}
