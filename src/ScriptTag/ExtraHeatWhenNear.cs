/*
 * Adds heat to the director system each physics step, more as the player gets closer. When a
 * GameManager exists, Start caches both positions and their distance; FixedUpdate recomputes the
 * distance only when either position has moved. If no GameManager was found at Start, all work is
 * skipped.
 */
using UnityEngine;

public class ExtraHeatWhenNear : MonoBehaviour
{
    private bool GMAvai;

    private Vector3 pos_Player;
    private Vector3 pos_PlayerCache;
    private Vector3 pos_Object;
    private Vector3 pos_ObjectCache;

    private float pos_Distance;

    [Header("Near Object")]
    public float increaseValue = 10f;

    //Will speed up the demon responding speed to this object 
    private void Start()
    {
        GMAvai = GameManager.GMSelf == null ? false : true;

        if (GMAvai)
        {
            pos_Player = pos_PlayerCache = GameManager.playerObject.transform.position;
            pos_Object = pos_ObjectCache = transform.position;
            pos_Distance = Vector3.Distance(pos_Player, pos_Object);
        }
    }

    private void FixedUpdate()
    {
        if (!GMAvai)
            return;

        HeatDistanceCalculation();
    }

    private void HeatDistanceCalculation()
    {
        pos_PlayerCache = GameManager.playerObject.transform.position;

        if (pos_Player != pos_PlayerCache)
        {
            pos_Player = pos_PlayerCache;
            pos_Distance = Vector3.Distance(pos_Player, pos_Object);
            // The clamp keeps the heat between increaseValue and 100 times that per second; the
            // distance from Start stays unclamped until something moves.
            pos_Distance = Mathf.Clamp(pos_Distance, 0.01f, 1.0f);
        }

        pos_ObjectCache = transform.position;
        if (pos_Object != pos_ObjectCache)
        {
            pos_Object = pos_ObjectCache;
            pos_Distance = Vector3.Distance(pos_Player, pos_Object);
            pos_Distance = Mathf.Clamp(pos_Distance, 0.01f, 1.0f);

        }

        // For example, increaseValue 10 at 0.5 units gives 20 per second, scaled by frame time.
        float extraHeat = increaseValue / pos_Distance * Time.deltaTime;
        DirectorSystemScript.directorSystem.AddHeat(extraHeat);
    }
}
