/*
 * Unlocks the assigned door when the assigned key object enters this trigger, then hides the key
 * and disables itself.
 */
using UnityEngine;

public class DoorKeyDetection : MonoBehaviour {

    [Header("Key Detection")]
    public DoorInteractionPhysicsScript targetDoorToUnlock;
    public GameObject targetKey;

    void OnTriggerEnter(Collider other)
    {
        // Trigger messages still reach a disabled script, so this check is what stops a second
        // unlock.
        if (!this.enabled)
            return;

        if(ReferenceEquals(other.gameObject, targetKey))
        {
            targetDoorToUnlock.Unlock();
            targetKey.SetActive(false);
            this.enabled = false;
        }
    }
}
