/*
 * Declares an empty MsgManager class with only a parameterless constructor.
 */
using UnityEngine;

namespace FrameWork
{
    public class MsgManager
    {
        public MsgManager()
        {

        }
    }
}
