namespace Game
{
    /// <summary>
    /// Layout of the Tetris menu: START and NEWGAME before a game, PAUSE while one runs.
    /// </summary>
    public enum TerisUIType
    {
        START,
        NEWGAME,
        PAUSE
    }
}
