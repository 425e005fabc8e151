/*
 * Queues achievement ids and shows them one at a time as a pop-up. showAchievement enqueues an id,
 * Update starts the next entry whenever nothing is playing, and a callback registered with
 * Timer.create hides the pop-up and clears isPlaying. CheckAchievementEnd stores a callback that
 * fires with its event id once the queue is empty and no pop-up is showing, which can be right
 * away.
 */
using UnityEngine;
using System.Collections;
using FrameWork;
using System.Collections.Generic;
using UnityEngine.UI;

public class AchieveEffectManager : MonoBehaviour
{
    public delegate void AchieveAnimEndDelegate(int EventId);

    public float oneShotTime = 5.50f;

	/// <summary>
	/// Set in Awake, so getInstance returns null before any instance has awoken, and the most
	/// recently awakened instance afterwards.
	/// </summary>
	private static AchieveEffectManager _instance;
    Queue<int> achieveList = new Queue<int>();
    GameObject achieveObj = null;
    AchieveAnimEndDelegate animCallback=null;
    bool isPlaying = false;
	int evId;

	void Awake ()
	{
		_instance = this;
        achieveObj = this.transform.FindChild("Achivement").gameObject;
        achieveObj.SetActive(false);
        init();
	}

	void init()
	{
	    achieveList.Clear();
	}
	public static AchieveEffectManager getInstance()
	{
		return _instance;
	}

	public void showAchievement(int achievementId)
	{
		achieveList.Enqueue(achievementId);
	}

	public void CheckAchievementEnd(AchieveAnimEndDelegate callback,int EventId)
	{
        animCallback = callback;
		evId = EventId;
	    checkEnd();
	}

	void Update ()
    {
        if (isPlaying) return;
        if (achieveList.Count <= 0) return;
        int achid = achieveList.Dequeue();
         showAchieveAnim(achid);
	}

    void showAchieveAnim(int id)
    {
        // The id doubles as the localization key for the displayed name, so a missing key shows an
        // empty string.
        Text achieveName = achieveObj.transform.FindChild("achiveName").GetComponent<Text>();
        achieveName.text  = Singleton<LanguageManager>.Instance.getLocalization(id);

        achieveObj.SetActive(true);
        isPlaying = true;
        Timer.create(() =>
        {
            isPlaying = false;
            achieveObj.SetActive(false);
            checkEnd();
        }, oneShotTime, true, 1);
    }

    void checkEnd()
    {
        if (achieveList.Count <= 0 && !isPlaying)
        {
            Debug.Log("End");
            // The callback fires once; a later pop-up needs a new CheckAchievementEnd.
            AchieveAnimEndDelegate callback = animCallback;
            animCallback = null;
            if (callback != null)
                callback(evId);
        }
    }
}
