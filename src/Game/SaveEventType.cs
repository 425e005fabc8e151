using FrameWork;

namespace Game
{
    /// <summary>
    /// The Mario Bros menu's restart and exit: the FC host's replay (with the game id) and exit.
    /// </summary>
    public class SaveEventType
    {
        public const int LOAD_MENU_DATA = EventKey.REPLAY_GAME;
        public const int SAVE_PROCESS = EventKey.EXIT_GAME;
    }
}
