/*
 * Starts the spirit's chase when the player object enters this trigger, but only while the spirit
 * is IDLE, so entering again during a chase does nothing.
 */
using UnityEngine;

[AddComponentMenu("Project/Spirit/Chasing Spirit/Player Enter Detection Code")]
public class PlayerEnterDetectionScript : MonoBehaviour
{
    public ChasingSpiritBehaviour chasingSpiritBehaviour;

    private void OnTriggerEnter(Collider colli)
    {
        if (chasingSpiritBehaviour.chasingState != ChasingSpiritBehaviour.ChasingState.IDLE)
        {
            return;
        }

        if (colli.gameObject == GameManager.playerObject)
        {
            chasingSpiritBehaviour.ChasePlayer();
        }
    }
}
