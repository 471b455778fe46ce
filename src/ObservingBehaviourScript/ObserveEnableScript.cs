using UnityEngine;

public class ObserveEnableScript : MonoBehaviour
{
    public GameObject[] objectToActive;

    bool called;
    void Observing(){
		if(called)
			return;
		
		foreach(GameObject var in objectToActive)
			var.SetActive(true);
		
		called = true;
	}
}
