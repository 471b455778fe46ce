/*
 * Pushes the reached target away from the agent, flat on the ground plane with an upward tilt. The
 * force is severity times forceMultiplier times mass, so light and heavy bodies get the same
 * acceleration. ActOnTarget always returns false, so the base class raises the false alarm right
 * after the push.
 */
using UnityEngine;

/// <summary>
/// Director agent that knocks its target: flies to the nearest physic-able object and pushes it away (Rigidbody.AddForce).
/// </summary>
[AddComponentMenu("Project/Agent/Physic Behaviour")]
public class PhysicAgentBehavior : AgentTargetBehavior
{
    [Header("Physic Agent")]
    [Tooltip("Force given to the target = effect severity x this x target mass")]
    public float forceMultiplier = 50f;
    [Tooltip("How much the push goes upward")]
    public float upwardPush = 0.5f;
    private float pushSeverity;

    public void Initialize(float effectSeverity, float initialSearchRadius, bool callFalseAlarm)
    {
        pushSeverity = effectSeverity;
        StartDetect(initialSearchRadius, callFalseAlarm, AgentBasicBehavior.AgentType.Physic);
    }

    protected override bool ActOnTarget(GameObject target)
    {
        Rigidbody targetRigidbody = target.GetComponent<Rigidbody>();
        if (targetRigidbody != null && !targetRigidbody.isKinematic)
        {
            // push away from the agent
            Vector3 direction = target.transform.position - agentBasicBehavior.transform.position;
            direction.y = 0f;
            // Example: with the target due east and upwardPush 0.5, (1,0,0) + (0,0.5,0) normalizes
            // to about (0.89,0.45,0). A target straight above the agent gets a straight-up push.
            direction = (direction.normalized + Vector3.up * upwardPush).normalized;

            targetRigidbody.WakeUp();
            targetRigidbody.AddForce(direction * pushSeverity * forceMultiplier * targetRigidbody.mass);
        }
        return false;
    }
}
