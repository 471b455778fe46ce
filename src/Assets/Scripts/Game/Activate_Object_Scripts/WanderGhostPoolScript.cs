/*
 * Keeps a capped pool of wandering ghosts spawned in front of the player. Spawn reuses the first
 * idle ghost or instantiates the prefab under this object and gives it its pool reference. It then
 * moves the ghost to the in-use list, activates it and initializes it. At the cap, Spawn returns
 * at once with an optional false alarm. Ghosts come back through KeepObject from
 * WanderGhostBehavior.EndOfTask, and SpawnCoroutine repeats a timed, chance-based spawn by
 * starting itself anew.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Project/Spirit/Wandering Spirit/Wandering Pool Script")]
public class WanderGhostPoolScript : MonoBehaviour
{
    [Header("Wandering Ghost Pool")]
    public SpawningCondition spawnCondition;

    [Tooltip("This pool list will store the object that not using")]
    public List<GameObject> availablePool = new List<GameObject>();
    public GameObject spiritPrefab;

    public bool debug = false;
    public int maxSpirit = 1;
    public float SpawnDistance = 5;

    private List<GameObject> usingPool = new List<GameObject>();

    void OnEnable()
    {
        if (debug)
        {
            Spawn(false);
        }
    }

    public void Spawn(bool callFalseAlarm)
    {
        //Cannot spawn more than
        if (usingPool.Count >= maxSpirit)
        {
            if (callFalseAlarm)
            {
                DirectorSystemScript.directorSystem.BS.FalseAlarm();
            }
            return;
        }

        GameObject obj = null;

        //if false, create new one
        if (availablePool.Count == 0)
        {
            obj = Instantiate(spiritPrefab);
            obj.transform.parent = this.transform;
            // The pool reference must be set here, before the new ghost's Start reads it.
            obj.GetComponent<WanderGhostBehavior>().pool = this.gameObject.transform;
        }
        //if true, get from the available pool
        else
        {
            obj = availablePool[0];

            //remove from the available pool
            availablePool.Remove(obj);
        }

        //assign it to using pool
        usingPool.Add(obj);

        //Activate it
        obj.SetActive(true);
        obj.GetComponent<WanderGhostBehavior>().Initialize(SpawnPositionCalculation.PositionOfSpawnFront(GameManager.playerObject.transform, SpawnDistance), callFalseAlarm);
    }

    public void IncreaseMaxSpawn(int amount)
    {
        // Raises the cap; for example, maxSpirit 1 plus 2 lets three ghosts be in use at once.
        maxSpirit += amount;
    }

    private IEnumerator SpawnCoroutine()
    {
       
        float customTimeToSpawn = Random.Range(spawnCondition.min, spawnCondition.max);

        yield return new WaitForSeconds(customTimeToSpawn);

        // The int roll covers 0 to 100, so percentageToSpawn 50 spawns on 51 of 101 outcomes.
        if (Random.Range(0, 101) <= spawnCondition.percentageToSpawn)
        {
            Spawn(false);
        }

        StartCoroutine(SpawnCoroutine());
    }

    public void ReduceCoolDown(float value)
    {
        spawnCondition.min -= value;
        spawnCondition.max -= value;
    }

    public void KeepObject(GameObject gObject)
    {
        if (availablePool.Contains(gObject) == false)
        {
            usingPool.Remove(gObject);
            availablePool.Add(gObject);
        }
    }

    void TriggerEnter()
    {
        Spawn(false);
    }

    void Restart()
    {
        // Adding each ghost to the idle list first makes KeepObject skip it, so usingPool is not
        // changed during this loop and is cleared after it.
        foreach(GameObject obj in usingPool)
        {
            availablePool.Add(obj);
            obj.GetComponent<WanderGhostBehavior>().EndOfTask();
        }
        usingPool.Clear();
    }
}
