/*
 * A three-valued state: NONE, TRANSA or TRANSB.
 */
namespace Game
{
    public enum TransState
    {
        NONE,
        TRANSA,
        TRANSB
    }
}
