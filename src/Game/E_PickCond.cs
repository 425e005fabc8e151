namespace Game
{
    /// <summary>
    /// What must happen before an item can be picked up.
    /// </summary>
    public enum E_PickCond
    {
        NONE,
        COLLIDER,
        COLLIDER_ANIM,
        TRIGGER,
        ANIMATOR,
        BG_SHOW
    }

    /// <summary>
    /// What a place spot does with the item used on it.
    /// </summary>
    public enum E_PlaceAction
    {
        DESTROY,
        PLACE_POS,
        PLAY_ANIM
    }
}
