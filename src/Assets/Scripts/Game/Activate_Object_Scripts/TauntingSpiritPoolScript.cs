/*
 * Spawns the single scene-placed taunting spirit. Spawn refuses while that object is active,
 * optionally raising a false alarm; otherwise it activates the spirit and calls Initialize.
 * SpawnDelay waits startingSpawnDelay, spawns once and starts SpawnCoroutine, which loops by
 * starting a fresh copy of itself after each wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Project/Spirit/Taunting Spirit/Taunting Pool Script")]
public class TauntingSpiritPoolScript : MonoBehaviour
{
    public float startingSpawnDelay;
    public SpawningCondition spawnCondition;
    [Tooltip("This not the prefab, drag the object from the scene")]
    public GameObject taunting;

    private float timeToSpawn;
    private float timeCounter;

    [Space(5)]
    public bool debug;

    void OnEnable()
    {
        if (debug)
        {
            Spawn(false);
        }
    }

    public void Spawn(bool callFalseAlarm)
    {
        if(taunting.activeInHierarchy)
        {
            if (callFalseAlarm)
            {
                DirectorSystemScript.directorSystem.BS.FalseAlarm();
            }
            return;
        }

        taunting.SetActive(true);
        taunting.GetComponent<TauntingSpiritBehaviour>().Initialize(callFalseAlarm);
    }

    private IEnumerator SpawnDelay()
    {
        yield return new WaitForSeconds(startingSpawnDelay);
        Spawn(false);

        StartCoroutine(SpawnCoroutine());
    }

    private IEnumerator SpawnCoroutine()
    {
        // The wait is a float between the spawnCondition bounds; for example, min 10 and max 20
        // give a delay somewhere from 10 to 20 seconds.
        float customTimeToSpawn = Random.Range(spawnCondition.min, spawnCondition.max);
        yield return new WaitForSeconds(customTimeToSpawn);

        // The int roll covers 0 to 100, so with percentageToSpawn 30, 31 of the 101 outcomes
        // spawn.
        if (Random.Range(0, 101) <= spawnCondition.percentageToSpawn)
        {
            Spawn(false);
        }

        StartCoroutine(SpawnCoroutine());
    }

    public void Restart()
    {
        // Ends the spirit only if it is currently active.
        if (taunting.activeSelf)
        {
            taunting.GetComponent<TauntingSpiritBehaviour>().EndOfTask();
        }
    }

    public void ReduceCoolDown(float value)
    {
        spawnCondition.min -= value;
        spawnCondition.max -= value;
    }
}
