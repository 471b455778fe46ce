/*
 * Keeps a capped set of following spirits, instantiating one only when no idle instance is waiting
 * and giving each a spawn position computed from the player's transform. Spirits come back through
 * KeepObject, which moves them from usingPool to availablePool, and Restart sends every active one
 * home at once.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Project/Spirit/Following Spirit/Following Pool Script")]
public class FollowingSpiritPoolScript : MonoBehaviour
{
    public float startingSpawnDelay;
    public SpawningCondition spawnCondition;
    public GameObject spiritPrefab;
    public bool debug;
    public int maxSpirit = 1;
    [Tooltip("This pool list will store the object that not using")]
    public List<GameObject> availablePool = new List<GameObject>();
    List<GameObject> usingPool = new List<GameObject>();

    private void OnEnable()
    {
        if (debug)
            Spawn(false);
    }

    public void Spawn(bool callFalseAlarm)
    {
        // At the cap no spirit spawns, but a requested false alarm is still raised.
        if (usingPool.Count >= maxSpirit)
        {
            if (callFalseAlarm)
            {
                DirectorSystemScript.directorSystem.BS.FalseAlarm();
            }
            return;
        }
        GameObject spirit = null;
        // New instances are parented under the pool and given this pool as the place to return to.
        if (availablePool.Count == 0)
        {
            spirit = Instantiate(spiritPrefab);
            spirit.transform.parent = gameObject.transform;
            spirit.GetComponent<FollowingSpiritBehaviour>().followingSpirit_Pool = gameObject;
        }
        else
        {
            spirit = availablePool[0];
            availablePool.Remove(spirit);
        }
        spirit.GetComponent<FollowingSpiritBehaviour>().Initialize(SpawnPositionCalculation.CalculateSpawnPointBehind(GameManager.playerObject.transform, 5f), callFalseAlarm);
        usingPool.Add(spirit);
    }

    public void IncreaseMaxSpawn(int amount)
    {
        maxSpirit += amount;
    }

    public void ReduceCoolDown(float value)
    {
        // Both bounds shift by the same value, so their gap stays fixed: min 10 and max 20 reduced
        // by 3 become 7 and 17.
        spawnCondition.min -= value;
        spawnCondition.max -= value;
    }


    public void KeepObject(GameObject gObject)
    {
        // The Contains check makes a repeated return harmless: an object already in availablePool
        // is neither removed nor added again.
        if (!availablePool.Contains(gObject))
        {
            usingPool.Remove(gObject);
            availablePool.Add(gObject);
        }
    }

    void Restart()
    {
        foreach (GameObject gObject in usingPool)
        {
            // Adding to availablePool first makes KeepObject skip its usingPool.Remove when
            // EndOfTaskWithoutSong calls back, so the list is not changed while this loop walks
            // it; it is cleared once afterwards.
            availablePool.Add(gObject);
            gObject.GetComponent<FollowingSpiritBehaviour>().EndOfTaskWithoutSong();
        }
        usingPool.Clear();
    }
}
