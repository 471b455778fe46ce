/*
 * Keeps a pool of awakening spirits. Spawn reuses a random inactive spirit from availablePool, or
 * instantiates a random prefab when that list is empty. It then moves the spirit to usingPool and
 * initializes it at a random child of the level object chosen from the player camera's height.
 * KeepObject returns one spirit and Restart returns every spirit in use. While the object is
 * enabled, a coroutine calls Spawn spawn_NoOfAwakening times after each random wait, and
 * ScriptedHourBehaviourUpdate changes the cap by hour. Awake must run before any Spawn, because
 * GenerateSpawnLocation reads the child counts that Awake caches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Project/Spirit/Awakening Spirit/Awakening Pool Script")]
public class AwakeningSpiritPoolScript : MonoBehaviour
{

    /// <summary>
    /// Set in OnEnable and cleared in OnDisable, so it is null while no pool is enabled; if several
    /// pools are enabled, the last one enabled holds it.
    /// </summary>
    public static AwakeningSpiritPoolScript instance;

    [HeaderAttribute("Pool Manager")]
    [Tooltip("Drag in the pre-pooled gameobject from the hierarchy to this list")]
    public List<GameObject> availablePool = new List<GameObject>();
    List<GameObject> usingPool = new List<GameObject>();

    [HeaderAttribute("Move Position")]
    public List<GameObject> movePositionLevel = new List<GameObject>();
    /// <summary>
    /// Child counts of each movePositionLevel entry, in the same order, cached once in Awake;
    /// children added later are never picked, because these counts bound Random.Range.
    /// </summary>
    List<int> movePositionLevelChildNo = new List<int>();
    [HideInInspector] public GameObject movePositionPool;

    [HeaderAttribute("Spawn Properties")]
    public float startingSpawnDelay;
    /// <summary>
    /// Cap on spirits in use at once; Spawn compares usingPool.Count against it, and
    /// ScriptedHourBehaviourUpdate overwrites it.
    /// </summary>
    public int maxSpirit = 1;
    public SpawningCondition spawnCondition;

    [HeaderAttribute("Random Spawn Properties")]
    [SerializeField] float minDuration = 30f;
    [SerializeField] float maxDuration = 60f;
    /// <summary>
    /// Spawn calls made per RandomSpawn round; calls beyond the maxSpirit cap simply return.
    /// </summary>
    int spawn_NoOfAwakening = 1;
    
	[HeaderAttribute ("Prefab")]
    public GameObject[] spiritPrefab;

    [HeaderAttribute("Awakening Hearing")]
    public float awakeningHearingPower = 30f;

    [Space(5.0f)]
    public bool debug; //Debug

    /// <summary>
    /// Level index left by the latest GenerateSpawnLocation call; Spawn reads it straight after, so
    /// Initialize receives the level object matching the spawn point.
    /// </summary>
    int playerY;

    void Awake()
    {
        //Save the level location
        foreach (GameObject obj in movePositionLevel)
        {
            movePositionLevelChildNo.Add(obj.transform.childCount);
        }
    }

    void OnEnable()
    {
        //Debug
        if (debug)
        {
            Spawn(false);
        }

        instance = this;
        // A new coroutine starts on every enable; deactivating the GameObject stops it, but only
        // setting enabled to false does not.
        StartCoroutine(RandomSpawn());

    }

    void OnDisable()
    {
        instance = null;
    }


    //Spawn the prefab
    public void Spawn(bool callFalseAlarm)
    {
        //If there are more prefab spawned than the limit
        if (usingPool.Count >= maxSpirit)
        {

            // When the cap is reached, a request made with callFalseAlarm reports a false alarm to
            // the director instead of spawning; other requests are dropped silently.
            if (callFalseAlarm)
            {
                DirectorSystemScript.directorSystem.BS.FalseAlarm();
            }

            return;
        }

        //Declare and Initialize Variables
        GameObject prefab = null;

        //If there is no available prefab to use from pool
        if (availablePool.Count == 0)
        {
            //instantiate prefab in randomly order
            prefab = Instantiate(spiritPrefab[Random.Range(0, spiritPrefab.Length)]);
            // Only new instances are parented here, given the pool references and registered with
            // AISoundHearingManager, so a reused spirit is not registered twice.
            prefab.transform.parent = gameObject.transform;

            prefab.GetComponent<AwakeningSpiritBehaviour>().movePositionPool = movePositionPool;
            prefab.GetComponent<AwakeningSpiritBehaviour>().objectPool = gameObject;

            AISoundHearingManager.AddObjectCanHearSound(prefab, awakeningHearingPower);
        }
        else
        {//else use the one in the pool

            //Get any prefab
            prefab = availablePool[Random.Range(0, availablePool.Count)];

            availablePool.Remove(prefab);
        }

        usingPool.Add(prefab);
        prefab.SetActive(true);

        AwakeningSpiritBehaviour awakeningScript = prefab.GetComponent<AwakeningSpiritBehaviour>();
        // GenerateSpawnLocation must run first because it sets playerY, which the second argument
        // reads; C# evaluates arguments left to right, so this order holds.
        awakeningScript.Initialize(GenerateSpawnLocation(), movePositionLevel[playerY], callFalseAlarm);
        
        // The hint check starts only while the hint for this spirit type is not yet marked,
        // watching the phone camera against the spirit's mesh and collider.
        if(!HintSystemScript.instance.GetSpiritHintStatus(awakeningScript.awakeningType))
        	HintSystemScript.instance.ActivateChecking(GameManager.playerBehaviourScript.phoneCamera.GetComponent<Camera>(), prefab.GetComponentInChildren<SkinnedMeshRenderer>(), prefab.GetComponent<Collider>(), awakeningScript.awakeningType, 2f);
    }

    //Generate spawn position
    Vector3 GenerateSpawnLocation()
    {
        //Declare Variables
        Vector3 newPosition;

        // Camera height is truncated to an int and then divided by 4: y 9.7 gives 9, then level 2;
        // y 15.9 gives 15, then level 3; any y between -4 and 4 (exclusive) gives level 0.
        playerY = (int)GameManager.playerBehaviourScript.mainCameraObject.transform.position.y;
        playerY = playerY / 4;

        switch (playerY)
        {
            case 0:
                // Integer Random.Range excludes its upper bound, so the child index stays within 0
                // to count-1.
                newPosition = movePositionLevel[0].transform.GetChild(Random.Range(0, movePositionLevelChildNo[0])).position;
                break;

            case 1:
                newPosition = movePositionLevel[1].transform.GetChild(Random.Range(0, movePositionLevelChildNo[1])).position;
                break;

            case 2:
                newPosition = movePositionLevel[2].transform.GetChild(Random.Range(0, movePositionLevelChildNo[2])).position;
                break;

            case 3:
                newPosition = movePositionLevel[3].transform.GetChild(Random.Range(0, movePositionLevelChildNo[3])).position;
                break;

            // Heights of 16 or more, or -4 or less, fall back to level 1, and playerY is rewritten
            // so Spawn passes the matching level object.
            default:
                playerY = 1;
				newPosition = movePositionLevel[1].transform.GetChild(Random.Range(0, movePositionLevelChildNo[1])).position;
                break;
        }

        return newPosition;
    }
    
    /// <summary>
    /// The Contains check makes repeat returns harmless: a spirit already in availablePool is
    /// neither added twice nor removed from usingPool again.
    /// </summary>
    public void KeepObject(GameObject gObject)
    {
        if (!availablePool.Contains(gObject))
        {
            usingPool.Remove(gObject);
            availablePool.Add(gObject);
        }
    }

    /// <summary>
    /// Each spirit is added to availablePool before EndOfTask runs, and usingPool is cleared only
    /// after the loop, so the indexes stay valid while iterating.
    /// </summary>
    void Restart()
    {
        for(int i = 0;i < usingPool.Count;i++)
        {
            GameObject gObject = usingPool[i];
            availablePool.Add(gObject);

            gObject.GetComponent<AwakeningSpiritBehaviour>().EndOfTask();
        }
        usingPool.Clear();
    }

    IEnumerator RandomSpawn()
    {
        while(true)
        {
            float randomDuration = Random.Range(minDuration, maxDuration);

            yield return new WaitForSeconds(randomDuration);

            for (int i = 0; i < spawn_NoOfAwakening; i++)
            {
                Spawn(false);
            }
        }
    }

    #region Set Awakening Number to spawn
    /// <summary>
    /// Takes effect from the next RandomSpawn round.
    /// </summary>
    public void Spawn_SetNoOfAwakening(int noToSpawn)
    {
        spawn_NoOfAwakening = noToSpawn;
    }

    #endregion


    #region Hour Event

    /// <summary>
    /// Hours 0–2 set the cap to 1, hour 3 to 2, hour 4 to 3, hours 5–8 to 4 and hour 9 to 7; other
    /// hours leave it unchanged. A lower cap does not remove spirits in use, it only blocks spawns.
    /// </summary>
    public void ScriptedHourBehaviourUpdate(int hour)
    {
        switch (hour)
        {
            case (0):
            case (1):
            case (2):
                maxSpirit = 1;
                break;

            case (3):
                maxSpirit = 2;
                break;

            case (4):
                maxSpirit = 3; 
                break;

            case (5):
            case (6):
            case (7):
            case (8):
                maxSpirit = 4;
                break;

            case (9):
                maxSpirit = 7;
                break;
        }
    }

    #endregion
}
