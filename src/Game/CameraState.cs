namespace Game
{
    /// <summary>
    /// The camera's states; ToString names the FSM paths of CameraView.
    /// </summary>
    public enum CameraState
    {
        NONE,
        DEFAULT,
        LOGOING,
        MASK,
        MOVE,
        ENDING,
        INMASK,
        OUTMASK,
        GUIDEING,
        PLACE_ITEM
    }

    /// <summary>
    /// The camera data that CameraView.Tostring(int) writes.
    /// </summary>
    public enum CameraViewType
    {
        ViewType_main = 0,
        ViewType_camerA = 1,
        ViewType_temp2 = 2
    }
}
