/*
 * Runs one demon per activation. Enabling this object waits startingSpawnDelay, then activates the
 * demon at a random child of spawnPosGroup and turns on its event sound. Disabling ends the demon
 * and puts it back at its parent's origin, and Restart repeats the end-then-delayed-spawn cycle.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Project/Spirit/Demon/Demon Pool Script")]
public class DemonPoolScript : MonoBehaviour
{
    public GameObject spawnPosGroup;
    public GameObject demonObject;

    //Event Sound
    [SerializeField]
    private GameObject demonEventSoundObject;

    DemonSpiritBehaviour demonSpiritScript;

    [SerializeField]
    private float startingSpawnDelay = 6.5f;

    private void Awake()
    {
        demonSpiritScript = demonObject.GetComponent<DemonSpiritBehaviour>();
    }

    //When Activate(Beginning of run), start spawning demon
    private void OnEnable()
    {
        SpawnDemon();
    }

    private void OnDisable()
    {
        demonSpiritScript.EndOfTask();

        demonObject.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void SpawnDemon()
    {
        // Coroutines cannot start on an inactive object, so a call while the pool is inactive does
        // nothing.
        if (!gameObject.activeInHierarchy)
        { return; }

        StartCoroutine(SpawnDelay());
    }

    private void Spawn()
    {
        // A demon that is already active is left where it is.
        if (!demonObject.activeInHierarchy)
        {
            demonObject.SetActive(true);
            // Integer Random.Range excludes its maximum, so any child can be picked; the group
            // needs at least one child.
            demonSpiritScript.Initialize(spawnPosGroup.transform.GetChild(Random.Range
                (0, spawnPosGroup.transform.childCount)).position);

            // Hint checking for the demon starts only while its hint status is false.
            if (!HintSystemScript.instance.GetSpiritHintStatus(GameManager.SpiritType.Demon))
            {
                HintSystemScript.instance.ActivateChecking(GameManager.playerBehaviourScript.phoneCamera.GetComponent<Camera>(), demonObject.GetComponentInChildren<SkinnedMeshRenderer>(),
                    demonObject.GetComponent<Collider>(), GameManager.SpiritType.Demon, 2);
            }
        }
    }

    IEnumerator SpawnDelay()
    {
        yield return new WaitForSeconds(startingSpawnDelay);
        Spawn();
        demonEventSoundObject.SetActive(true);
    }

    public void Restart()
    {
        demonSpiritScript.EndOfTask();
        SpawnDemon();
    }
}
