namespace UIFrameWork
{
    /// <summary>
    /// Sent by the load screen before a saved game is loaded; nothing listens yet.
    /// </summary>
    public enum SceneEventID
    {
        SceneID_StartFirstScene = 31
    }
}
