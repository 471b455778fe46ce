using UnityEngine;
using Steamworks;

/// <summary>
/// Unlocks Steam achievements. instance is set while enabled. Every unlock does nothing until
/// SteamManager is initialized.
/// </summary>
public class SteamAchivementScript : MonoBehaviour
{
    /// <summary>
    /// Each member's ToString is sent to Steam as the achievement API name. Renaming a member
    /// changes which achievement gets unlocked.
    /// </summary>
    public enum Achievement : int
    {
        Prequal_Game,
        Hour_0,
        Hour_1,
        Hour_2,
        Hour_3,
        Hour_4,
        Hour_5,
        Hour_6,
        Hour_7,
        Hour_8,
        Game_Lose,
        Game_Win,
        Spirit_Awakening,
        Spirit_Peeking,
        Spirit_Following,
        Spirit_Taunting,
        Spirit_Wandering,
        Spirit_Chasing,
        Spirit_Demon,
        Spirit_HideAndSeek,
        Game_ZeroDead,
        Spirit_Engaging,
        Agent_Kill,
    }

    public static SteamAchivementScript instance;

    /// <summary>
    /// Local record of one achievement. m_bAchieved starts false and only reflects unlocks made
    /// during this run.
    /// </summary>
    private class Achievement_t
    {
        public Achievement m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;

        /// <summary>
        /// Creates an Achievement. You must also mirror the data provided here in https://partner.steamgames.com/apps/achievements/yourappid
        /// </summary>
        /// <param name="achievementID">The "API Name Progress Stat" used to uniquely identify the achievement.</param>
        /// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
        /// <param name="desc">The "Description" that will be shown to players in game and on the Steam Community.</param>
        public Achievement_t(Achievement achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
        }
    }


    // Our GameID
    private CGameID m_GameID;

    protected Callback<UserAchievementStored_t> m_UserAchievementStored;
    // ALWAYS define these in the same order as the Achievement Enum above

    private Achievement_t[] m_Achievements = new Achievement_t[] {
        new Achievement_t(Achievement.Prequal_Game, "Don't Go Alone Into Dark Places", "Complete the Intro"),
        new Achievement_t(Achievement.Hour_0, "The First Gate", "Survive the first hour"),
        new Achievement_t(Achievement.Hour_1, "The Second Gate", "Survive the second hour"),
        new Achievement_t(Achievement.Hour_2, "The Third Gate", "Survive the third hour"),
        new Achievement_t(Achievement.Hour_3, "The Fourth Gate", "Survive the fourth hour"),
        new Achievement_t(Achievement.Hour_4, "The Fifth Gate", "Survive the fifth hour"),
        new Achievement_t(Achievement.Hour_5, "The Sixth Gate", "Survive the sixth hour"),
        new Achievement_t(Achievement.Hour_6, "The Seventh Gate", "Survive the seventh hour"),
        new Achievement_t(Achievement.Hour_7, "The Eighth Gate", "Survive the eighth hour"),
        new Achievement_t(Achievement.Hour_8, "The Ninth Gate", "Survive the ninth hour"),
        new Achievement_t(Achievement.Game_Lose, "Captured By Spirits", "Experience your first death"),
        new Achievement_t(Achievement.Game_Win, "The End?", "Win the game"),
        new Achievement_t(Achievement.Spirit_Awakening, "Trapped Spirit", "Encounter a Trapped Spirit"),
        new Achievement_t(Achievement.Spirit_Peeking, "Peeping Tom", "Encounter a Peeking type of Toyol spirit"),
        new Achievement_t(Achievement.Spirit_Following, "True Follower", "Encounter a Following type of Toyol spirit"),
        new Achievement_t(Achievement.Spirit_Taunting, "Pests", "Prevent the Toyol from covering your eyes"),
        new Achievement_t(Achievement.Spirit_Wandering, "You Don't Belong Here", "Be taunted by a Langsuir on camera"),
        new Achievement_t(Achievement.Spirit_Chasing, "Be Very Quiet", "Encounter a Langsuir"),
        new Achievement_t(Achievement.Spirit_Demon, "Evil Approaches", "Encounter the Saka"),
        new Achievement_t(Achievement.Spirit_HideAndSeek, "Hide And Seek", "Encounter Charmaine's soul on camera"),
        new Achievement_t(Achievement.Game_ZeroDead, "Super-Natural", "Escape without dying once in a single game"),
        new Achievement_t(Achievement.Spirit_Engaging, "It Follows", "Encounter with Engaging Spirit"),
        new Achievement_t(Achievement.Agent_Kill, "Paranormal Activity", "Follow an anomaly long enough on camera"),
    };

