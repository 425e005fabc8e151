using FrameWork;

namespace Game
{
    /// <summary>
    /// Game events, cast to int. Each value is the EventID that the event's meaning and payload
    /// match, so scenes that store the EventID ints reach the same handlers.
    /// </summary>
    public enum GameEvent
    {
        LIQUID_SHOW = EventID.EV_SHOW_BG,
        ACTIVE_QTE = EventID.EV_SHOW_SPITE,
        TEXT_SHOW = EventID.EV_SHOW_TEXT,
        CAMERA_LOGO = EventID.EV_CAMERA_LOGOING,
        CAMERA_MASK = EventID.EV_CAMERA_MASK,
        CAMERA_GUIDE = EventID.EV_CAMERA_GUIDEING,
        CAMERA_END_IDLE = EventID.EV_CAMERA_ENDING,
        CAMERA_STATE_CHANGE = EventID.EV_CAMERA_SET_STATE,
        GAME_OVER = EventID.EV_CAMER_PAUSE,
        GAME_TO_CONTINUE = EventID.EV_CAMER_RESUME,
        CHECK_POINT_TOUCH = EventID.EV_CAMERA_MOVE,
        CAMERA_MOVE = EventID.EV_CAMERA_PARAMETER,
        CAMERA_FOCUS = EventID.EV_CAMERA_MAINZONE,
        OUTSIDE_MASK = EventID.EV_CAMERA_INMASK,
        INSIDE_MASK = EventID.EV_CAMERA_CLEARSTATE
    }

    /// <summary>
    /// Ids of the save events, compared with the int ids a scene's triggers hold.
    /// </summary>
    public class GameEventID
    {
        public const int GameEvent_SceneSave = EventID.EV_RESUME_SCENE;
        public const int GameEvent_SavePortal = EventID.EV_RESUME_PORTAL;
        public const int GameEvent_SetResume = 24;
        public const int GameEvent_ClearHintInfo = 25;
    }
}
