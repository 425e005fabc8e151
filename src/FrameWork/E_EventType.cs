/*
 * One event kind, Click, with value zero; no other kinds are declared.
 */
namespace FrameWork
{
    public enum E_EventType
    {
        Click = 0
    }
}
