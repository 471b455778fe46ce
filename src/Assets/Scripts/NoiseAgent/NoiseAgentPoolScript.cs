/*
 * Keeps a pool of noise agents. While this component is enabled, a coroutine fires every
 * spawnInterval seconds and, if the player is alive, spawns one agent with probability
 * spawnChacne. Spawn reuses an agent from availablePool or instantiates one under this transform.
 * Agents hand themselves back through keepThisObject when their EndOfTask runs. Disabling the
 * component stops the coroutine and ends every active agent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoiseAgentPoolScript : MonoBehaviour
{
    public static NoiseAgentPoolScript instance;
    [SerializeField]
    private GameObject prefabObject;

    [Header("Spawn Details")]
    [SerializeField]
    private float spawnInterval = 30f;
    [SerializeField]
    [Range(0, 1)]
    private float spawnChacne = 0.5f;

    private GameObject[] copyList;
    [SerializeField]
    List<GameObject> usingPool = new List<GameObject>();
    [SerializeField]
    List<GameObject> availablePool = new List<GameObject>();

    Coroutine spawningCoroutine;

    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        spawningCoroutine = StartCoroutine(SpawnCoroutine());
    }

    private void OnDisable()
    {

        StopCoroutine(spawningCoroutine);
        spawningCoroutine = null;
        DestoryAllAgent();
    }

    public void Spawn(bool fakeAgent)
    {
        GameObject availableObject = null;

        if (availablePool.Count == 0)
        {
            // New agents are parented here, so the zero localPosition set in EndOfTask parks them
            // at this transform.
            availableObject = Instantiate(prefabObject, transform);
            availableObject.GetComponent<NoiseAgentScript>().noiseAgentPool = gameObject;
        }
        else
        {
            availableObject = availablePool[0];
            availablePool.Remove(availableObject);
        }
        usingPool.Add(availableObject);
        availableObject.SetActive(true);

        availableObject.GetComponent<NoiseAgentScript>().Initialize(SpawnPositionCalculation.CalculateSpawnPoint(GameManager.playerObject.transform, 270f, 10f), fakeAgent);

        // Translate uses local space, so this lift follows the random rotation set in Initialize.
        availableObject.transform.Translate(0f, 1.25f, 0f);
    }

    public void DestoryAllAgent()
    {
        if (usingPool.Count == 0)
        {
            return;
        }
        // EndOfTask calls keepThisObject, which removes entries from usingPool. Iterating over a
        // copy avoids changing the list while looping over it.
        copyList = usingPool.ToArray();
        foreach (GameObject thisObject in copyList)
        {
            thisObject.GetComponent<NoiseAgentScript>().EndOfTask();
        }

    }

    public void keepThisObject(GameObject thisObject)
    {
        usingPool.Remove(thisObject);
        availablePool.Add(thisObject);
    }

    IEnumerator SpawnCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(spawnInterval);
            // Random.value lies between 0 and 1. A chance of 0.5 spawns on about half the ticks,
            // and 0 never spawns.
            if (GameManager.playerSS.playerDead == false && Random.value < spawnChacne)
            {
                Spawn(false);
            }
        }
    }
}
