namespace UIFrameWork
{
    /// <summary>
    /// The screen fade that the load screen asks for before a scene change; nothing listens yet.
    /// </summary>
    public enum SysEventID
    {
        SysID_ShowAlpha = 37,
        SysID_HideAlpha = 38
    }
}
