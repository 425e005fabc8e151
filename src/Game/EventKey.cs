using FrameWork;

namespace Game
{
    /// <summary>
    /// Event ids of the collection and the FC games, under the EventID that each one's meaning and
    /// payload match.
    /// </summary>
    public class EventKey
    {
        public const int CLICK_OTHER_SLOT = EventID.EV_COLLECTION_INFOMATION;
        public const int SHOW_RESET_TRIGGER = 27;
        public const int HIDE_RESET_TRIGGER = 28;
    }

    /// <summary>
    /// Camera transitions that items ask for.
    /// </summary>
    public enum CVS_TRAN
    {
        CVS_SLEEP_TRAN = 517,
        CVS_SHARP_TRAN = 518
    }

    /// <summary>
    /// The game's own system events; not UnityEngine.EventSystems.
    /// </summary>
    public enum EventSystem
    {
        MAIN_CONTROLER_LOCK = 26
    }
}
