/*
 * Two tip kinds, Tip and Achieve, numbered zero and one.
 */
namespace Game
{
    public enum AchieveTipType
    {
        Tip,
        Achieve
    }
}
