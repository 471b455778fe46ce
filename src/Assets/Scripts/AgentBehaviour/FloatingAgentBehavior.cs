using UnityEngine;

/// <summary>
/// Director agent that makes an object float: flies to the nearest float-able object and lifts it (FloatingScript)
/// as high as the effect severity, for the effect duration.
/// </summary>
[AddComponentMenu("Project/Agent/Floating Behaviour")]
public class FloatingAgentBehavior : AgentTargetBehavior
{
    [Header("Floating Agent")]
    [Tooltip("Throw the object at the player when the floating ends (explode-able objects only)")]
    public bool throwAtPlayer = false;
    private float duration;
    private float floatingHeight;

    public void Initialize(float effectSeverity, float effectDuration, float initialSearchRadius, bool callFalseAlarm)
    {
        duration = effectDuration;
        floatingHeight = effectSeverity;
        StartDetect(initialSearchRadius, callFalseAlarm, AgentBasicBehavior.AgentType.Floating);
    }

    protected override bool ActOnTarget(GameObject target)
    {
        if (target.GetComponent<FloatingScript>() == false)
        {
            // FloatingScript calls the false alarm when it ends
            target.AddComponent<FloatingScript>().Initialize(floatingHeight, duration, callFalseAlarm, throwAtPlayer);
            return true;
        }
        return false;
    }
}
