// Plug-in stand-in: Steamworks.NET's entry points, as the game's scripts call them. It stands for a running Steam
// client: SteamAPI.Init succeeds, the game's language is English, and user stats and achievements are kept in memory.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        internal static bool initialized;

        public static bool Init()
        {
            initialized = true;
            return true;
        }

        public static void Shutdown()
        {
            initialized = false;
        }

        public static void RunCallbacks()
        {
        }
    }

    public static class SteamApps
    {
        public static string GetCurrentGameLanguage()
        {
            return "english";
        }

        public static string GetAvailableGameLanguages()
        {
            return "english";
        }
    }

    /// <summary>
    /// The user's stats and achievements, in memory.
    /// </summary>
    public static class SteamUserStats
    {
        static readonly Dictionary<string, int> intStats = new Dictionary<string, int>();
        static readonly HashSet<string> achievements = new HashSet<string>();

        public static bool StoreStats()
        {
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            intStats[pchName] = nData;
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            achievements.Add(pchName);
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            return intStats.TryGetValue(pchName, out pData);
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achievements.Contains(pchName);
            return true;
        }
    }
}
