using System.Collections;
using UnityEngine;

/// <summary>
/// Director agent that plays with an interactive object (door, lamp...): flies to the nearest one and passes
/// through it as a spirit does (the "SpiritPassing" message its InteractObjectInterface receives),
/// a number of times (effect severity) spread over the effect duration.
/// </summary>
[AddComponentMenu("Project/Agent/Interactive Behaviour")]
public class InteractiveAgentBehavior : MonoBehaviour
{
    private SphereCollider parentCollider;

    private AgentBasicBehavior agentBasicBehavior;
    private bool callFalseAlarm;

    [Header("Interactive Agent")]
    public float detectionArea;
    private float duration;
    private int interactTimes;
    private AgentObjectDetectionHelper detectionHelper;

    private void Awake()
    {
        detectionHelper = GetComponent<AgentObjectDetectionHelper>();
        agentBasicBehavior = GetComponentInParent<AgentBasicBehavior>();
        parentCollider = agentBasicBehavior.GetComponent<SphereCollider>();
    }

    public void Initialize(float effectSeverity, float effectDuration, float initialSearchRadius, bool callFalseAlarm)
    {
        this.callFalseAlarm = callFalseAlarm;

        agentBasicBehavior.targetDisableComponent = DisableComponent;
        agentBasicBehavior.targetInsertBehaviour = InsertDesireBehaviour;
        agentBasicBehavior.targetFalseAlarm = CallFalseAlarm;
        parentCollider.isTrigger = true;

        detectionArea = initialSearchRadius;

        duration = effectDuration;
        interactTimes = Mathf.Max(1, Mathf.RoundToInt(effectSeverity));

        detectionHelper.initializeStage4 = Stage4Initialize;
        detectionHelper.initializeStage5 = Stage5Initialize;

        detectionHelper.StartDetect(parentCollider, detectionArea, AgentBasicBehavior.AgentType.Interactive);
    }

    #region Stage
    private void Stage4Initialize()
    {
        // nothing to play with
        agentBasicBehavior.EndOfTask();
        if (callFalseAlarm)
        {
            DirectorSystemScript.directorSystem.BS.FalseAlarm();
        }
        this.enabled = false;
    }

    private void Stage5Initialize()
    {
        agentBasicBehavior.FindNearestTarget(detectionHelper.targetObjectList);
    }
    #endregion

    #region Behaviour
    private void InsertDesireBehaviour()
    {
        if (this.enabled == false)
        {
            return;
        }

        InteractObjectInterface targetInterface = agentBasicBehavior.targetObject.GetComponent<InteractObjectInterface>();
        if (targetInterface != null)
        {
            // the agent is put back to its pool at once, so the object itself runs the passes
            targetInterface.StartCoroutine(SpiritPassingCoroutine(targetInterface.gameObject, interactTimes, duration, callFalseAlarm));
        }
        else if (callFalseAlarm)
        {
            DirectorSystemScript.directorSystem.BS.FalseAlarm();
        }

        this.enabled = false;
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

    private void DisableComponent()
    {
        this.enabled = false;

        agentBasicBehavior.targetDisableComponent = null;
        if (callFalseAlarm)
        {
            DirectorSystemScript.directorSystem.BS.FalseAlarm();
        }
    }

    private void CallFalseAlarm()
    {
        if (callFalseAlarm)
        {
            DirectorSystemScript.directorSystem.BS.FalseAlarm();
        }
        this.enabled = false;
    }
    #endregion
}
