/*
 * Kinds of mini game; FC is the only kind listed.
 */
namespace Game
{
    public enum MiniGameType
    {
        FC
    }
}
