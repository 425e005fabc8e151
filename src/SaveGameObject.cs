/*
 * Restores a resumed scene from ResumeManager in Start and does nothing unless DWSceneManager
 * reports a resume. Saved gates are reopened, listed sprites get their saved colour and
 * visibility, the ladle gets its saved active state, and the fish and each saved object are
 * replaced by copies at their saved positions. copyObj makes each replacement: it clones the
 * object, re-creates its LP body on the clone and destroys the original.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;
using Game;


/// <summary>
/// playerprefs数据结构
/// GateName//关键字Gate状态
/// ShowName//关键字Show状态
/// Ladle//是否能拖动纸湾下水车状态
/// FishPositionX/Y/Z//鱼的位置
/// FishSpriteActive//鱼是否打开
/// </summary>
public class SaveGameObject : MonoBehaviour
{
    /// <summary>
    /// 需要保存的gameobject 
    /// </summary>
    public List<GameObject> saveObjList;
    public List<GateEvent> saveGateList;
    public List<SpriteRenderer> savaShowList;
    public Ladle saveLadle;
    public Fish saveFish;
    private LPManager lpMan;
    public GameObject toyCar;
    // Use this for initialization
    void Start()
    {
        // lpMan must be set before the copies below, because copyObj skips the LP body work
        // without it.
        lpMan = ABootStrap.GetInstance<BootStrap>().LpManager;
        if (DWSceneManager.Instance.isResume)
        {
            #region gateevent
            if (saveGateList != null && saveGateList.Count > 0)
            {
                for (int i = 0; i < saveGateList.Count; i++)
                {
                    bool isResumeOpen = ResumeManager.Instance.getGateState(saveGateList[i].name);
                    // Only open gates are applied; a gate saved closed keeps the state the scene
                    // gives it.
                    if (isResumeOpen)
                    {
                        saveGateList[i].activeClick(true);
                    }

                }
            }
            #endregion
            #region showevent
            if (savaShowList != null && savaShowList.Count > 0)
            {
                for (int i = 0; i < savaShowList.Count; i++)
                {
                    bool isResumeOpen = ResumeManager.Instance.getShowState(savaShowList[i].name);
                    // Both branches apply the saved colour; they differ only in whether the
                    // GameObject is active.
                    if (isResumeOpen)
                    {
                        Color col = ResumeManager.Instance.getShowColorState(savaShowList[i].name);
                        savaShowList[i].gameObject.SetActive(true);
                        savaShowList[i].color = col;
                        if (savaShowList[i].material)
                            savaShowList[i].material.color = col;
                    }
                    else
                    {
                        Color col = ResumeManager.Instance.getShowColorState(savaShowList[i].name);
                        savaShowList[i].gameObject.SetActive(false);
                        savaShowList[i].color = col;
                        if (savaShowList[i].material)
                            savaShowList[i].material.color = col;
                    }
                }
            }
            #endregion
            #region ladle状态
            if (saveLadle != null)
            {
                bool isResumeActive = ResumeManager.Instance.getLadleState();
                saveLadle.setActive(isResumeActive);
            }
            #endregion
            #region fish状态
            if (saveFish)
            {
                Vector3 lastFishPos = ResumeManager.Instance.getFishPos();
                // A zero position counts as nothing saved, so the fish is then left where the
                // scene placed it.
                if (lastFishPos != Vector3.zero)
                {
                    saveFish = copyObj(saveFish.gameObject, lastFishPos).GetComponent<Fish>();
                    // setFishState takes isAlive, so the saved state is negated: a saved true
                    // restores a dead fish.
                    bool isActive = !ResumeManager.Instance.getFishState();
                    saveFish.setFishState(isActive);
                }

            }
            #endregion
            #region gameobject状态
            if (saveObjList != null && saveObjList.Count > 0)
            {
                for (int i = 0; i < saveObjList.Count; i++)
                {
                    var obj = saveObjList[i];
                    Vector3 lastpos = ResumeManager.Instance.getGameObjPos(obj.name);
                    if (lastpos != Vector3.zero)
                    {
                        // The slot is replaced because copyObj destroys the original object.
                        saveObjList[i] = copyObj(obj, lastpos);
                    }
                }
            }
            #endregion
        }
    }
    public GameObject copyObj(GameObject v, Vector3 pos)
    {
        GameObject copy = Instantiate(v.gameObject);
        copy.transform.SetParent(v.transform.parent);
        copy.name = v.name;
        copy.transform.position = pos;
        copy.transform.localScale = v.transform.localScale;
        // An existing MeshRenderer is enabled on the clone, even if the original's was off.
        if (copy.GetComponent<MeshRenderer>())
            copy.GetComponent<MeshRenderer>().enabled = true;
        // This runs only when the original has an LPBody and lpMan is known. The clone's body is
        // marked uninitialised and initialised with lpMan, and the original's fixture and body are
        // deleted before its GameObject is destroyed.
        var body = v.GetComponent<LPBody>();
        if (body != null && lpMan)
        {
            var newbody = copy.GetComponent<LPBody>();
            newbody.Initialised = false;
            newbody.Initialise(lpMan);
            var lpshape = v.GetComponent<LPFixture>();
            if (lpshape)
            {
                lpshape.Delete();
            }
            v.GetComponent<LPBody>().Delete();
        }
        Destroy(v.gameObject);
        return copy;
    }

    void Update()
    {
    }
}
