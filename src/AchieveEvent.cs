/*
 * Forwards only the first num clicks to the base event handler, and init restarts the count.
 */
using UnityEngine;
using Game;
using System;

public class AchieveEvent : FrameWork.BaseEvent
{
    public GateEvent gate;
    public GameObject colol;
    public LPBody dfa;
    public int num = 1;
    private int curNum = 0;
    protected override void onClick(params System.Object[] paramList)
    {
        // With num = 1, the first click passes and every later one is ignored.
        if (curNum < num)
        {
            curNum++;
            base.onClick(paramList);         
        }

    }

    protected override void init()
    {
        curNum = 0;
    }
}
