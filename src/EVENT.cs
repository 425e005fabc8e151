/*
 * Gives the Twinbee game's events short names, each equal to one EventID constant.
 */
using FrameWork;

/// <summary>
/// Event ids of the Twinbee game, under the EventID that each one's payload matches.
/// </summary>
public class EVENT
{
    public const int Twinbee_createBell = EventID.EV_TWINBEE_GENERATE_BELL;
    public const int Twinbee_shotThunder = EventID.EV_TWINBEE_SHOT_THUNDER;
    public const int Twinbee_hitYellowstone = EventID.EV_TWINBEE_UPGRADE_SHOT_LV;
    public const int Twinbee_hitGreenstone = EventID.EV_TWINBEE_UPGRADE_MOVE_LV;
    public const int Twinbee_result = EventID.EV_TWINBEE_GAMEOVER;
    public const int Twinbee_destroyThunder = EventID.EV_TWINBEE_DESTROY_THUNDER;
    public const int Twinbee_destroyBell = EventID.EV_TWINBEE_DESTROY_BELL;
    public const int Twinbee_destroyCloud = EventID.EV_TWINBEE_DESTROY_CLOUD;
    /// <summary>
    /// Twinbee_shotWrong has the same value as Const.E_WRONG_TIME_OUT, and Game_stopTiming the same
    /// as Const.E_GAME_RESULT, so these ids do not tell the two games apart.
    /// </summary>
    public const int Twinbee_shotWrong = EventID.EV_FC_WRONG_TAG;
    public const int Game_stopTiming = EventID.EV_FCGAME_GAMEOVER;
    /// <summary>
    /// These three equal Const's E_LOAD_LEVEL, E_CLOSE_GAME and E_RELOAD_GAME.
    /// </summary>
    public const int FcGame_isWin = EventID.EV_HIDE_ITEM;
    public const int FcGame_claimReward = EventID.EV_END_GAME;
    public const int FcGame_replay = EventID.EV_REPLAY_GAME;
}
