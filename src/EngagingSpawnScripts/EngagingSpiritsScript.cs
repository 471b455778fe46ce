/*
 * Drives a spirit that chases the player on a NavMesh using a small state machine run from
 * FixedUpdate. It alternates between pursuing the player for a random time and pausing for a
 * random time, and it freezes and drains bravery whenever the player's phone camera sees it up
 * close. Touching the player starts a catch: the agent is disabled, the spirit is held in front of
 * the player, a scream plays, and after catchDuration the player dies. A timer started by
 * Initialize dissolves the spirit, moves it to a point from the parent manager and dissolves it
 * back in. Nothing runs until Initialize is called.
 */
using SpiritSpecialBehaviour;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class EngagingSpiritsScript : MonoBehaviour
{
    /// <summary>
    /// Only IDLE, Moving and Catch have per-step behaviour in FNSUpdate. Respawn and None leave the
    /// spirit inert, and Respawn also makes OnTriggerEnter ignore contacts.
    /// </summary>
    public enum EngagingSpiritState
    {
        Moving,
        Catch,
        IDLE,
        Respawn,
        None
    }

    /// <summary>
    /// Starts at None, so the spirit is inert until Initialize sets Moving.
    /// </summary>
    private EngagingSpiritState engagingState = EngagingSpiritState.None;

    private NavMeshAgent navMeshAgent;


    #region Engage Behaviour

    private ForcePlayerToLookScript forceLookingScript;
    private LayerChanger layerChanger;

    private EngagingSpawningManager eSpawningManager;

    private SpiritInterface spiritInterface;

    [Header("Moving Behaviour")]
    public float moving_MinDuration = 2f;
    public float moving_MaxDuration = 5f;

    [Header("Animation")]
    public Animator engagingAnimator;

    /// <summary>
    /// Seconds spent in the current Moving or IDLE phase, compared against durations drawn from the
    /// min/max ranges; both reset to zero when a phase ends or a catch starts.
    /// </summary>
    private float movingCounter = 0f;
    private float moving_CurrentDuration = 0f;
    private float idleCounter = 0f;
    private float IDLE_CurrentDuration = 0f;


    [Header("IDLE Behaviour")]
    public float IDLE_MinDuration = 2f;
    public float IDLE_MaxDuration = 3f;

    [Header("Sound")]
    public AudioSource catchScreamAudioSource;
    public AudioSource IDLEAudioSource;
    
    [Header("Catch Behaviour")]
    public float catchDuration = 1.5f;
    public float catchDistance = 0.5f;

    #endregion

    #region Respawning Behaviour

    private int mat_DissolveAmountKey;
    [Header("Respawning")]
    [SerializeField] private float durationToRespawn = 25f;
    /// <summary>
    /// Dissolve amount moves between 0 and 1 at this rate per second, so 2 makes each dissolve take
    /// about half a second.
    /// </summary>
    [SerializeField] private float respawn_DissolveSpeed = 2f;
    [SerializeField] private AudioSource respawn_DissolveAudioSource;
    [SerializeField] private Renderer[] respawn_EngagingRenderer;
    private Material respawn_EngagingMaterial;

    #endregion

    [Header("Renderer")]
    public Renderer engagingRenderer;
    private Plane[] planes;

    [Header("Bravery Attack")]
    public float distanceToStartToAttack = 3f;
    public float braveryReduceIfCanSee = 1f;

    int speed = Animator.StringToHash("Speed");
    int scream = Animator.StringToHash("Scream");
    int reset = Animator.StringToHash("Reset");
    int distance = Animator.StringToHash("Distance");

    /// <summary>
    /// Last destination sent to the agent; also feeds the animator's Distance parameter.
    /// </summary>
    Vector3 nav_Position = new Vector3(0, 0, 0);
    Vector3 nav_PlayerCurrentPos;

    private void Awake()
    {
        mat_DissolveAmountKey = Shader.PropertyToID("_DissolveAmount");

        navMeshAgent = GetComponent<NavMeshAgent>();
        forceLookingScript = GetComponent<ForcePlayerToLookScript>();
        layerChanger = GetComponent<LayerChanger>();
        eSpawningManager = GetComponentInParent<EngagingSpawningManager>();
        spiritInterface = GetComponent<SpiritInterface>();
        // Deaths reported through the spirit interface go straight to the spawning manager's
        // respawn.
        spiritInterface.deadDelegate += Respawn;

        // Reading .material gives the first renderer its own material instance; assigning that
        // instance to the others makes every renderer share it, so one SetFloat dissolves the
        // whole body. At least one renderer must be assigned.
        respawn_EngagingMaterial = respawn_EngagingRenderer[0].material;
        for (int i = 1, l = respawn_EngagingRenderer.Length; i < l; i++)
        {
            respawn_EngagingRenderer[i].material = respawn_EngagingMaterial;
        }
    }

    private void FixedUpdate()
    {
        // State logic runs before the animator update, so the animation reads this step's velocity
        // and destination.
        FNSUpdate();

        UpdateAimation();
    }

    // Finite State Machine For Updating
    private void FNSUpdate()
    {
        switch (engagingState)
        {
            case EngagingSpiritState.IDLE:
                IDLEBehaviour();
                break;
            case EngagingSpiritState.Moving:
                MovingBehaviour();
                break;
            case EngagingSpiritState.Catch:
                CatchUpdate();
                break;
        }
    }


    #region Spirit Setting

    public void Initialize(Vector3 position)
    {
        transform.position = position + new Vector3(0, 0.5f, 0); ;

        // The agent is enabled before Warp and SetDestination because a catch, EndOfTask or the
        // respawn timer may have disabled it.
        navMeshAgent.enabled = true;
        navMeshAgent.Warp(position);

        // Both fields get the same value, so MovingBehaviour does not reissue the same destination
        // on its first step.
        nav_Position = nav_PlayerCurrentPos = GameManager.playerObject.transform.position;
        navMeshAgent.SetDestination(nav_Position);

        engagingState = EngagingSpiritState.Moving;

        catchScreamAudioSource.Stop();
        catchScreamAudioSource.enabled = false;
        IDLEAudioSource.enabled = true;
        IDLEAudioSource.Play();

        moving_CurrentDuration = Random.Range(moving_MinDuration, moving_MaxDuration);

        layerChanger.ChangeBackOriginalLayer();

        // Each Initialize starts a fresh respawn countdown.
        StartCoroutine(RespawnCounter());
    }

    public void EndOfTask()
    {
        engagingAnimator.SetTrigger(reset);
        layerChanger.ChangeBackOriginalLayer();
        navMeshAgent.enabled = false;
    }

    // Reset Spirit to default state.
    public void ResetSpirit()
    {
        engagingAnimator.SetTrigger(reset);
        // Rebind returns the animator to its default pose and parameters after the reset trigger.
        engagingAnimator.Rebind();
        layerChanger.ChangeBackOriginalLayer();
        navMeshAgent.enabled = true;
    }

    #endregion

    // Updating Animator Float
    private void UpdateAimation()
    {
        // Only the magnitude is used, and rotation does not change it, so this is the agent's
        // speed.
        Vector3 localVelocity = transform.InverseTransformDirection(navMeshAgent.velocity);
        
        engagingAnimator.SetFloat(speed, localVelocity.magnitude);

        engagingAnimator.SetFloat(distance, Vector3.Distance(nav_Position, transform.position));
    }

    #region Engaging Behaviour

    private void IDLEBehaviour()
    {
        VisbleReduceBravery();

        if (idleCounter > IDLE_CurrentDuration)
        {
            idleCounter = 0;
            navMeshAgent.isStopped = false;
            engagingState = EngagingSpiritState.Moving;
            moving_CurrentDuration = Random.Range(moving_MinDuration, moving_MaxDuration);
        }
        else
        {
            // Inside FixedUpdate, Time.deltaTime equals the fixed timestep, so the counter
            // advances in seconds.
            idleCounter += 1f * Time.deltaTime;
        }
    }

    private void MovingBehaviour()
    {
        nav_PlayerCurrentPos = GameManager.playerObject.transform.position;

        // The agent only re-paths when the player has actually moved.
        if (nav_Position != nav_PlayerCurrentPos)
        {
            nav_Position = nav_PlayerCurrentPos;
            navMeshAgent.SetDestination(nav_Position);
        }

        // Being watched can stop the agent, but the counter still advances, so a leg can end while
        // the spirit is frozen.
        VisbleReduceBravery();

        if (movingCounter > moving_CurrentDuration)
        {
            // Entering IDLE stops the agent and draws a pause length; IDLEBehaviour later resumes
            // it and draws a new leg length.
            navMeshAgent.isStopped = true;
            movingCounter = 0;
            engagingState = EngagingSpiritState.IDLE;
            IDLE_CurrentDuration = Random.Range(IDLE_MinDuration, IDLE_MaxDuration);
        }
        else
        {
            movingCounter += 1f * Time.deltaTime;
        }
    }

    private void CatchUpdate()
    {
        Vector3 pos = GameManager.playerObject.transform.position;
        pos.y = transform.position.y;

        // The offset uses the facing set by the previous step's LookAt. For example, with
        // catchDistance 0.5 the spirit stays 0.5 units from the player on its own side.
        pos += -transform.forward * catchDistance;

        transform.position = pos;


        Vector3 targetPosition = GameManager.playerObject.transform.position;
        // Flattening the target's height makes LookAt turn the spirit only around the vertical
        // axis.
        targetPosition.y = transform.position.y;
        transform.LookAt(targetPosition);
    }

    private void CatchBehaviour()
    {
        GameManager.GMSelf.PlayerDead("Engaging");
        forceLookingScript.enabled = false;

        GameManager.playerBehaviourScript.cameraShakeComponent.StopShake();
        // None stops FNSUpdate and also makes a pending RespawnCounter skip its dissolve.
        engagingState = EngagingSpiritState.None;
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (engagingState == EngagingSpiritState.Respawn)
        {
            return;
        }
        
        if (GameManager.playerSS.playerDead)
        {
            return;
        }

        // Only the player's own object counts; colliders on other objects are ignored.
        if (object.ReferenceEquals(collider.gameObject, GameManager.playerObject))
        {
            // Only one catch can happen at a time. If the player is already caught, this spirit is
            // sent back through the manager instead.
            if (!GameManager.playerBehaviourScript.playerGetCatch)
            {
                engagingState = EngagingSpiritState.Catch;
                
                // The agent is disabled so CatchUpdate can place the transform directly each step.
                navMeshAgent.enabled = false;

                idleCounter = movingCounter = 0f;
                layerChanger.ChangeToTargetLayer();

                forceLookingScript.enabled = true;

                GameManager.playerBehaviourScript.playerGetCatch = true;
                GameManager.playerBehaviourScript.cameraShakeComponent.StartShake();

                catchCountDownCoroutine = CatchCountDown();
                StartCoroutine(catchCountDownCoroutine);
            }
            else
            {
                eSpawningManager.Respawn();
            }
        }
    }

    #endregion

    #region Animation

    IEnumerator catchCountDownCoroutine;
    private IEnumerator CatchCountDown()
    {
        catchScreamAudioSource.enabled = true;
        catchScreamAudioSource.Play();
        IDLEAudioSource.Stop();
        IDLEAudioSource.enabled = false;

        engagingAnimator.SetTrigger(scream);
        yield return new WaitForSeconds(catchDuration);
        CatchBehaviour();
    }

    private void VisbleReduceBravery()
    {
        // Bravery drains only while the phone is in Camera mode and the spirit is within
        // distanceToStartToAttack.
        if (GameManager.playerBehaviourScript.phoneModeStat == PlayerBehaviorScript.PhoneModeStat.Camera && Vector3.Distance(GameManager.playerObject.transform.position, transform.position) < distanceToStartToAttack)
        {
            planes = GeometryUtility.CalculateFrustumPlanes(GameManager.playerBehaviourScript.mainCameraComponent);

            // isVisible is true if any camera renders the renderer; the bounds test narrows this
            // to the main camera's frustum.
            if (engagingRenderer.isVisible && GeometryUtility.TestPlanesAABB(planes, engagingRenderer.bounds))
            {
                // Scaling by the fixed step makes braveryReduceIfCanSee a per-second rate: 1
                // removes one bravery point per second of being watched.
                GameManager.playerSS.AddBravery(-braveryReduceIfCanSee * Time.fixedDeltaTime);

                if (!navMeshAgent.isStopped)
                {
                    navMeshAgent.isStopped = true;
                }

                // Returning here keeps the agent stopped for as long as the spirit is watched.
                return;
            }
        }

        if (navMeshAgent.isStopped && engagingState == EngagingSpiritState.Moving) // an IDLE pause stays stopped
        {
            navMeshAgent.isStopped = false;
        }
    }

    #endregion

    #region Respawning Behaviour

    private void Respawn()
    {
        eSpawningManager.Respawn();
    }

    IEnumerator RespawnCounter()
    {
        yield return new WaitForSeconds(durationToRespawn);
        // Skipped while caught or after CatchBehaviour has set None.
        if (engagingState != EngagingSpiritState.Catch && engagingState != EngagingSpiritState.None)
        {
            engagingState = EngagingSpiritState.Respawn;
            // Setting isStopped on an agent that is not on a NavMesh raises an error, so that case
            // is checked first.
            if (navMeshAgent.isOnNavMesh)
            {
                navMeshAgent.isStopped = true;
            }
            navMeshAgent.enabled = false;

            respawn_DissolveAudioSource.enabled = true;
            respawn_DissolveAudioSource.Play();

            float amount = 0f;
            // With speed 2 and a 0.02 s step, amount grows by 0.04 per step and reaches 1 after 25
            // steps. The last step can overshoot 1 slightly.
            while (amount < 1f)
            {
                yield return new WaitForFixedUpdate();
                amount += respawn_DissolveSpeed * Time.fixedDeltaTime;

                respawn_EngagingMaterial.SetFloat(mat_DissolveAmountKey, amount);
            }

            respawn_DissolveAudioSource.Stop();
            respawn_DissolveAudioSource.enabled = false;

            RespawnPosition();
        }
    }

    private void RespawnPosition()
    {
        // Deactivating stops every coroutine on this component, including older respawn timers, so
        // only the one started by the next Initialize stays active.
        gameObject.SetActive(false);
        gameObject.SetActive(true);

        Initialize(eSpawningManager.GetRandomPos());

        // Reverses the dissolve from 1 down to 0 at the new position.
        StartCoroutine(SpawnDissolve());
    }

    IEnumerator SpawnDissolve()
    {
        respawn_DissolveAudioSource.enabled = true;
        respawn_DissolveAudioSource.Play();

        float amount = 1f;
        while (amount > 0f)
        {
            yield return new WaitForFixedUpdate();
            amount -= respawn_DissolveSpeed * Time.fixedDeltaTime;

            respawn_EngagingMaterial.SetFloat(mat_DissolveAmountKey, amount);
        }

        respawn_DissolveAudioSource.Stop();
        respawn_DissolveAudioSource.enabled = false;
    }

    #endregion
}
