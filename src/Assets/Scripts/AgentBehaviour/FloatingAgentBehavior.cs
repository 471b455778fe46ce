using UnityEngine;

/// <summary>
/// Director agent that makes an object float: flies to the nearest float-able object and lifts it (FloatingScript)
/// as high as the effect severity, for the effect duration.
/// </summary>
[AddComponentMenu("Project/Agent/Floating Behaviour")]
public class FloatingAgentBehavior : MonoBehaviour
{
    private SphereCollider parentCollider;

    private AgentBasicBehavior agentBasicBehavior;
    private bool callFalseAlarm;

    [Header("Floating Agent")]
    public float detectionArea;
    [Tooltip("Throw the object at the player when the floating ends (explode-able objects only)")]
    public bool throwAtPlayer = false;
    private float duration;
    private float floatingHeight;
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
        floatingHeight = effectSeverity;

        detectionHelper.initializeStage4 = Stage4Initialize;
        detectionHelper.initializeStage5 = Stage5Initialize;

        detectionHelper.StartDetect(parentCollider, detectionArea, AgentBasicBehavior.AgentType.Floating);
    }

    #region Stage
    private void Stage4Initialize()
    {
        // nothing to lift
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

        if (agentBasicBehavior.targetObject.gameObject.GetComponent<FloatingScript>() == false)
        {
            // FloatingScript calls the false alarm when it ends
            agentBasicBehavior.targetObject.gameObject.AddComponent<FloatingScript>().Initialize(floatingHeight, duration, callFalseAlarm, throwAtPlayer);
        }
        else
        {
            if (callFalseAlarm)
            {
                DirectorSystemScript.directorSystem.BS.FalseAlarm();
            }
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
