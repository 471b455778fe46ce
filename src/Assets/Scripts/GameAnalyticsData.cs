/*
 * Serializable holder for a single death counter that starts at zero.
 */
using System;

[Serializable]
public class GameAnalyticsData {

    public int playerDeadCount;

    public GameAnalyticsData()
    {
        this.playerDeadCount = 0;
    }
}
