/*
 * Countdown display. init finds a Text or TextMesh, shows the full time, and starts counting if
 * awakePlay is set. A coroutine subtracts one each second and redraws, and at zero it dispatches
 * COUNT_DOWN_END and stops. COUNT_DOWN_BEGIN and EV_STOP_TIMER events start and stop the count
 * through handleEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using FrameWork;


namespace FrameWork
{
/// <summary>
/// 倒计时
/// </summary>
public class Ticker : BaseEntity
{
    public int seconds = 300;
    public Color color = Color.white;
    public bool awakePlay = false; //是否初始化播放
    public bool showMinute = true; //是否显示分钟
    private Text _text;
    private TextMesh _mesh;
    private int _countDown;
    private int _totalSecond; //倒计时的总秒数


    public override void init()
    {
        _text = MonoExtension.Get<UnityEngine.UI.Text>(this);
        _mesh = MonoExtension.Get<UnityEngine.TextMesh>(this);
        // Returning here skips reset, so nothing is drawn and awakePlay is ignored.
        if (_text == null && _mesh == null)
        {
            Debug.LogError("倒计时脚本需要挂text或者textMesh脚本");
            return;
        }
        reset();
        if (awakePlay)
        {
            controlTimer(true);
        }
    }

    /// <summary>
    /// 初始化倒计时相关参数
    /// </summary>
    void reset()
    {
        _countDown = seconds;
        // Only reset restores _countDown. controlTimer(true) resumes from the current value, so a
        // restart after reaching zero dispatches COUNT_DOWN_END again one second later.
        StopAllCoroutines();
        showTime();
    }

    /// <summary>
    /// 控制倒计时
    /// </summary>
    /// <param name="start"></param>
    public void controlTimer(bool start)
    {
        if (start)
        {
            // Stopping first keeps a single counter running, so repeated start events don't make
            // it tick faster.
            StopAllCoroutines();
            StartCoroutine(beginCounter());
        }
        else
        {
            StopAllCoroutines();
        }
    }

    IEnumerator beginCounter()
    {
        while (true)
        {
            // Waits in scaled time, so Time.timeScale changes the pace.
            yield return new WaitForSeconds(1);
            _countDown--;
            if (_countDown <= 0)
            {
                _countDown = 0;
            }
            showTime();
            if (_countDown <= 0)
            {
                // 截止时间到，派发事件
                EventManager.dispatchEvent(EventID.COUNT_DOWN_END);
                StopAllCoroutines();
                break;
            }
            
        }
    }

    void showTime()
    {
        // Example: 125 gives 2 and 5, shown as "2 : 05", or just "05" when showMinute is off. This
        // local seconds hides the field.
        int minutes = _countDown / 60;
        int seconds = _countDown % 60;

        if (_text != null)
        {
            _text.color = color;
            if (showMinute)
            {
                _text.text = minutes + " : " + (string.Format("{0:D2}", seconds));
            }
            else
            {
                _text.text = string.Format("{0:D2}", seconds);
            }
        }

        if (_mesh != null)
        {
            _mesh.color = color;
            if (showMinute)
            {
                _mesh.text = minutes + " : " + (string.Format("{0:D2}", seconds));
            }
            else
            {
                _mesh.text = string.Format("{0:D2}", seconds);
            }
        }
    }

    #region 事件响应

    /// <summary>
    /// Builds a new list on each access. COUNT_DOWN_BEGIN starts the count and EV_STOP_TIMER stops
    /// it, matching handleEvent.
    /// </summary>
    public override List<int> EventList
    {
        get
        {
            List<int> eventList = new List<int>();
            eventList.Add(EventID.COUNT_DOWN_BEGIN);
            eventList.Add(EventID.EV_STOP_TIMER);
            return eventList;
        }
    }

    public override void handleEvent(int eventID, params object[] paramList)
    {
        if (eventID == EventID.COUNT_DOWN_BEGIN)
        {
            //开始计数
            controlTimer(true);
        }
        else if (eventID == EventID.EV_STOP_TIMER)
        {
            //停止计数
            controlTimer(false);
        }
    }

    #endregion
}
}
