/*
 * Keeps a capped pool of chasing spirit instances around the player. Spawn either reuses the first
 * idle instance or instantiates the prefab under this object, then moves it into the in-use list,
 * activates it and places it within the player's view. When the cap is reached, Spawn returns at
 * once and can raise a false alarm. Instances come back through KeepObject, which
 * ChasingSpawningCode.EndOfTask calls, so each one moves between the idle and in-use lists.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Project/Spirit/Chasing Spirit/Chasing Pool Script")]
public class ChasingGhostPoolScript : MonoBehaviour
{
    public float startingSpawnDelay;
    public SpawningCondition spawnCondition;

    [Tooltip("This pool list will store the object that not using")]
    public List<GameObject> availablePool = new List<GameObject>();
    public GameObject spiritPrefab;

    [Space(5)]
    public bool debug = false;
    public int maxSpirit = 1;
    [Space(5)]
    public float spawnDistance = 20;

    [Header("Hearing")]
    public float hearingPower = 5;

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
        //check current amount of ghost spawn at the scene, cannot spam out
        if (usingPool.Count >= maxSpirit)
        {

            if (callFalseAlarm)
            {
                DirectorSystemScript.directorSystem.BS.FalseAlarm();
            }
            return;
        }

        GameObject obj = null;

        //if true, Instantiate objects
        if (availablePool.Count == 0)
        {
            obj = Instantiate(spiritPrefab);
            obj.transform.parent = this.transform;

            //assgin pool object
            obj.GetComponent<ChasingSpawningCode>().objectPool = this.gameObject;

            // Only newly created instances are registered for hearing, so a reused instance is not
            // registered again.
            AISoundHearingManager.AddObjectCanHearSound(obj, hearingPower);
        }
        //if false, get objects out from the pool
        else
        {
            obj = availablePool[0];

            //remove from the available pool
            availablePool.Remove(obj);
        }

        //assign to using pool
        usingPool.Add(obj);

        //activate
        obj.SetActive(true);
        obj.GetComponent<ChasingSpawningCode>().Initialize(SpawnPositionCalculation.CalculateSpawnPointWithinFOV(GameManager.playerObject.transform, spawnDistance), callFalseAlarm);

        //Detection script
        if(!HintSystemScript.instance.GetSpiritHintStatus(GameManager.SpiritType.Chasing))
        {
            ChasingSpawningCode csc = obj.GetComponent<ChasingSpawningCode>();
            Collider col = csc.chasingSpiritBehaviour.gameObject.GetComponent<Collider>();
            SkinnedMeshRenderer skin = csc.chasingSpiritBehaviour.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
            // Only while the chasing hint is not yet marked does each spawn start a visibility
            // check of the spirit's renderer and collider through the phone camera.
            HintSystemScript.instance.ActivateChecking(GameManager.playerBehaviourScript.phoneCamera.GetComponent<Camera>(), skin, col, GameManager.SpiritType.Chasing, 2f);
        }

    }

    public void KeepObject(GameObject gObject)
    {
        // The guard keeps an instance from being listed twice as idle if it is returned more than
        // once.
        if (availablePool.Contains(gObject) == false)
        {
            usingPool.Remove(gObject);
            availablePool.Add(gObject);
        }
    }

    void Restart()
    {
        // Each instance is added to the idle list before EndOfTask runs, so KeepObject's Contains
        // check skips it and usingPool is not changed while it is being iterated; the list is
        // cleared afterwards instead.
        foreach(GameObject obj in usingPool)
        {
            availablePool.Add(obj);
            obj.GetComponent<ChasingSpawningCode>().EndOfTask();
        }
        usingPool.Clear();
    }

    public void ReduceCoolDown(float value)
    {
        // Both bounds shift by the same amount; for example, min 10, max 20 and value 3 give 7 and
        // 17.
        spawnCondition.min -= value;
        spawnCondition.max -= value;
    }
}
