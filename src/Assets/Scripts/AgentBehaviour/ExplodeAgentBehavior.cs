using UnityEngine;

/// <summary>
/// Director agent that blasts an object: flies to the nearest explode-able object and throws it (ExplodeScript)
/// with a force of the effect severity.
/// </summary>
[AddComponentMenu("Project/Agent/Explode Behaviour")]
public class ExplodeAgentBehavior : AgentTargetBehavior
{
    [Header("Explode Agent")]
    [Tooltip("Throw the object at the player instead of a random direction")]
    public bool targetPlayer = false;
    private float explodeForce;

    public void Initialize(float effectSeverity, float initialSearchRadius, bool callFalseAlarm)
    {
        explodeForce = effectSeverity;
        StartDetect(initialSearchRadius, callFalseAlarm, AgentBasicBehavior.AgentType.Explode);
    }

    protected override bool ActOnTarget(GameObject target)
    {
        if (target.GetComponent<ExplodeScript>() == false)
        {
            // ExplodeScript would call the false alarm on every hit, so it is called once here
            target.AddComponent<ExplodeScript>().Initialize(targetPlayer, explodeForce, false);
        }
        return false;
    }
}
