/*
 * Controls one save slot on the load screen. setType or setValue fill the slot's time, chapter
 * name and completion percentage from GConfig's save info for its saveType and hide the action
 * buttons. onSelect then reveals delete and load for an existing save, or new game for an empty
 * slot. A load, by click or double-click, runs one of three coroutines: a fresh game in chapter 0
 * when there is no entry, the saved chapter from its start when the entry is marked as a new
 * chapter, or a resumed save otherwise. Each coroutine does nothing while ResumeManager is saving;
 * otherwise it sets forbidSave, clears items and collections and fades out before loading. Delete
 * asks for confirmation, removes the entry and writes GConfig.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;
using FrameWork;
using Game;
/// <summary>
/// 存档 和 读档的按钮
/// </summary>
public class SaveItem : UIMonoBehaviour
{
    [HideInInspector]
    public saveType type = saveType.NONE;
    UIButton btnHeart = null;
    UIButton btnDel = null;
    UIButton btnLoad = null;
    UIButton btnNewGame = null;
    Text textTime = null;
    Text textChapter = null;
    Text heartPercent;
    Text textLoad = null;
    Animator anim = null;
    /// <summary>
    /// Optional owning view. When it is set, onSelect calls its reset before showing this slot as
    /// selected.
    /// </summary>
    LoadView loadView;
    Image imgWater;
    bool isSelect;

    private void Awake()
    {
        btnHeart = gameObject.F<UIButton>("heart");
        textChapter = btnHeart.F<Text>("chapter");
        textTime = gameObject.F<Text>("time");
        btnDel = gameObject.F<UIButton>("delete");
        btnNewGame = gameObject.F<UIButton>("newgame");
        heartPercent = btnHeart.F<Text>("percent");
        btnLoad = gameObject.F<UIButton>("load");
        anim = btnHeart.GetComponent<Animator>();
        imgWater = btnHeart.F("water").GetComponent<Image>();
        textLoad = btnLoad.GetComponent<Text>();
        //设置按钮事件
        SetBtnClick(btnDel, onDelete);
        SetBtnClick(btnHeart, onSelect);
        SetBtnClick(btnLoad, loadSaveData, true);
        SetBtnClick(btnNewGame, loadSaveData, true);
        enableButton();
        // A double-click on the heart loads directly, while a single click only selects it through
        // onSelect.
        SetBtnDoubleClick(btnHeart, loadSaveData);
        SetBtnDoubleClick(btnNewGame, loadSaveData);
    }

    public void setLoadView(LoadView view)
    {
        loadView = view;
    }

    private void OnEnable()
    {
        // This runs again each time the slot reappears, which makes the buttons interactable again
        // after disableButton locked them when a load started.
        enableButton();
    }
    public void setContinue()
    {
        // The animator is turned off while setValue refreshes the texts. The Timer turns it back
        // on 0.1 s later and plays the selected state.
        anim.enabled = false;
        setValue(type);
        // setValue hides delete and load, so they are shown again here after it; the order of
        // these calls matters.
        btnDel.gameObject.SetActive(true);
        btnNewGame.gameObject.SetActive(false);
        btnLoad.gameObject.SetActive(true);
        if (anim)
        {
            Timer.create(() =>
            {
                anim.enabled = true;
                anim.Play("load_heart_selected", 0);
            }, 0.1f);
        }
    }
    public void setValue(saveType type)
    {
        this.type = type;
        SaveInfo saveInfo = GConfig.Instance.getSaveInfo(type);
        if (saveInfo != null)
        {
            // Splits the stored time at spaces and shows the first two parts on separate lines, so
            // a value "X Y" displays X above Y.
            string[] arr = saveInfo.time.Split(' '); //保存时 分隔开
            textTime.text = arr[0] + '\n' + arr[1];
            textChapter.text = LanguageManager.Instance.getChapterName(saveInfo.name);
            // The 0% format multiplies by 100 and rounds, so a stored percent of 0.456 displays as
            // 46%.
            heartPercent.text = string.Format("{0:0%}", saveInfo.percent);
            btnDel.gameObject.SetActive(false);
            btnNewGame.gameObject.SetActive(false);
            imgWater.enabled = true;
            btnLoad.gameObject.SetActive(false);
            // The slot matching the save type currently in use cannot be deleted unless the logo
            // scene is active. enableButton applies the same rule.
            if (DWSceneManager.Instance.savetype == type && !DWSceneManager.Instance.isLogoScene)
            {
                this.btnDel.interactable = false;
            }
            else
            {
                this.btnDel.interactable = true;
            }
            btnLoad.interactable = true;

        }
        else
        {

            // An empty slot clears every text and hides the water image and all buttons; onSelect
            // later offers new game for it.
            textTime.text = string.Empty;
            textChapter.text = string.Empty;
            heartPercent.text = string.Empty;
            btnDel.gameObject.SetActive(false);
            imgWater.enabled = false;
            btnNewGame.gameObject.SetActive(false);
            btnLoad.gameObject.SetActive(false);
        }
    }
    public void setType(saveType type)
    {
        setValue(type);
        // The info is looked up again only to choose between the idle and the empty heart
        // animation.
        SaveInfo saveInfo = GConfig.Instance.getSaveInfo(type);
        if (saveInfo != null)
        {
            if (anim)
            {
                anim.enabled = true;
                anim.Play("load_heart_idle", 0);
            }
        }
        else
        {
            if (anim)
            {
                anim.enabled = true;
                anim.Play("load_heart_none", 0);
            }
        }
    }

    public void setIsEnable(bool able)
    {
        // After a delete this is called with false, which stops the heart animation and locks
        // delete for the now-empty slot.
        anim.enabled = able;
        btnDel.interactable = able;
    }

    public void onSelect(UIButton obj)
    {
        if (loadView)
        {
            loadView.reset();
        }
        SaveInfo saveInfo = GConfig.Instance.getSaveInfo(type);
        if (saveInfo != null)
        {
            textChapter.text = LanguageManager.Instance.getChapterName(saveInfo.name);
            heartPercent.text = string.Format("{0:0%}", saveInfo.percent);
            btnDel.gameObject.SetActive(true);
            imgWater.enabled = true;
            btnNewGame.gameObject.SetActive(false);
            btnLoad.gameObject.SetActive(true);
        }
        else
        {
            btnDel.gameObject.SetActive(false);
            btnLoad.gameObject.SetActive(false);
            imgWater.enabled = false;
            btnNewGame.gameObject.SetActive(true);
        }
        // The selected animation starts 0.05 s later through Timer, after the owning view's reset
        // and the button changes above.
        if (anim)
        {
            Timer.create(() =>
            {
                anim.enabled = true;
                anim.Play("load_heart_selected");
            }, 0.05f);
        }
    }

    public void loadSaveData(UIButton obj)
    {
        //进游戏时支持1倍速
        Time.timeScale = 1f;
        // The choice depends on the dictionary entry. No entry starts a new game, an entry marked
        // isNewChapter starts that chapter, and anything else resumes the save. Every branch
        // disables the slot's buttons before its coroutine starts.
        if (!GConfig.Instance.dictSaveInfo.ContainsKey(type))
        {
            disableButton();
            // Only this branch shows the fade here; the other two coroutines dispatch ShowAlpha
            // themselves.
            EventManager.dispatchEvent((int)UIFrameWork.SysEventID.SysID_ShowAlpha);
            //开始新游戏
            StartCoroutine(IenumNewGame());

        }
        else if (GConfig.Instance.dictSaveInfo[type].isNewChapter)
        {
            disableButton();
            //开始新章节
            StartCoroutine(IenumNewChapter());

        }
        else
        {
            disableButton();
            //加载
            StartCoroutine(IenumSaveGame());
        }
    }

    public void disableButton()
    {
        this.btnHeart.interactable = false;
        this.btnDel.interactable = false;
        this.btnLoad.interactable = false;
        this.btnNewGame.interactable = false;
    }
    public void enableButton()
    {
        this.btnHeart.interactable = true;
        this.btnLoad.interactable = true;
        this.btnNewGame.interactable = true;
        if (DWSceneManager.Instance.savetype == type && !DWSceneManager.Instance.isLogoScene)
        {
            this.btnDel.interactable = false;
        }
        else
        {
            this.btnDel.interactable = true;
        }
    }
    /// <summary>
    /// 点开始游戏按钮
    /// </summary>
    IEnumerator IenumNewGame()
    {
        // While a save is being written, the coroutine ends at once without loading, and the
        // buttons stay as disableButton left them.
        if (ResumeManager.Instance.isSaveing == false)
        {

            // This is raised before anything is cleared; nothing in this class lowers it again.
            ResumeManager.Instance.forbidSave = true;
            //清除道具
            ItemController itemController = EventManager.getController<ItemController>();
            if (itemController != null)
            {
                itemController.allclear(true);
            }
            CollectionManager.Instance.clearCollection();
            // The two-second wait counts scaled time, which loadSaveData set to 1 just before
            // starting this coroutine.
            yield return new WaitForSeconds(2);
            DWSceneManager.Instance.isResume = false;
            DWSceneManager.Instance.changeColorItem = false;
            DWSceneManager.Instance.isNewChapter = false;
            DWSceneManager.Instance.percent = 0f;
            AchieveManager.Instance.collectionDiaryList.Clear();
            DWSceneManager.Instance.loadScene(UIResourceDefine.SceneInBuild[SceneID.SceneID_Chapter0]);
            // savetype is assigned after loadScene is called, so anything loadScene does
            // synchronously still sees the previous save type.
            DWSceneManager.Instance.savetype = type;
            ViewManager.GetInstance().HideWindow(WindowID.WindowID_Load); //关掉载入



        }
    }
    IEnumerator IenumNewChapter()
    {
        if (ResumeManager.Instance.isSaveing == false)
        {
            ResumeManager.Instance.forbidSave = true;
            //清除道具
            ItemController itemController = EventManager.getController<ItemController>();
            if (itemController != null)
            {
                itemController.allclear(true);
            }
            CollectionManager.Instance.clearCollection();
            // The fade overlay is hidden and shown again 0.1 s later, followed by the same
            // two-second wait as a new game.
            EventManager.dispatchEvent((int)UIFrameWork.SysEventID.SysID_HideAlpha);
            yield return new WaitForSeconds(0.1f);
            EventManager.dispatchEvent((int)UIFrameWork.SysEventID.SysID_ShowAlpha);
            yield return new WaitForSeconds(2);
            DWSceneManager.Instance.isResume = false;
            // Unlike a new game, isNewChapter is set to true and the scene comes from the save
            // entry's name instead of chapter 0.
            DWSceneManager.Instance.isNewChapter = true;
            DWSceneManager.Instance.changeColorItem = false;
            AchieveManager.Instance.collectionDiaryList.Clear();
            DWSceneManager.Instance.percent = 0f;
            DWSceneManager.Instance.loadScene(GConfig.Instance.dictSaveInfo[type].name);
            DWSceneManager.Instance.savetype = type;
            ViewManager.GetInstance().HideWindow(WindowID.WindowID_Load);


        }
    }
    public void onDelete(UIButton obj)
    {
        if (GConfig.Instance.dictSaveInfo.ContainsKey(type))
        {
            // Only slots with an entry ask for confirmation; on an empty slot delete does nothing.
            // The answer arrives in OnMessageBoxResult.
            ViewManager.GetInstance().ShowMessageBox(LanguageManager.Instance.getLocalization(920), MessageBoxEnum.Style.OkAndCancel, OnMessageBoxResult);
        }
    }
    public void OnMessageBoxResult(MessageBoxEnum.Result result)
    {
        if (result == MessageBoxEnum.Result.Ok)
        {
            GConfig.Instance.dictSaveInfo.Remove(type);
            // setType redraws the slot as empty, and setIsEnable(false) then turns off the
            // animator and the delete button.
            setType(type);
            setIsEnable(false);

            // When the deleted slot was the last one played, both GConfig and the scene manager
            // reset their save type to NONE.
            if (type == GConfig.Instance.lastSceneType)
            {
                GConfig.Instance.lastSceneType = saveType.NONE;
                DWSceneManager.Instance.savetype = saveType.NONE;
            }
            // Removing from dictSaveInfo alone changes memory only; saveData writes the removal
            // out.
            GConfig.Instance.saveData();
        }
    }
    /// <summary>
    /// 保存的游戏
    /// </summary>
    /// <returns></returns>
    IEnumerator IenumSaveGame()
    {
        if (ResumeManager.Instance.isSaveing == false)
        {
            SaveInfo info = GConfig.Instance.getSaveInfo(type);
            ResumeManager.Instance.forbidSave = true;
            // A finished save is not loaded, meaning one whose scene is the last scene and whose
            // percent is at least 1.0. Instead a message is shown and the buttons are re-enabled.
            if (DWSceneManager.Instance.isLastScene(info.name) && info.percent >= 1.0f)
            {
                ViewManager.GetInstance().ShowMessageBox(LanguageManager.Instance.getLocalization(924), MessageBoxEnum.Style.Ok);
                enableButton();
                yield return null;
                yield break;
            }
            //清除道具
            ItemController itemController = EventManager.getController<ItemController>();
            if (itemController != null)
            {
                itemController.allclear(true);
            }
            CollectionManager.Instance.clearCollection();
            AchieveManager.Instance.collectionDiaryList.Clear();
            EventManager.dispatchEvent((int)UIFrameWork.SysEventID.SysID_HideAlpha);
            // The first-scene event carries null and "1" as parameters. The yield that follows
            // waits one frame before the fade is shown.
            EventManager.dispatchEvent((int)SceneEventID.SceneID_StartFirstScene, null, "1");
            yield return 0;
            EventManager.dispatchEvent((int)UIFrameWork.SysEventID.SysID_ShowAlpha);
            yield return new WaitForSeconds(2);
            ViewManager.GetInstance().showLoading();
            DWSceneManager.Instance.percent = 0f;

            // changeColorItem is cleared only when loading a different slot than the current one;
            // reloading the same slot keeps it.
            if (type != DWSceneManager.Instance.savetype)
                DWSceneManager.Instance.changeColorItem = false;

            // percent was zeroed just above, before the last scene recorded for this slot is
            // loaded.
            DWSceneManager.Instance.loadLastScene(type);
            ViewManager.GetInstance().HideWindow(WindowID.WindowID_Load);
        }
    }



}
