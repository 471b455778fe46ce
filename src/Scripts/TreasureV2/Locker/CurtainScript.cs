/*
 * Runs the curtain's cloth simulation only while the curtain is visible. Once the game manager
 * exists, it makes the player's capsule the cloth's only collider.
 */
using UnityEngine;
using System.Collections;

public class CurtainScript : MonoBehaviour {

    Cloth clothPhysics;
    public bool call = false;

    // Use this for initialization
    IEnumerator Start()
    {
        clothPhysics = GetComponent<Cloth>();
        clothPhysics.enabled = false;

        // Waits frame by frame until GameManager.GMSelf is set, because the player object is read
        // from GameManager.
        while (!GameManager.GMSelf)
        {
            yield return null;
        }

        clothPhysics.capsuleColliders = new CapsuleCollider[] { GameManager.playerObject.GetComponent<CapsuleCollider>() };
    }
	
    void OnBecameVisible()
    {
        clothPhysics.enabled = true;
    }

    void OnBecameInvisible()
    {
        clothPhysics.enabled = false;
    }
}
