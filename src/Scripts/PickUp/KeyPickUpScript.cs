/*
 * On pickup, sends Unlock to the target object, activates every listed object, then deactivates
 * this pickup object.
 */
using UnityEngine;

public class KeyPickUpScript : MonoBehaviour {

    public GameObject targetUnlockObject;
    public GameObject[] objectToSetActive;

    void Awake()
    {
        // Needs a PickUpObjectBase on this object; += leaves other pickup handlers in place.
        GetComponent<PickUpObjectBase>().pickUpDelegate += ItemPickUp;
    }

    void ItemPickUp()
    {
        targetUnlockObject.SendMessage("Unlock");

        foreach (GameObject obj in objectToSetActive)
        {
            obj.SetActive(true);
        }
            
        gameObject.SetActive(false);
    }
}
