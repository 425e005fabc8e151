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
        public const int PLAY_GAME = EventID.EV_PLAY_GAME;
        public const int EXIT_GAME = EventID.EV_END_GAME;
        public const int GAME_WIN_OVER = EventID.EV_FCGAME_GAMEOVER;
        public const int REPLAY_GAME = EventID.EV_REPLAY_GAME;
        public const int PLAYER_GAMEOVER = EventID.EV_FINSH_PLAY_TETRIS;
        public const int START_GAME_PHASE = 645;
        public const int DESTROY_TIPS = 646;
        public const int SHOW_GAMEBOY = 647;
        public const int BODY_STOP_KINEMATIC = 648;
        public const int BODY_ACTIVE = 649;
    }

    /// <summary>
    /// Camera transitions that items ask for.
    /// </summary>
    public enum CVS_TRAN
    {
        CVS_SLEEP_TRAN = 517,
        CVS_SHARP_TRAN = 518,
        CVS_TRAN_BEFORE_TETRIS = 519,
        CVS_TRAN_AFTER_TETRIS = 520
    }

    /// <summary>
    /// The game's own system events; not UnityEngine.EventSystems.
    /// </summary>
    public enum EventSystem
    {
        MAIN_CONTROLER_LOCK = 26,
        ON_RESTART = EventKey.REPLAY_GAME,
        ON_QUIT_GAME = EventKey.EXIT_GAME,
        ON_SAVE_CONFIG = EventID.EV_HIDE_ITEM,
        ON_CLEAR_CACHE = EventID.EV_CAMER_RESUME
    }
}
