namespace Game
{
    /// <summary>
    /// Particle systems by use: SHOW is the ordinary visible liquid that the Mario Bros pipes carry.
    /// </summary>
    public enum PolyID
    {
        SHOW = 1
    }
}
