using FrameWork;

/// <summary>
/// Event ids of the ring game.
/// </summary>
public class Event_ID
{
    public const int openSlug = EventID.EV_RINGGAME_ACTIVE;
}
