namespace Game
{
    /// <summary>
    /// The piece the GameBoy prop plays: the default one, or the long shape once it has been put in.
    /// </summary>
    public enum TetrisType
    {
        GUAIZI,
        LONG
    }
}
