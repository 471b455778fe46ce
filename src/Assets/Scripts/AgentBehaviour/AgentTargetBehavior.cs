using UnityEngine;

/// <summary>
/// What the physic, interactive, floating and explode agents share, built as ShakerAgentBehavior is: the detection
/// helper finds the targets (stage 5: fly to the nearest) or none (stage 4: end of task), then the agent acts on it.
/// </summary>
public abstract class AgentTargetBehavior : MonoBehaviour
{
    private SphereCollider parentCollider;

    protected AgentBasicBehavior agentBasicBehavior;
    protected bool callFalseAlarm;

    [Header("Agent")]
    public float detectionArea;
    private AgentObjectDetectionHelper detectionHelper;

    private void Awake()
    {
        detectionHelper = GetComponent<AgentObjectDetectionHelper>();
        agentBasicBehavior = GetComponentInParent<AgentBasicBehavior>();
        parentCollider = agentBasicBehavior.GetComponent<SphereCollider>();
    }

    protected void StartDetect(float initialSearchRadius, bool callFalseAlarm, AgentBasicBehavior.AgentType agentType)
    {
        this.callFalseAlarm = callFalseAlarm;

        agentBasicBehavior.targetDisableComponent = DisableComponent;
        agentBasicBehavior.targetInsertBehaviour = InsertDesireBehaviour;
        agentBasicBehavior.targetFalseAlarm = CallFalseAlarm;
        parentCollider.isTrigger = true;

        detectionArea = initialSearchRadius;

        detectionHelper.initializeStage4 = Stage4Initialize;
        detectionHelper.initializeStage5 = Stage5Initialize;

        detectionHelper.StartDetect(parentCollider, detectionArea, agentType);
    }

    /// <summary>
    /// Acts on the target reached; true when the effect started calls the false alarm itself once it ends
    /// </summary>
    protected abstract bool ActOnTarget(GameObject target);

    protected void FalseAlarm()
    {
        if (callFalseAlarm)
        {
            DirectorSystemScript.directorSystem.BS.FalseAlarm();
        }
    }

    #region Stage
    private void Stage4Initialize()
    {
        // nothing to act on
        agentBasicBehavior.EndOfTask();
        FalseAlarm();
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

        if (!ActOnTarget(agentBasicBehavior.targetObject.gameObject))
        {
            FalseAlarm();
        }

        this.enabled = false;
    }

    private void DisableComponent()
    {
        this.enabled = false;

        agentBasicBehavior.targetDisableComponent = null;
        FalseAlarm();
    }

    private void CallFalseAlarm()
    {
        FalseAlarm();
        this.enabled = false;
    }
    #endregion
}
