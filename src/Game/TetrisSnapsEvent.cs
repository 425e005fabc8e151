namespace Game
{
    /// <summary>
    /// Sound snapshots of the FC menus (BootStrap.playSnapEvent: 0 pc, 1 tv, 2 game), and the game ids their
    /// restarts hand to the host.
    /// </summary>
    public enum TetrisSnapsEvent
    {
        TETRISOUT = 0,
        PAUSEIN = 1,
        PAUSEOUT = 2,
        RESTART = Constant.ITEM_TETRIS_GAME,
        GAMETWINBEERESTART = Constant.ITEM_TWINBEE_GAME
    }
}
