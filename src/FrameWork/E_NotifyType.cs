namespace FrameWork
{
    /// <summary>
    /// How BaseEvent notifies: events only, the command only, or the command and then the events.
    /// </summary>
    public enum E_NotifyType
    {
        Event = 0,
        CmdEvent = 1,
        CommandEvent = 2,
        Command = CmdEvent
    }
}
