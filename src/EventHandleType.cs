namespace AssemblyCSharp
{
    /// <summary>
    /// Events of the pause menu: the menu closed, the click filter switched, the level or game
    /// state left, the game continued after a restart. Nothing listens to them.
    /// </summary>
    public enum EventHandleType
    {
        EventHandleType_UIChange = 32,
        EventHandleType_FilterChange = 33,
        EventHandleType_GameLvelChange = 34,
        EventHandleType_GameStateChange = 35,
        TaskMissionType_ContinueGame = 36
    }
}
