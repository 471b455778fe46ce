/*
 * Keeps the first instance alive across scene loads and destroys any later copy before it reports
 * anything. The surviving instance sends the active graphics tier once when it starts, and sends
 * the play time when the application quits.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsScript : MonoBehaviour
{
    public static AnalyticsScript instance;

    void Start()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        //DIctionary为C#中的类型，与Json格式数据对应
        Analytics.CustomEvent("Graphics Tier", new Dictionary<string, object>
         {
                {"Tier",Graphics.activeTier.ToString() }
         });
    }

    private void OnApplicationQuit()
    {
        // Time.time counts seconds since the game started and is rounded to whole seconds. For
        // example, 125.6 is sent as 126.
        Analytics.CustomEvent("Player play duration before quit", new Dictionary<string, object>
        {
                {"Duration",Mathf.RoundToInt(Time.time)}
        });
    }
}
