using UnityEngine;
using UnityEngine.Events;

public class ItemDropInUnlock : MonoBehaviour
{
    // how this work :
    // unlock a door or object, let item drop to this box (box size must fit item)
    // active this script, 
    // this script will send "OnActiveTriggerActive" message to 

    [Header("Target Object")]
    public GameObject targetDropInObject;

    [Header("Active Object After Item Drop In")]
    public GameObject[] objectReceiveMessage;
    public GameObject[] objectToActive;
    public GameObject[] objectToDeactive;
    [Header("Event")]
    public UnityEvent _Event;

    void OnTriggerEnter(Collider colli)
    {
        // This is a reference match, so another object with the same name or a copy does not
        // unlock.
        if (Object.ReferenceEquals(colli.gameObject, targetDropInObject))
        {
            // active object receive message
            foreach (GameObject obj in objectReceiveMessage)
            {
                // BroadcastMessage reaches this object and all its children. Every array entry
                // must be assigned.
                obj.BroadcastMessage("OnActiveTriggerActive");
            }

            // deactive object
            foreach (GameObject obj in objectToDeactive)
            {
                // Deactivation runs before activation, so an object listed in both ends up active.
                obj.SetActive(false);
            }

            // active object
            foreach (GameObject obj in objectToActive)
            {
                obj.SetActive(true);
            }

            // Only Inspector-wired listeners are counted here.
            if (_Event.GetPersistentEventCount() != 0)
            {
                _Event.Invoke();
            }
        }
    }
}
