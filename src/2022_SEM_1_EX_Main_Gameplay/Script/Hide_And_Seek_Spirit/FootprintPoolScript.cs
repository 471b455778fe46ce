/*
 * Recycles left and right footprint objects so footprints can be placed over and over without
 * creating a new object each time. Each side keeps a free list and an in-use list. SpawnFootprint
 * takes the first free object, or instantiates the prefab under this transform when the free list
 * is empty, then places it and records it as in use. Each footprint's own script times itself and
 * hands itself back through ReturnPool, which moves it from in-use to free, parks it at the pool's
 * position and deactivates it. Restart sends every in-use footprint back at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class FootprintPoolScript : MonoBehaviour
{
    public enum FootprintDirection
    {
        Left, Right
    }

    public GameObject leftFootPrintPrefab;
    public GameObject rightFootPrintPrefab;
    /// <summary>
    /// Reference handed to each newly created footprint so it can return itself; assigned in Start.
    /// </summary>
    private FootprintPoolScript thisScript;
    public float footprintDuration = 3f;

    private List<GameObject> leftFootprintPoolList = new List<GameObject>();
    private List<GameObject> leftUsingFootprintList = new List<GameObject>();
    private List<GameObject> rightFootprintPoolList = new List<GameObject>();
    private List<GameObject> rightUsingFootprintList = new List<GameObject>();

    private void Start()
    {
        thisScript = GetComponent<FootprintPoolScript>();
    }

    public void SpawnFootprint(Vector3 position, Quaternion rotation, FootprintDirection footprintDirection)
    {
        GameObject footprintItem = null;
        if (footprintDirection == FootprintDirection.Left)
        {
            if (leftFootprintPoolList.Count == 0)
            {
                footprintItem = Instantiate(leftFootPrintPrefab);
                footprintItem.transform.parent = transform;

                FootprintScript item = footprintItem.GetComponent<FootprintScript>();
                item.footprintDuration = footprintDuration;
                item.footprintPoolScript = thisScript;
            }
            else
            {
                // Reactivating a reused object fires its OnEnable, which starts a fresh countdown
                // for that footprint.
                footprintItem = leftFootprintPoolList[0];
                leftFootprintPoolList.Remove(footprintItem);
                footprintItem.SetActive(true);
            }

            leftUsingFootprintList.Add(footprintItem);
        }
        else
        {
            if (rightFootprintPoolList.Count == 0)
            {
                footprintItem = Instantiate(rightFootPrintPrefab);
                footprintItem.transform.parent = transform;

                FootprintScript item = footprintItem.GetComponent<FootprintScript>();
                item.footprintDuration = footprintDuration;
                item.footprintPoolScript = thisScript;
            }
            else
            {
                footprintItem = rightFootprintPoolList[0];
                rightFootprintPoolList.Remove(footprintItem);
                footprintItem.SetActive(true);
            }

            rightUsingFootprintList.Add(footprintItem);
        }

        footprintItem.transform.position = position;
        footprintItem.transform.rotation = rotation;
    }

    public void ReturnPool(GameObject thisObject, FootprintDirection footprintDirection)
    {
        if (footprintDirection == FootprintDirection.Left)
        {
            // Remove and Add work by reference, so the object passed in must be one handed out for
            // this same direction.
            leftUsingFootprintList.Remove(thisObject);
            leftFootprintPoolList.Add(thisObject);
        }
        else
        {
            rightUsingFootprintList.Remove(thisObject);
            rightFootprintPoolList.Add(thisObject);
        }

        thisObject.transform.position = transform.position;
        thisObject.SetActive(false);
    }

    /// <summary>
    /// Stops each in-use footprint's countdown and deactivates it, then moves the whole in-use list
    /// onto the free list in one step; unlike ReturnPool, this leaves each object at the position
    /// where it was placed.
    /// </summary>
    public void Restart()
    {
        foreach (GameObject thisObject in leftUsingFootprintList)
        {
            thisObject.GetComponent<FootprintScript>().StopProcess();
            thisObject.SetActive(false);
        }

        leftFootprintPoolList.AddRange(leftUsingFootprintList);
        leftUsingFootprintList.Clear();

        foreach (GameObject thisObject in rightUsingFootprintList)
        {
            thisObject.GetComponent<FootprintScript>().StopProcess();
            thisObject.SetActive(false);
        }

        rightFootprintPoolList.AddRange(rightUsingFootprintList);
        rightUsingFootprintList.Clear();
    }
}
