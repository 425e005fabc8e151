/*
 * Registers for three game events and switches on the renderers passed in each event's parameters.
 * Text and QTE events pass one renderer, and the liquid event passes two lists. It only enables
 * renderers and never disables them.
 */
using System.Collections.Generic;
using FrameWork;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Shows what a liquid trigger reveals: its text, its background and platforms, or its sprite.
    /// </summary>
    public class TriggerController : BaseController
    {
        public override List<int> EventList
        {
            get
            {
                List<int> list = new List<int>();
                list.Add((int)GameEvent.TEXT_SHOW);
                list.Add((int)GameEvent.LIQUID_SHOW);
                list.Add((int)GameEvent.ACTIVE_QTE);
                return list;
            }
        }

        public override void handleEvent(int eventID, params object[] paramList)
        {
            switch (eventID)
            {
                // TEXT_SHOW and ACTIVE_QTE share one path; paramList[0] must be a Renderer, or the
                // cast throws.
                case (int)GameEvent.TEXT_SHOW:
                case (int)GameEvent.ACTIVE_QTE:
                    ((Renderer)paramList[0]).enabled = true;
                    break;
                // Expects paramList[0] as a List<Renderer> and paramList[1] as a
                // List<MeshRenderer>; any other type makes the cast throw.
                case (int)GameEvent.LIQUID_SHOW:
                    foreach (Renderer render in (List<Renderer>)paramList[0])
                    {
                        render.enabled = true;
                    }
                    foreach (MeshRenderer render in (List<MeshRenderer>)paramList[1])
                    {
                        render.enabled = true;
                    }
                    break;
            }
        }
    }
}
