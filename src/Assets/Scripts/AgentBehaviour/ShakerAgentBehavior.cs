/*
 * Adds shaking to a parent agent that is driven by AgentBasicBehavior. Initialize hands three
 * callbacks to the parent, makes the parent's collider a trigger and starts the detection helper,
 * which later calls back into the stage 4 or stage 5 handler. Stage 5 sizes this object's own
 * trigger and asks the parent to pick the nearest found target. While the parent is Moving,
 * shakeable objects that enter that trigger start shaking. Reaching the target shakes the target
 * itself. Awake must have cached the components before Initialize runs, and each end path disables
 * the component, so the guards in later callbacks return early.
 */
using UnityEngine;

[AddComponentMenu("Project/Agent/Shaker Behaviour")]
public class ShakerAgentBehavior : MonoBehaviour
{
    private SphereCollider parentCollider;
    private SphereCollider sphereCollider;

    private AgentBasicBehavior agentBasicBehavior;
    private bool callFalseAlarm;

    public float detectionArea;
    public AudioClip shakingSound;
    public bool areaShakerAgent = false;
    public float radiusOfDetection;
    private float duration;
    private float shakingIntensity;
    private AgentObjectDetectionHelper detectionHelper;

    private void Awake()
    {
        detectionHelper = GetComponent<AgentObjectDetectionHelper>();
        agentBasicBehavior = GetComponentInParent<AgentBasicBehavior>();
        parentCollider = agentBasicBehavior.GetComponent<SphereCollider>();
        sphereCollider = GetComponent<SphereCollider>();
    }

    /// <summary>
    /// The callFalseAlarm value given here decides whether every end path reports a false alarm. It
    /// is also passed on to the target's shaking script.
    /// </summary>
    public void Initialize(bool isAround, float effectSeverity, float effectDuration, float initialSearchRadius, bool callFalseAlarm)
    {
        this.callFalseAlarm = callFalseAlarm;

        areaShakerAgent = isAround;
        agentBasicBehavior.targetDisableComponent = DisableComponent;
        agentBasicBehavior.targetInsertBehaviour = InsertDesireBehaviour;
        agentBasicBehavior.targetFalseAlarm = CallFalseAlarm;
        parentCollider.isTrigger = true;

        detectionArea = initialSearchRadius;

        duration = effectDuration;
        shakingIntensity = effectSeverity;

        detectionHelper.initializeStage4 = Stage4Initialize;
        detectionHelper.initializeStage5 = Stage5Initialize;

        // Detection starts last, so the stage callbacks are already assigned when the helper
        // invokes them.
        detectionHelper.StartDetect(parentCollider, detectionArea, AgentBasicBehavior.AgentType.Shaker);
    }

    /// <summary>
    /// This ends the run without shaking a target: it turns off the trigger, ends the parent's task
    /// and optionally reports a false alarm.
    /// </summary>
    private void Stage4Initialize()
    {
        sphereCollider.enabled = false;
        agentBasicBehavior.EndOfTask();
        if (callFalseAlarm)
        {
            DirectorSystemScript.directorSystem.BS.FalseAlarm();
        }
        this.enabled = false;
    }

    private void Stage5Initialize()
    {
        if (areaShakerAgent)
        {
            // An area shaker sweeps a wider zone. For example, a parent radius of 0.5 gives a
            // radius of 2 here.
            sphereCollider.radius = parentCollider.radius * 4f;
        }
        else
        {
            sphereCollider.radius = parentCollider.radius;
        }
        sphereCollider.enabled = true; // switched off when the last task ended


        agentBasicBehavior.FindNearestTarget(detectionHelper.targetObjectList);
    }

    void FixedUpdate()
    {

    }

    /// <summary>
    /// Unity still delivers trigger messages to a disabled MonoBehaviour, so this check is needed.
    /// </summary>
    void OnTriggerEnter(Collider colli)
    {
        if (this.enabled == false)
        {
            return;
        }
        if (agentBasicBehavior.agentCheckingState != AgentBasicBehavior.AgentCheckingState.Moving)
        {
            return;
        }
        // The object must carry an AssetTag marked shakeable and must not already be shaking,
        // which stops scripts from stacking. The target is excluded because InsertDesireBehaviour
        // handles it with the callFalseAlarm flag. Passers-by always get false.
        if (colli.gameObject.GetComponent<AssetTag>() && colli.gameObject.GetComponent<AssetTag>().isShakeAble && colli.gameObject.GetComponent<ShakingScript>() == false && colli.gameObject != agentBasicBehavior.targetObject)
        {
            colli.gameObject.AddComponent<ShakingScript>();
            colli.gameObject.GetComponent<ShakingScript>().Initialize(shakingIntensity, duration, shakingSound, false);
        }

    }

    private void InsertDesireBehaviour()
    {
        if (this.enabled == false)
        {
            return;
        }

        // If the target is already shaking, no second script is added. Only the optional false
        // alarm is raised.
        if (agentBasicBehavior.targetObject.gameObject.GetComponent<ShakingScript>() == false)
        {
            agentBasicBehavior.targetObject.gameObject.AddComponent<ShakingScript>();
            agentBasicBehavior.targetObject.gameObject.GetComponent<ShakingScript>().Initialize(shakingIntensity, duration, shakingSound, callFalseAlarm);
        }
        else
        {
            if (callFalseAlarm)
            {
                DirectorSystemScript.directorSystem.BS.FalseAlarm();
            }

        }

        sphereCollider.enabled = false;
        this.enabled = false;
    }

    private void DisableComponent()
    {
        this.enabled = false;

        // Clearing its own callback means the parent cannot call this a second time.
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
}
