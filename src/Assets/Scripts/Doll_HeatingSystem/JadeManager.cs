/*
 * Places jade pickups at shuffled child points of a spawn parent on a new game and saves their
 * state; on a continued game it rebuilds them from that save. The spawned objects and the saved
 * active, position and rotation lists are kept in the same order, so entry i in each belongs to
 * spawnedJade[i]. SaveJadeInfo writes the current state to file, RestoreJadeInfo reapplies the
 * last saved or loaded state, and JadePickUp hides a jade and raises the player's bravery cap and
 * speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class JadeManager : MonoBehaviour
{
    public static JadeManager jadeManager;

    [Header("Jade Spawning")]
    public GameObject jadePrefab;
    public Transform jadeSpawnPosition;
    /// <summary>
    /// Capped at the spawn parent's child count in Start, so a new game never spawns more jade than
    /// there are points.
    /// </summary>
    public float totalOfSpawnOnStart = 10f;
    private List<Transform> jadeSpawnPosition_List = new List<Transform>();
    private List<GameObject> spawnedJade = new List<GameObject>();

    [Header("Jade Power Up")]
    public float movingSpeed;
    public float maxBraveryIncreaseValue;

    private string jadeSaveFileName = "JadeSaveFile";
    private SpawnedObjectDataClass spawnObject;

    /// <summary>
    /// The saver is initialized before any save or load. The game mode stored in PlayerPrefs
    /// decides between a fresh spawn plus an immediate save and a load of the saved jade.
    /// </summary>
    private void Start()
    {
        spawnObject = new SpawnedObjectDataClass();
        if (!SaveGameFree.Saver.Initialized)
        {
            SaveGameFree.Saver.Initialize(SaveGameFree.FormatType.JSON, SaveGameFree.PathType.Local);
        }
        if (PlayerPrefs.GetInt(MainMenuScript.GameMode.GameMode.ToString()) == (int)MainMenuScript.GameMode.New)
        {
            if(totalOfSpawnOnStart > jadeSpawnPosition.childCount)
            {
                totalOfSpawnOnStart = jadeSpawnPosition.childCount;
            }
            for (int i = 0; i < totalOfSpawnOnStart; i++)
            {
                SpawnJade();
            }
            SaveGameFree.Saver.Save(spawnObject, jadeSaveFileName);
            return;
        }
        SpawnSavedJade();
    }
    private void OnEnable()
    {
        jadeManager = this;
    }
    private void OnDisable()
    {
        jadeManager = null;
    }


    /// <summary>
    /// Takes the next point from the shuffled queue, refilling the queue when it is empty. It
    /// appends the new jade's state to the save lists in the same order as spawnedJade.
    /// </summary>
    private void SpawnJade()
    {
        if (jadeSpawnPosition_List.Count == 0)
        {
            RandomSpawnSpawnList();
        }
        Vector3 spawnPosition = jadeSpawnPosition_List[0].position;
        jadeSpawnPosition_List.RemoveAt(0);
        GameObject go = Instantiate(jadePrefab);
        go.transform.parent = transform;
        go.transform.position = spawnPosition;
        go.transform.rotation = Random.rotation;
        spawnedJade.Add(go);

        spawnObject.ActiveState.Add(true);
        spawnObject.Position.Add(go.transform.position);
        spawnObject.Rotation.Add(go.transform.rotation);
    }
    /// <summary>
    /// Draws children at random without replacement. With 3 children, i=3 picks an index in 0..2,
    /// i=2 picks in 0..1, and i=1 takes the last one, so each point appears once.
    /// </summary>
    private void RandomSpawnSpawnList()
    {
        // create a drafting list
        List<Transform> tempList = new List<Transform>();
        for(int i = 0; i < jadeSpawnPosition.childCount; i++)
        {
            tempList.Add(jadeSpawnPosition.GetChild(i));
        }

        // removing item one by one into the list
        int randomNo;
        for (int i = jadeSpawnPosition.childCount; i > 0; i--)
        {
            randomNo = UnityEngine.Random.Range(0, i);

            jadeSpawnPosition_List.Add(tempList[randomNo]);
            tempList.RemoveAt(randomNo);
        }
    }
    /// <summary>
    /// Jade is instantiated before SetActive, so hidden, already picked-up jade still gets an
    /// object and keeps its index.
    /// </summary>
    private void SpawnSavedJade()
    {
        spawnObject = SaveGameFree.Saver.Load<SpawnedObjectDataClass>(jadeSaveFileName);
        int maxSpawnedJadeCount = spawnObject.Position.Count;
        for (int i = 0; i < maxSpawnedJadeCount; i++)
        {
            GameObject go = Instantiate(jadePrefab);
            go.transform.parent = transform;
            spawnedJade.Add(go);
            go.SetActive(spawnObject.ActiveState[i]);
            go.transform.position = spawnObject.Position[i];
            go.transform.rotation = spawnObject.Rotation[i];
        }
    }
    /// <summary>
    /// Overwrites entries by index and relies on spawnedJade and the save lists having the same
    /// length and order.
    /// </summary>
    public void SaveJadeInfo()
    {
        int maxSpawnedJadeCount = spawnedJade.Count;
        for (int i = 0; i < maxSpawnedJadeCount; i++)
        {
            spawnObject.ActiveState[i] = spawnedJade[i].activeSelf;
            spawnObject.Position[i] = spawnedJade[i].transform.position;
            spawnObject.Rotation[i] = spawnedJade[i].transform.rotation;
        }
        SaveGameFree.Saver.Save(spawnObject, jadeSaveFileName);
    }
    /// <summary>
    /// Reads only the in-memory data from the last save or load, not the file.
    /// </summary>
    public void RestoreJadeInfo()
    {
        int maxSpawnedJadeCount = spawnedJade.Count;
        for (int i = 0; i < maxSpawnedJadeCount; i++)
        {
            spawnedJade[i].SetActive(spawnObject.ActiveState[i]);
            spawnedJade[i].transform.position = spawnObject.Position[i];
            spawnedJade[i].transform.rotation = spawnObject.Rotation[i];
        }
    }

    /// <summary>
    /// The jade is deactivated rather than destroyed, so its index and saved inactive state stay
    /// valid.
    /// </summary>
    public void JadePickUp(GameObject thisJade)
    {
        thisJade.SetActive(false);
        GameManager.playerSS.IncreaseMaximumBravery(maxBraveryIncreaseValue);
        GameManager.fpsController.movementSettings.totalSpeedByJade += movingSpeed;
    }
}
