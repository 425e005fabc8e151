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
        INSIDE_MASK = EventID.EV_CAMERA_CLEARSTATE,

        // Achievements: each name takes one EventID achievement id, the one AchieveView saves under it.
        // Set by the code: the toy car, the rescue zone, the dino egg heart, the sound detector (20014),
        // the fish in the heart (20022), the long shape (20011, from SimpleTetris), the diaries and the FC
        // games. A revoking event takes an id outside defaultachieveList.
        DOUBT_ACHEIVE = EventID.ACHIEVE_NONSMOKER,
        GESTURE_ACHEIVE = EventID.USE_SMOKER,
        SHOCKBALL_ACHEIVE = EventID.ACHIEVE_FLOWER,
        BUTTETFLY_ACHEIVE = EventID.ACHIEVE_LOVE_EXERCISE,
        DINOSAUR_ACHEIVE = EventID.ACHIEVE_Pink_TOYCAR,
        ACORN_ACHEIVE = EventID.ACHIEVE_LONG_SHAPE,
        TEARRING_ACHEIVE = EventID.ACHIEVE_PLAY_RING_GAME,
        LISTEN_ACHEIVE = EventID.ACHIEVE_USE_NAIL,
        EYES_ACHEIVE = EventID.ACHIEVE_DINO_EAT_FISH,
        DOUBTEND_ACHEIVE = EventID.ACHIEVE_RESCUE_FISH,
        PREVIEWEND_ACHEIVE = EventID.ACHIEVE_GIVE_UP_PORTAL,
        DINO_EGG_ENTER_PORTAL = EventID.ACHIEVE_STEAL_GAME_CURRENCY,
        CHECK_PART_EXIST = EventID.ACHIEVE_RESCUE_BOX,
        COLLECT_BALLOON = EventID.ACHIEVE_PLAY_FC_GAME,
        EXPLORE_END_ACHEIVE = EventID.ACHIEVE_DIFFICULT_CHALLENGES,
        FIND_SECRET_ROOM_ACHEIVE = EventID.ACHIEVE_NO_COPY_HOMEWORK,
        FIND_SECRET_ROOM_END = EventID.ACHIEVE_NO_RING_GAME,
        COLLECT_ALL_ACORN = EventID.ACHIEVE_BLUE_WHALE,
        FIND_SCIENCE_EGG = EventID.ACHIEVE_FISH_IN_HEART,
        FIND_SCIENCE_ROOM_ACHEIVE = EventID.ACHIEVE_COPY_HOMEWORK,
        FIND_ALCHEMY = EventID.ACHIEVE_DRAGON_EGG_HEART,
        COLLECTION_CHAPTER1_DIARY = EventID.ACHIEVE_COLLECTIONDIARY_1,
        COLLECTION_CHAPTER2_DIARY = EventID.ACHIEVE_COLLECTIONDIARY_2,
        COLLECTION_CHAPTER3_DIARY = EventID.ACHIEVE_COLLECTIONDIARY_3,
        COLLECTION_DIARY_ACHEIVE = EventID.ACHIEVE_COLLECTIONDIARY,
        CHECK_FC_GAME_EXIST = EventID.ACHIEVE_GOLD_FC_GAME,
        FINISH_GAME = EventID.ACHIEVE_TETRIS_FC_GAME,
        FINISH_GAME_MARIOBROS = EventID.ACHIEVE_MARIOBROS_FC_GAME,
        FINISH_GAME_HUASHITONGFENG = EventID.ACHIEVE_BALLOONFIGHT_FC_GAME,
        FINISH_GAME_RABBIT = EventID.ACHIEVE_TWINBEE_FC_GAME,
        COLLECTION_DIARY = EventID.ACHIEVE_FC_GAME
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