    private void OnEnable()
    {
        // instance is set before the Steam check, so callers always find it. Without Steam, the
        // unlock methods simply return.
        instance = this;

        if (!SteamManager.Initialized || !this.gameObject.activeSelf)
            return;

        // Cache the GameID for use in the Callbacks
        m_GameID = new CGameID(SteamUtils.GetAppID());

        // The callback is kept in a field so OnDisable can dispose it. Each enable then registers
        // exactly one handler.
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
    }

    private void OnDisable()
    {
        // This clears instance so callers cannot reach a disabled object.
        instance = null;

        //OnEnable registers it again
        if (m_UserAchievementStored != null)
        {
            m_UserAchievementStored.Dispose();
            m_UserAchievementStored = null;
        }
    }

    private void Update()
    {
    }

    public void AddDistanceTraveled(float flDistance)
    {
    }

    public void OnGameStateChange(EClientGameState eNewState)
    {
    }

    private void UnlockAchievement(Achievement_t achievement)
    {
        if (!SteamManager.Initialized || !this.gameObject.activeSelf)
            return;

        achievement.m_bAchieved = true;

        // StoreStats sends the change to Steam, which answers with a UserAchievementStored
        // callback.
        SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());
        SteamUserStats.StoreStats();
    }

    public void UnlockAchievement(Achievement achievement)
    {
        if (!SteamManager.Initialized || !this.gameObject.activeSelf)
            return;

        // Every matching entry is flagged. The unlock is sent to Steam even if no entry matches.
        for (int i = 0; i < m_Achievements.Length; ++i)
        {
            if (achievement == m_Achievements[i].m_eAchievementID)
            {
                m_Achievements[i].m_bAchieved = true;
            }
        }

        SteamUserStats.SetAchievement(achievement.ToString());
        SteamUserStats.StoreStats();
    }

    /// <summary>
    /// The string goes to Steam unchanged, so it must equal the API name. The local flag is set
    /// only on an exact, case-sensitive match with an enum name.
    /// </summary>
    public void UnlockAchievement(string achievement)
    {
        if (!SteamManager.Initialized || !this.gameObject.activeSelf)
            return;

        for (int i = 0; i < m_Achievements.Length; ++i)
        {
            if (achievement == m_Achievements[i].m_eAchievementID.ToString())
            {
                m_Achievements[i].m_bAchieved = true;
            }
        }

        SteamUserStats.SetAchievement(achievement);
        SteamUserStats.StoreStats();
    }
    

    //-----------------------------------------------------------------------------
    // Purpose: We have stats data from Steam. It is authoritative, so update
    //			our data with those results now.
    //-----------------------------------------------------------------------------
    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
    }

    //-----------------------------------------------------------------------------
    // Purpose: Our stats data was stored!
    //-----------------------------------------------------------------------------
    private void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("StoreStats - success");
            }
            else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
            {
                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                Debug.Log("StoreStats - some failed to validate");
                // Fake up a callback here so that we re-load the values.
                UserStatsReceived_t callback = new UserStatsReceived_t();
                callback.m_eResult = EResult.k_EResultOK;
                // The callback carries our own game ID so the handler's filter accepts it.
                callback.m_nGameID = (ulong)m_GameID;
                OnUserStatsReceived(callback);
            }
            else
            {
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    //-----------------------------------------------------------------------------
    // Purpose: An achievement was stored
    //-----------------------------------------------------------------------------
    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // Steam reports a max progress of 0 for a full unlock and a nonzero value for a
            // progress notice.
            if (0 == pCallback.m_nMaxProgress)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }

    public void Render()
    {
    }
}
