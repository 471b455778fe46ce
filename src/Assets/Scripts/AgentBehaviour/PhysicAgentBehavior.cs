using UnityEngine;

/// <summary>
/// Director agent that knocks its target: flies to the nearest physic-able object and pushes it away (Rigidbody.AddForce).
/// </summary>
[AddComponentMenu("Project/Agent/Physic Behaviour")]
public class PhysicAgentBehavior : MonoBehaviour
{
    private SphereCollider parentCollider;

    private AgentBasicBehavior agentBasicBehavior;
    private bool callFalseAlarm;

    [Header("Physic Agent")]
    public float detectionArea;
    [Tooltip("Force given to the target = effect severity x this x target mass")]
    public float forceMultiplier = 50f;
    [Tooltip("How much the push goes upward")]
    public float upwardPush = 0.5f;
    private float pushSeverity;
    private AgentObjectDetectionHelper detectionHelper;

    private void Awake()
    {
        detectionHelper = GetComponent<AgentObjectDetectionHelper>();
        agentBasicBehavior = GetComponentInParent<AgentBasicBehavior>();
        parentCollider = agentBasicBehavior.GetComponent<SphereCollider>();
    }

    public void Initialize(float effectSeverity, float initialSearchRadius, bool callFalseAlarm)
    {
        this.callFalseAlarm = callFalseAlarm;

        agentBasicBehavior.targetDisableComponent = DisableComponent;
        agentBasicBehavior.targetInsertBehaviour = InsertDesireBehaviour;
        agentBasicBehavior.targetFalseAlarm = CallFalseAlarm;
        parentCollider.isTrigger = true;

        detectionArea = initialSearchRadius;

        pushSeverity = effectSeverity;

        detectionHelper.initializeStage4 = Stage4Initialize;
        detectionHelper.initializeStage5 = Stage5Initialize;

        detectionHelper.StartDetect(parentCollider, detectionArea, AgentBasicBehavior.AgentType.Physic);
    }

    #region Stage
    private void Stage4Initialize()
    {
        // nothing to knock around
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

        Rigidbody targetRigidbody = agentBasicBehavior.targetObject.GetComponent<Rigidbody>();
        if (targetRigidbody != null && !targetRigidbody.isKinematic)
        {
            // push away from the agent
            Vector3 direction = agentBasicBehavior.targetObject.transform.position - agentBasicBehavior.transform.position;
            direction.y = 0f;
            direction = (direction.normalized + Vector3.up * upwardPush).normalized;

            targetRigidbody.WakeUp();
            targetRigidbody.AddForce(direction * pushSeverity * forceMultiplier * targetRigidbody.mass);
        }

        if (callFalseAlarm)
        {
            DirectorSystemScript.directorSystem.BS.FalseAlarm();
        }

        this.enabled = false;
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
