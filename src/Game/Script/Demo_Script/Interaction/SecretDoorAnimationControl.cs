using UnityEngine;

public class SecretDoorAnimationControl : MonoBehaviour {

    //Invoke on active trigger return this gameobject is active
    void OnActiveTriggerActive() {
        // Needs an Animator on this same object with a trigger named "Wall Open".
        GetComponent<Animator>().SetTrigger("Wall Open");
    }

}
