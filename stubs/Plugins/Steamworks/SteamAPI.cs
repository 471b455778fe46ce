// Stand-in for the Steam client as Steamworks.NET reaches it (SteamApps, SteamUserStats, SteamUtils): the game
// language comes from the environment setting STEAM_LANGUAGE (default "english"), no DLC is owned (only a test's
// own call may give one), and achievements are set and stored in memory, each store posting its callbacks. The
// overlay never opens.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }
    }

    public struct CGameID
    {
        public ulong m_GameID;

        public CGameID(AppId_t nAppID)
        {
            // An app's game id is its app id (type app, no mod)
            m_GameID = nAppID.m_AppId;
        }

        public static explicit operator ulong(CGameID that)
        {
            return that.m_GameID;
        }
    }

    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultInvalidParam = 8
    }

    public static class SteamAPI
    {
        internal static event Action resets;

        /// <summary>Stand-in only: forgets the achievements and the registered callbacks (the reset of a new test).</summary>
        public static void Reset()
        {
            SteamUserStats.achievements.Clear();
            SteamUserStats.unstored.Clear();
            SteamApps.ownedDLC.Clear();
            resets?.Invoke();
        }
    }

    public static class SteamApps
    {
        internal static readonly List<AppId_t> ownedDLC = new List<AppId_t>();

        /// <summary>Stand-in only, for a test's own call: the user owns this DLC from now on.</summary>
        public static void GiveDLC(uint appId)
        {
            ownedDLC.Add(new AppId_t(appId));
        }

        public static string GetCurrentGameLanguage()
        {
            string language = Environment.GetEnvironmentVariable("STEAM_LANGUAGE");
            return string.IsNullOrEmpty(language) ? "english" : language;
        }

        // No DLC is owned unless a test gave one: the store answers unpaid
        public static int GetDLCCount()
        {
            return ownedDLC.Count;
        }

        public static bool BGetDLCDataByIndex(int iDLC, out AppId_t pAppID, out bool pbAvailable, out string pchName, int cchNameBufferSize)
        {
            bool owned = iDLC >= 0 && iDLC < ownedDLC.Count;
            pAppID = owned ? ownedDLC[iDLC] : new AppId_t(0);
            pbAvailable = owned;
            pchName = owned ? "DLC " + pAppID.m_AppId : "";
            return owned;
        }
    }

    public static class SteamUtils
    {
        // Spacewar, the app id Steamworks gives every game in development
        public static AppId_t GetAppID()
        {
            return new AppId_t(480);
        }
    }

    public static class SteamUserStats
    {
        internal static readonly HashSet<string> achievements = new HashSet<string>();
        internal static readonly List<string> unstored = new List<string>();

        public static bool SetAchievement(string pchName)
        {
            if (achievements.Add(pchName))
            {
                unstored.Add(pchName);
            }
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achievements.Contains(pchName);
            return true;
        }

        /// <summary>Stores the stats: posts UserStatsStored_t, then UserAchievementStored_t for each newly unlocked one.</summary>
        public static bool StoreStats()
        {
            ulong gameId = (ulong)new CGameID(SteamUtils.GetAppID());
            string[] unlocked = unstored.ToArray();
            unstored.Clear();
            Callback<UserStatsStored_t>.Post(new UserStatsStored_t { m_nGameID = gameId, m_eResult = EResult.k_EResultOK });
            foreach (string name in unlocked)
            {
                Callback<UserAchievementStored_t>.Post(new UserAchievementStored_t { m_nGameID = gameId, m_rgchAchievementName = name });
            }
            return true;
        }
    }
}
