/*
 * Drives a pooled spirit that walks toward the player on the nav mesh until something ends its
 * run. If the player's camera ray lands on it while the phone is in camera mode, it freezes, waits
 * timeWaitBeforeFleeAway seconds, runs to a random nearby wall and dissolves. If it touches the
 * player first, it grabs them, and the tapping result decides between a clean escape and a damage
 * or lucky-charm outcome. FixedUpdate dispatches on followingSpiritState, while coroutines and the
 * trigger callback move it between states. Every shown ending goes through EndOfTask or
 * EndOfTaskWithoutSong, which hand the object back to its pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

[AddComponentMenu("Project/Spirit/Following Spirit/Following Spirit Script")]
public class FollowingSpiritBehaviour : MonoBehaviour
{

    /// <summary>
    /// Wait and Dissolve have no FixedUpdate handler; in those states a running coroutine moves the
    /// spirit on to the next state or to the pool.
    /// </summary>
    public enum FollowingSpiritState
    {
        MoveToPlayer,
        Wait,
        Flee,
        Catch_Player,
        Dissolve
    }

    [Header("Moving Speed")]
    [Tooltip("This value will override the speed value on the Nav Mesh Agent component")]
    public float normalWalkingSpeed = 1f;
    public float fleeSpeed = 5f;

    [Tooltip("The IDLE time before spirit run away after detect by player")]
    public float timeWaitBeforeFleeAway = 2f;

    [Header("Fill this area if object manually drag into scene")]
    public GameObject followingSpirit_Pool;

    [Header("Following Spirit")]
    public NavMeshAgent navMeshAgent;
    [Space(3)]
    public Renderer modelRenderer;
    [Space(3)]
    public GameObject[] meshObject;

    [Header("Audio")]
    public AudioSource IDLE_audioSource;
    public AudioSource oneShotAudioSource;
    public AudioClip screamAudioClip;
    public AudioClip detectedAudioClip;

    [Header("Raycast")]
    public LayerMask wallRaycastMask;

    [Header("Dead")]
    [SerializeField]
    private float dead_DissolveSpeed = 0.15f;

    private int dead_DissolveMatKey;
    private Material dead_Material;

    // Animator
    private Animator animator;

    private SpiritSpecialBehaviour.ActionTappingScript ATS;
    private SpiritSpecialBehaviour.ForcePlayerToLookScript forcePLookScript;
    private ObservingInterface observingInterface;
    private SpiritIKScript spiritIK;
    private SpiritInterface spiritInterface;
    private GameObject targetWall;

    private bool callFalseAlarm;

    int speed = Animator.StringToHash("speed");
    int direction = Animator.StringToHash("direction");
    int Catch = Animator.StringToHash("Scream");

    /// <summary>
    /// Starts at its default MoveToPlayer; Initialize sets it again on every reuse from the pool.
    /// </summary>
    FollowingSpiritState followingSpiritState;

    void Awake()
    {
        animator = GetComponent<Animator>();
        ATS = GetComponent<SpiritSpecialBehaviour.ActionTappingScript>();
        forcePLookScript = GetComponent<SpiritSpecialBehaviour.ForcePlayerToLookScript>();
        observingInterface = GetComponent<ObservingInterface>();
        spiritIK = GetComponent<SpiritIKScript>();

        // Overwrites whatever speed the agent has in the inspector; Initialize repeats this
        // because both end-of-task methods leave the speed at 1.
        navMeshAgent.speed = normalWalkingSpeed;

        spiritInterface = GetComponent<SpiritInterface>();
        // Awake runs once per instance and pooled reuse only toggles the GameObject, so the
        // handler is added a single time.
        spiritInterface.deadDelegate += Dead;

        dead_DissolveMatKey = Shader.PropertyToID("_DissolveAmount");
        // Renderer.material returns this renderer's own material instance, so writing the dissolve
        // value fades only this spirit and not others sharing the asset.
        dead_Material = modelRenderer.material;
    }

    public void Initialize(Vector3 spawnPosition, bool callFalseAlarm)
    {
        // The position is written before the agent is enabled, so a pooled spirit, whose agent was
        // disabled when it was put away, starts navigating from the spawn point.
        transform.position = spawnPosition;
        navMeshAgent.speed = normalWalkingSpeed;
        navMeshAgent.enabled = true;
        followingSpiritState = FollowingSpiritState.MoveToPlayer;
        gameObject.SetActive(true);
        this.callFalseAlarm = callFalseAlarm;
        spiritIK.enabled = true;
    }

    IEnumerator EndOfTask()
    {
        // Waits the full scream clip length so a scream started just before can finish before the
        // object is deactivated.
        yield return new WaitForSeconds(screamAudioClip.length);

        navMeshAgent.enabled = false;
        // Rebind resets the animator to its default state so a reused spirit does not resume the
        // catch animation.
        animator.Rebind();

        transform.localPosition = Vector3.zero;

        navMeshAgent.autoBraking = true;
        navMeshAgent.speed = 1f;

        if (callFalseAlarm)
        {
            BuildUpManagement.buildUpManagement.FalseAlarm();
        }

        // Puts the meshes back on the camera-only layer that the catch moved them off.
        SetLayer(LayerMask.NameToLayer("Camera View Only Layer"));

        gameObject.SetActive(false);
        followingSpirit_Pool.GetComponent<FollowingSpiritPoolScript>().KeepObject(gameObject);
    }

    public void EndOfTaskWithoutSong()
    {
        navMeshAgent.enabled = false;

        transform.position = followingSpirit_Pool.transform.position;
        navMeshAgent.autoBraking = true;
        navMeshAgent.speed = 1f;

        if (callFalseAlarm)
        {
            BuildUpManagement.buildUpManagement.FalseAlarm();
        }

        gameObject.SetActive(false);
        followingSpirit_Pool.GetComponent<FollowingSpiritPoolScript>().KeepObject(gameObject);

        // Reset after deactivation so the next spawn starts fully visible instead of keeping the
        // dissolve amount reached while fleeing.
        dead_Material.SetFloat(dead_DissolveMatKey, 0f);
    }

    void FixedUpdate()
    {
        // Animation parameters are refreshed every fixed step whatever the state.
        UpdateAnimation();
        switch (followingSpiritState)
        {
            case FollowingSpiritState.MoveToPlayer:
                MoveToPlayerBehaviour();
                break;
            case FollowingSpiritState.Flee:
                FleeBehaviour();
                break;
            case FollowingSpiritState.Catch_Player:
                CatchPlayerBehaviour();
                break;
        }
    }

    private void UpdateAnimation()
    {
        // World velocity is turned into the spirit's local frame: z is forward speed, x sideways.
        // Moving straight right at 1 unit/s gives speed 0 and direction -1, because x is negated.
        Vector3 localVelocity = transform.InverseTransformDirection(navMeshAgent.velocity);
        animator.SetFloat(speed, localVelocity.z);
        animator.SetFloat(direction, -localVelocity.x);
    }

    #region Moving State

    void MoveToPlayerBehaviour()
    {
        // The destination is reset every fixed step so the spirit tracks a moving player.
        navMeshAgent.SetDestination(GameManager.playerObject.transform.position);

        DoRayCastFromPlayer();
    }

    void DoRayCastFromPlayer()
    {
        // Detection only counts while the phone is in camera mode; in any other mode a direct look
        // does nothing.
        if (GameManager.playerBehaviourScript.phoneModeStat != PlayerBehaviorScript.PhoneModeStat.Camera)
        {
            return;
        }

        RaycastHit hit;
        // Unlimited distance, but only the first collider on the mask counts, so anything between
        // camera and spirit blocks detection.
        if (Physics.Raycast(GameManager.playerCamera.transform.position, GameManager.playerCamera.transform.forward,
            out hit, Mathf.Infinity, GameManager.rayCastLayerExceptFlashlight))
        {
            if (ReferenceEquals(hit.collider.gameObject, gameObject))
            {
                navMeshAgent.isStopped = true;
                IDLE_audioSource.Stop();
                StartCoroutine(TimeWaitBeforeFlee());
                oneShotAudioSource.PlayOneShot(detectedAudioClip);
                // Leaving MoveToPlayer stops FixedUpdate from calling this again, so the wait
                // coroutine and the detected clip start only once.
                followingSpiritState = FollowingSpiritState.Wait;
            }
        }
    }
    #endregion

    #region Catch Player

    void OnTriggerEnter(Collider colli)
    {
        // Touches only count while approaching; a waiting, fleeing, dissolving or grabbing spirit
        // ignores triggers.
        if (followingSpiritState != FollowingSpiritState.MoveToPlayer)
        {
            return;
        }

        if (GameManager.playerSS.playerDead)
        {
            return;
        }

        if (ReferenceEquals(colli.gameObject, GameManager.playerObject))
        {
            IDLE_audioSource.Stop();
            oneShotAudioSource.PlayOneShot(screamAudioClip);
            // If the player is already caught, this spirit only screams and leaves through
            // EndOfTask once the clip ends.
            if (!GameManager.playerBehaviourScript.playerGetCatch)
            {
                GameManager.playerBehaviourScript.CatchPlayer(true);
                forcePLookScript.enabled = true;
                ATS.enabled = true;

                navMeshAgent.isStopped = true;
                navMeshAgent.velocity = Vector3.zero;
                // The agent is turned off so AdjustBodyPositionAndRotation can place the transform
                // directly without the agent moving it.
                navMeshAgent.enabled = false;

                followingSpiritState = FollowingSpiritState.Catch_Player;

                // Moves the meshes off the camera-only layer onto Default for the duration of the
                // grab.
                SetLayer(LayerMask.NameToLayer("Default"));
                animator.SetTrigger(Catch);
            }
            else
            {
                StartCoroutine(EndOfTask());
            }
        }
    }

    void DamagePlayer()
    {
        GameManager.playerBehaviourScript.DisableRunForSeconds(2f);
        GameManager.playerSS.AddBravery(-5);
    }
    #endregion

    IEnumerator TimeWaitBeforeFlee()
    {
        followingSpiritState = FollowingSpiritState.Wait;
        Vector3 objecPos = transform.position;
        // The wall is chosen at detection time from colliders within 20 units on wallRaycastMask,
        // so player movement during the wait does not change the flee target.
        Collider[] hitWalls = Physics.OverlapSphere(transform.position, 20f, wallRaycastMask);
        targetWall = hitWalls.Length > 0 ? hitWalls[Random.Range(0, hitWalls.Length)].gameObject : gameObject; //no wall near: it dissolves where it stands
        yield return new WaitForSeconds(timeWaitBeforeFleeAway);

        navMeshAgent.isStopped = false;
        navMeshAgent.destination = targetWall.transform.position;
        // Without auto braking the spirit keeps full flee speed up to the wall instead of slowing
        // on approach.
        navMeshAgent.autoBraking = false;
        navMeshAgent.speed = fleeSpeed;
        spiritIK.enabled = false;

        followingSpiritState = FollowingSpiritState.Flee;

        // The dialogue and hint run only while the following-spirit hint flag is still off; the
        // same check follows both catch outcomes.
        if (!HintSystemScript.instance.hintData.activated_Follwing)
        {
            MainGameplayScriptedSetting.instance.PlayDialogueForSpirit(GameManager.SpiritType.Following);
            HintSystemScript.instance.SetSpiritDetected(GameManager.SpiritType.Following);
        }
    }

    void FleeBehaviour()
    {
        // Switching to Dissolve here ensures the fade coroutine is started once, since FixedUpdate
        // no longer calls this method.
        if (navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance)
        {
            followingSpiritState = FollowingSpiritState.Dissolve;
            StartCoroutine(FleeDeadCoroutine());
        }
    }

    IEnumerator FleeDeadCoroutine()
    {
        float amount = 0.0f;
        // amount is raised after each wait, so the last value written can slightly exceed 1 before
        // the loop exits.
        while (amount <= 1.0f)
        {
            yield return new WaitForFixedUpdate();
            amount += dead_DissolveSpeed * Time.fixedDeltaTime;
            dead_Material.SetFloat(dead_DissolveMatKey, amount);
        }
        EndOfTaskWithoutSong();
    }

    void CatchPlayerBehaviour()
    {
        // Runs every fixed step during the grab, so the shake and the pinned position hold until a
        // tapping result arrives.
        GameManager.playerBehaviourScript.cameraShakeComponent.StartShake();

        AdjustBodyPositionAndRotation();

        // ATS is polled each step; any status other than Success or Fail leaves the grab running.
        if (ATS.tapStatus == SpiritSpecialBehaviour.ActionTappingScript.TapStatus.Success)
        {
            GameManager.playerBehaviourScript.ReleasePlayer();

            ATS.enabled = false;
            forcePLookScript.enabled = false;
            DeadParticlePoolScript.instance.SpawnDeadParticle(transform.position + Vector3.up * 0.5f);
            GameManager.playerObject.GetComponent<PlayerAnimation>().PushAnimation();
            GameManager.playerBehaviourScript.cameraShakeComponent.StopShake();
            EndOfTaskWithoutSong();

            if (!HintSystemScript.instance.hintData.activated_Follwing)
            {
                MainGameplayScriptedSetting.instance.PlayDialogueForSpirit(GameManager.SpiritType.Following);
                HintSystemScript.instance.SetSpiritDetected(GameManager.SpiritType.Following);
            }
        }
        else if (ATS.tapStatus == SpiritSpecialBehaviour.ActionTappingScript.TapStatus.Fail)
        {

            ATS.enabled = false;
            forcePLookScript.enabled = false;

            GameManager.playerBehaviourScript.ReleasePlayer();

            // When UseCharm returns true the charm absorbs the failure: the player is pushed and a
            // burning charm spawns instead of losing run ability and bravery.
            if (!GameManager.playerInventoryStatus.luckyCharm.UseCharm())
            {
                DamagePlayer();
            }
            else
            {
                GameManager.playerObject.GetComponent<PlayerAnimation>().PushAnimation();
                LuckyCharmManager.luckyCharmManager.SpawnBurningCharm(transform.position + new Vector3(0f, 1f, 0f));
            }
            DeadParticlePoolScript.instance.SpawnDeadParticle(transform.position + Vector3.up * 0.5f);
            GameManager.playerBehaviourScript.cameraShakeComponent.StopShake();
            EndOfTaskWithoutSong();

            if (!HintSystemScript.instance.hintData.activated_Follwing)
            {
                MainGameplayScriptedSetting.instance.PlayDialogueForSpirit(GameManager.SpiritType.Following);
                HintSystemScript.instance.SetSpiritDetected(GameManager.SpiritType.Following);
            }
        }
    }

    #region Observation
    /// <summary>
    /// Rewards the player with braveryValue, resets the observation gauge and pools the spirit at
    /// once, without the scream delay.
    /// </summary>
    private void Observing(float braveryValue)
    {
        GameManager.playerSS.AddBravery(braveryValue);
        observingInterface.Reset();
        DeadParticlePoolScript.instance.SpawnDeadParticle(modelRenderer.bounds.center);
        EndOfTaskWithoutSong();
    }

    /// <summary>
    /// Reached through spiritInterface.deadDelegate; unlike Observing it waits for the scream clip
    /// length before pooling.
    /// </summary>
    private void Dead()
    {
        DeadParticlePoolScript.instance.SpawnDeadParticle(modelRenderer.bounds.center);
        StartCoroutine(EndOfTask());
    }
    #endregion

    #region Utility

    void SetLayer(int layerNo)
    {
        // Only the listed objects change layer; their children are not touched.
        foreach (GameObject mesh in meshObject)
        {
            mesh.layer = layerNo;
        }
    }

    /// <summary>
    /// Pins the grabbing spirit 0.2 units short of the player at its own height. Example: spirit at
    /// (0,0,0) and player at (3,y,4) give dir (3,0,4), normalized (0.6,0,0.8), so the spirit moves
    /// to (2.88,0,3.84).
    /// </summary>
    void AdjustBodyPositionAndRotation()
    {
        float x = GameManager.playerObject.transform.position.x,
            y = transform.position.y,
            z = GameManager.playerObject.transform.position.z;
        Vector3 dir = new Vector3(x, y, z) - transform.position;
        transform.position = new Vector3(x, y, z) - dir.normalized * 0.2f;
        transform.LookAt(GameManager.playerObject.transform, Vector3.up);
        // LookAt can tilt the spirit toward the player's pivot; zeroing x keeps it upright while
        // keeping its yaw.
        transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, transform.localEulerAngles.z);
    }
    #endregion
}
