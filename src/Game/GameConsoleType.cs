namespace Game
{
    /// <summary>
    /// Consoles of the extra games window and the FC games; a game's value is its item id (Constant.ITEM_*_GAME).
    /// </summary>
    public enum GameConsoleType
    {
        FC = 0,
        MD = 1,
        SFC = 2,
        Tetirs = Constant.ITEM_TETRIS_GAME,
        Mario = Constant.ITEM_MARIOBROS_GAME,
        BalloonFight = Constant.ITEM_BALLOONFIGHT_GAME,
        TwinBee = Constant.ITEM_TWINBEE_GAME
    }
}
