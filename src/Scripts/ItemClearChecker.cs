/*
 * Removes each listed object from the target list as it leaves this trigger, and invokes the clear
 * event when that removal empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ItemClearChecker : MonoBehaviour
{
    [Header("Target Item")]
    public List<GameObject> targetObject;

    [Header("Event")]
    public UnityEvent functionToCallWhenClear;

    private void OnTriggerExit(Collider other)
    {
        if (targetObject.Contains(other.gameObject))
        {
            targetObject.Remove(other.gameObject);
            EmptyCheck();
        }
    }
    void EmptyCheck()
    {
        if (targetObject.Count == 0)
        {
            // This counts only listeners assigned in the Inspector, so listeners added at runtime
            // cannot fire the event on their own.
            if (functionToCallWhenClear.GetPersistentEventCount() != 0)
            {
                functionToCallWhenClear.Invoke();
            }
        }
    }
}
