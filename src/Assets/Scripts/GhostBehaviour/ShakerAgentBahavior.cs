/*
 * A pooled shaker that is placed with Initialization. It turns on its detection script and its
 * sphere trigger, then starts a coroutine. After 0.25 s the coroutine adds ShakingObject with the
 * configured sound to either the nearest detected object ("single") or every nearby object
 * ("AOE"). It then clears the detections, turns detection off and returns to the pooling position.
 * Any other type string shakes nothing but still returns to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class ShakerAgentBahavior : MonoBehaviour
{
    public bool readConfig;

    [Header("Shaker Details")]
    public GameObject shakerPooling;

    public UnityEngine.AudioClip shakingSound;

    private float radiusOfCollider;

    struct ShakerDetail
    {
        float Intensity;
        float duration;
        float size;
        float velocity;
        float spawnDistance;
        float searchArea;
        float spawnViewOffset;
        float NoObstructionChance;
        float SpawnDuration;
        float TriggerTimes;
        float initialChainChances;
    };

    ShakerDetail[] shakerDetail = new ShakerDetail[4];

    // Use this for initialization

    public void Initialization(Vector3 position, String shakerType)
    {
        transform.position = position;
        AreaDetection(shakerType, "ghostInteractAble");
    }

    private void EndOfTask()
    {

        transform.position = shakerPooling.transform.position;

    }
    private void Start()
    {
        // Detection stays off until AreaDetection turns it on for one run.
        GetComponent<SphereCollider>().enabled = false;
        GetComponent<detectionScript>().enabled = false;
    }
    private void AreaDetection(String type, String detectionType)
    {
        GetComponent<detectionScript>().enabled = true;
        GetComponent<detectionScript>().DetectType(detectionType);
        GetComponent<SphereCollider>().enabled = true;
        GetComponent<detectionScript>().enabled = true;
        // The coroutine is started by name, which passes type as its single argument.
        StartCoroutine("DetectAndShakeNearbyObject", type);

    }

    private System.Collections.IEnumerator DetectAndShakeNearbyObject(string type)
    {
        // The wait lets trigger contacts build up in the detection script's list before it is
        // read.
        yield return new WaitForSeconds(0.25f);
        detectionScript DS = GetComponent<detectionScript>();
        if (DS.NearestObject() != null)
        {
            if (type == "single")
            {
                DS.NearestObject().AddComponent<ShakingObject>();
                DS.NearestObject().GetComponent<ShakingObject>().shakingSound = shakingSound;
            }
            else if (type == "AOE")
            {
                foreach (GameObject thisObject in DS.nearbyObject)
                {
                    thisObject.AddComponent<ShakingObject>();
                    thisObject.GetComponent<ShakingObject>().shakingSound = shakingSound;
                }
            }


        }
        // Clearing the list keeps objects from this run out of the next run.
        DS.nearbyObject.Clear();
        GetComponent<SphereCollider>().enabled = false;
        GetComponent<detectionScript>().enabled = false;
        EndOfTask();
    }
}
