/*
 * Collects objects whose tag equals the type given to DetectType as they enter this object's
 * trigger. It then reports which collected object lies nearest to or farthest from this transform.
 * Nothing in this class removes entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class detectionScript : MonoBehaviour
{
    float distance;
    [HideInInspector]
    public List<GameObject> nearbyObject = new List<GameObject>();
    GameObject currentObject;
    string detectionType;

    public void DetectType(string type)
    {
        detectionType = type;
    }

    /// <summary>
    /// Does a linear scan that keeps the first object as the best so far and replaces it only on a
    /// strictly smaller distance, so ties go to the earlier entry. Returns null when the list is
    /// empty. Shares the distance and currentObject fields with FarestObject.
    /// </summary>
    public GameObject NearestObject()
    {
        if (nearbyObject.Count == 0)
            return null;
        else if (nearbyObject.Count > 0)
        {
            for(int i = 0; i < nearbyObject.Count; i++)
            {
                if (i == 0)
                {
                    currentObject = nearbyObject[i];
                    distance = Vector3.Distance(transform.position, nearbyObject[i].transform.position);
                }else
                {
                    if (distance > Vector3.Distance(transform.position, nearbyObject[i].transform.position))
                    {
                        distance = Vector3.Distance(transform.position, nearbyObject[i].transform.position);
                        currentObject = nearbyObject[i];
                    }
                }
            }
            return currentObject;
        }

        return nearbyObject[0];
    }

    /// <summary>
    /// Mirrors NearestObject, but keeps a strictly larger distance.
    /// </summary>
    public GameObject FarestObject()
    {
        if (nearbyObject.Count == 0)
            return null;
        else if (nearbyObject.Count > 0)
        {
            for (int i = 0; i < nearbyObject.Count; i++)
            {
                if (i == 0)
                {
                    currentObject = nearbyObject[i];
                    distance = Vector3.Distance(transform.position, nearbyObject[i].transform.position);
                }
                else
                {
                    if (distance < Vector3.Distance(transform.position, nearbyObject[i].transform.position))
                    {
                        distance = Vector3.Distance(transform.position, nearbyObject[i].transform.position);
                        currentObject = nearbyObject[i];
                    }
                }
            }
            return currentObject;
        }

        return nearbyObject[0];
    }

    /// <summary>
    /// An object that enters again is added again, so the list may hold duplicates.
    /// </summary>
    private void OnTriggerEnter(Collider colli)
    {
        if (colli.gameObject.tag == detectionType)
            nearbyObject.Add(colli.gameObject);
    }
}
