/*
 * Fires the Inspector-assigned event whenever the single target object, compared by reference,
 * enters this trigger, and fires it again on every later entry.
 */
using UnityEngine;
using UnityEngine.Events;

public class SpecificTargetDetectTriggerEvent : MonoBehaviour
{
    [Header("Details")]
    public GameObject target;

    [Header("Event")]
    public UnityEvent objectEvent;

    private void OnTriggerEnter(Collider other)
    {
        if (Object.ReferenceEquals(other.gameObject, target))
        {
            if (objectEvent.GetPersistentEventCount() != 0)
            {
                objectEvent.Invoke();
            }
        }
    }
}
