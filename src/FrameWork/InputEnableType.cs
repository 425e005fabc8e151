namespace FrameWork
{
    /// <summary>
    /// The input set that PropertyType.EnablePlayer switches to; Map is the FC game menu (its item id).
    /// </summary>
    public enum InputEnableType
    {
        Map = Game.Constant.ITEM_FC_GAME_MENU
    }
}
