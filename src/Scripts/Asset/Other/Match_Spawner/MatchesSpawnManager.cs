/*
 * Places match objects and keeps their state in one SaveGameFree file. On a new game it
 * instantiates the prefab at randomly chosen empty spawn points, which are the children of
 * matchesSpawnPosCollection, and saves each pose and active state. Otherwise it loads that file
 * and recreates every match at its saved pose. spawnedMatche and the three lists in spawnedData
 * stay parallel by index: SaveMatcheData copies scene state into the lists and writes the file,
 * and RestoreMatcheData pushes the stored values back onto the objects.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Project/Match Spawner/Match Spawner Manager")]
public class MatchesSpawnManager : MonoBehaviour
{


    public GameObject matchesSpawnPosCollection;
    public GameObject matchePrefab;
    private int currentAvailableMatche;
    [Space(5)]
    public int maxMatcheToSpawn;
    public static MatchesSpawnManager instance;
    /// <summary>
    /// An index here matches the same index in each of the lists in spawnedData.
    /// </summary>
    private List<GameObject> spawnedMatche = new List<GameObject>();

    //Save and load modifed data
    private string saveFileName = "MatcheData";
    private SpawnedObjectDataClass spawnedData;


    void Awake()
    {
        spawnedData = new SpawnedObjectDataClass();

        // The saver is set up to binary format before any Save or Load call in this class.
        if (!SaveGameFree.Saver.Initialized)
            SaveGameFree.Saver.Initialize(SaveGameFree.FormatType.Binary, SaveGameFree.PathType.Normal);


        // The game mode is read from PlayerPrefs under the enum name. Only New produces a fresh
        // random spawn.
        if (PlayerPrefs.GetInt(MainMenuScript.GameMode.GameMode.ToString()) == (int)MainMenuScript.GameMode.New)
            SpawnMatche();
        else
            SpawnMatcheWithData();

        // Assigned after spawning has finished. A manager that wakes later overwrites this static.
        instance = this;

        
    }

    /// <summary>
    /// Spawn at new game mode
    /// </summary>
    private void SpawnMatche()
    {
        if (currentAvailableMatche < maxMatcheToSpawn)
        {
            // The count is limited by the number of spawn points. For example, a maximum of 5 with
            // 3 points gives 3.
            int tobeInstantiateAmount = Mathf.Min(maxMatcheToSpawn - currentAvailableMatche, matchesSpawnPosCollection.transform.childCount);



            for (int i = 0; i < tobeInstantiateAmount; i++)
            {
                int randomnumber = 0;
                // Draws random points until it finds one with no children. Each spawned match
                // becomes a child of its point, so no point receives two matches.
                while (true)
                {
                    randomnumber = Random.Range(0, matchesSpawnPosCollection.transform.childCount);

                    if (matchesSpawnPosCollection.transform.GetChild(randomnumber).childCount == 0)
                        break;
                }

                GameObject matche = Instantiate(matchePrefab,
                    matchesSpawnPosCollection.transform.GetChild(randomnumber).position,
                    matchesSpawnPosCollection.transform.GetChild(randomnumber).rotation,
                    matchesSpawnPosCollection.transform.GetChild(randomnumber));

                currentAvailableMatche++;

                spawnedMatche.Add(matche);


                //Save the modifed data
                spawnedData.ActiveState.Add(true);
                spawnedData.Position.Add(matche.transform.position);
                spawnedData.Rotation.Add(matche.transform.rotation);

            }
        }

        //Save modifed data to local
        SaveGameFree.Saver.Save(spawnedData, saveFileName);
    }

    /// <summary>
    /// Spawning base on save file
    /// </summary>
    private void SpawnMatcheWithData()
    {
        //Load Data
        spawnedData = SaveGameFree.Saver.Load<SpawnedObjectDataClass>(saveFileName);

        // The Position list sets the count, and the Rotation and ActiveState lists are indexed in
        // step with it.
        int loopTime = spawnedData.Position.Count;

        //Instantiate matche and restore it's origin detailed
        for (int i = 0; i < loopTime; i++)
        {
            // Reloaded matches are parented to this manager rather than to a spawn point.
            GameObject matche = Instantiate(matchePrefab,
            spawnedData.Position[i],
            spawnedData.Rotation[i],
            this.transform);

            matche.SetActive(spawnedData.ActiveState[i]);

            spawnedMatche.Add(matche);
        }
    }

    /// <summary>
    /// Restore matche data saved before
    /// </summary>
    public void RestoreMatcheData()
    {
        // Writes saved poses back onto the live objects. This relies on both collections having
        // been filled in the same order.
        int loop = spawnedMatche.Count;

        for(int i = 0; i < loop; i++)
        {
            spawnedMatche[i].transform.position = spawnedData.Position[i];
            spawnedMatche[i].transform.rotation = spawnedData.Rotation[i];
            spawnedMatche[i].SetActive(spawnedData.ActiveState[i]);
        }
    }

    /// <summary>
    /// Save matche Modifed data - position, exisitng, or rotation etc
    /// </summary>
    public void SaveMatcheData()
    {
        // Captures each match's live pose and active flag, then writes the whole set to disk.
        int loop = spawnedMatche.Count;

        for(int i =0; i < loop; i++)
        {
            spawnedData.Position[i] = spawnedMatche[i].transform.position;
            spawnedData.Rotation[i] = spawnedMatche[i].transform.rotation;
            spawnedData.ActiveState[i] = spawnedMatche[i].activeSelf;
        }

        SaveGameFree.Saver.Save(spawnedData, saveFileName);
    }

}
