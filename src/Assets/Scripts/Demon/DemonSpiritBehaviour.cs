/*
 * Runs the demon as a state machine: FixedUpdate reads demonStat, runs that state's behaviour, and
 * then, in most states, runs DetectObject, which can switch to chasing or to putting out a candle.
 * Initialize places the demon with demonStat set to None, and IDLEBeforeMove picks the first real
 * state after startingIdleTime. States also change from outside the update: the hearing delegate
 * switches to hunting, and trigger contacts with area colliders, the player and doors change state
 * or stop the agent. Most states share targetMovePosition, areaStand and the agent's speed and
 * stopping distance, and restore the agent's normal values when they leave a chase. EndOfTask
 * stops everything and deactivates the object until Initialize is called again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using SpiritSpecialBehaviour;
using TMPro;

/// <summary>
/// The regular behaviour script of Demon
/// </summary>
[AddComponentMenu("Project/Spirit/Demon/Demon Script")]
public class DemonSpiritBehaviour : MonoBehaviour
{
    /// <summary>
    /// The agent's speed and stoppingDistance switch between normal and chase values, and are set
    /// back wherever chasing ends.
    /// </summary>
    private NavMeshAgent navAgent;

    private ForcePlayerToLookScript forcePLookScript;

    private DemonVisionScript demonVision;

    private AISoundHearingObjectScript aiSoundHearingComp;

    private DemonPoolScript demonPoolScript;

    private FootprintGeneratorManager foorPrintManager;

    #region Behaviour condition
    /// <summary>
    /// FixedUpdate runs a different behaviour for each value. None runs nothing, and OnTriggerEnter
    /// also ignores every contact while the state is None.
    /// </summary>
    public enum DemonStat
    {
        Hunting,
        Retreat,
        Extinguish,
        Patrol,
        Chase,
        None,
        Catch_Player,
        DEMO

    }

    /// <summary>
    /// Holds the idle coroutine started by Initialize. IDLEBeforeMove sets it back to null when it
    /// finishes.
    /// </summary>
    private System.Collections.IEnumerator runningCoroutine;

    /// <summary>
    /// The last destination chosen. Hunting measures its stop distance against it, extinguishing
    /// tests how near the demon is to it, and DetectObject compares the player's position with it
    /// so it does not reset the same destination every step.
    /// </summary>
    private Vector3 targetMovePosition;

    [SerializeField]
    private DemonStat demonStat;
    #endregion

    #region Default Setting
    /// <summary>
    /// Cached from the agent in Awake. Every path that leaves a chase or starts a patrol restores
    /// it.
    /// </summary>
    private float normalMoveSpeed;

    //A attention place that the demon is currently at. This will be called after demon entered an colliderArea
    private GameObject areaStand;
    #endregion

    #region Animator hash to reduce overhead call
    /// <summary>
    /// The parameter names are hashed once, when the field is initialised, rather than on every
    /// Animator call.
    /// </summary>
    private int direction = Animator.StringToHash("direction");
    private int speed = Animator.StringToHash("speed");
    private int Attack = Animator.StringToHash("Scream");
    private int Hit = Animator.StringToHash("Hit");
    private int chase = Animator.StringToHash("Chase");
    private int crouchCheck = Animator.StringToHash("CrouchCheck");
    #endregion

    #region Detection
    [Header("Detection")]
    public Transform eyeRayCastPoint;
    [SerializeField]
    private float view_ViewDurationBeforeChase = 1.5f;
    /// <summary>
    /// Adds up fixed time while the player is in sight and no chase is running. It is reset only
    /// when a chase starts, so separate glimpses add up toward view_ViewDurationBeforeChase.
    /// </summary>
    private float view_ViewDurationBeforeChase_Counter;
    #endregion

    #region Demon Behaviour
    [Header("Demon Behaviour")]
    public Animator animator;
    public GameObject pool;
    public GameObject moveAbleObjectPool;
    public float viewDistance = 5f;
    public float chaseSpeed;

    public float startingIdleTime = 3f;
    #endregion
    #region Audio
    [Header("General Audio")]
    public AudioSource audioSource;
    #endregion
    #region Finding Candle Section
    public LayerMask layerToDetectByRayCast;
    #endregion

    #region Extinguish Section
    [Header("Extinguish Section")]
    public float timeBeforeBlowOutCandle = 3f;
    #endregion
    #region Patrol Section
    [Header("Patrol Section")]
    public float reachTargetPatrolPointIDLETime = 1f;
    /// <summary>
    /// GenerateMoveList fills this with three different positions. The patrol ends when
    /// currentPatrolNum reaches 3.
    /// </summary>
    private Vector3[] patrolPoint = new Vector3[3];
    private int currentPatrolNum;
    private float patrolIDLECounter;
    /// <summary>
    /// The wait for the current patrol point is drawn once per arrival, and
    /// isPatrolIDLEBehaviourGenerated keeps it from being drawn again while patrolIDLECounter
    /// counts up.
    /// </summary>
    private float patrol_ActualWaitingTime;
    private bool isPatrolIDLEBehaviourGenerated;
    #endregion
    #region Hunting Section
    [Header("Hunting Section")]
    [SerializeField]
    //Determine how fast should demon update his path to the player's position
    private float hunting_DurationUpdatePlayerPos = 2f;
    [Tooltip("This the distance that the demon will stop update his path to player latest position")]
    [SerializeField]
    private float hunting_DistanceStopUpdateToPlayerLatestPos = 5f;
    /// <summary>
    /// Starts true. It is set false once the demon comes within
    /// hunting_DistanceStopUpdateToPlayerLatestPos of its target, or when hunting falls back to a
    /// retreat.
    /// </summary>
    private bool hunting_ContinueUpdateToPlayerLatestPos = true;
    private float hunting_UpdatePlayerPosCounter;
    #endregion
    #region Extinguish Section - Self/ not the actual behaviour
    private GameObject extinguishTarget;
    /// <summary>
    /// A non-null value means a blow-out countdown is running. ExtinguishBehaviour and DetectObject
    /// use this null test as the flag.
    /// </summary>
    private IEnumerator extinguishCoroutine;
    #endregion
    #region Chasing Section
    [Header("Chasing")]
    [SerializeField]
    private AudioClip chasing_AlertPlayerClip;
    #endregion
    #region Catch/Killed Player
    [Header("Catch/Kill Player Detail")]
    public ParticleSystem mouseParticle;
    [Tooltip("The estimate time to play the dead animation on player")]
    public float killDuration;
    public float distanceToSeparateWhenCatch = 1f;

    public AudioClip clip_Kill;
    #endregion
    [Header("Open Door Behaviour")]
    public float angleToNotPerformOpenDoor = 45f;
    [Header("Event Sound")]
    public GameObject demonEventSound;
    #region Voice Sound

    [Header("Voice Sound")]
    public float minIntervalToPlayVoice = 5f;
    public float maxIntervalToPlayVoice = 10f;
    /// <summary>
    /// voiceCounter counts up to the length of the current clip, and voice_IDLECounter then counts
    /// down the random gap before the next clip.
    /// </summary>
    private float voiceCounter;
    private float voice_IDLECounter;

    private float actualIntervalToPlayVoice;

    public List<AudioClip> voiceSound = new List<AudioClip>();

    private int voiceSound_Total;

    private int voiceSound_LastNo;
    #endregion
    #region Navigation Mesh section
    private float nav_OriStoppingDistance;

    /// <summary>
    /// Used only while chasing, so the agent gets almost onto the player's position before the
    /// chase counts as arrived.
    /// </summary>
    private float nav_ChasePlayerStoppingDistance = 0.1f;

    #endregion
    #region Demo Stuff
    [Header("Demo Stuff")]
    public bool demo;
    public string deadSceneName;
    #endregion

    /// <summary>
    /// The door the demon is touching right now. It is set in OnTriggerEnter, cleared in
    /// OnTriggerExit, and HitDoor sends it "SpiritPassing".
    /// </summary>
    private GameObject messageTarget;

    /// <summary>
    /// Requires pool to be assigned and a NavMeshAgent and AISoundHearingObjectScript on this
    /// object. Wiring the hearing delegate here means every heard sound goes to HearSomething.
    /// </summary>
    private void Awake()
    {
        this.navAgent = this.GetComponent<NavMeshAgent>();
        this.nav_OriStoppingDistance = this.navAgent.stoppingDistance;
        this.demonPoolScript = this.pool.GetComponent<DemonPoolScript>();
        this.forcePLookScript = this.GetComponent<ForcePlayerToLookScript>();
        this.normalMoveSpeed = this.navAgent.speed;
        this.actualIntervalToPlayVoice = Random.Range(this.minIntervalToPlayVoice, this.maxIntervalToPlayVoice);
        this.demonVision = this.GetComponentInChildren<DemonVisionScript>();
        this.aiSoundHearingComp = this.GetComponent<AISoundHearingObjectScript>();
        this.aiSoundHearingComp.hearSomethingDelegate = HearSomething;
        // The clip count is read once, so clips added to voiceSound after Awake are never chosen.
        voiceSound_Total = voiceSound.Count;
        foorPrintManager = GetComponentInChildren<FootprintGeneratorManager>();
    }


    /// <summary>
    /// Init Demon's stat and activate the navAgent
    /// </summary>
    public void Initialize(Vector3 spawnPoint)
    {
        // The position is set while the agent may still be disabled (EndOfTask disables it), and
        // the agent is enabled afterwards so it starts from the spawn point.
        this.transform.position = spawnPoint;

        this.navAgent.enabled = true;

        this.navAgent.speed = this.normalMoveSpeed;

        this.navAgent.stoppingDistance = this.nav_OriStoppingDistance;

        // The coroutine waits first, so setting demonStat to None below still takes effect before
        // it picks a state.
        this.runningCoroutine = this.IDLEBeforeMove();

        this.StartCoroutine(this.runningCoroutine);

        this.demonStat = DemonStat.None;

        demonEventSound.SetActive(true);

        // Needs at least one clip in voiceSound, since it indexes the list.
        PlayRandomVoiceSound();

        this.patrol_ActualWaitingTime = this.reachTargetPatrolPointIDLETime;

    }

    public void EndOfTask()
    {
        // Also stops a pending ExtinguishCounter or CatchPlayerBehaviourCoroutine, so none of them
        // can change state after the demon is put away.
        this.StopAllCoroutines();
        this.extinguishCoroutine = null;
        this.gameObject.SetActive(false);
        // areaStand is cleared only here. Otherwise it keeps the last area the demon entered.
        this.areaStand = null;
        this.navAgent.enabled = false;
        this.demonStat = DemonStat.None;
        this.animator.Rebind();

        GameManager.playerBehaviourScript.playerGetCatch = false;
        // Clears the player's caught flag and restarts the shared footprint pool for the next use.
        foorPrintManager.footprintPoolGameobject.Restart();
    }

    private void FixedUpdate()
    {
        if (this.demonStat != DemonStat.None)
        {
            // Extinguish and Chase skip VoiceSoundFunction, so the voice timers pause in those
            // states. Catch_Player and DEMO skip DetectObject. DetectObject runs after the
            // behaviour, so it can override that behaviour's state change in the same step.
            switch (demonStat)
            {
                case DemonStat.Hunting:
                    VoiceSoundFunction();
                    HuntingBehaviour();
                    DetectObject();
                    break;
                case DemonStat.Retreat:
                    VoiceSoundFunction();
                    RetreatBehaviour();
                    DetectObject();
                    break;
                case DemonStat.Extinguish:
                    ExtinguishBehaviour();
                    DetectObject();
                    break;
                case DemonStat.Patrol:
                    VoiceSoundFunction();
                    PatrolBehaviour();
                    DetectObject();
                    break;

                case DemonStat.Chase:
                    ChasingBehaviour();
                    DetectObject();
                    break;
                case DemonStat.Catch_Player:
                    CatchPlayerBehaviour();
                    break;
                case DemonStat.DEMO:
                    DemoBehaviour();
                    break;
            }
        }


        // Converts the agent's world velocity into local space: z is forward speed, and negated x
        // drives direction. Moving sideways to the right at 2 gives speed 0 and direction -2.
        Vector3 relativeVelocity = transform.InverseTransformDirection(this.navAgent.velocity);

        animator.SetFloat(this.speed, relativeVelocity.z);

        animator.SetFloat(direction, -relativeVelocity.x);
    }

    /// <summary>
    /// Main hunting behaviour
    /// </summary>
    private void HuntingBehaviour()
    {
        #region Setting target
        // remainingDistance is not valid while a path is still being computed, so the demon waits.
        if (this.navAgent.pathPending)
        {
            return;
        }

        if (this.hunting_ContinueUpdateToPlayerLatestPos)
        {
            // Picks a new target roughly every hunting_DurationUpdatePlayerPos seconds. The
            // counter must pass the value strictly, so with 2 s it takes just over 2 s of fixed
            // steps.
            if (this.hunting_UpdatePlayerPosCounter > this.hunting_DurationUpdatePlayerPos)
            {
                //Finish Counter
                this.hunting_UpdatePlayerPosCounter = 0;

                //Check if player is hiding
                if (GameManager.playerBehaviourScript.player_Hiding)
                {
                    // While the player hides, the target is one unit in front of where the player
                    // faces, not the player's own position.
                    this.targetMovePosition = GameManager.playerObject.transform.position + GameManager.playerObject.transform.forward;
                }
                else
                {
                    this.targetMovePosition = GameManager.playerObject.transform.position;
                }
                //Start updating the current move position to demon
                this.navAgent.SetDestination(this.targetMovePosition);

                //Check if the distance was reached to decide to continue to keep update to player latest pos
                if (Vector3.Distance(this.transform.position, this.targetMovePosition) <= this.hunting_DistanceStopUpdateToPlayerLatestPos)
                {
                    this.hunting_ContinueUpdateToPlayerLatestPos = false;
                }

            }
            else
            {
                this.hunting_UpdatePlayerPosCounter += 1 * Time.fixedDeltaTime;
            }
        }
        else
        {
            //Update demon destination constantly
            if (GameManager.playerBehaviourScript.player_Hiding)
            {
                this.targetMovePosition = GameManager.playerObject.transform.position + GameManager.playerObject.transform.forward;
                this.navAgent.SetDestination(this.targetMovePosition);
            }
        }

        #endregion

        #region Behaviours

        // On arrival the demon patrols the area it last entered, or, if it has no area, retreats
        // along a random reachable path.
        if (this.navAgent.remainingDistance <= this.navAgent.stoppingDistance)
        {
            //Start patrolling the area the demon stands in
            if (!object.ReferenceEquals(this.areaStand, null))
            {
                InitializePatrol();
            }
            else
            {
                this.hunting_ContinueUpdateToPlayerLatestPos = false;
                this.demonStat = DemonStat.Retreat;
                this.navAgent.SetPath(GetRandomRetreatPointPath(moveAbleObjectPool));
            }
        }

        #endregion
    }

    /// <summary>
    /// Main retreat behaviour
    /// </summary>
    private void RetreatBehaviour()
    {
        if (navAgent.pathPending)
        {
            return;
        }
        // Uses a strict comparison, unlike the other states. When there is no area,
        // InitializePatrol turns this arrival into a hunt for the player.
        if (this.navAgent.remainingDistance < this.navAgent.stoppingDistance)
        {
            this.InitializePatrol();
        }
    }

    /// <summary>
    /// Init patrol (Default) or hunting behaviour (As backup if previous have no colliderArea reading)
    /// </summary>
    private void InitializePatrol()
    {
        // With no area to patrol, the demon falls back to hunting the player's current position.
        if (this.areaStand == null)
        {
            this.demonStat = DemonStat.Hunting;
            this.navAgent.destination = this.targetMovePosition = GameManager.playerObject.transform.position;
        }
        else
        {
            // Draws three different points from the area's movePointList, heads to the first, and
            // restores the normal speed and stopping distance.
            this.patrolPoint = this.GenerateMoveList(this.areaStand.GetComponent<DemonColliderScript>().movePointList);
            this.currentPatrolNum = 0;
            this.navAgent.destination = this.targetMovePosition = this.patrolPoint[this.currentPatrolNum];
            this.demonStat = DemonStat.Patrol;
            this.navAgent.speed = this.normalMoveSpeed;
            this.navAgent.stoppingDistance = this.nav_OriStoppingDistance;
        }
    }

    /// <summary>
    /// Main patrol behaviour
    /// </summary>
    private void PatrolBehaviour()
    {

        // There is no pathPending check here, unlike in the hunting, retreat and chase behaviours.
        if (this.navAgent.remainingDistance <= this.navAgent.stoppingDistance)
        {
            if (!this.isPatrolIDLEBehaviourGenerated)
            {
                //50% Crouch behaviour
                if (Random.Range(1, 3) == 1)
                {
                    // A fixed 8.1 s wait is used while the crouch-check animation plays.
                    this.patrol_ActualWaitingTime = 8.1f;
                    this.animator.SetTrigger(this.crouchCheck);
                }
                else
                {
                    this.patrol_ActualWaitingTime = this.reachTargetPatrolPointIDLETime;
                }

                this.isPatrolIDLEBehaviourGenerated = true;
            }

            if (this.patrolIDLECounter >= this.patrol_ActualWaitingTime)
            {
                this.isPatrolIDLEBehaviourGenerated = false;

                this.patrolIDLECounter = 0;

                // Points are visited in the order 0 (set by InitializePatrol), 1 and 2. After the
                // wait at point 2 the count reaches 3 and the patrol ends.
                this.currentPatrolNum++;

                if (this.currentPatrolNum == 3)
                {
                    //If player is in collider area, move to farest point and start retreat to the farest point
                    if (this.areaStand.GetComponent<DemonColliderScript>().playerInCollider)
                    {
                        this.navAgent.destination = this.targetMovePosition = GetFarestPosition(moveAbleObjectPool);
                        this.demonStat = DemonStat.Retreat;
                        this.navAgent.speed = this.normalMoveSpeed;
                    }
                    else
                    {
                        //Reset demon to demon hunt player
                        this.NavMesh_UpdateToPlayerPosition();
                        this.demonStat = DemonStat.Hunting;
                        this.navAgent.speed = this.normalMoveSpeed;
                    }
                }
                else
                {
                    this.navAgent.destination = this.targetMovePosition = this.patrolPoint[this.currentPatrolNum];
                }
            }
            else
            {
                this.patrolIDLECounter += 1 * Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Main extinguish behaviour
    /// </summary>
    private void ExtinguishBehaviour()
    {
        // Within 5 units of the candle, with no countdown running, the demon stops and starts the
        // ExtinguishCounter countdown.
        if (this.extinguishCoroutine == null && this.NearToTargetPosition(this.targetMovePosition, 5f))
        {
            this.navAgent.isStopped = true;
            this.extinguishCoroutine = this.ExtinguishCounter();
            this.StartCoroutine(this.extinguishCoroutine);
        }
        else if (!this.extinguishTarget.GetComponent<CandlesBehaviour>().IsFireOn() && this.extinguishCoroutine != null)
        {
            this.StopCoroutine(this.extinguishCoroutine);
            this.extinguishCoroutine = null;
            this.extinguishTarget = null;
            this.NavMesh_UpdateToPlayerPosition();
            this.demonStat = DemonStat.Hunting;
            navAgent.isStopped = false;
        }
    }

    /// <summary>
    /// Main chase behaviour
    /// </summary>
    private void ChasingBehaviour()
    {
        if (navAgent.pathPending)
        {
            return;
        }
        if (this.navAgent.remainingDistance <= this.navAgent.stoppingDistance)
        {
            // forcePLookScript is enabled only during a catch. Otherwise, reaching the chase
            // target ends the chase and leads to a patrol (with an area) or a retreat to the
            // farthest movable point.
            if (!this.forcePLookScript.enabled)
            {
                if(!object.ReferenceEquals(areaStand, null))
                {
                    SpiritChasingSoundEventScript.spiritChasingSoundEvent.EndChase();
                    this.demonStat = DemonStat.Patrol;
                    this.InitializePatrol();
                }
                else
                {
                    SpiritChasingSoundEventScript.spiritChasingSoundEvent.EndChase();
                    this.demonStat = DemonStat.Retreat;
                    this.navAgent.destination = targetMovePosition = this.GetFarestPosition(moveAbleObjectPool);
                }
            }


            // Chase speed, stopping distance and animation are reset on every arrival, whichever
            // branch was taken.
            this.animator.SetBool(this.chase, false);
            this.navAgent.speed = this.normalMoveSpeed;
            this.navAgent.stoppingDistance = this.nav_OriStoppingDistance;

            // EndChase is called here only when the branch above did not already change the state.
            if (this.demonStat == DemonStat.Chase)
            {
                SpiritChasingSoundEventScript.spiritChasingSoundEvent.EndChase();
            }
        }
    }

    private void CatchPlayerBehaviour()
    {
    }

    private void DemoBehaviour()
    {
        // Replaces the destination with the player's position on every fixed step.
        this.navAgent.destination = GameManager.playerObject.transform.position;
    }

    /// <summary>
    /// Detect player/target (Ex. Demon's require behaviour) within viewDistance.
    /// It known as vision not detecting player's HeartBeatRate
    /// </summary>
    private void DetectObject()
    {

        if (this.demonVision.IsPlayerInSight())
        {
            // Skips calling SetDestination again when the player has not moved since the last
            // target.
            if (GameManager.playerObject.transform.position != this.targetMovePosition)
            {
                this.navAgent.SetDestination(this.targetMovePosition = GameManager.playerObject.transform.position);
            }

            if (this.demonStat != DemonStat.Chase)
            {
                //After view for (viewDurationBeforeChase) seconds, demon will start chasing the player
                if (this.view_ViewDurationBeforeChase <= this.view_ViewDurationBeforeChase_Counter)
                {
                    this.view_ViewDurationBeforeChase_Counter = 0;
                    this.demonStat = DemonStat.Chase;
                    this.animator.SetBool(this.chase, true);
                    this.navAgent.speed = this.chaseSpeed;
                    this.navAgent.stoppingDistance = this.nav_ChasePlayerStoppingDistance;

                    if (this.extinguishCoroutine != null)
                    {
                        this.StopCoroutine(this.extinguishCoroutine);
                        this.extinguishCoroutine = null;
                        this.navAgent.isStopped = false;
                    }

                    this.audioSource.PlayOneShot(chasing_AlertPlayerClip);

                    SpiritChasingSoundEventScript.spiritChasingSoundEvent.Chase();
                } else
                {
                    this.view_ViewDurationBeforeChase_Counter += 1 * Time.fixedDeltaTime;
                }

            }

            // Returning here gives the player priority, so the candle check is skipped whenever
            // the player is in sight.
            return;
        }
        else if (

            this.demonVision.IsCandleInSight() && this.demonStat != DemonStat.Extinguish
            )
        {
            this.extinguishTarget = this.demonVision.GetTargetCandle();
            this.navAgent.destination = this.targetMovePosition = this.demonVision.GetTargetCandle().transform.position;
            if (this.demonStat == DemonStat.Chase)
            {
                this.animator.SetBool(this.chase, false);
                this.navAgent.stoppingDistance = this.nav_OriStoppingDistance;
                SpiritChasingSoundEventScript.spiritChasingSoundEvent.EndChase();
            }
            this.demonStat = DemonStat.Extinguish;
            this.navAgent.speed = this.normalMoveSpeed;
            return;
        }
    }

    /// <summary>
    /// Called when the demon hits a door
    /// </summary>
    public void HitDoor()
    {
        // Tells the current door that the spirit is passing, if the demon is touching one.
        if(!object.ReferenceEquals(this.messageTarget, null))
        {
            this.messageTarget.SendMessage("SpiritPassing");
        }

        // Lets the agent move again after OnTriggerEnter stopped it for the door animation.
        // Setting the same destination again makes the agent rebuild its path.
        this.navAgent.isStopped = false;
        this.navAgent.SetDestination(this.navAgent.destination);
    }

    private bool NearToTargetPosition(Vector3 position, float distance)
    {
        // Uses a strict comparison, so a distance exactly equal to the limit counts as not near.
        if (Vector3.Distance(position, this.transform.position) < distance)
        {
            return true;
        }
        return false;
    }

    #region Coroutine Itself
    private System.Collections.IEnumerator IDLEBeforeMove()
    {
        yield return new WaitForSeconds(startingIdleTime);

        // Stops the voice clip started by Initialize once the idle time ends.
        this.audioSource.Stop();

        this.runningCoroutine = null;

        // From 20 units or more away the demon always retreats. Closer than that, the integer
        // Random.Range(0, 4) gives 0 to 3, so it hunts one time in four and retreats otherwise.
        if (Vector3.Distance(transform.position, GameManager.playerObject.transform.position) >= 20f)
        {
            this.demonStat = DemonStat.Retreat;
            this.navAgent.SetPath(GetRandomRetreatPointPath(this.moveAbleObjectPool));
        }
        else
        {
            int randomNo = Random.Range(0, 4);

            if (randomNo == 0)
            {
                this.demonStat = DemonStat.Hunting;

                this.NavMesh_UpdateToPlayerPosition();
            }
            else
            {
                this.demonStat = DemonStat.Retreat;

                this.navAgent.SetPath(GetRandomRetreatPointPath(this.moveAbleObjectPool));
            }

        }
    }

    private System.Collections.IEnumerator ExtinguishCounter()
    {
        yield return new WaitForSeconds(this.timeBeforeBlowOutCandle);
        // The flag is cleared before the candle is put out. The demon then hunts the player's
        // current position and resumes moving.
        this.extinguishCoroutine = null;
        this.extinguishTarget.GetComponent<CandlesBehaviour>().OffFire();
        this.extinguishTarget = null;
        this.NavMesh_UpdateToPlayerPosition();
        this.demonStat = DemonStat.Hunting;
        navAgent.isStopped = false;
    }
    #endregion
    #region Function
    /// <summary>
    /// Needs at least one child, because child 0 is the starting best. A new child replaces the
    /// best only if it is strictly farther, so ties keep the earlier child. For distances 3, 7 and
    /// 7, child 1 wins.
    /// </summary>
    private Vector3 GetFarestPosition(GameObject positionPool)
    {
        Vector3 finalPosition;

        Vector3 comparingTarget = positionPool.transform.GetChild(0).position;

        float finalDistance = Vector3.Distance(comparingTarget, this.transform.position);

        finalPosition = comparingTarget;

        int childCount = positionPool.transform.childCount;

        for (int x = 1; x < childCount; x++)
        {
            comparingTarget = positionPool.transform.GetChild(x).position;

            if (finalDistance < Vector3.Distance(comparingTarget, this.transform.position))
            {
                finalDistance = Vector3.Distance(comparingTarget, this.transform.position);

                finalPosition = comparingTarget;
            }
        }
        return finalPosition;
    }

    /// <summary>
    /// Keeps drawing random children until CalculatePath succeeds. The pool must have children, and
    /// at least one of them must be reachable, for the loop to end.
    /// </summary>
    private NavMeshPath GetRandomRetreatPointPath(GameObject positionPool)
    {
        Vector3 targetPosition = Vector3.zero;
        NavMeshPath path = new NavMeshPath();
        bool generating = true;
        int childCount = positionPool.transform.childCount;

        while (generating)
        {
            targetPosition = positionPool.transform.GetChild(Random.Range(0, childCount)).position;
            generating = !this.navAgent.CalculatePath(targetPosition, path);
        }
        return path;

    }

    /// <summary>
    /// Rejects repeated positions, so the pool needs at least three children at different positions
    /// for all three picks to finish.
    /// </summary>
    private Vector3[] GenerateMoveList(GameObject positionPool)
    {
        List<Vector3> patrolList = new List<Vector3>();

        int childCount = positionPool.transform.childCount;
        for (int i = 0; i < 3; i++)
        {
            Vector3 targetPos;

            do
            {
                targetPos = positionPool.transform.GetChild(Random.Range(0, childCount)).position;
            }
            while (patrolList.Contains(targetPos));

            patrolList.Add(targetPos);
        }


        return patrolList.ToArray();
    }
    #endregion
    #region Other
    private void OnTriggerEnter(Collider colli)
    {
        // In None (idle start, after EndOfTask or after a kill) contacts are ignored.
        if (this.demonStat == DemonStat.None)
        {
            return;
        }

        DemonColliderScript objScript = colli.gameObject.GetComponent<DemonColliderScript>();
        if (objScript != null)
        {
            // Entering an area while hunting or retreating records it. If the player is already
            // inside, the patrol starts at once.
            if (this.demonStat == DemonStat.Hunting || this.demonStat == DemonStat.Retreat)
            {
                this.areaStand = colli.gameObject;
                if (objScript.playerInCollider)
                {
                    this.InitializePatrol();
                }
            }
        }
        if (colli.gameObject.CompareTag("Player"))
        {
            // A catch happens only while chasing, and only if the player is not already caught or
            // dead.
            if (this.demonStat == DemonStat.Chase
                && this.demonStat != DemonStat.Catch_Player
                && !GameManager.playerBehaviourScript.playerGetCatch
                && !GameManager.playerSS.playerDead
                )
            {
                GameManager.playerSS.ReduceBraveryToMinimum();

                GameManager.playerBehaviourScript.CatchPlayer(false);

                this.demonStat = DemonStat.Catch_Player;

                this.audioSource.PlayOneShot(this.clip_Kill);

                //Turn on force player to look script
                this.forcePLookScript.enabled = true;

                //Play catch player behaviour
                this.animator.applyRootMotion = true;
                this.animator.SetTrigger(Attack);
                this.navAgent.isStopped = true;
                this.navAgent.velocity = Vector3.zero;
                // The agent is stopped and disabled so root motion from the scream animation moves
                // the body, and so the transform can be set directly in
                // AdjustBodyPositionAndRotation.
                this.navAgent.enabled = false;
                // This coroutine ends the kill after killDuration.
                StartCoroutine(CatchPlayerBehaviourCoroutine());

                this.AdjustBodyPositionAndRotation();
                GameManager.playerBehaviourScript.cameraShakeComponent.StartShake();

                if (mouseParticle != null)
                {
                    mouseParticle.Play();
                }
            }
        }

        AssetTag assetTag_Colli = colli.gameObject.GetComponent<AssetTag>();
        if (!object.ReferenceEquals(assetTag_Colli, null))
        {
            if (assetTag_Colli.isInteractObject)
            {
                if (assetTag_Colli.extraAssetTag == ExtraTag.Door)
                {
                    //Allow demon to send message to an object
                    if ((!object.ReferenceEquals(this.messageTarget, colli.gameObject)
                        || object.ReferenceEquals(this.messageTarget, null)))
                    {
                        this.messageTarget = assetTag_Colli.gameObject;

                        // If the door's hinge angle is at most 45, the demon stops and plays Hit,
                        // and HitDoor later lets it move again. An angle of 30 stops the demon, 60
                        // does not, and a negative angle also counts as at most 45.
                        if (colli.gameObject.GetComponent<HingeJoint>().angle <= this.angleToNotPerformOpenDoor)
                        {
                            this.navAgent.isStopped = true;

                            this.animator.SetTrigger(this.Hit);
                        }
                    }
                }
            }

            if (assetTag_Colli.isExplodeAble)
            {
                // Adds a new ExplodeScript on every contact with an explodable object.
                colli.gameObject.AddComponent<ExplodeScript>().Initialize(false, 5f, false);
            }

            //Since alot of other objects do not have reposssesion script, add to make sure it will not stucked in the place
            if (assetTag_Colli.isAutoReturnObject)
            {
                if (assetTag_Colli.largeObject)
                {
                    // Large auto-return objects get AssetAutoRepositionRot added each time the
                    // demon touches them.
                    colli.gameObject.AddComponent<AssetAutoRepositionRot>();
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (object.ReferenceEquals(other.gameObject, this.messageTarget))
        {
            this.messageTarget = null;
        }
    }



    /// <summary>
    /// Setting the demon position so that he looks like killing player
    /// </summary>
    private void AdjustBodyPositionAndRotation()
    {
        // Copies the player's pose, steps forward along it, then turns around. With the player at
        // the origin facing +z and a distance of 1, the demon ends at (0, 0, 1) facing -z, toward
        // the player.
        this.transform.rotation = GameManager.playerObject.transform.rotation;

        this.transform.position = GameManager.playerObject.transform.position;

        this.transform.position += this.transform.forward * this.distanceToSeparateWhenCatch;

        this.transform.eulerAngles += new Vector3(0, 180, 0);
    }

    private IEnumerator CatchPlayerBehaviourCoroutine()
    {
        // Waits for the kill animation, then undoes the catch effects and reports the death.
        yield return new WaitForSeconds(this.killDuration);

        SpiritChasingSoundEventScript.spiritChasingSoundEvent.EndChase();

        this.forcePLookScript.enabled = false;

        if (this.mouseParticle != null)
        {
            this.mouseParticle.Stop();
        }

        this.demonEventSound.SetActive(false);

        GameManager.playerBehaviourScript.cameraShakeComponent.StopShake();

        GameManager.GMSelf.PlayerDead("Demon");

        //Disable demon
        this.demonStat = DemonStat.None;

        this.animator.applyRootMotion = false;
    }

    #endregion

    /// <summary>
    /// Demon voice sound
    /// </summary>
    #region Voice Sound
    private void VoiceSoundFunction()
    {
        // Two phases: voiceCounter runs up to the clip length, then voice_IDLECounter counts down
        // the random gap. A 3 s clip with a 7 s gap starts the next clip about 10 s after the
        // previous one.
        if (voiceCounter >= actualIntervalToPlayVoice)
        {
            if(voice_IDLECounter <= 0)
            {
                voiceCounter = 0f;
                PlayRandomVoiceSound();
            } else
            {
                voice_IDLECounter -= 1 * Time.fixedDeltaTime;
            }


        }
        else
        {
            voiceCounter += 1 * Time.fixedDeltaTime;
        }
    }

    private void PlayRandomVoiceSound()
    {
        int randomNo = Random.Range(0, voiceSound_Total);
        // Redraws until the index differs from the last one whenever there is more than one clip.
        // Because voiceSound_LastNo starts at 0, the first pick skips index 0 in that case.
        while(voiceSound_Total > 1 && voiceSound_LastNo == randomNo)
        {
            randomNo = Random.Range(0, voiceSound_Total);
        }

        voiceSound_LastNo = randomNo;

        AudioClip soundToPlay = this.voiceSound[randomNo];

        audioSource.PlayOneShot(soundToPlay);

        // The next wait is measured from the clip's own length, replacing the random interval set
        // in Awake.
        this.actualIntervalToPlayVoice = soundToPlay.length;

        this.voice_IDLECounter = Random.Range(this.minIntervalToPlayVoice, this.maxIntervalToPlayVoice);
    }
    #endregion
    private void HearSomething(Vector3 soundPos)
    {
        // Any heard sound switches the demon to hunting toward that sound, without checking the
        // current state.
        this.demonStat = DemonStat.Hunting;
        this.navAgent.destination = targetMovePosition = soundPos;
    }


    private void UpdateCurrentPath()
    {
        // Builds a fresh path to the current destination and applies it.
        NavMeshPath path = new NavMeshPath();

        this.navAgent.CalculatePath(this.navAgent.destination, path);

        this.navAgent.SetPath(path);
    }

    private void NavMesh_UpdateToPlayerPosition()
    {
        // Takes a single snapshot of the player's position. Later movement is followed only by the
        // hunting updates.
        this.targetMovePosition = GameManager.playerObject.transform.position;
        this.navAgent.SetDestination(this.targetMovePosition);
    }
}
