namespace Game
{
    /// <summary>
    /// How an FC game is played: a menu mode (SINGLE, MULTI) or the side of one board (PLAYER01, PLAYER02).
    /// </summary>
    public enum PlayType
    {
        Edit,
        SINGLE,
        MULTI,
        PLAYER01,
        PLAYER02
    }
}
