/*
 * Serializable holder for an in-game clock, escape-time settings and a respawn point. Callers push
 * the hour and minute through UpdateCurrentTime. The getters then read them back, either as an
 * hour:minute string or as a total in minutes.
 */
using System;
using UnityEngine;
[Serializable]
public class GameSetting
{
    [SerializeField]float currentHour;
    [Space(5)]
        public float finalEscapeTime = 60;
    public float secondsToMinute = 10;
    float currentMinute,
            oldHour,
            oldMinute;
    [HideInInspector]
        public Vector3 respawnPoint;
    [HideInInspector]
        public bool oldFile;
    [HideInInspector]
        public bool StarTimeCounting = true;
    [Header("Details")]
        public bool use1HourKillPlayer = true;
    string oldString;
    /// <summary>
    /// Hour is printed without padding and minute with two digits, so hour 9 and minute 5 give
    /// "9:05". A fractional float is rounded by the format.
    /// </summary>
    public string GetCurrentTime()
    {
        if(oldString != string.Empty)
            return oldString = currentHour.ToString("0") + ":" + currentMinute.ToString("00");
        else {
            if(oldHour != currentHour)
            {
                oldHour = currentHour;
                return oldString = currentHour.ToString("0") + ":" + currentMinute.ToString("00");
            }
            else if(oldMinute != currentMinute)
            {
                oldMinute = currentMinute;
                return oldString = currentHour.ToString("0") + ":" + currentMinute.ToString("00");
            }
        }
        return oldString;
    }
    public void UpdateCurrentTime(float currentHour, float currentMinute)
    {
        this.currentHour = currentHour;
        this.currentMinute = currentMinute;
    }
    public float GetCurrentMinute()
    {
        return currentMinute;
    }
    public float GetCurrentHour()
    {
        return currentHour;
    }
    /// <summary>
    /// Converts the clock to whole minutes, so hour 2 and minute 15 give 135.
    /// </summary>
    public float GetTotalDuration()
    {
        return currentHour * 60 + currentMinute;
    }
    public void SetRespawnPosition(Vector3 position)
    {
        respawnPoint = position;
    }
    public Vector3 GetRespawnPosition()
    {
        return respawnPoint;
    }
}
