using UnityEngine;

public class KeyPickUpScript : MonoBehaviour {

    public GameObject targetUnlockObject;
    public GameObject[] objectToSetActive;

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
