/*
 * Marks the player as hiding while the player's own object is inside this trigger, and clears the
 * flag when it leaves.
 */
using UnityEngine;


public class LockerScript : MonoBehaviour {


	void OnTriggerEnter(Collider other)
    {
        if(other.gameObject == GameManager.playerObject)
        {
            GameManager.playerBehaviourScript.player_Hiding = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject == GameManager.playerObject)
        {
            GameManager.playerBehaviourScript.player_Hiding = false;
        }
    }
}
