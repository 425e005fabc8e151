/*
 * Tracks awarded achievements against a fixed allowlist of ids. Each new award is announced
 * through NotificationCenter and forwarded to a SteamStatsAndAchievements component found in the
 * scene. saveAchieve is the full award path, while addAchieve only records an id.
 * defaultachieveList defines what can be awarded, and clear rebuilds it without touching ids
 * already awarded.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;
using Steamworks;
using LitJson;
public class AchieveManager : Singleton<AchieveManager>
{
    /// <summary>
    /// Ids already awarded; each appears at most once because both methods that add to it check
    /// Contains first.
    /// </summary>
    public List<int> achieveList;
    public List<int> defaultachieveList;


    public List<int> collectionDiaryList;

    public List<int> fcGameList;
   
    protected AchieveManager()
    {
       init();
    }
    public void init()
    {
        achieveList = new List<int>();
        defaultachieveList = new List<int>();
        collectionDiaryList = new List<int>();

        fcGameList = new List<int>(); 
        initAchieve();
    }

    /// <summary>
    /// Only ids in this list can be awarded through saveAchieve; removeAchieve takes an id out so
    /// it can no longer be awarded.
    /// </summary>
    public void initAchieve()
    {
        defaultachieveList.Add(20002);
        defaultachieveList.Add(20003);
        defaultachieveList.Add(20004);

        defaultachieveList.Add(20027);
        defaultachieveList.Add(20005);
        defaultachieveList.Add(20006);
        defaultachieveList.Add(20007);
        defaultachieveList.Add(20008);
        defaultachieveList.Add(20009);
        defaultachieveList.Add(20011);
        defaultachieveList.Add(20012);
        defaultachieveList.Add(20013);
        defaultachieveList.Add(20014);
        defaultachieveList.Add(20016);
        defaultachieveList.Add(20017);
      
        defaultachieveList.Add(20021);
        defaultachieveList.Add(20022);
        defaultachieveList.Add(20023);
        defaultachieveList.Add(20024);
        defaultachieveList.Add(20025);
        defaultachieveList.Add(20026);
        defaultachieveList.Add(20028);
        defaultachieveList.Add(20033);
    }

    public void clear()
    {
        defaultachieveList.Clear();
        initAchieve();
    }

    public void removeAchieve(int id)
    {
        if (defaultachieveList.Contains(id))
        {
            defaultachieveList.Remove(id);
        }
    }

    /// <summary>
    /// Records an id without the allowlist check, the notification or the Steam update that
    /// saveAchieve performs.
    /// </summary>
    public void addAchieve(int achieveid)
    {
        if (!achieveList.Contains(achieveid))
        {
            achieveList.Add(achieveid);
        }
    }

    // 当达成所有成就的时候才调用
    public void onAchieveFinsh()
    {

        foreach (var id in achieveList)
        {
            NotificationCenter.DefaultCenter().PostNotification("ResumeAchieveColor", id);
        }
    }

    //保存成就
    public void saveAchieve(int id)
    {
        int achieveId = id;
        // Both conditions must hold: a second saveAchieve(20005) finds the id in achieveList and
        // does nothing, and saveAchieve(20001) is ignored because 20001 is not in
        // defaultachieveList.
        if (!achieveList.Contains(achieveId) && defaultachieveList.Contains(achieveId))
        {
            // 播放成就动画
            Debug.Log("成就达成 = " + achieveId);
            achieveList.Add(achieveId);
            NotificationCenter.DefaultCenter().PostNotification("OnAchieveColor", achieveId);
            // Id 20033 also queues a pop-up that uses localization key 217.
            if (achieveId == 20033)
            {
                AchieveEffectManager.getInstance().showAchievement(217);
            }

            setToSteam(achieveId);
        }
    }

    public bool checkAchieve(int id)
    {
        return achieveList.Contains(id);
    }
    // steam
    private SteamStatsAndAchievements m_StatsAndAchievements;
  
    public void onSteamState()
    {
        m_StatsAndAchievements = GameObject.FindObjectOfType<SteamStatsAndAchievements>();
    }
    /// <summary>
    /// Looks up the Steam component on first use and again whenever the cached reference is null;
    /// if none is found, the award stays recorded locally only.
    /// </summary>
    public void setToSteam(int id)
    {
        if (m_StatsAndAchievements == null)
        {
            onSteamState();
        }

        if (m_StatsAndAchievements)
        {
            // The int id is cast straight to the Achievement enum, so that enum's numeric values
            // decide which Steam achievement each id reaches.
            m_StatsAndAchievements.OnGameStateChange((Achievement)id);
        }
    }
}
