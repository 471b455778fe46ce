/*
 * Activates every object in objectToActive the first time it receives an Observing message; later
 * messages do nothing.
 */
using UnityEngine;

public class ObserveEnableScript : MonoBehaviour
{
    public GameObject[] objectToActive;

    bool called;
    void Observing(){
		if(called)
			return;
		
		foreach(GameObject obj in objectToActive)
			obj.SetActive(true);
		
		called = true;
	}
}
