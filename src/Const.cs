using FrameWork;

/// <summary>
/// Event ids of the Balloon Fight game, under the EventID that each one's payload matches.
/// </summary>
public class Const
{
    public const int E_WATER_FALLING_WHILE_PLAYING = EventID.EV_BALLOON_FIGHT_BOMB;
    public const int E_GAME_OVER = EventID.EV_BALLOON_FIGHT_GAMEOVER;
    public const int E_BALLOONFIGHT_BROKEN = EventID.EV_BALLOON_DESTROY_BOWL;
    public const int E_WRONG_TIME_OUT = EventID.EV_FC_WRONG_TAG;
    public const int E_GAME_RESULT = EventID.EV_FCGAME_GAMEOVER;
    public const int E_CLOSE_GAME = EventID.EV_END_GAME;
    public const int E_RELOAD_GAME = EventID.EV_REPLAY_GAME;
    public const int E_LOAD_LEVEL = EventID.EV_HIDE_ITEM;
}
