/*
 * Sends the game's achievements to Steam: each Achievement member is named after its Steam
 * achievement, and OnGameStateChange, once the Steam session is initialised, unlocks the given one
 * and stores the stats.
 */
using Steamworks;
using UnityEngine;

namespace Steamworks
{
    /// <summary>
    /// The game's achievements under their Steam names; each value is the achievement's EventID.
    /// </summary>
    public enum Achievement
    {
        /// <summary>
        /// Only the member name reaches Steam, through ToString, so renaming a member changes which
        /// achievement is set; the number is never sent.
        /// </summary>
        USE_SMOKER = 20001,
        ACHIEVE_NONSMOKER = 20002,
        ACHIEVE_LOVE_EXERCISE = 20003,
        ACHIEVE_GIVE_UP_PORTAL = 20004,
        ACHIEVE_RESCUE_BOX = 20005,
        ACHIEVE_FLOWER = 20006,
        ACHIEVE_Pink_TOYCAR = 20007,
        ACHIEVE_DINO_EAT_FISH = 20008,
        ACHIEVE_RESCUE_FISH = 20009,
        ACHIEVE_BLUE_WHALE = 20010,
        ACHIEVE_LONG_SHAPE = 20011,
        ACHIEVE_PLAY_RING_GAME = 20012,
        ACHIEVE_STEAL_GAME_CURRENCY = 20013,
        ACHIEVE_USE_NAIL = 20014,
        ACHIEVE_NO_COPY_HOMEWORK = 20016,
        ACHIEVE_PLAY_FC_GAME = 20017,
        ACHIEVE_NO_RING_GAME = 20018,
        ACHIEVE_COPY_HOMEWORK = 20020,
        ACHIEVE_DRAGON_EGG_HEART = 20021,
        ACHIEVE_FISH_IN_HEART = 20022,
        ACHIEVE_COLLECTIONDIARY_1 = 20023,
        ACHIEVE_COLLECTIONDIARY_2 = 20024,
        ACHIEVE_COLLECTIONDIARY_3 = 20025,
        ACHIEVE_COLLECTIONDIARY = 20026,
        ACHIEVE_DIFFICULT_CHALLENGES = 20027,
        ACHIEVE_GOLD_FC_GAME = 20028,
        ACHIEVE_TETRIS_FC_GAME = 20029,
        ACHIEVE_MARIOBROS_FC_GAME = 20030,
        ACHIEVE_BALLOONFIGHT_FC_GAME = 20031,
        ACHIEVE_TWINBEE_FC_GAME = 20032,
        ACHIEVE_FC_GAME = 20033
    }
}

/// <summary>
/// Hands the achievements the game awards to Steam.
/// </summary>
public class SteamStatsAndAchievements : MonoBehaviour
{
    public void OnGameStateChange(Achievement achievement)
    {
        // Without an initialised session the award is dropped, not queued, so it is not sent
        // later.
        if (!SteamManager.Initialized)
        {
            return;
        }
        // SetAchievement only marks it in the local stats, and StoreStats then uploads them, so an
        // award needs both calls in this order.
        SteamUserStats.SetAchievement(achievement.ToString());
        SteamUserStats.StoreStats();
    }
}
