/*
 * Each time this object is enabled, it sends an OnActiveTriggerActive message to every non-null
 * object in its list.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnActiveTriggerScript : MonoBehaviour
{
    [Header("List of object will receive active call when this active")]
    public List<GameObject> listOfObject = new List<GameObject>();
    void OnEnable()
    {
        if (listOfObject.Count != 0)
        {
            foreach (GameObject obj in listOfObject)
            {
                if (!Object.ReferenceEquals(obj, null))
                {
                    // SendMessage expects an OnActiveTriggerActive method on each object, and
                    // Unity reports an error for one without it.
                    obj.SendMessage("OnActiveTriggerActive");
                }
            }
        }
    }
}
