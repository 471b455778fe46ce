/*
 * When the Player-tagged object collides with this object, reports an impact sized by the
 * collision impulse at this object's position to an enabled hearing manager.
 */
using UnityEngine;

[AddComponentMenu("Project/AI Hearing Sound/Object Impact Sound Checking Script")]
public class ObjectHearingCheckingScript : MonoBehaviour
{
    private void OnCollisionEnter(Collision colli)
    { 
        if (AISoundHearingManager.managerSelf != null && colli.gameObject.CompareTag("Player"))
        {
            AISoundHearingManager.CheckAIHearing(Mathf.Abs(colli.impulse.magnitude), transform.position);
        }

    }
}
