using System;

namespace Game
{
    public enum E_TriggerType
    {
        GATE_TRIGGER,
        TEXT_TRIGGER,
        BG_TRIGGER,
        SPRITE_TRIGGER
    }

    /// <summary>
    /// The state of a liquid trigger that a save keeps.
    /// </summary>
    [Serializable]
    public class TriggerData
    {
        public int id;
        public bool isShow;
        public bool checkTrigger;
        public bool IsResumeActive;
    }
}
