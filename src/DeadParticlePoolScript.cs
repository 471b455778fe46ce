/*
 * Reuses dead-particle effect objects instead of creating new ones each time. SpawnDeadParticle
 * takes an idle object, or instantiates one when none is idle, moves it into place and activates
 * it. The DeadParticleScript on that object plays the effect and later hands itself back through
 * KeepObject. The static instance is set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Project/Dead Particle/Pool Script")]
public class DeadParticlePoolScript : MonoBehaviour
{
    public static DeadParticlePoolScript instance;
    public GameObject deadParticlePrefab;
    private List<GameObject> availablePool = new List<GameObject>();
    private List<GameObject> usingPool = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    public void SpawnDeadParticle(Vector3 spawnPosition)
    {
        GameObject targetToBeSpawn = null;

        if(availablePool.Count == 0)
        { 
            // A new object is parented to the pool and given its pool reference, so it can return
            // itself later.
            targetToBeSpawn = Instantiate(deadParticlePrefab);
            targetToBeSpawn.transform.parent = transform;
            targetToBeSpawn.GetComponent<DeadParticleScript>().particlePool = this;
        }
        else
        {
            targetToBeSpawn = availablePool[0];
            availablePool.Remove(targetToBeSpawn);
        }
        usingPool.Add(targetToBeSpawn);

        // The position is set before activation, because activation triggers the effect's
        // OnEnable, which starts playback at the current position.
        targetToBeSpawn.transform.position = spawnPosition;
        targetToBeSpawn.SetActive(true);
    }

    public void SpawnDeadParticle(GameObject game_Object)
    {
        SpawnDeadParticle(game_Object.transform.position);
    }

    /// <summary>
    /// The object is only moved between the lists here. Deactivating it is left to the caller.
    /// </summary>
    public void KeepObject(GameObject thisObject)
    {
        usingPool.Remove(thisObject);
        availablePool.Add(thisObject);
    }
}
