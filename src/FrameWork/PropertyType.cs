namespace FrameWork
{
    /// <summary>
    /// What a scene's launcher enables when it starts: EnablePlayer is the FC host's PLAY_GAME, which with
    /// InputEnableType.Map shows the game menu; the other two have no listener.
    /// </summary>
    public enum PropertyType
    {
        EnablePlayer = Game.EventKey.PLAY_GAME,
        EnableNormalInput = 29,
        EnablePauseGame = 30
    }
}
