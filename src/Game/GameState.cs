using FrameWork;

namespace Game
{
    /// <summary>
    /// Game-state events of the props and mini games, under the EventID that each one's payload matches.
    /// </summary>
    public enum GameState
    {
        GAME_OVER = EventID.EV_MARIOBROS_GAMEOVER,
        ANIMATION_OVER = EventID.EV_MARIOBROS_DESTROY_SLIME,
        GAME_TRIGGER_STATE = EventID.ACHIEVE_Pink_TOYCAR,
        GAME_EXIT = EventID.EV_PLAY_TETRIS,
        GAME_STOP = EventID.EV_FINSH_PLAY_TETRIS,
        GAME_EXIT_TRIGGER = 628,
        GAME_FC_LONG_SHAPE_ENTRY = EventID.ACHIEVE_LONG_SHAPE
    }
}
