/*
 * Keeps a scene-wide list of objects that can hear impacts and tells each one when a sound reaches
 * it. The inspector list objectHearingDetails and the private objectHearingList of
 * AISoundHearingObjectScript components are parallel by index. Awake fills the component list, and
 * AddObjectCanHearSound and RemoveObjectCanHearSound change both lists together and adjust
 * totalCountForObjectHearing, which bounds the loop in CheckAIHearing. managerSelf is set in
 * OnEnable and cleared in OnDisable, so the static methods work only while a manager is enabled.
 * CheckAIHearing turns an impact volume into a loudness and calls ObjectHeardSomething on each
 * active listener in range, which forwards the position to its delegate.
 */
using System.Collections.Generic;
using UnityEngine;

public class AISoundHearingManager : MonoBehaviour
{
    public static AISoundHearingManager managerSelf;
    [Header("Raycast")]
    public LayerMask raycastAbleLayer;
    [HideInInspector] public int totalCountForObjectHearing;

    [Header("AI/Spirit")]
    public List<AIHearingDetail> objectHearingDetails = new List<AIHearingDetail>();
    List<AISoundHearingObjectScript> objectHearingList = new List<AISoundHearingObjectScript>();

    [Header("Hearing Details")]
    [Tooltip("An average value, assume as a standard")] public float baseImpactLoudness = 3f;
    [Tooltip("The constant amount of distance the sound travelled for Base Impact Value. This is in terms of game distance")] public float baseImpactRange = 3f;

    void Awake()
    {
        // Cached from the inspector entries; it must stay equal to both list counts, because
        // CheckAIHearing loops on it rather than on Count.
        totalCountForObjectHearing = objectHearingDetails.Count;

        //Increase the speed in which to find out the detail, so save memory, storing the values in the private list
        for (int i = 0; i < totalCountForObjectHearing; i++)
        {
            // Index i here must match index i of objectHearingDetails, since CheckAIHearing reads
            // both lists with the same index.
            objectHearingList.Add(objectHearingDetails[i].AI_Object.GetComponent<AISoundHearingObjectScript>());
        }
    }

    private void OnEnable()
    {
        managerSelf = this;
    }

    private void OnDisable()
    {
        managerSelf = null;
    }

    public static void AddObjectCanHearSound(GameObject targetObject, float hearingPower)
    {
        AIHearingDetail temp_AIhearDetail = new AIHearingDetail(targetObject, hearingPower);
        managerSelf.objectHearingDetails.Add(temp_AIhearDetail);
        // and in the lists CheckAIHearing reads, as Awake fills them for the inspector's entries
        managerSelf.objectHearingList.Add(targetObject.GetComponentInChildren<AISoundHearingObjectScript>(true));
        // Keeps the loop bound equal to the new list length.
        managerSelf.totalCountForObjectHearing++;
    }

    public static void RemoveObjectCanHearSound(GameObject targetObject)
    {
        // SearchObjectFromList returns a new blank entry when nothing matches, and IndexOf on that
        // fresh instance gives -1, so an unknown object leaves every list unchanged.
        int index = managerSelf.objectHearingDetails.IndexOf(managerSelf.SearchObjectFromList(targetObject));
        if (index < 0)
        {
            return;
        }
        // and from the lists CheckAIHearing reads beside it
        managerSelf.objectHearingDetails.RemoveAt(index);
        // Removing the same index from both lists keeps them paired.
        managerSelf.objectHearingList.RemoveAt(index);
        managerSelf.totalCountForObjectHearing--;
    }

    AIHearingDetail SearchObjectFromList(GameObject target)
    {
        // Not-found result: a fresh entry that is in no list.
        AIHearingDetail originalObject = new AIHearingDetail();

        for (int i = 0; i < objectHearingDetails.Count; i++)
        {
            if (objectHearingDetails[i].AI_Object == target)
            {
                originalObject = objectHearingDetails[i];
                break;
            }
        }
        return originalObject;
    }

    public static void CheckAIHearing(float impactVolume, Vector3 impactObjectPos)
    {
        for (int i = 0; i < managerSelf.totalCountForObjectHearing; i++)
        {
            // Inactive listeners are skipped but stay registered, so they can hear again once
            // reactivated.
            if (managerSelf.objectHearingDetails[i] != null && managerSelf.objectHearingDetails[i].AI_Object.activeInHierarchy)
            {
                //Just calculate how loud the sound can hear in game
                float currentNoiseHearing = (managerSelf.baseImpactLoudness / managerSelf.baseImpactRange) * impactVolume;

                float _tmp_Distance = Vector3.Distance(managerSelf.objectHearingDetails[i].AI_Object.transform.position, impactObjectPos);

                // hearingPower is subtracted from the distance, so a larger value widens the
                // range. Example: loudness 3 and range 3 give a ratio of 1, and an impact volume
                // of 4 gives a noise of 4. A listener 6 away with power 2 gets 6 - 2 = 4 <= 4 and
                // hears it; at 7 away it does not.
                if ((_tmp_Distance - managerSelf.objectHearingDetails[i].hearingPower) <= currentNoiseHearing)
                {
                    // Uses the component stored at the same index as the detail just tested.
                    managerSelf.objectHearingList[i].ObjectHeardSomething(impactObjectPos);
                }
            }
        }
    }
}

/// <summary>
/// Pairs a listener object with the extra distance it can hear; it is serializable, so entries can
/// be filled in the inspector.
/// </summary>
[System.Serializable]
public class AIHearingDetail
{
    public GameObject AI_Object;

    [Tooltip("If the impact volume is more then this value then it mean that AI can heard this sound")]
    public float hearingPower;

    public AIHearingDetail()
    {

    }

    public AIHearingDetail(GameObject targetObject, float hearingPower)
    {
        AI_Object = targetObject;
        this.hearingPower = hearingPower;
    }
}

//THIS SCRIPT MUST BE PUT ON EVERY AI/SPIRIT GAMEOBJECT THAT NEED TO HEAR SOUND
public class AISoundHearingObjectScript : MonoBehaviour
{
    /// <summary>
    /// Handlers take the world position of the sound source.
    /// </summary>
    public delegate void HearSomethingDelegate(Vector3 pos_Target);  
    public HearSomethingDelegate hearSomethingDelegate;

    /// <summary>
    /// Forwards the sound position to whatever is subscribed; a handler must be assigned before a
    /// sound reaches this object, because Invoke is called directly.
    /// </summary>
    public void ObjectHeardSomething(Vector3 pos_Target)
    {
        hearSomethingDelegate.Invoke(pos_Target);
    }
}

public class AISoundReceivingTestScript : MonoBehaviour
{
    void HearSomething()
    {
        Debug.Log("HEARD");
    }
}
