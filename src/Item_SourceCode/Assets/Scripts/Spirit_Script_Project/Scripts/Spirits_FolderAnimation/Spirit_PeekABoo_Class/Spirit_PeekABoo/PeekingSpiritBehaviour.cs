/*
 * Runs a pooled spirit that approaches the player and, as soon as the player's camera ray hits it,
 * runs 15 units along the player's facing direction to hide. FixedUpdate dispatches on
 * peekingState: after reaching the hiding spot it waits in check_player_chase, returns to the
 * player when left alone long enough, and when spotted again either takes a new hiding spot or,
 * with no full path, runs to a random wall object and is pooled there. While idle near the player
 * it drains bravery if it can see them, and the first flight starts a lifeSpan timer that pools it
 * regardless. EndOfTask restores the agent and counters for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

[AddComponentMenu("Project/Spirit/Peeking Spirit/Peeking Spirit Script")]
public class PeekingSpiritBehaviour : MonoBehaviour
{
    public enum PeekingState
    {
        move_to_start,
        IDLE,
        move_to_hide,
        check_player_chase,
        run_for_good,
        none
    }

    [Header("Fill in this field if this object drag into scene manually")]
    public GameObject pool;
    private PeekabooPoolScript poolScript;

    [Header("Peeking Behaviour")]
    public Renderer modelRenderer;
    [Tooltip("The distance which to determine is player watching him")]
    public float playerViewDistance = 0f;
    [Tooltip("FOV that use to reduce player bravery if in range")]
    public float fov = 135f;

    public float runSpeed = 3.5f;
    [Tooltip("Duration of hiding before going back to player")]
    public float idleDurationToHideFromPlayer = 5f;

    [Tooltip("If exceed this time, the scream audio will be play")]
    public float timeIntervalToScream = 3f;
    public float lifeSpan = 8f;

    [Header("Demage")]
    [SerializeField]
    private float bravery_Damage = 1.5f;

    [Space(3)]
    public AudioClip screamAudio;

    // Componenent
    private NavMeshAgent navMeshAgent;
    [SerializeField]
    private Animator animator;
    private ObservingInterface observingInterface;
    private SpiritInterface spiritInterface;
    private SpiritIKScript spiritIK;

    // State
    private PeekingState peekingState = PeekingState.none;
    private int speed = Animator.StringToHash("speed");
    private int direction = Animator.StringToHash("direction");
    private int Running = Animator.StringToHash("Running");
    private float timeCounter;

    // Property
    private float hpCounter;
    private bool isHPDecreasing = false;
    private float stopDetectCounter;
    private float originalStopDistance;
    private float originalMoveSpeed;

    private AudioSource audioSource;
    private float screamCounter;

    private IEnumerator lifeSpanInstance = null;

    private Vector3 cache_PlayerPos;

    private bool callFalseAlarm;

    void Awake()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        audioSource = GetComponent<AudioSource>();
        spiritIK = GetComponent<SpiritIKScript>();
        observingInterface = GetComponent<ObservingInterface>();

        // Captured once so the return trip and EndOfTask can restore the inspector values after
        // fleeing changes them.
        originalStopDistance = navMeshAgent.stoppingDistance;
        originalMoveSpeed = navMeshAgent.speed;

        spiritInterface = GetComponent<SpiritInterface>();
        spiritInterface.deadDelegate += Dead;
    }

    public void Initialize(Vector3 position, bool callFalseAlarm)
    {
        poolScript = pool.GetComponent<PeekabooPoolScript>();
        transform.position = position;
        // Shifts the spawn 5 units along the player's forward direction in world space, so it
        // appears ahead of where the player faces rather than at the given point.
        transform.Translate(GameManager.playerObject.transform.forward * 5, Space.World);
        navMeshAgent.enabled = true;
        peekingState = PeekingState.move_to_start;
        // Infinity never equals a real position, so the first MoveToStartPosition call always sets
        // a destination.
        cache_PlayerPos = Vector3.positiveInfinity;
        this.callFalseAlarm = callFalseAlarm;
    }

    IEnumerator PathPending()
    {
        while (navMeshAgent.pathPending)
        {
            yield return null;
        }
        peekingState = PeekingState.move_to_start;
    }

    public void EndOfTask()
    {
        navMeshAgent.enabled = isHPDecreasing = false;
        transform.localPosition = Vector3.zero;
        peekingState = PeekingState.none;

        // Zeroed so a reused spirit starts with an empty gauge, scream timer and hiding timer.
        timeCounter = hpCounter = stopDetectCounter = screamCounter = 0;

        // Stopping and clearing the lifespan coroutine keeps it from pooling this object again
        // after reuse, and lets the next first flight start a fresh one.
        if (lifeSpanInstance != null)
        {
            StopCoroutine(lifeSpanInstance);
            lifeSpanInstance = null;
        }

        navMeshAgent.stoppingDistance = originalStopDistance;
        navMeshAgent.speed = originalMoveSpeed;
        animator.SetBool(Running, false);
        animator.Rebind();

        if (callFalseAlarm)
        {
            BuildUpManagement.buildUpManagement.FalseAlarm();
        }
        gameObject.SetActive(false);
        poolScript.KeepObject(gameObject);
    }

    void FixedUpdate()
    {
        Vector3 localVelocity = transform.InverseTransformDirection(navMeshAgent.velocity);
        // Local velocity is multiplied by the agent's speed setting, so running feeds larger
        // values: 3.5 forward at runSpeed 3.5 gives 12.25.
        animator.SetFloat(speed, localVelocity.z * navMeshAgent.speed);
        animator.SetFloat(direction, -localVelocity.x * navMeshAgent.speed);

        switch (peekingState)
        {
            case PeekingState.check_player_chase:
                CheckIsPlayerStillChasing();
                break;
            case PeekingState.move_to_start:
                MoveToStartPosition();
                break;
            case PeekingState.IDLE:
                CheckPlayerLookingWhenIDLE();
                break;
            case PeekingState.move_to_hide:
                NearHidePosition();
                break;
            case PeekingState.run_for_good:
                RunForGood();
                break;
        }

        // Runs every step in every state so the observation flag can expire even while the spirit
        // moves.
        ObserveChecking();
    }

    #region Moving Behaviour

    void MoveToStartPosition()
    {
        // Unity's Vector3 comparison is approximate; the destination is reset only when the player
        // has moved, avoiding a path request each step.
        if(cache_PlayerPos != GameManager.playerObject.transform.position)
        {
            cache_PlayerPos = GameManager.playerObject.transform.position;
            navMeshAgent.SetDestination(cache_PlayerPos);
        }
        
        // remainingDistance is not valid while a path is being computed, so arrival checks wait.
        if (navMeshAgent.pathPending)
            return;

        if (navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance)
        {
            navMeshAgent.isStopped = true;
            peekingState = PeekingState.IDLE;
            spiritIK.enabled = true;
            transform.LookAt(GameManager.playerCamera.transform);
        }

        // The look check runs after the arrival check, so a spirit spotted on the step it arrives
        // flees at once.
        if (IsPlayerLooking())
        {
            navMeshAgent.speed = runSpeed;
            navMeshAgent.destination = GenerateRunPos();
            navMeshAgent.isStopped = spiritIK.enabled = false;
            peekingState = PeekingState.move_to_hide;
            // A stopping distance of 0 makes NearHidePosition wait until the agent reaches the
            // exact run point.
            navMeshAgent.stoppingDistance = 0;
            animator.SetBool(Running, true);

            // The lifespan timer starts on the first flight only; later flights find a non-null
            // instance and leave it running.
            if (lifeSpanInstance == null)
            {
                lifeSpanInstance = LifeSpanCounter();
                StartCoroutine(lifeSpanInstance);
            }
        }
    }

    void CheckPlayerLookingWhenIDLE()
    {
        // Bravery drains only while idle, since no other state handler calls SeePlayer.
        SeePlayer();

        #region Visual Checking
        if (IsPlayerLooking())
        {
            navMeshAgent.speed = runSpeed;
            navMeshAgent.destination = GenerateRunPos();
            navMeshAgent.isStopped = spiritIK.enabled = false;
            peekingState = PeekingState.move_to_hide;
            navMeshAgent.stoppingDistance = 0;
            animator.SetBool(Running, true);

            if (lifeSpanInstance == null)
            {
                lifeSpanInstance = LifeSpanCounter();
                StartCoroutine(lifeSpanInstance);
            }
        }
        #endregion
    }

    void NearHidePosition()
    {
        if (navMeshAgent.pathPending)
            return;

        if (navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance)
        {
            // stoppingDistance stays 0 here; it is restored only when the spirit heads back to the
            // player or is pooled.
            navMeshAgent.speed = originalMoveSpeed;
            animator.SetBool(Running,false);
            peekingState = PeekingState.check_player_chase;
        }
    }

    void CheckIsPlayerStillChasing()
    {
        if (IsPlayerLooking())
        {
            navMeshAgent.speed = runSpeed;
            animator.SetBool(Running, true);

            NavMeshPath tempPath = new NavMeshPath();
            // The new run point is tested first; an invalid or partial path means the spot cannot
            // be fully reached, so the spirit leaves for a random wall object instead.
            NavMesh.CalculatePath(transform.position, GenerateRunPos(), NavMesh.AllAreas, tempPath);

            if (tempPath.status == NavMeshPathStatus.PathInvalid || tempPath.status == NavMeshPathStatus.PathPartial)
            {
                navMeshAgent.destination = GenerateGoodPos();
                peekingState = PeekingState.run_for_good;
                
            }
            else if (tempPath.status == NavMeshPathStatus.PathComplete)
            {
                navMeshAgent.path = tempPath;
                peekingState = PeekingState.move_to_hide;
                // timeCounter restarts so the full hiding wait applies after each new escape.
                timeCounter = 0;
            }
        }
        else
        {
            // Called from FixedUpdate, where Time.deltaTime equals the fixed step, so with the
            // default 5 the spirit returns after five seconds of not being looked at.
            if (timeCounter >= idleDurationToHideFromPlayer)
            {
                navMeshAgent.isStopped = false;
                spiritIK.enabled = true;
                navMeshAgent.stoppingDistance = originalStopDistance;
                navMeshAgent.speed = originalMoveSpeed;
                animator.SetBool(Running, false);
                timeCounter = 0;
                peekingState = PeekingState.move_to_start;
                // Reset so MoveToStartPosition issues the destination again even if the player has
                // not moved.
                cache_PlayerPos = Vector3.positiveInfinity;
            }
            else
                timeCounter += 1 * Time.deltaTime;
        }
    }

    bool IsPlayerLooking()
    {
        Ray ray = new Ray(GameManager.playerCamera.transform.position, GameManager.playerCamera.transform.forward);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, playerViewDistance, GameManager.rayCastLayerExceptFlashlight))
        {
            
            // Only the first hit counts, so any collider on the mask between camera and spirit
            // hides it.
            if (ReferenceEquals(hit.collider.gameObject, this.gameObject))
            {
                return true;
            }
        }
        return false;
    }

    void SeePlayer()
    {
        RaycastHit hit;
        // Both ends are raised above their pivots, the player by one world unit and the spirit by
        // its own up vector.
        Vector3 direction = (GameManager.playerObject.transform.position + new Vector3(0, 1, 0)) - (transform.position + transform.up);

        if (Physics.Raycast(transform.position + transform.up, direction, out hit, Mathf.Infinity, GameManager.rayCastLayerExceptFlashlight))
        { 
                // Drains bravery_Damage per second while the first hit is the player and the angle
                // to them is within half of fov; at the default 1.5 and a 0.02 s step that is 0.03
                // per step.
                if (ReferenceEquals(hit.collider.gameObject, GameManager.playerObject) && Vector3.Angle(direction, transform.forward) <= fov * 0.5f)
                {
                GameManager.playerSS.AddBravery(-bravery_Damage * Time.fixedDeltaTime);
                }
        }
    }

    Vector3 GenerateRunPos()
    {
        // The point follows the player's facing, not the line from player to spirit, and may not
        // be fully reachable; the path check in CheckIsPlayerStillChasing handles that case.
        return transform.position + GameManager.playerObject.transform.forward * 15;
    }

    #endregion

    #region Observation

    private void Observing(float braveryValue)
    {
        GameManager.playerSS.AddBravery(braveryValue);
        observingInterface.Reset();
        DeadParticlePoolScript.instance.SpawnDeadParticle(modelRenderer.bounds.center);
        EndOfTask();
    }

    void CustomObserve()
    {
        // Each call marks the gauge active and resets stopDetectCounter, keeping ObserveChecking
        // from expiring it while the calls continue.
        isHPDecreasing = true;
        stopDetectCounter = 0;
        hpCounter += 1 * Time.deltaTime;
        observingInterface.currentGaugevalue = hpCounter;

        screamCounter += Time.deltaTime;

        // A scream plays every timeIntervalToScream seconds of continuous observation;
        // ObserveChecking zeroes screamCounter after a gap.
        if (screamCounter >= timeIntervalToScream)
        {
            audioSource.PlayOneShot(screamAudio);
            screamCounter = 0;
        }

        // Once the accumulated time reaches the gauge value the spirit is pooled with a particle
        // burst.
        if (hpCounter >= observingInterface.gaugeValue)
        {
            peekingState = PeekingState.run_for_good;
            navMeshAgent.destination = ItemSpawnManagerScript.instance.
                itemSpawnedList[Random.Range(0, ItemSpawnManagerScript.instance.itemSpawnedList.Count)].transform.position;
            DeadParticlePoolScript.instance.SpawnDeadParticle(modelRenderer.bounds.center);
            EndOfTask();
        }
    }

    private void Dead()
    {
        DeadParticlePoolScript.instance.SpawnDeadParticle(modelRenderer.bounds.center);
        EndOfTask();
    }

    #endregion

    Vector3 GenerateGoodPos()
    {
        // Random.Range with ints excludes the upper bound, so every wall object can be chosen and
        // the index stays in range.
        return GameManager.GMSelf.wallObject[Random.Range(0, GameManager.GMSelf.wallObject.Length)].transform.position;
    }

    void RunForGood()
    {
        if (navMeshAgent.pathPending)
            return;

        if(navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance)
        {
            DeadParticlePoolScript.instance.SpawnDeadParticle(modelRenderer.bounds.center);
            EndOfTask();
        }
    }

    void ObserveChecking()
    {
        if (isHPDecreasing)
        {
            // After 2 seconds without a CustomObserve call the flag and scream counter reset, but
            // hpCounter keeps its value so the gauge resumes where it stopped.
            if (stopDetectCounter >= 2)
            {
                isHPDecreasing = false;
                stopDetectCounter = 0;
                screamCounter = 0;
            }
            else
            {
                stopDetectCounter += 1 * Time.deltaTime;
            }
        }
    }

    void OnTriggerEnter(Collider colli)
    {
        AssetTag assetTag = colli.gameObject.GetComponent<AssetTag>();
        if (!ReferenceEquals(assetTag, null))
        {
            // Only interactable objects tagged as Phone receive SpiritPassing.
            if (assetTag.isInteractObject && (assetTag.extraAssetTag == ExtraTag.Phone))
            {
                colli.gameObject.SendMessage("SpiritPassing");
            }
        }
    }

    IEnumerator LifeSpanCounter()
    {
        yield return new WaitForSeconds(lifeSpan);
        // The field is cleared before EndOfTask so EndOfTask does not try to stop the coroutine
        // that is calling it.
        lifeSpanInstance = null;
        EndOfTask();
    }
}
