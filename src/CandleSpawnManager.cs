/*
 * Places the candles for a level and keeps a list of them. In a new game, it picks distinct random
 * children of a spawn-point collection, drops each candle onto the surface below it, and saves the
 * final poses in a binary save file. In any other mode, it rebuilds the candles from that save
 * file. The list of spawned candles is what SaveAllFireStatus and RestoreAllFireStatus walk to
 * reach each candle's CandlesBehaviour.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Project/Candle Spawner/Candle Spawner Script")]
public class CandleSpawnManager : MonoBehaviour
{
    public GameObject CandleSpawnPosCollection;
    
    [Space(2)]
    public int numberOfCandleToSpawn = 5;

    [Space(3)]
    public List<GameObject> spawnedCandle = new List<GameObject>();

    public GameObject[] candlePrefab;
    private string saveFileName = "CandleSaveFile";

    private SpawnedObjectDataClass spawnedData;

    private void Awake()
    {
        spawnedData = new SpawnedObjectDataClass();

        // The saver is set up only once, with binary format and the persistent data path, before
        // either the Save or the Load call below uses it.
        if(!SaveGameFree.Saver.Initialized)
        {
            SaveGameFree.Saver.Initialize(SaveGameFree.FormatType.Binary, SaveGameFree.PathType.PersistentDataPath);
        }

        // The game mode is read from PlayerPrefs under a key taken from an enum member's name. Any
        // stored value other than the one for New takes the reload path.
        if (PlayerPrefs.GetInt(MainMenuScript.GameMode.GameMode.ToString()) == (int)MainMenuScript.GameMode.New)
        {
            SpawnCandle();
        }
        else
        {
            SpawnStoredDataCandle();
        }
    }

    private void SpawnCandle()
    {
        List<int> spawnedSpot = new List<int>();

        // Precondition: numberOfCandleToSpawn must not exceed the number of spawn-point children.
        // Otherwise the do-while below can never find an unused index.
        for (int i = 0; i < numberOfCandleToSpawn; i++)
        {
            int spawnRandomValue;
            int CandleSpawnPosAmount = CandleSpawnPosCollection.transform.childCount;

            do
            {
                // The integer Random.Range excludes its maximum, so with 8 children the picks are
                // 0 to 7. Indices already in spawnedSpot are rolled again, so no two candles share
                // a spot.
                spawnRandomValue = Random.Range(0, CandleSpawnPosAmount);
            }
            while (spawnedSpot.Contains(spawnRandomValue));

            spawnedSpot.Add(spawnRandomValue);
            // Each candle gets a random prefab and the chosen child's pose, and is parented under
            // this manager.
            GameObject tempObject = Instantiate(candlePrefab[Random.Range(0, candlePrefab.Length)], CandleSpawnPosCollection.transform.GetChild(spawnRandomValue).position, CandleSpawnPosCollection.transform.GetChild(spawnRandomValue).rotation, transform);

            AdjustPostion(tempObject);

            // 导出SpawnData
            spawnedCandle.Add(tempObject);

            // The pose is recorded after AdjustPostion, so a reload rebuilds the grounded position
            // without casting rays again.
            spawnedData.Position.Add(tempObject.transform.position);
            spawnedData.Rotation.Add(tempObject.transform.rotation);
            spawnedData.ActiveState.Add(true);
        }

        SaveGameFree.Saver.Save(spawnedData, saveFileName);

        // The spawn points are removed once all poses are recorded. The reload path reads only the
        // save file.
        Destroy(CandleSpawnPosCollection);
    }

    private void SpawnStoredDataCandle()
    {
        spawnedData = SaveGameFree.Saver.Load<SpawnedObjectDataClass>(saveFileName);

        int spawnDataListAmount = spawnedData.Position.Count;

        for (int i = 0; i < spawnDataListAmount; i++)
        {
            // The prefab is chosen at random again here, so only position and rotation come from
            // the save file.
            GameObject tempObject = Instantiate(candlePrefab[Random.Range(0, candlePrefab.Length)], spawnedData.Position[i], spawnedData.Rotation[i], transform);
            
            spawnedCandle.Add(tempObject);
        }
    }

    void AdjustPostion(GameObject candleObject)
    {
        // The ray starts at the candle's pivot and points along the candle's own down axis.
        Ray ray = new Ray(candleObject.transform.position, -candleObject.transform.up);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit,Mathf.Infinity,GameManager.rayCastLayerExceptFlashlight))
        { 
            // The candle moves down by the hit distance, so its pivot lands on the surface. If the
            // ray hits nothing, the candle stays where it is.
            candleObject.transform.Translate(-candleObject.transform.up * hit.distance);
        }
    }

    /// <summary>
    /// Every entry in spawnedCandle must carry a CandlesBehaviour. The same holds for
    /// RestoreAllFireStatus.
    /// </summary>
    public void SaveAllFireStatus()
    {
        int candleSpawnedListCount = spawnedCandle.Count;

        for(int i = 0; i < candleSpawnedListCount; i++)
        {
            spawnedCandle[i].GetComponent<CandlesBehaviour>().SaveFireStatus();
        }
    }

    public void RestoreAllFireStatus()
    {
        int candleSpawnedListCount = spawnedCandle.Count;

        for (int i = 0; i < candleSpawnedListCount; i++)
        {
            spawnedCandle[i].GetComponent<CandlesBehaviour>().RestoreFireStatus();
        }
    }
}

/// <summary>
/// The three lists run in parallel: index i in each one describes the same candle.
/// </summary>
[System.Serializable]
public class SpawnedObjectDataClass
{
    public List<bool> ActiveState = new List<bool>();
    public List<Vector3> Position = new List<Vector3>();
    public List<Quaternion> Rotation = new List<Quaternion>();
}
