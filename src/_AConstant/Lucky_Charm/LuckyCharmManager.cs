/*
 * Places lucky charms on a new game by picking random, distinct child points of
 * charmSpawnPointGroup, or rebuilds them from the saved "CharmData" JSON file when continuing.
 * Each charm's position, rotation and active state are held in spawnedData, whose three lists line
 * up by index with spawnedCharm. SaveDataInfo copies the live charms into that data and writes it
 * to disk. RestoreDataInfo pushes the held values back onto the charms. A static reference is set
 * only while the component is enabled. A single burning-charm object is moved and enabled on
 * request.
 */
using System.Collections.Generic;
using UnityEngine;
using SaveGameFree;

public class LuckyCharmManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in OnEnable and cleared in OnDisable, so it is null whenever this manager is
    /// inactive.
    /// </summary>
    public static LuckyCharmManager luckyCharmManager;

    [Header("Prefab")]
    public GameObject luckyCharmPrefab;

    [Header("Charm Spawn Details")]
    public Transform charmSpawnPointGroup;
    public int maxCharmToSpawn;

    [Header("Burning Charm")]
    public GameObject burningCharmObject;

    // Local Var
    private SpawnedObjectDataClass spawnedData;
    private List<Transform> charmSpawnPosition_List = new List<Transform>();
    private List<GameObject> spawnedCharm = new List<GameObject>();

    private string saveFileName = "CharmData";

    //--------------------------------------------------
    private void Start()
    {
        // Reset Var
        spawnedData = new SpawnedObjectDataClass();

        // Saver must be initialized before the Load and Save calls below. JSON is the chosen
        // format.
        if (!Saver.Initialized)
        {
            Saver.Initialize(FormatType.JSON);
        }

        // New Gameplay
        if (PlayerPrefs.GetInt(MainMenuScript.GameMode.GameMode.ToString()) == (int)MainMenuScript.GameMode.New)
        {
            // Each charm takes a distinct point, so the count is capped at the number of points.
            // For example, a request for 10 charms with 6 children becomes 6.
            if (maxCharmToSpawn > charmSpawnPointGroup.childCount)
            {
                maxCharmToSpawn = charmSpawnPointGroup.childCount;
            }

            SpawnCharm();
        }
        // Continue
        else
        {
            SpawnOldCharm();
        }
    }

    private void OnEnable()
    {
        luckyCharmManager = this;
    }

    private void OnDisable()
    {
        luckyCharmManager = null;
    }

    void SpawnOldCharm()
    {
        // Position, Rotation and ActiveState are read with the same index i, so the saved lists
        // must be equally long.
        spawnedData = Saver.Load<SpawnedObjectDataClass>(saveFileName);

        int count = spawnedData.Position.Count;
        GameObject spawnCharm;
        for (int i = 0; i < count; i++)
        {
            spawnCharm = Instantiate(luckyCharmPrefab, spawnedData.Position[i], spawnedData.Rotation[i], transform);
            spawnCharm.SetActive(spawnedData.ActiveState[i]);
            spawnedCharm.Add(spawnCharm);
        }   
    }

    void SpawnCharm()
    {
        RandomSpawnSpawnList();

        int randSelectChild;
        GameObject spawnCharmObject;

        for (int i = 0; i < maxCharmToSpawn; i++)
        {
            randSelectChild = Random.Range(0, charmSpawnPointGroup.childCount);

            // A point that is no longer active has already been used or was inactive in the scene.
            if (charmSpawnPosition_List[randSelectChild].gameObject.activeInHierarchy)
            {
                spawnCharmObject = Instantiate(luckyCharmPrefab, charmSpawnPosition_List[randSelectChild].position, Quaternion.identity, transform);

                // Deactivating the point marks it as used, so a later pick of the same index falls
                // to the retry branch.
                charmSpawnPosition_List[randSelectChild].gameObject.SetActive(false);
                spawnedCharm.Add(spawnCharmObject);

                spawnedData.Position.Add(spawnCharmObject.transform.position);
                spawnedData.Rotation.Add(spawnCharmObject.transform.rotation);
                spawnedData.ActiveState.Add(true);
            }
            else if (charmSpawnPosition_List.Exists(point => point.gameObject.activeInHierarchy))
            {
                // Retries this iteration while any active point remains. If none is left, the
                // iteration passes without spawning, so fewer charms than maxCharmToSpawn can
                // appear.
                i--;
            }
        }

        // Saved right away so that a later Continue rebuilds exactly this layout.
        Saver.Save(spawnedData, saveFileName);
    }

    void RandomSpawnSpawnList()
    {
        List<Transform> tempSpawnPoint_List = new List<Transform>();

        for (int i = 0; i < charmSpawnPointGroup.childCount; i++)
        {
            tempSpawnPoint_List.Add(charmSpawnPointGroup.GetChild(i));
        }

        // Random order of spawn points
        int randpicked;

        // Draws from a shrinking pool so every child appears once in random order. With 3
        // children, the picks come from [0,3), then [0,2), then [0,1).
        for (int i = charmSpawnPointGroup.childCount; i > 0; i--)
        {
            randpicked = Random.Range(0, i);

            charmSpawnPosition_List.Add(tempSpawnPoint_List[randpicked]);
            tempSpawnPoint_List.RemoveAt(randpicked);
        }
    }

    // Public Function
    //-----------------------------------

    public void SaveDataInfo()
    {
        // Overwrites entries by index. This depends on spawnedData holding one entry per charm, as
        // built by SpawnCharm or loaded by SpawnOldCharm.
        int count = spawnedCharm.Count;

        for (int i = 0; i < count; i++)
        {
            spawnedData.Position[i] = spawnedCharm[i].transform.position;
            spawnedData.Rotation[i] = spawnedCharm[i].transform.rotation;
            spawnedData.ActiveState[i] = spawnedCharm[i].activeSelf;
        }

        Saver.Save(spawnedData, saveFileName);
    }

    public void RestoreDataInfo()
    {
        // Returns every charm to the values last saved or loaded. This also re-enables or hides
        // each charm.
        int count = spawnedCharm.Count;

        for (int i = 0; i < count; i++)
        {
            spawnedCharm[i].transform.position = spawnedData.Position[i];
            spawnedCharm[i].transform.rotation = spawnedData.Rotation[i];
            spawnedCharm[i].SetActive(spawnedData.ActiveState[i]);
        }
    }

    /// <summary>
    /// Reuses the one burning-charm object. BurningCharmScript restarts its float timer when the
    /// object is enabled.
    /// </summary>
    public void SpawnBurningCharm(Vector3 startPosition)
    {
        // Set new start position
        burningCharmObject.transform.position = startPosition;

        // Active object
        burningCharmObject.SetActive(true);
    }
}
