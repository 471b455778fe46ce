/*
 * Moves any object tagged Doll that enters this trigger back next to the player.
 */
using UnityEngine;

public class ItemDropoutRespawnDetectorScript : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Doll"))
        {
            RespawnToPlayer(other.gameObject.transform);
        }
    }


    private void RespawnToPlayer(Transform objectTransform)
    {
        // One unit behind the player and half a unit up: a player at (0,0,0) facing +z gives
        // (0,0.5,-1).
        Vector3 respawnPosition = GameManager.playerObject.transform.position - GameManager.playerObject.transform.forward + new Vector3(0, 0.5f, 0);
        objectTransform.position = respawnPosition;
    }
}
