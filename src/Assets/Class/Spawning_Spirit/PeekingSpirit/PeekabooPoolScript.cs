/*
 * Keeps a pool of peeking spirits capped by maxSpirit. Spawn reuses a random inactive spirit or
 * instantiates a random prefab, then activates it and initializes it at the point
 * SpawnPositionCalculation.PositionOfSpawnFront returns for the player's transform and 10.
 * KeepObject returns one spirit, and Restart returns all spirits in use and calls EndOfTask on
 * each. The cooldown methods shift both spawnCondition bounds by the same amount, and
 * IncreaseCoolDown also runs Restart.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Project/Spirit/Peeking Spirit/Peeking Spirit pool")]
public class PeekabooPoolScript : MonoBehaviour
{
    [HeaderAttribute("Peekaboo Spawaner Manager")]
    public float startingSpawnDelay;
    public SpawningCondition spawnCondition;

    //max quantity of instance to spawn
    public int maxSpirit = 1;

    [TooltipAttribute("This pool list will store the object that not using")]
    public List<GameObject> availablePool = new List<GameObject>();
    List<GameObject> usingPool = new List<GameObject>();

    [SerializeField]
    GameObject[] spiritPrefab; //Pre-defined prefab on hierarchy

    /// <summary>
    /// Set in Start, which runs after OnEnable; until then it is 0, and Random.Range(0, 0) returns
    /// 0, so a debug spawn from OnEnable takes the first prefab.
    /// </summary>
    int no_Prefab;

    public bool debug; //Debug

    void Start()
    {
        no_Prefab = spiritPrefab.Length;
    }

    void OnEnable()
    {
        if (debug)//Debug
        {
            Spawn(false);
        }
    }

    public void Spawn(bool callFalseAlarm)
    {
        // When full, only a request made with callFalseAlarm reports to the director; otherwise
        // nothing happens.
        if (usingPool.Count >= maxSpirit)
        {
            if (callFalseAlarm)
            {
                DirectorSystemScript.directorSystem.BS.FalseAlarm();
            }
            return;
        }

        GameObject prefab = null;
        GameObject prefabSpawned = null;

        if (availablePool.Count == 0)
        {
            prefabSpawned = spiritPrefab[Random.Range(0, no_Prefab)];
            prefab = Instantiate(prefabSpawned);

            // Only new instances get the pool reference; reused spirits keep the one they were
            // given when created.
            prefab.transform.parent = gameObject.transform;

            //instantiate prefab in randomly order
            prefab.GetComponent<PeekingSpiritBehaviour>().pool = gameObject;
        }
        else
        {
            //Get any prefab
            prefabSpawned = availablePool[Random.Range(0, availablePool.Count)];
            prefab = prefabSpawned;

            availablePool.Remove(prefabSpawned);
        }

        usingPool.Add(prefab);
        prefab.SetActive(true);

        prefab.GetComponent<PeekingSpiritBehaviour>().Initialize(
					SpawnPositionCalculation.PositionOfSpawnFront(GameManager.playerObject.transform, 10), callFalseAlarm);
		if (!HintSystemScript.instance.GetSpiritHintStatus(GameManager.SpiritType.Peeking))
        	HintSystemScript.instance.ActivateChecking(GameManager.playerBehaviourScript.phoneCamera.GetComponent<Camera>(), prefab.GetComponentInChildren<SkinnedMeshRenderer>(), prefab.GetComponent<Collider>(), GameManager.SpiritType.Peeking, 2f);

    }

    #region Event Change Spirit Behaviour

    /// <summary>
    /// A negative amount lowers the cap, which only blocks new spawns and leaves spirits in use
    /// alone.
    /// </summary>
    public void IncreaseMaxSpawn(int amount)
    {
        maxSpirit += amount;
    }

    #endregion

    void Restart()
    {
        for(int i = 0;i < usingPool.Count;i++)
        {
            GameObject gObject = usingPool[i];
            availablePool.Add(gObject);

            gObject.GetComponent<PeekingSpiritBehaviour>().EndOfTask();
        }
        usingPool.Clear();
    }

    /// <summary>
    /// Both bounds shift equally, e.g. min 20 and max 40 reduced by 5 become 15 and 35; no lower
    /// limit is applied here.
    /// </summary>
    public void ReduceCoolDown(float value)
    {
        spawnCondition.min -= value;
        spawnCondition.max -= value;
    }

    /// <summary>
    /// Besides lengthening the wait, this sends every spirit in use back through Restart.
    /// </summary>
    public void IncreaseCoolDown(float value)
    {
        spawnCondition.min += value;
        spawnCondition.max += value;
        Restart();
    }

    /// <summary>
    /// The Contains check keeps a spirit from being returned twice or removed from usingPool again.
    /// </summary>
    public void KeepObject(GameObject gObject)
    {
        if (!availablePool.Contains(gObject))
        {
            usingPool.Remove(gObject);
            availablePool.Add(gObject);
        }
    }
}
