/*
 * Drives one pooled agent from spawn to removal. Initialize places it, enables one detection
 * behaviour chosen by agent type, and rolls speed, size, lifetime and general values from
 * agentBehaviourData for the given situation. A target is then chosen by FindNearestTarget, or by
 * SortNearestObject, which adds a line-of-sight roll that may shift the agent up to three times.
 * The agentCheckingState field steers Update and FixedUpdate through Detect_Block, IDLE and
 * Moving, and the rigidbody is pushed toward the target until it touches it or its touch budget
 * runs out. Each removal path (spawn timeout, spent touches, touching the target, observation,
 * Dead) ends in EndOfTask, which stops coroutines, resets transform and physics, and deactivates
 * the object for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Project/Agent/Agent Root Behaviour Script")]
public class AgentBasicBehavior : MonoBehaviour
{

    /// <summary>
    /// Initialize and GetRandomSpawnDistance switch on plain ints 1 to 6, not on this enum.
    /// </summary>
    public enum AgentType
    {
        Physic,
        Shaker,
        Floating,
        Explode,
        Interactive
    }

    /// <summary>
    /// Selects what Update and FixedUpdate do: Detect_Block rolls the line-of-sight check every
    /// frame, Moving drives the rigidbody and checks the touch budget, and None and IDLE do nothing
    /// in either.
    /// </summary>
    public enum AgentCheckingState
    {
        Detect_Block,
        Moving,
        None,
        IDLE,
    }

    [HideInInspector] public AgentCheckingState agentCheckingState = AgentCheckingState.None;
    /// <summary>
    /// These callbacks are invoked without a null check: targetDisableComponent on spawn timeout,
    /// on a spent touch budget and on observation, targetInsertBehaviour on touching the target,
    /// and targetFalseAlarm in Dead. Each must be assigned before its event fires or the call
    /// throws.
    /// </summary>
    public delegate void SimpleFunction();
    public SimpleFunction targetDisableComponent;
    public SimpleFunction targetInsertBehaviour;
    public SimpleFunction targetFalseAlarm;
    [Header("IDLE Before Move")]
    public float idleTime = 1.5f;
    [Header("Agent Details")]
    public GameObject agentPooling;
    /// <summary>
    /// Holds the per-type behaviour components; Initialize enables one of them and forwards the
    /// rolled values to it.
    /// </summary>
    public GameObject detectionObject;
    public float braveryGainIfGetKill;
    public AgentBehaviourData agentBehaviourData;

    [SerializeField] ParticleSystem ghostSpiritParticleSystem;
    /// <summary>
    /// Set by FindNearestTarget or SortNearestObject and read by the raycast and by movement.
    /// EndOfTask nulls it, which also makes MovingAgent return early.
    /// </summary>
    [HideInInspector] public GameObject targetObject;
    /// <summary>
    /// Its isTrigger flag decides whether touches are counted in OnTriggerStay or in
    /// OnCollisionStay; only one of the two counts for a given setting.
    /// </summary>
    SphereCollider SC;
    IEnumerator coroutine;
    /// <summary>
    /// Set once the target is touched. It blocks further counting and makes the next MovingAgent
    /// call end the task. Only Initialize clears it.
    /// </summary>
    bool isTouchDesireObject;
    /// <summary>
    /// Running nearest distance, used only inside FindNearestTarget.
    /// </summary>
    float distance;
    float movementSpeed;
    float detectionArea;
    /// <summary>
    /// Distinct objects the agent may still touch while Moving. Update ends the task when this
    /// reaches exactly zero before the target is touched.
    /// </summary>
    int triggerTimeTracker;
    /// <summary>
    /// Angle in degrees from the player's forward that SortNearestObject treats as in view.
    /// </summary>
    float targetViewOffset;
    /// <summary>
    /// Threshold on a 1 to 100 roll: DetectIsBloackedView casts its ray only when the roll is at or
    /// below this value, and otherwise idles straight away.
    /// </summary>
    int noObstructionChance;
    /// <summary>
    /// Relocations made by DetectIsBloackedView. Capped at three and reset only in EndOfTask.
    /// </summary>
    int respawnCounter;
    /// <summary>
    /// When true, Observing also raises the director's false alarm.
    /// </summary>
    bool callFalseAlarm;
    List<GameObject> passedObjects = new List<GameObject>(); // each counted once: a stay comes every step from each overlap
    Rigidbody rigidBody;
    AgentBasicBehavior agentBasicBehaviour;
    AudioSource audioSource;
    ObservingInterface observingInterface;

    /// <summary>
    /// Runs once per object, so Observing is subscribed a single time even though the pooled agent
    /// is reused. GameManager.playerObject must already be set, or the collider lookup throws.
    /// </summary>
    void Awake()
    {
        SC = GetComponent<SphereCollider>();
        rigidBody = GetComponent<Rigidbody>();
        agentBasicBehaviour = GetComponent<AgentBasicBehavior>();
        audioSource = GetComponent<AudioSource>();
        observingInterface = GetComponent<ObservingInterface>();
        observingInterface.observeDelegate += Observing;
        Physics.IgnoreCollision(GameManager.playerObject.GetComponent<Collider>(), GetComponent<Collider>());
        Physics.IgnoreCollision(GameManager.playerObject.GetComponent<Collider>(), GetComponentInChildren<Collider>());
    }

    /// <summary>
    /// Re-arms a pooled agent by restoring physics, audio and this component and clearing touch
    /// state. It then picks the behaviour by number: 1 physic, 2 interactive, 3 shaker, 4 area
    /// shaker (the same ShakerAgentBehavior with its first flag true), 5 floating, 6 explode. Any
    /// other number enables no behaviour and starts no spawn timer. situationNo 0 to 3 selects the
    /// data range each value is rolled from. The state is left as EndOfTask set it, None, until a
    /// target call changes it.
    /// </summary>
    public void Initialize(int agentType, Vector3 startingPosition, int situationNo, bool callFalseAlarm)
    {
        this.transform.position = startingPosition;
        rigidBody.isKinematic = false;
        agentBasicBehaviour.enabled = true;
        audioSource.enabled = true;
        isTouchDesireObject = false;
        // Clearing lets objects touched in the previous run be counted again.
        passedObjects.Clear();
        this.callFalseAlarm = callFalseAlarm;
        ghostSpiritParticleSystem.Play();

        switch (agentType)
        {
            case 1:
                detectionObject.GetComponent<PhysicAgentBehavior>().enabled = true;
                InitPhysics(situationNo, callFalseAlarm);
                break;

            case 2:
                detectionObject.GetComponent<InteractiveAgentBehavior>().enabled = true;
                InitInteractive(situationNo, callFalseAlarm);
                break;

            case 3:
                detectionObject.GetComponent<ShakerAgentBehavior>().enabled = true;
                InitShaker(situationNo, callFalseAlarm);
                break;

            case 4:
                detectionObject.GetComponent<ShakerAgentBehavior>().enabled = true;
                InitShakerArea(situationNo, callFalseAlarm);
                break;

            case 5:
                detectionObject.GetComponent<FloatingAgentBehavior>().enabled = true;
                InitFloat(situationNo, callFalseAlarm);
                break;

            case 6:
                detectionObject.GetComponent<ExplodeAgentBehavior>().enabled = true;
                InitExplode(situationNo, callFalseAlarm);
                break;
        }
    }

    /// <summary>
    /// Uses the same 1 to 6 type numbering as Initialize, and unknown types return 0. It changes no
    /// agent state, so it can be called before Initialize.
    /// </summary>
    public float GetRandomSpawnDistance(int agentType, int situationNo)
    {
        float temp = 0f;
        switch (agentType)
        {
            case 1:
                temp = GetRandomSpawnDistance(agentBehaviourData.physicAgent.SpawnDistance, situationNo);
                break;

            case 2:
                temp = GetRandomSpawnDistance(agentBehaviourData.interactiveAgent.SpawnDistance, situationNo);
                break;

            case 3:
                temp = GetRandomSpawnDistance(agentBehaviourData.shakerAgent.SpawnDistance, situationNo);
                break;

            case 4:
                temp = GetRandomSpawnDistance(agentBehaviourData.areaShakerAgent.SpawnDistance, situationNo);
                break;

            case 5:
                temp = GetRandomSpawnDistance(agentBehaviourData.floatingAgent.SpawnDistance, situationNo);
                break;

            case 6:
                temp = GetRandomSpawnDistance(agentBehaviourData.explodeAgent.SpawnDistance, situationNo);
                break;
        }
        return temp;
    }

    /// <summary>
    /// All GetRandom* helpers share this mapping: situationNo 0 picks softBU, 1 hardBU, 2 softE, 3
    /// hardE, and any other value returns 0.
    /// </summary>
    float GetRandomSpawnDistance(AgentBehaviourData.SpawnDistance spawnDistance, int situationNo)
    {
        switch (situationNo)
        {
            case 0:
                return Random.Range(spawnDistance.softBUMinMaxValue.minValue, spawnDistance.softBUMinMaxValue.maxValue);

            case 1:
                return Random.Range(spawnDistance.hardBUMinMaxValue.minValue, spawnDistance.hardBUMinMaxValue.maxValue);

            case 2:
                return Random.Range(spawnDistance.softEMinMaxValue.minValue, spawnDistance.softEMinMaxValue.maxValue);

            case 3:
                return Random.Range(spawnDistance.hardEMinMaxValue.minValue, spawnDistance.hardEMinMaxValue.maxValue);

            default:
                return 0f;
        }
    }

    /// <summary>
    /// Every Init* method follows the same order: roll speed, multiply the current scale by a
    /// rolled factor, start the spawn timer and store the general values, then initialize the
    /// enabled behaviour. The multiply relies on EndOfTask having reset scale to 1, so a factor of
    /// 1.5 gives 1.5 rather than compounding. An unknown situationNo rolls 0 and shrinks the scale
    /// to zero.
    /// </summary>
    void InitPhysics(int situationNo, bool callFalseAlarm)
    {
        movementSpeed = GetRandomVelocity(agentBehaviourData.physicAgent.Velocity, situationNo);
        this.transform.localScale = this.transform.localScale * GetRandomSize(agentBehaviourData.physicAgent.Size, situationNo);

        InitAgentBehaviour(
                GetRandomSpawnDuration(agentBehaviourData.physicAgent.SpawnDuration, situationNo),
                GetRandomTriggerTime(situationNo),
                GetRandomSpawnViewOffset(situationNo),
                GetRandomNoObstructionChance(situationNo));

        detectionObject.GetComponent<PhysicAgentBehavior>().Initialize(
                GetRandomEffectSeverity(agentBehaviourData.physicAgent.EffectSeverity, situationNo),
                GetRandomInitialSearchRadius(agentBehaviourData.physicAgent.InitialSearchRadius, situationNo),
                callFalseAlarm);
    }

    /// <summary>
    /// Like InitPhysics, except the interactive behaviour also receives a rolled effect duration.
    /// </summary>
    void InitInteractive(int situationNo, bool callFalseAlarm)
    {
        movementSpeed = GetRandomVelocity(agentBehaviourData.interactiveAgent.Velocity, situationNo);
        this.transform.localScale = this.transform.localScale * GetRandomSize(agentBehaviourData.interactiveAgent.Size, situationNo);

        InitAgentBehaviour(
            GetRandomSpawnDuration(agentBehaviourData.interactiveAgent.SpawnDuration, situationNo),
            GetRandomTriggerTime(situationNo),
            GetRandomSpawnViewOffset(situationNo),
            GetRandomNoObstructionChance(situationNo));

        detectionObject.GetComponent<InteractiveAgentBehavior>().Initialize(
                GetRandomEffectSeverity(agentBehaviourData.interactiveAgent.EffectSeverity, situationNo),
                GetRandomEffectDuration(agentBehaviourData.interactiveAgent.EffectDuration, situationNo),
                GetRandomInitialSearchRadius(agentBehaviourData.interactiveAgent.InitialSearchRadius, situationNo),
                callFalseAlarm);
    }

    /// <summary>
    /// Passes false as the shaker's first argument. InitShakerArea passes true with the area data
    /// set, and both share one component.
    /// </summary>
    void InitShaker(int situationNo, bool callFalseAlarm)
    {
        movementSpeed = GetRandomVelocity(agentBehaviourData.shakerAgent.Velocity, situationNo);
        this.transform.localScale = this.transform.localScale * GetRandomSize(agentBehaviourData.shakerAgent.Size, situationNo);

        InitAgentBehaviour(
            GetRandomSpawnDuration(agentBehaviourData.shakerAgent.SpawnDuration, situationNo),
            GetRandomTriggerTime(situationNo),
            GetRandomSpawnViewOffset(situationNo),
            GetRandomNoObstructionChance(situationNo));

        detectionObject.GetComponent<ShakerAgentBehavior>().Initialize(
            false,
            GetRandomEffectSeverity(agentBehaviourData.shakerAgent.EffectSeverity, situationNo),
            GetRandomEffectDuration(agentBehaviourData.shakerAgent.EffectDuration, situationNo),
            GetRandomInitialSearchRadius(agentBehaviourData.shakerAgent.InitialSearchRadius, situationNo),
            callFalseAlarm);
    }

    void InitShakerArea(int situationNo, bool callFalseAlarm)
    {
        movementSpeed = GetRandomVelocity(agentBehaviourData.areaShakerAgent.Velocity, situationNo);
        this.transform.localScale = this.transform.localScale * GetRandomSize(agentBehaviourData.areaShakerAgent.Size, situationNo);

        InitAgentBehaviour(
            GetRandomSpawnDuration(agentBehaviourData.areaShakerAgent.SpawnDuration, situationNo),
            GetRandomTriggerTime(situationNo),
            GetRandomSpawnViewOffset(situationNo),
            GetRandomNoObstructionChance(situationNo));

        detectionObject.GetComponent<ShakerAgentBehavior>().Initialize(
            true,
            GetRandomEffectSeverity(agentBehaviourData.areaShakerAgent.EffectSeverity, situationNo),
            GetRandomEffectDuration(agentBehaviourData.areaShakerAgent.EffectDuration, situationNo),
            GetRandomInitialSearchRadius(agentBehaviourData.areaShakerAgent.InitialSearchRadius, situationNo),
            callFalseAlarm);
    }

    /// <summary>
    /// The floating behaviour takes severity, duration and search radius, like the interactive one.
    /// </summary>
    void InitFloat(int situationNo, bool callFalseAlarm)
    {
        movementSpeed = GetRandomVelocity(agentBehaviourData.floatingAgent.Velocity, situationNo);
        this.transform.localScale = this.transform.localScale * GetRandomSize(agentBehaviourData.floatingAgent.Size, situationNo);

        InitAgentBehaviour(
            GetRandomSpawnDuration(agentBehaviourData.floatingAgent.SpawnDuration, situationNo),
            GetRandomTriggerTime(situationNo),
            GetRandomSpawnViewOffset(situationNo),
            GetRandomNoObstructionChance(situationNo));

        detectionObject.GetComponent<FloatingAgentBehavior>().Initialize
            (GetRandomEffectSeverity(agentBehaviourData.floatingAgent.EffectSeverity, situationNo),
            GetRandomEffectDuration(agentBehaviourData.floatingAgent.EffectDuration, situationNo),
            GetRandomInitialSearchRadius(agentBehaviourData.floatingAgent.InitialSearchRadius, situationNo),
            callFalseAlarm);
    }

    /// <summary>
    /// Like the physic behaviour, the explode behaviour takes no effect duration.
    /// </summary>
    void InitExplode(int situationNo, bool callFalseAlarm)
    {
        movementSpeed = GetRandomVelocity(agentBehaviourData.explodeAgent.Velocity, situationNo);
        this.transform.localScale = this.transform.localScale * GetRandomSize(agentBehaviourData.explodeAgent.Size, situationNo);

        InitAgentBehaviour(
            GetRandomSpawnDuration(agentBehaviourData.explodeAgent.SpawnDuration, situationNo),
            GetRandomTriggerTime(situationNo),
            GetRandomSpawnViewOffset(situationNo),
            GetRandomNoObstructionChance(situationNo));

        detectionObject.GetComponent<ExplodeAgentBehavior>().Initialize(
            GetRandomEffectSeverity(agentBehaviourData.explodeAgent.EffectSeverity, situationNo),
            GetRandomInitialSearchRadius(agentBehaviourData.explodeAgent.InitialSearchRadius, situationNo),
            callFalseAlarm);
    }

    /// <summary>
    /// The spawn timer started here runs until it fires or EndOfTask stops all coroutines. The
    /// touch budget, view angle and obstruction threshold are stored for the later phases.
    /// </summary>
    void InitAgentBehaviour(float spawnDuration, int triggerNumber, float TargetViewOffset, int noObstructionChance)
    {
        coroutine = SpawnDurationCounter(spawnDuration);
        StartCoroutine(coroutine);
        triggerTimeTracker = triggerNumber;
        targetViewOffset = TargetViewOffset;
        this.noObstructionChance = noObstructionChance;
    }

    float GetRandomVelocity(AgentBehaviourData.Velocity velocity, int situationNo)
    {
        switch (situationNo)
        {
            case 0:
                return Random.Range(velocity.softBUMinMaxValue.minValue, velocity.softBUMinMaxValue.maxValue);

            case 1:
                return Random.Range(velocity.hardBUMinMaxValue.minValue, velocity.hardBUMinMaxValue.maxValue);

            case 2:
                return Random.Range(velocity.softEMinMaxValue.minValue, velocity.softEMinMaxValue.maxValue);

            case 3:
                return Random.Range(velocity.hardEMinMaxValue.minValue, velocity.hardEMinMaxValue.maxValue);

            default:
                return 0f;
        }
    }

    float GetRandomSize(AgentBehaviourData.Size size, int situationNo)
    {
        switch (situationNo)
        {
            case 0:
                return Random.Range(size.softBUMinMaxValue.minValue, size.softBUMinMaxValue.maxValue);

            case 1:
                return Random.Range(size.hardBUMinMaxValue.minValue, size.hardBUMinMaxValue.maxValue);

            case 2:
                return Random.Range(size.softEMinMaxValue.minValue, size.softEMinMaxValue.maxValue);

            case 3:
                return Random.Range(size.hardEMinMaxValue.minValue, size.hardEMinMaxValue.maxValue);

            default:
                return 0f;
        }
    }

    float GetRandomEffectSeverity(AgentBehaviourData.EffectSeverity effectSeverity, int situationNo)
    {
        switch (situationNo)
        {
            case 0:
                return Random.Range(effectSeverity.softBUMinMaxValue.minValue, effectSeverity.softBUMinMaxValue.maxValue);

            case 1:
                return Random.Range(effectSeverity.hardBUMinMaxValue.minValue, effectSeverity.hardBUMinMaxValue.maxValue);

            case 2:
                return Random.Range(effectSeverity.softEMinMaxValue.minValue, effectSeverity.softEMinMaxValue.maxValue);

            case 3:
                return Random.Range(effectSeverity.hardEMinMaxValue.minValue, effectSeverity.hardEMinMaxValue.maxValue);

            default:
                return 0f;
        }
    }

    float GetRandomEffectDuration(AgentBehaviourData.EffectDuration effectDuration, int situationNo)
    {
        switch (situationNo)
        {
            case 0:
                return Random.Range(effectDuration.softBUMinMaxValue.minValue, effectDuration.softBUMinMaxValue.maxValue);

            case 1:
                return Random.Range(effectDuration.hardBUMinMaxValue.minValue, effectDuration.hardBUMinMaxValue.maxValue);

            case 2:
                return Random.Range(effectDuration.softEMinMaxValue.minValue, effectDuration.softEMinMaxValue.maxValue);

            case 3:
                return Random.Range(effectDuration.hardEMinMaxValue.minValue, effectDuration.hardEMinMaxValue.maxValue);

            default:
                return 0f;
        }
    }

    float GetRandomInitialSearchRadius(AgentBehaviourData.InitialSearchRadius initialSearchRadius, int situationNo)
    {
        switch (situationNo)
        {
            case 0:
                return Random.Range(initialSearchRadius.softBUMinMaxValue.minValue, initialSearchRadius.softBUMinMaxValue.maxValue);

            case 1:
                return Random.Range(initialSearchRadius.hardBUMinMaxValue.minValue, initialSearchRadius.hardBUMinMaxValue.maxValue);

            case 2:
                return Random.Range(initialSearchRadius.softEMinMaxValue.minValue, initialSearchRadius.softEMinMaxValue.maxValue);

            case 3:
                return Random.Range(initialSearchRadius.hardEMinMaxValue.minValue, initialSearchRadius.hardEMinMaxValue.maxValue);

            default:
                return 0f;
        }
    }

    float GetRandomSpawnDuration(AgentBehaviourData.SpawnDuration spawnDuration, int situationNo)
    {
        switch (situationNo)
        {
            case 0:
                return Random.Range(spawnDuration.softBUMinMaxValue.minValue, spawnDuration.softBUMinMaxValue.maxValue);

            case 1:
                return Random.Range(spawnDuration.hardBUMinMaxValue.minValue, spawnDuration.hardBUMinMaxValue.maxValue);

            case 2:
                return Random.Range(spawnDuration.softEMinMaxValue.minValue, spawnDuration.softEMinMaxValue.maxValue);

            case 3:
                return Random.Range(spawnDuration.hardEMinMaxValue.minValue, spawnDuration.hardEMinMaxValue.maxValue);

            default:
                return 0f;
        }
    }

    /// <summary>
    /// Uses the int overload of Random.Range, whose max is exclusive: min 2 and max 5 yields 2, 3
    /// or 4 touches. A result of 0, including the default case, makes Update end the task on the
    /// first Moving frame.
    /// </summary>
    int GetRandomTriggerTime(int situationNo)
    {
        switch (situationNo)
        {
            case 0:
                return Random.Range(agentBehaviourData.generalAgentData.triggerTimes.softBUMinMaxValue.minValue, agentBehaviourData.generalAgentData.triggerTimes.softBUMinMaxValue.maxValue);

            case 1:
                return Random.Range(agentBehaviourData.generalAgentData.triggerTimes.hardBUMinMaxValue.minValue, agentBehaviourData.generalAgentData.triggerTimes.hardBUMinMaxValue.maxValue);

            case 2:
                return Random.Range(agentBehaviourData.generalAgentData.triggerTimes.softEMinMaxValue.minValue, agentBehaviourData.generalAgentData.triggerTimes.softEMinMaxValue.maxValue);

            case 3:
                return Random.Range(agentBehaviourData.generalAgentData.triggerTimes.hardEMinMaxValue.minValue, agentBehaviourData.generalAgentData.triggerTimes.hardEMinMaxValue.maxValue);

            default:
                return 0;
        }
    }

    float GetRandomSpawnViewOffset(int situationNo)
    {
        switch (situationNo)
        {
            case 0:
                return Random.Range(agentBehaviourData.generalAgentData.spawnViewOffset.softBUMinMaxValue.minValue, agentBehaviourData.generalAgentData.spawnViewOffset.softBUMinMaxValue.maxValue);

            case 1:
                return Random.Range(agentBehaviourData.generalAgentData.spawnViewOffset.hardBUMinMaxValue.minValue, agentBehaviourData.generalAgentData.spawnViewOffset.hardBUMinMaxValue.maxValue);

            case 2:
                return Random.Range(agentBehaviourData.generalAgentData.spawnViewOffset.softEMinMaxValue.minValue, agentBehaviourData.generalAgentData.spawnViewOffset.softEMinMaxValue.maxValue);

            case 3:
                return Random.Range(agentBehaviourData.generalAgentData.spawnViewOffset.hardEMinMaxValue.minValue, agentBehaviourData.generalAgentData.spawnViewOffset.hardEMinMaxValue.maxValue);

            default:
                return 0;
        }
    }

    /// <summary>
    /// Also the int overload, so min 20 and max 60 gives 20 to 59. The result is compared against a
    /// 1 to 100 roll in DetectIsBloackedView.
    /// </summary>
    int GetRandomNoObstructionChance(int situationNo)
    {
        switch (situationNo)
        {
            case 0:
                return Random.Range(agentBehaviourData.generalAgentData.noObstructionChance.softBUMinMaxValue.minValue, agentBehaviourData.generalAgentData.noObstructionChance.softBUMinMaxValue.maxValue);

            case 1:
                return Random.Range(agentBehaviourData.generalAgentData.noObstructionChance.hardBUMinMaxValue.minValue, agentBehaviourData.generalAgentData.noObstructionChance.hardBUMinMaxValue.maxValue);

            case 2:
                return Random.Range(agentBehaviourData.generalAgentData.noObstructionChance.softEMinMaxValue.minValue, agentBehaviourData.generalAgentData.noObstructionChance.softEMinMaxValue.maxValue);

            case 3:
                return Random.Range(agentBehaviourData.generalAgentData.noObstructionChance.hardEMinMaxValue.minValue, agentBehaviourData.generalAgentData.noObstructionChance.hardEMinMaxValue.maxValue);

            default:
                return 0;
        }
    }

    /// <summary>
    /// Returns the agent to the pool. Coroutines stop first so a pending spawn timer or AgentIDLE
    /// cannot fire afterwards and switch the state back to Moving. Velocity is zeroed before the
    /// body turns kinematic, and the transform is reset so the next Initialize scales from 1.
    /// Deactivation comes last.
    /// </summary>
    public void EndOfTask()
    {
        StopAllCoroutines();
        respawnCounter = 0;
        audioSource.Stop();
        observingInterface.Reset();
        rigidBody.velocity = new Vector3(0, 0, 0);
        rigidBody.Sleep();
        rigidBody.isKinematic = true;
        agentBasicBehaviour.enabled = false;
        audioSource.enabled = false;
        this.transform.localPosition = new Vector3(0, 0, 0);
        this.transform.localRotation = new Quaternion(0, 0, 0, 1);
        this.transform.localScale = new Vector3(1, 1, 1);
        targetObject = null;
        agentCheckingState = AgentCheckingState.None;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// After lastLong seconds, the agent is removed with a false alarm only if it is 0.5 units or
    /// more from agentPooling. Within that radius the coroutine just ends and the agent stays
    /// active.
    /// </summary>
    IEnumerator SpawnDurationCounter(float lastLong)
    {
        yield return new WaitForSeconds(lastLong);
        if (Vector3.Distance(transform.position, agentPooling.transform.position) >= 0.5f)
        {
            targetDisableComponent();
            DirectorSystemScript.directorSystem.BS.FalseAlarm();
            EndOfTask();
        }
    }

    void Update()
    {
        switch (agentCheckingState)
        {
            // Re-rolls every frame while the state stays Detect_Block, including when the raycast
            // hits nothing.
            case AgentCheckingState.Detect_Block:
                DetectIsBloackedView();
                break;

            // The touch budget is spent without reaching the target, so the agent is removed.
            case AgentCheckingState.Moving:
                if (triggerTimeTracker == 0 && isTouchDesireObject == false && gameObject.activeInHierarchy)
                {
                    targetDisableComponent();
                    EndOfTask();
                }
                break;
        }
    }

    /// <summary>
    /// Movement runs in the physics step because it writes the rigidbody velocity directly.
    /// </summary>
    void FixedUpdate()
    {
        if (agentCheckingState == AgentCheckingState.Moving)
        {
            MovingAgent();
        }
    }

    /// <summary>
    /// Linear scan for the closest object; &gt;= lets a later object win a tie, so two objects at 5
    /// units pick the second. A list with one or no elements goes straight to index 0, so the list
    /// must not be empty. It skips the line-of-sight roll and idles at once.
    /// </summary>
    public void FindNearestTarget(List<GameObject> objectList)
    {
        int objectCount = objectList.Count;
        if (objectCount > 1)
        {
            for (int i = 0; i < objectCount; i++)
            {
                if (i == 0)
                {
                    distance = Vector3.Distance(transform.position, objectList[i].transform.position);
                    targetObject = objectList[i];
                }
                else
                {
                    if (distance >= Vector3.Distance(transform.position, objectList[i].transform.position))
                    {
                        distance = Vector3.Distance(transform.position, objectList[i].transform.position);
                        targetObject = objectList[i];
                    }
                }
            }
        }
        else
        {
            targetObject = objectList[0];
        }
        IDLEBeforeMove();
    }

    /// <summary>
    /// Insertion sort ascending by distance, then Reverse, so tempList runs from farthest to
    /// nearest. The list must not be empty.
    /// </summary>
    public void SortNearestObject(List<GameObject> objectList)
    {
        List<GameObject> tempList = new List<GameObject>();
        tempList.Add(objectList[0]);
        int objectCount = objectList.Count;
        if (objectCount > 1)
        {
            int tempListLength;
            for (int i = 1; i < objectCount; i++)
            {
                tempListLength = tempList.Count;
                for (int j = 0; j < tempListLength; j++)
                {
                    if (Vector3.Distance(transform.position, objectList[i].transform.position) < Vector3.Distance(transform.position, tempList[j].transform.position))
                    {
                        // A strictly nearer object goes before position j. An object at equal
                        // distance falls through to the end check and lands later.
                        tempList.Insert(j, objectList[i]);
                        break;
                    }

                    if (j + 1 == tempList.Count)
                    {
                        tempList.Add(objectList[i]);
                        break;
                    }
                }
            }
            tempList.Reverse();
        }

        // With more than three candidates, each in-view one is assigned in turn until the third
        // out-of-view one is skipped, after which every remaining one is assigned, so the last
        // assignment wins. For distances 10, 8, 6, 4, 2, if 10 and 4 are in view and 8, 6 and 2
        // are not, the target is 4. If 8, 6 and 4 are out of view, 2 is assigned after the third
        // skip.
        int skipCounter = 0;
        int tempListCount = tempList.Count;
        if (tempListCount > 3)
        {
            for (int i = 0; i < tempListCount; i++)
            {
                if (skipCounter < 3)
                {
                    if (Vector3.Angle(GameManager.playerObject.transform.forward, tempList[i].transform.position - GameManager.playerObject.transform.position) < targetViewOffset)
                    {
                        targetObject = tempList[i];
                    }
                    else
                    {
                        skipCounter++;
                    }
                }
                else
                {
                    targetObject = tempList[i];
                }
            }
        }
        else
        {
            // With three or fewer candidates this takes the first entry, which after the reverse
            // is the farthest, or the only one.
            targetObject = tempList[0];
        }

        // Hands over to the line-of-sight roll in Update.
        agentCheckingState = AgentCheckingState.Detect_Block;
    }

    /// <summary>
    /// Rolls 1 to 100, since the max is exclusive. With noObstructionChance 30, rolls of 1 to 30
    /// cast a ray and the rest go straight to idling. The ray starts at the target's position and
    /// points at the player, and a first hit on anything else counts as blocked.
    /// </summary>
    void DetectIsBloackedView()
    {
        int temp = Random.Range(1, 101);
        if (temp <= noObstructionChance)
        {
            Vector3 playerPosition = GameManager.playerObject.transform.position;
            Vector3 agentPosition = targetObject.transform.position;
            Vector3 direction = playerPosition - agentPosition;
            Ray ray = new Ray(agentPosition, direction.normalized);
            RaycastHit raycastHit;
            // A ray that hits nothing leaves the state at Detect_Block, so the roll repeats next
            // frame.
            if (Physics.Raycast(ray, out raycastHit, Mathf.Infinity, GameManager.rayCastLayerExceptFlashlight))
            {
                if (raycastHit.collider.gameObject != GameManager.playerObject)
                {
                    if (respawnCounter < 3)
                    {
                        // The integer Random.Range excludes 4, so each axis shifts by -4 to 3
                        // whole units. Setting None halts the per-frame work until another call
                        // sets a state.
                        this.transform.position = transform.position + new Vector3(Random.Range(-4, 4), 0f, Random.Range(-4, 4));
                        agentCheckingState = AgentCheckingState.None;
                        respawnCounter++;
                    }
                    else
                    {
                        // After three relocations the blocked view is accepted and the agent moves
                        // anyway.
                        IDLEBeforeMove();
                    }
                }
                else
                {
                    IDLEBeforeMove();
                }
            }
        }
        else
        {
            IDLEBeforeMove();
        }
    }

    /// <summary>
    /// When the target was touched, EndOfTask runs and nulls targetObject, so the null check below
    /// returns before velocity is written. This path does not call targetDisableComponent.
    /// </summary>
    void MovingAgent()
    {
        if (isTouchDesireObject)
        {
            EndOfTask();
        }
        if (targetObject == null)
        {
            return;
        }
        // Velocity is overwritten every step, so the speed stays at movementSpeed whatever gravity
        // or knocks do. A target 3 units ahead with speed 2 gives a velocity of length 2 pointing
        // at it.
        rigidBody.velocity = (targetObject.transform.position - transform.position).normalized * movementSpeed;
    }

    /// <summary>
    /// Counts touches only in trigger mode and only while Moving. The target itself also passes the
    /// second check and is counted, but isTouchDesireObject is already set by then, so Update's
    /// zero check no longer ends the task.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (agentCheckingState == AgentCheckingState.Moving)
        {
            if (isTouchDesireObject)
            {
                return;
            }
            if (other.gameObject == targetObject && SC.isTrigger)
            {
                targetInsertBehaviour();
                isTouchDesireObject = true;
            }
            if (SC.isTrigger && !passedObjects.Contains(other.gameObject))
            {
                passedObjects.Add(other.gameObject);
                triggerTimeTracker--;
            }
        }
    }

    /// <summary>
    /// Same counting as OnTriggerStay, for a non-trigger sphere.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        if (agentCheckingState == AgentCheckingState.Moving)
        {
            if (isTouchDesireObject)
            {
                return;
            }
            if (collision.gameObject == targetObject && !SC.isTrigger)
            {
                targetInsertBehaviour();
                isTouchDesireObject = true;
            }
            if (!SC.isTrigger && !passedObjects.Contains(collision.gameObject))
            {
                passedObjects.Add(collision.gameObject);
                triggerTimeTracker--;
            }
        }
    }

    /// <summary>
    /// Called through the observing interface's delegate. Bravery grows by gaugeValue / 100 * 10,
    /// so a gauge of 75 adds 7.5. The achievement call is skipped when no instance exists, but the
    /// particle pool and director are used without that check.
    /// </summary>
    void Observing()
    {
        targetDisableComponent();
        GameManager.playerSS.AddBravery(((observingInterface.gaugeValue / 100f) * 10f));
        if (callFalseAlarm)
        {
            DirectorSystemScript.directorSystem.BS.FalseAlarm();
        }
        DeadParticlePoolScript.instance.SpawnDeadParticle(transform.position);
        if (SteamAchivementScript.instance != null)
        {
            SteamAchivementScript.instance.UnlockAchievement(SteamAchivementScript.Achievement.Agent_Kill);
        }
        EndOfTask();
    }

    /// <summary>
    /// Removal from outside: uses targetFalseAlarm instead of targetDisableComponent and grants no
    /// bravery.
    /// </summary>
    public void Dead()
    {
        DeadParticlePoolScript.instance.SpawnDeadParticle(this.transform.position);
        targetFalseAlarm();
        EndOfTask();
    }

    /// <summary>
    /// Each call starts its own AgentIDLE, and only EndOfTask cancels a pending one.
    /// </summary>
    void IDLEBeforeMove()
    {
        agentCheckingState = AgentCheckingState.IDLE;
        StartCoroutine(AgentIDLE());
    }

    IEnumerator AgentIDLE()
    {
        yield return new WaitForSeconds(idleTime);
        agentCheckingState = AgentCheckingState.Moving;
    }
}
