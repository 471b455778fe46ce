using System.Collections;
using UnityEngine;

/// <summary>
/// Director agent that plays with an interactive object (door, lamp...): flies to the nearest one and passes
/// through it as a spirit does (the "SpiritPassing" message its InteractObjectInterface receives),
/// a number of times (effect severity) spread over the effect duration.
/// </summary>
[AddComponentMenu("Project/Agent/Interactive Behaviour")]
public class InteractiveAgentBehavior : AgentTargetBehavior
{
    private float duration;
    private int interactTimes;

    public void Initialize(float effectSeverity, float effectDuration, float initialSearchRadius, bool callFalseAlarm)
    {
        duration = effectDuration;
        interactTimes = Mathf.Max(1, Mathf.RoundToInt(effectSeverity));
        StartDetect(initialSearchRadius, callFalseAlarm, AgentBasicBehavior.AgentType.Interactive);
    }

    protected override bool ActOnTarget(GameObject target)
    {
        InteractObjectInterface targetInterface = target.GetComponent<InteractObjectInterface>();
        if (targetInterface != null)
        {
            // the agent is put back to its pool at once, so the object itself runs the passes
            targetInterface.StartCoroutine(SpiritPassingCoroutine(targetInterface.gameObject, interactTimes, duration, callFalseAlarm));
            return true;
        }
        return false;
    }

    private static IEnumerator SpiritPassingCoroutine(GameObject target, int times, float effectDuration, bool falseAlarm)
    {
        float interval = times > 1 ? effectDuration / (times - 1) : 0f;
        for (int i = 0; i < times; i++)
        {
            if (i > 0)
            {
                yield return new WaitForSeconds(interval);
            }
            target.SendMessage("SpiritPassing");
        }

        if (falseAlarm)
        {
            DirectorSystemScript.directorSystem.BS.FalseAlarm();
        }
    }
}
