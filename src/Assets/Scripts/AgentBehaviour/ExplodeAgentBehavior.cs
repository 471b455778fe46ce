using UnityEngine;

/// <summary>
/// Director agent that blasts an object: flies to the nearest explode-able object and throws it (ExplodeScript)
/// with a force of the effect severity.
/// </summary>
[AddComponentMenu("Project/Agent/Explode Behaviour")]
public class ExplodeAgentBehavior : MonoBehaviour
{
    private SphereCollider parentCollider;

    private AgentBasicBehavior agentBasicBehavior;
    private bool callFalseAlarm;

    [Header("Explode Agent")]
    public float detectionArea;
    [Tooltip("Throw the object at the player instead of a random direction")]
    public bool targetPlayer = false;
    private float explodeForce;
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

        explodeForce = effectSeverity;

        detectionHelper.initializeStage4 = Stage4Initialize;
        detectionHelper.initializeStage5 = Stage5Initialize;

        detectionHelper.StartDetect(parentCollider, detectionArea, AgentBasicBehavior.AgentType.Explode);
    }

    #region Stage
    private void Stage4Initialize()
    {
        // nothing to blast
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

        if (agentBasicBehavior.targetObject.gameObject.GetComponent<ExplodeScript>() == false)
        {
            // ExplodeScript would call the false alarm on every hit, so it is called once here
            agentBasicBehavior.targetObject.gameObject.AddComponent<ExplodeScript>().Initialize(targetPlayer, explodeForce, false);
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
