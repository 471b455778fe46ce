/*
 * Reacts to colliders entering the wandering ghost's trigger. Objects tagged as physic-able get a
 * torque spin, and float-able ones may gain a FloatingScript.
 */
using UnityEngine;

[AddComponentMenu("Project/Spirit/Wandering Spirit/Wandering Spirit Core")]
public class WanderGhostCoreScript : MonoBehaviour
{
    public WanderGhostBehavior wanderGhostBehaviour;

    void OnTriggerEnter(Collider colli)
    {
        AssetTag at = colli.gameObject.GetComponent<AssetTag>();
        if (object.ReferenceEquals(at, null) == false)
        {
            if (at.isPhysicAble)
            {
                Vector3 dir = colli.gameObject.transform.position - this.transform.position;
                // The torque axis points from the ghost to the object and is scaled to 100.
                colli.gameObject.GetComponent<Rigidbody>().AddTorque(dir.normalized * 100);

                //This asset has floatable
                if (!colli.gameObject.GetComponent<FloatingScript>() && at.isFloatAble)
                {
                    // The int roll covers 0 to 99, so chanceToCauseFloatEffect 20 adds floating on
                    // 21 of 100 rolls; the earlier FloatingScript check keeps it from being added
                    // twice.
                    int randomRange = Random.Range(0, 100);
                    if (randomRange <= wanderGhostBehaviour.chanceToCauseFloatEffect)
                    {
                        colli.gameObject.AddComponent<FloatingScript>().Initialize(2, 2, false, true);
                    }
                }
            }
        }
    }

    private void EndOfTask()
    {
        wanderGhostBehaviour.EndOfTask();
    }
}
