/*
 * Caps how many clicks reach the base event handler at num by counting them in curNum, which init
 * resets to zero.
 */
using UnityEngine;
using System;

namespace Game
{
    public class MulEvent : FrameWork.BaseEvent
    {
        public int num = 1;
        private int curNum = 0;
        protected override void onClick(params System.Object[] paramList)
        {
            // A num of zero or less blocks every click, since curNum starts at zero.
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
} 
