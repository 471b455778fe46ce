/*
 * Picks nine target items from the searchItem prefabs and spawns them on random free floor points,
 * along with every other prefab as an extra. Target choices and all spawned transforms are saved,
 * and on a continued game they are restored from that save. Awake runs in a fixed order: choose or
 * load targets, spawn, restore stored transforms, order the targets and attach their scripts, then
 * save on a new game. The chosen target prefabs are passed to the nine-side object in Start. Only
 * the first target is enabled for tracking, and on a new game the first spawned item stays hidden
 * until EnableFirstDoll is called.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemFindData
{
    /// <summary>
    /// Indices into searchItem order, so the saved choice only matches while that list keeps its
    /// order.
    /// </summary>
    public List<int> findData = new List<int>();

    /// <summary>
    /// Index-parallel to itemSpawnedList: targets first, then extras.
    /// </summary>
    public List<Vector3> itemPosition = new List<Vector3>();
    public List<Quaternion> itemRotation = new List<Quaternion>();
}

[AddComponentMenu("Project/Item Spawner/Item Spawner Manager")]
public class ItemSpawnManagerScript : MonoBehaviour
{
    public static ItemSpawnManagerScript instance;

    #region Spawn Item Prefab
    // item list will use instead of searchitem list for a random search list
    [HeaderAttribute("Spawn Item Prefab")]
    public List<GameObject> searchItem = new List<GameObject>();
    private List<GameObject> itemList = new List<GameObject>();

    [HideInInspector]
    public List<GameObject> itemSpawnedList = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> itemFindList = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> tempItemFindList = new List<GameObject>();
    #endregion

    #region Item Spawn Point position
    [HeaderAttribute("Spawn Item Position")]
    public GameObject bigFloorItemSpawnPoint;
    [SerializeField]
    private GameObject firstItemSpawnPoint;
    #endregion
    #region Parent
    [HeaderAttribute("Parent")]
    public GameObject spawnItemPool;
    #endregion

    #region Data
    [HeaderAttribute("Data")]
    [SerializeField]
    private ItemFindData itemFindData = new ItemFindData();
    private string itemFindFileName = "ItemFindFile";
    #endregion
    #region Component Instance
    [HeaderAttribute("Component Instance")]
    public NineSideGramBehaviour ninSideGramObject;
    #endregion
    #region Else
    private int pointNo;
    private GameObject go;
    private bool isContinueGame = false;
    #endregion

    private void Awake()
    {
        instance = this;
        // Init
        itemList.AddRange(searchItem);
        if (PlayerPrefs.GetInt(MainMenuScript.GameMode.GameMode.ToString()) == (int)MainMenuScript.GameMode.Continue)
        {
            isContinueGame = true;
        }
        if (!SaveGameFree.Saver.Initialized)
        {
            SaveGameFree.Saver.Initialize(SaveGameFree.FormatType.JSON, SaveGameFree.PathType.Local);
        }

        // Start
        GenerateFindList();
        SpawnBigObject();
        if (isContinueGame)
        {
            SpawnAccordingtToStoredData();
        }
        FinalizeSerachItem();

        if(isContinueGame == false)
        {
            SaveItemFindData();
        }
    }

    private void Start()
    {
        ninSideGramObject.SpawnTransparentItem(tempItemFindList);
    }
    /// <summary>
    /// On a new game it rerolls until an unused prefab comes up, nine times, so searchItem needs at
    /// least nine distinct prefabs.
    /// </summary>
    private void GenerateFindList()
    {
        if (isContinueGame)
        {
            itemFindData = SaveGameFree.Saver.Load<ItemFindData>(itemFindFileName);
            for(int i= 0; i < itemFindData.findData.Count; i++)
            {
                tempItemFindList.Add(itemList[itemFindData.findData[i]]);
            }
            return;
        }
        int randomNo;
        int totalItemIndex = itemList.Count;
        for (int i = 0; i < 9; i++)
        {
            do
            {
                randomNo = Random.Range(0, totalItemIndex);
            }
            while (tempItemFindList.Contains(itemList[randomNo]));
            itemFindData.findData.Add(randomNo);
            tempItemFindList.Add(itemList[randomNo]);
        }
    }
    /// <summary>
    /// Target 0 uses firstItemSpawnPoint and the rest use bigFloorItemSpawnPoint. The clone is
    /// given the prefab's name, which the name matching in FinalizeSerachItem relies on.
    /// </summary>
    private void SpawnBigObject()
    {
        Vector3 spawnPosition;
        Quaternion spawnRotation;
        GameObject itemPrefab;
        int iMax = tempItemFindList.Count;
        for (int i = 0; i < iMax; i++)
        {
            if (i == 0)
            {
                pointNo = FindFloorSpawnPoint(firstItemSpawnPoint);
                spawnPosition = firstItemSpawnPoint.transform.GetChild(pointNo).position;
            }
            else
            {
                pointNo = FindFloorSpawnPoint(bigFloorItemSpawnPoint);
                spawnPosition = bigFloorItemSpawnPoint.transform.GetChild(pointNo).position;
            }
            spawnRotation = UnityEngine.Random.rotation;
            itemPrefab = tempItemFindList[i];
            go = Instantiate(itemPrefab, spawnPosition, spawnRotation, spawnItemPool.transform);
            go.name = itemPrefab.name;

            itemFindData.itemPosition.Add(spawnPosition);
            itemFindData.itemRotation.Add(spawnRotation);

            itemFindList.Add(go);
            itemSpawnedList.Add(go);
            // Hides the first spawned item on a new game; EnableFirstDoll shows it again later.
            if(isContinueGame == false)
            {
                itemSpawnedList[0].SetActive(false);
            }
        }
        // Increase Difficulty with addtional item to search
        int spawnListCount = searchItem.Count;
        for (int i = 0; i < spawnListCount; i++)
        {
            if (!tempItemFindList.Contains(searchItem[i])){
                pointNo = FindFloorSpawnPoint(bigFloorItemSpawnPoint);
                spawnPosition = bigFloorItemSpawnPoint.transform.GetChild(pointNo).position;
                spawnRotation = UnityEngine.Random.rotation;
                itemPrefab = searchItem[i];
                go = Instantiate(itemPrefab, spawnPosition, spawnRotation, spawnItemPool.transform);
                go.name = itemPrefab.name;

                itemFindData.itemPosition.Add(spawnPosition);
                itemFindData.itemRotation.Add(spawnRotation);

                itemSpawnedList.Add(go);
            }
        }
    }
    /// <summary>
    /// Overwrites the transforms just spawned with the stored ones at the same index.
    /// </summary>
    private void SpawnAccordingtToStoredData()
    {
        for(int i = 0; i < itemSpawnedList.Count; i++)
        {
            itemSpawnedList[i].transform.position = itemFindData.itemPosition[i];
            itemSpawnedList[i].transform.rotation = itemFindData.itemRotation[i];
        }
    }
    /// <summary>
    /// Rebuilds itemFindList in the order of tempItemFindList by matching names. It then adds the
    /// target and heat scripts to every target, leaving them enabled only on the first.
    /// </summary>
    public void FinalizeSerachItem() 
    {
        int totalFindItemInList = itemFindList.Count;

        // Draft for search list which is in the correct order
        List<GameObject> tempSearchItem = new List<GameObject>();

        for (int i = 0; i < totalFindItemInList; i++)
        {
            string objName = tempItemFindList[i].name;
            int k = 0;
            while (i < totalFindItemInList)
            {
                if (objName == itemFindList[k].name)
                {
                    tempSearchItem.Add(itemFindList[k]);
                    break;
                }
                k++;
            }
        }
        itemFindList = tempSearchItem;
        // Adding target script and extra heat on it
        int j;
        GameObject go;
        for (j = 0; j < totalFindItemInList; j++)
        {
            go = itemFindList[j];
            go.AddComponent<TargetItemScript>();
            go.AddComponent<ExtraHeatWhenNear>();
            if (j != 0)
            {
                go.GetComponent<TargetItemScript>().enabled = false;
                go.GetComponent<ExtraHeatWhenNear>().enabled = false;
            }
        }
    }
    /// <summary>
    /// Picks a random active child and deactivates it so that no point is used twice. The loop only
    /// ends when an active child is drawn, so one must remain for each call.
    /// </summary>
    private int FindFloorSpawnPoint(GameObject floorItemSpawnPoint)
    {
        int randomNo;
        int totalChilds = floorItemSpawnPoint.transform.childCount;
        do
        {
            randomNo = Random.Range(0, totalChilds);
        }
        while (!floorItemSpawnPoint.transform.GetChild(randomNo).gameObject.activeSelf);
        floorItemSpawnPoint.transform.GetChild(randomNo).gameObject.SetActive(false);
        return randomNo;
    }

    /// <summary>
    /// Copies each item's current transform into the data by index, lets items with
    /// AssetPositionAndRotData update their own data, then writes the file.
    /// </summary>
    public void UpdateAllData()
    {
        GameObject item;
        for(int i = 0; i < itemSpawnedList.Count; i++)
        {
            item = itemSpawnedList[i];
            if (item.GetComponent<AssetPositionAndRotData>())
            {
                item.GetComponent<AssetPositionAndRotData>().UpdateData();
            }
            itemFindData.itemPosition[i] = item.transform.position;
            itemFindData.itemRotation[i] = item.transform.rotation;
        }
        SaveItemFindData();
    }
    /// <summary>
    /// Restores from the in-memory data, not from the file.
    /// </summary>
    public void RecoverAllData()
    {
        GameObject item;
        for (int i = 0; i < itemSpawnedList.Count; i++)
        {
            item = itemSpawnedList[i];
            if (item.GetComponent<AssetPositionAndRotData>())
            {
                item.GetComponent<AssetPositionAndRotData>().RecoverData();
            }

            item.transform.position = itemFindData.itemPosition[i];
            item.transform.rotation = itemFindData.itemRotation[i];
        }
    }

    public void SaveItemFindData()
    {
        SaveGameFree.Saver.Save(itemFindData, itemFindFileName);
    }

    public void EnableFirstDoll()
    {
        itemSpawnedList[0].SetActive(true);
    }

    [System.Serializable]
    public class ItemData
    {
        public GameObject itemPreb;
        public bool wallObject;
    }
}
