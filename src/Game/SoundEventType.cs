using FrameWork;

namespace Game
{
    /// <summary>
    /// What the Mario Bros menu's exit sends after the exit: the item bar shown again and the camera resumed.
    /// </summary>
    public class SoundEventType
    {
        public const int BGM = EventID.EV_HIDE_ITEM;
        public const int STOP_LOOP_SOUND = EventID.EV_CAMER_RESUME;
    }
}
