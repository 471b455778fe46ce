// Stand-in for the Steam client as Steamworks.NET's SteamManager sees it: Steam counts as initialized once a
// SteamManager component is awake. No Steam process is reached.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    static SteamManager instance;

    public static bool Initialized
    {
        // The real SteamManager reports whether SteamAPI.Init succeeded. This one never calls it.
        get { return instance != null && instance.isActiveAndEnabled; }
    }

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}

// From the Steamworks.NET example (SteamStatsAndAchievements), global like SteamManager.
public enum EClientGameState
{
    k_EClientGameActive,
    k_EClientGameWinner,
    k_EClientGameLoser
}
