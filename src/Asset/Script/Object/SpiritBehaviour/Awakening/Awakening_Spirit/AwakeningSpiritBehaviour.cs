/*
 * Drives a pooled spirit through a state machine. It idles, then walks toward a random pool point
 * or the player while periodically blinking forward. It chases when it sees the player in camera
 * phone mode, detours toward heard sounds, and on touching the player runs a delayed catch that
 * the tap minigame resolves. FixedUpdate dispatches per-state behaviour from the shared
 * awakeningSpiritState field, while coroutines drive the timed transitions. Awake caches
 * components, and Initialize (after pool properties are set) starts each run. Death, catch failure
 * and dissolve completion all converge on EndOfTask, which resets the object and returns it to the
 * pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using SpiritSpecialBehaviour;

/// <summary>
/// Unity adds NavMeshAgent and ActionTappingScript automatically. The Rigidbody, LayerChanger,
/// SpiritInterface and the other components fetched in Awake are not required here, yet Awake and
/// later methods dereference them.
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(ActionTappingScript))]
[AddComponentMenu("Project/Spirit/Awakening Spirit/Awakening Spirit Script")]
public class AwakeningSpiritBehaviour : MonoBehaviour {
    /// <summary>
    /// FixedUpdate acts only on Moving, CheckHeardPoint, Chase_Player and Catch_Player. IDLE, End
    /// and None leave progress to coroutines, and OnTriggerEnter ignores contact in all three.
    /// </summary>
    public enum AwakeningSpiritState {
        IDLE,
        Moving,
        Chase_Player,
        Catch_Player,
        End,
        CheckHeardPoint,
        None
    }
    public enum AwakeningType {
        Type_1,
        Type_2,
        Type_3,
        Type_4
    }
    [Header ("IDLE")]
    [SerializeField] private float idle_IDLEDuration = 7f;
    [Header ("Moving")]
    [SerializeField] private float chase_DurationBeforeChase = 0.5f;
    [Header ("Catch Behaviour")] 
    public float catchSperateDistance = 1f;
    // Animator
    private int speed = Animator.StringToHash ("speed");
    private int direction = Animator.StringToHash ("direction");
    private int chase = Animator.StringToHash ("chase");
    private int Scream = Animator.StringToHash ("Scream");
    private int triggerDead = Animator.StringToHash ("Dead");
    private int Hit = Animator.StringToHash ("Hit");
    private int resetAnimator = Animator.StringToHash ("Reset");

    /// <summary>
    /// Supplies moveSpeed, runSpeed, blink timing and distance, lifeSpan and the hearing timings.
    /// </summary>
    public AwakeningScriptableObject awakeningData;
    public GameManager.SpiritType awakeningType;
    [Header("Fill in this area if you drag to scene manually")]
    public GameObject objectPool;
    public GameObject movePositionPool;
    private AwakeningSpiritPoolScript awakeningPoolScript;
    /// <summary>
    /// Its children are the candidate wander destinations used by FindMoveLocation; Initialize sets
    /// it.
    /// </summary>
    private GameObject moveablePositionPool;

    [Header("Blink Particle")]
    public ParticleSystem blinkParticle;

    /// <summary>
    /// Seconds of continuous detection so far; reset when detection lapses or a chase starts.
    /// </summary>
    private float chase_DurationBeforeChaseCounter;

    public float catchExtraRotate;
    public ParticleSystem mouthSpreadParticle;
    [SerializeField] GameObject faceLight;

    [Header ("Audio")]
    public AudioSource normalAudioSource;
    public AudioSource WalkingAudioSource;
    public AudioSource screamingAudioSource;
    public AudioSource chasingAudioSource;
    [Space (5)]
    public AudioClip[] startingClip;
    public AudioClip screamAudioClip;
    public AudioClip chasingAudioClip;
    public AudioClip deathAudioClip;
    [Header ("Dead")]
    public bool useCustomTimeDeadAnimation = false;
    public float customTimeDeadDuration; 
    [Header ("Dead Dissolve")]
    public bool useDissolveToDeactiveSpirit = false;
    public bool dissolve_MultipleMaterial = false;
    /// <summary>
    /// Each entry's primary renderer supplies an instanced material shared with its sibling
    /// renderers. With dissolve_MultipleMaterial, only element 0's materials are used.
    /// </summary>
    public List<SpiritMaterialSetting> spiritRenderer = new List<SpiritMaterialSetting>();
    [Header ("Renderer")] 
    [SerializeField] private Renderer[] rendererComponents;
    public List<Material> dissolve_spiritMaterials = new List<Material> ();
    /// <summary>
    /// Seconds spent heading to a heard point; it is capped by followHearingPointDuration.
    /// </summary>
    private float followHearingPointCounter;
    /// <summary>
    /// The wander destination picked by FindMoveLocation; chases and hearing detours return to it.
    /// </summary>
    private Vector3 originalDestination;
    /// <summary>
    /// Agent speed as set on the component, captured before Awake applies moveSpeed; chase exits
    /// and EndOfTask write it back.
    /// </summary>
    private float oriSpeed;
    private bool callFalseAlarm;
    private int startingSoundNo;

    /// <summary>
    /// Model child pose at Awake; Initialize restores it because the death animation runs with root
    /// motion.
    /// </summary>
    private Vector3 model_LocalPos;
    private Quaternion model_LocalQua;
    private Rigidbody rigidBody;
    private NavMeshAgent navMeshAgent;
    private ActionTappingScript ATS;
    private ForcePlayerToLookScript FPTLS;
    private SpiritSightDetectionScript spiritSightDetectScript;
    private LayerChanger layerChanger;
    private SpiritIKScript spiritIK;
    private Animator animator;
    private SpiritInterface spiritInterface;
    private AISoundHearingObjectScript aiSoundHearingComp;

    /// <summary>
    /// Closed for hearingIdleTime after each accepted sound so that rapid noises don't keep
    /// redirecting the spirit.
    /// </summary>
    private bool acceptHearing = true;

    private int mat_DissolveAmountKey;
    private float audio_ori_WalkingVolume;
    /// <summary>
    /// Tracks the current volume level so the walking volume is written only when the level
    /// changes.
    /// </summary>
    private bool audio_WalkingVolume_SameLevel = true;

    private AwakeningSpiritState awakeningSpiritState;

    /// <summary>
    /// Coroutine handles; only blinkingCoroutine is stopped individually, by DetectPlayer, and the
    /// others are cleared when they finish.
    /// </summary>
    IEnumerator counterCoroutine;
    IEnumerator lifeSpanCoroutine;
    IEnumerator blinkingCoroutine;

    private void Awake () {
        // The property ID is cached once for every dissolve write in EndOfTask and
        // CustomTimeBaseDeadAnimation.
        mat_DissolveAmountKey = Shader.PropertyToID ("_DissolveAmount");

        if (useDissolveToDeactiveSpirit) {
            if (dissolve_MultipleMaterial) {
                // Renderer.materials returns this renderer's instanced copies, so the dissolve
                // edits affect only this spirit.
                foreach (var mat in spiritRenderer [0].primaryMaterial.materials) {
                    dissolve_spiritMaterials.Add (mat);
                }
            } else {
                foreach (var mat in spiritRenderer) {
                    // Gives each entry one instanced material that all of its renderers share.
                    mat.Initialize ();
                }
            }
        }
        layerChanger = GetComponent<LayerChanger> ();
        navMeshAgent = GetComponent<NavMeshAgent> ();
        rigidBody = GetComponent<Rigidbody> ();
        ATS = GetComponent<ActionTappingScript> ();
        FPTLS = GetComponent<ForcePlayerToLookScript> ();
        spiritInterface = GetComponent<SpiritInterface> ();

        animator = GetComponentInChildren<Animator> ();
        spiritSightDetectScript = GetComponentInChildren<SpiritSightDetectionScript> ();
        spiritIK = GetComponentInChildren<SpiritIKScript> ();

        // Recorded before any animation so that every run starts from the same model pose.
        model_LocalPos = animator.gameObject.transform.localPosition;
        model_LocalQua = animator.gameObject.transform.localRotation;

        // The original speed must be captured before moveSpeed overwrites it.
        oriSpeed = navMeshAgent.speed;
        navMeshAgent.speed = awakeningData.moveSpeed;

        chasingAudioSource.clip = chasingAudioClip;

        // Death reported through SpiritInterface ends up in Dead.
        spiritInterface.deadDelegate += Dead;

        aiSoundHearingComp = GetComponent<AISoundHearingObjectScript> ();
        // Plain assignment replaces any handler already registered rather than adding to it.
        aiSoundHearingComp.hearSomethingDelegate = HearSomething;

        // Baseline for the level-based attenuation in Audio_WalkingSoundController.
        audio_ori_WalkingVolume = WalkingAudioSource.volume;
    }

    public void Initialize (Vector3 position, GameObject moveablePool, bool callFalseAlarm) {
        // Scene-placed spirits find their pool script here; pooled ones get it from
        // SetPoolProperties.
        if (objectPool != null) {
            awakeningPoolScript = objectPool.GetComponent<AwakeningSpiritPoolScript> ();
        }
        transform.position = position;
        moveablePositionPool = moveablePool;

        animator.gameObject.transform.localPosition = model_LocalPos;
        animator.gameObject.transform.localRotation = model_LocalQua;

        // The agent must be re-enabled first because EndOfTask disables it. Warp then teleports it
        // onto the navmesh instead of pathing there, and it stays stopped until idling ends.
        navMeshAgent.enabled = true;
        navMeshAgent.Warp (position);
        navMeshAgent.isStopped = true;

        awakeningSpiritState = AwakeningSpiritState.IDLE;
        this.callFalseAlarm = callFalseAlarm;

        // The handle is kept in counterCoroutine; it is cleared when idling ends.
        counterCoroutine = IDLECounter ();
        StartCoroutine (counterCoroutine);
    }

    /// <summary>
    /// Used for pooled spawns, where the pool script is taken directly from the given pool object.
    /// </summary>
    public void SetPoolProperties (GameObject movePool, GameObject pool) {
        movePositionPool = movePool;
        awakeningPoolScript = pool.GetComponent<AwakeningSpiritPoolScript> ();
    }

    public void EndOfTask () {
        // Stopping all coroutines first keeps blink, lifespan or cooldown timers from firing on a
        // pooled object.
        StopAllCoroutines ();
        if (GameManager.playerSS.playerDead) {
            // 因為 plyaer dead 了所以暫時不要做事（Jumpscare）
            StartCoroutine (DeadIDLECoroutine ());

        } else {
            // Undoes the kinematic lock from the catch and reopens hearing, which
            // StopAllCoroutines may have left closed.
            rigidBody.isKinematic = false;
            acceptHearing = true;

            navMeshAgent.speed = oriSpeed;

            // The local position is zeroed before the object is handed back to the pool.
            transform.localPosition = Vector3.zero;
            awakeningPoolScript.KeepObject (gameObject);

            followHearingPointCounter = 0f;

            // Initialize re-enables the agent before warping it.
            navMeshAgent.enabled = false;

            if (spiritIK != null) spiritIK.enabled = false;
            animator.SetFloat (speed, 0f);
            animator.SetFloat (direction, 0f);
            animator.applyRootMotion = false;

            if (callFalseAlarm) {
                BuildUpManagement.buildUpManagement.FalseAlarm ();
            }

            if (faceLight != null) { faceLight.SetActive (false); }

            // Resets the dissolve amount to 0, the value CustomTimeBaseDeadAnimation starts from,
            // so the next spawn begins undissolved.
            if (useDissolveToDeactiveSpirit) {
                if (dissolve_MultipleMaterial) {
                    foreach (var mat in dissolve_spiritMaterials) {
                        mat.SetFloat (mat_DissolveAmountKey, 0);
                    }
                } else {
                    foreach (var spirit in spiritRenderer) {
                        spirit.spiritMaterial.SetFloat (mat_DissolveAmountKey, 0);
                    }
                }
            } 

            layerChanger.ChangeBackOriginalLayer ();
            gameObject.SetActive (false);
         
        }

    }
    /// <summary>
    /// States not listed here progress only through coroutines and triggers.
    /// </summary>
    private void FixedUpdate () {
        switch (awakeningSpiritState) {
            case AwakeningSpiritState.Moving:
                Audio_WalkingSoundController ();
                MovingBehaviour ();
                break;
            case AwakeningSpiritState.CheckHeardPoint:
                MoveToHearingPointBehaviour ();
                break;
            case AwakeningSpiritState.Chase_Player:
                ChasingPlayer ();
                break;
            case AwakeningSpiritState.Catch_Player:
                CatchPlayerBehaviour ();
                break;
        }
    }

    private void MovingBehaviour () {

        // remainingDistance is unreliable while the path is still computing, so the step is
        // skipped.
        if (navMeshAgent.pathPending) { return; }
        // In local space, z is forward speed and x is sideways speed, which feed the blend
        // parameters.
        var velocity = transform.InverseTransformDirection (navMeshAgent.velocity);

        animator.SetFloat (speed, velocity.z);
        animator.SetFloat (direction, -velocity.x);
        // Reaching the wander target ends the run through Disapear rather than picking a new
        // destination.
        if (isNearDestination ()) {
            Disapear ();
        } else {
            DetectPlayer ();
        }
    }

    private void ChasingPlayer () {

        if (!chasingAudioSource.isPlaying) { chasingAudioSource.Play (); }
        var velocity = transform.InverseTransformDirection (navMeshAgent.velocity);

        animator.SetFloat (speed, velocity.z);
        animator.SetFloat (direction, velocity.x);
        // Tests whether the player lies within half the FOV on either side of forward; spiritFov
        // 90 accepts up to 45°.
        if (Vector3.Angle (transform.forward, GameManager.playerObject.transform.position - transform.position) < spiritSightDetectScript.spiritFov * 0.5f) {
            Ray ray = new Ray (transform.position, (GameManager.playerObject.transform.position - transform.position).normalized);
            // A 15-unit ray toward the player that hits nothing on rayCastLayerExceptFlashlight
            // ends the chase. A hit refreshes the destination to the player's position.
            if (!Physics.Raycast (ray, 15, GameManager.rayCastLayerExceptFlashlight)) {
                SpiritChasingSoundEventScript.spiritChasingSoundEvent.EndChase ();
                awakeningSpiritState = AwakeningSpiritState.Moving;

                if (navMeshAgent.destination != originalDestination) { navMeshAgent.SetDestination (originalDestination); }
                navMeshAgent.speed = oriSpeed;

                animator.SetBool (chase, false);
                if (chasingAudioSource.isPlaying) { chasingAudioSource.Stop (); }

                // start blink counter
                blinkingCoroutine = BlinkingMoveCounter (UnityEngine.Random.Range (awakeningData.minBlinkTime, awakeningData.maxBlinkTime));
                StartCoroutine (blinkingCoroutine);

            } else {
                navMeshAgent.SetDestination (GameManager.playerObject.transform.position);
            }
        } else {
            // Leaving the sight cone also ends the chase; this path resumes walking audio but does
            // not restart the blink cycle.
            awakeningSpiritState = AwakeningSpiritState.Moving;
            WalkingAudioSource.Play ();
            if (navMeshAgent.destination != originalDestination) { navMeshAgent.SetDestination (originalDestination); }
            navMeshAgent.speed = oriSpeed;

            animator.SetBool (chase, false);
            if (chasingAudioSource.isPlaying) { chasingAudioSource.Stop (); }
            SpiritChasingSoundEventScript.spiritChasingSoundEvent.EndChase ();
        }

    }

    private void CatchPlayerBehaviour () {

        // Re-pinned every fixed step so the spirit stays locked to the player during the tap
        // minigame.
        AdjustBodyPositionAndRotation ();

        if (ATS.tapStatus == ActionTappingScript.TapStatus.Success) {
            ATS.enabled = false;
            FPTLS.enabled = false;
            GameManager.playerBehaviourScript.ReleasePlayer ();
            // On success, bravery drops to minimum unless the lucky charm is full.
            if (!GameManager.playerInventoryStatus.luckyCharm.CharmFull ()) 
            {
                GameManager.playerSS.ReduceBraveryToMinimum ();
            }
            GameManager.playerAnimation.PushAnimation ();
            animator.SetTrigger (Hit); // show player got hit
            GameManager.playerBehaviourScript.cameraShakeComponent.StopShake ();
        } else if (ATS.tapStatus == ActionTappingScript.TapStatus.Fail) {
            ATS.enabled = false;
            FPTLS.enabled = false;
            GameManager.playerBehaviourScript.ReleasePlayer ();
            GameManager.playerBehaviourScript.cameraShakeComponent.StopShake ();
            // On failure, a charm that UseCharm accepts absorbs the hit; otherwise the player
            // dies.
            if (!GameManager.playerInventoryStatus.luckyCharm.UseCharm ()) {
                GameManager.playerSS.RegisterPlayerDead ();
                GameManager.GMSelf.PlayerDead ("Awakening");
                // None stops FixedUpdate dispatch and trigger handling before EndOfTask runs.
                awakeningSpiritState = AwakeningSpiritState.None;
                EndOfTask ();
            } else {
                GameManager.playerObject.GetComponent<PlayerAnimation> ().PushAnimation ();
                LuckyCharmManager.luckyCharmManager.SpawnBurningCharm (transform.position + new Vector3 (0, 1, 0));
                animator.SetTrigger (Hit); // show player got hit
            }
        }

    }

   
    IEnumerator LifeSpanCounter () {
        yield return new WaitForSeconds (awakeningData.lifeSpan);
        lifeSpanCoroutine = null;
        // The chase sound event is ended first because Disapear does not end it.
        if (awakeningSpiritState == AwakeningSpiritState.Chase_Player) {
            SpiritChasingSoundEventScript.spiritChasingSoundEvent.EndChase ();
        }
        // A spirit in the middle of a catch is left alone; the catch resolves it instead.
        if (awakeningSpiritState != AwakeningSpiritState.Catch_Player) {
            Disapear ();
        }

    }

    /// <summary>
    /// Plays a starting sound and holds still with a reset animator. After idle_IDLEDuration, it
    /// starts the blink and lifespan timers and picks a destination, so both timers count from the
    /// moment movement begins.
    /// </summary>
    IEnumerator IDLECounter () {
        IDLEBehaviour ();
        navMeshAgent.isStopped = true;
        animator.SetTrigger (resetAnimator);
        awakeningSpiritState = AwakeningSpiritState.IDLE;
        yield return new WaitForSeconds (idle_IDLEDuration);
        counterCoroutine = null;
        normalAudioSource.Stop ();
        screamingAudioSource.Stop ();
        WalkingAudioSource.Play ();

        blinkingCoroutine = BlinkingMoveCounter (UnityEngine.Random.Range (awakeningData.minBlinkTime, awakeningData.maxBlinkTime));
        StartCoroutine (blinkingCoroutine);

        lifeSpanCoroutine = LifeSpanCounter ();
        StartCoroutine (lifeSpanCoroutine);

        FindMoveLocation ();
    }

    /// <summary>
    /// Waits the given time, hides the spirit for 1.5 s, then shifts it by velocity × blinkDistance
    /// and reschedules itself. For example, 2 units/s forward with blinkDistance 3 jumps 6 units
    /// ahead. It loops until it is stopped.
    /// </summary>
    IEnumerator BlinkingMoveCounter (float value) {
        yield return new WaitForSeconds (value);
        blinkParticle.Play ();
        layerChanger.DeactiveObject ();
        yield return new WaitForSeconds (1.5f);
        // NavMeshAgent.Move applies a relative displacement constrained to the navmesh.
        navMeshAgent.Move (navMeshAgent.velocity * awakeningData.blinkDistance);
        layerChanger.ActiveObject ();
        blinkingCoroutine = BlinkingMoveCounter (UnityEngine.Random.Range (awakeningData.minBlinkTime, awakeningData.maxBlinkTime));
        StartCoroutine (blinkingCoroutine);
    }
    void IDLEBehaviour () {
        // The integer Random.Range excludes its maximum, so the index stays in bounds;
        // startingClip needs at least one clip.
        startingSoundNo = UnityEngine.Random.Range (0, startingClip.Length);
        normalAudioSource.PlayOneShot (startingClip [startingSoundNo]);
    }

    void FindMoveLocation () {
        Vector3 location = new Vector3 ();
        // About 80% of draws pick a pool point; the rest head for the player.
        if (UnityEngine.Random.value > 0.2f)
        {
            var currentPos = transform.position;
            var pointCount = moveablePositionPool.transform.childCount;

            // With 5 points, up to 50 draws are made looking for one at least 10 units away. An
            // empty pool skips the loop and leaves location at Vector3.zero.
            for (int tries = 0; tries < pointCount * 10; tries++) //a pool with no point far enough keeps the last one drawn
            {
                location = moveablePositionPool.transform.GetChild(UnityEngine.Random.Range(0, pointCount)).transform.position;

                if (Vector3.Distance(location, currentPos) >= 10)
                {
                    break; //make sure the awakening spirit won't appear next to original position
                }
            }

        } else {
            location = GameManager.playerObject.transform.position;
            // A hiding player's own position is offset one unit along their forward direction.
            if (GameManager.playerBehaviourScript.player_Hiding) {
                location += GameManager.playerObject.transform.forward;
            }
        }

        // Stored so that chases and hearing detours can return to this target.
        originalDestination = location;

        navMeshAgent.SetDestination (location);

        navMeshAgent.isStopped = false;

        awakeningSpiritState = AwakeningSpiritState.Moving;
    }

    /// <summary>
    /// Yields once per frame until the agent's path is computed.
    /// </summary>
    IEnumerator PathPending () {
        while (navMeshAgent.pathPending) {
            yield return null;
        }
    }

    /// <summary>
    /// Callers check pathPending first, because a pending path reports an unreliable
    /// remainingDistance.
    /// </summary>
    bool isNearDestination () {
        if (navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance) {
            return true;
        }
        return false;
    }

    void Disapear () {
        // Stops the blink and lifespan timers; the death animation then plays with root motion.
        // The object is made visible again in case a blink had hidden it.
        StopAllCoroutines ();
        WalkingAudioSource.Stop ();
        if (chasingAudioSource.isPlaying) { chasingAudioSource.Stop (); }
        navMeshAgent.isStopped = true;
        awakeningSpiritState = AwakeningSpiritState.End;
        animator.applyRootMotion = true;
        animator.SetTrigger (triggerDead);
        normalAudioSource.PlayOneShot (deathAudioClip);
        layerChanger.ActiveObject ();

        // In that case, the coroutine below calls EndOfTask after the configured time.
        if (useCustomTimeDeadAnimation) { 
            StartCoroutine (CustomTimeBaseDeadAnimation ());
        }
    }

    IEnumerator CustomTimeBaseDeadAnimation () {
        yield return new WaitForSeconds (customTimeDeadDuration);
        if (useDissolveToDeactiveSpirit) {
            float dissolveAmount = 0;
            while (dissolveAmount < 1) {
                yield return new WaitForFixedUpdate ();
                // The dissolve rises by 0.15 per second of fixed time and reaches 1 after about
                // 6.7 s; at fixedDeltaTime 0.02 that is 0.003 per step, about 334 steps.
                dissolveAmount += 0.15f * Time.fixedDeltaTime;
                if (!dissolve_MultipleMaterial) {
                    foreach (var spirit in spiritRenderer) {
                        spirit.spiritMaterial.SetFloat (mat_DissolveAmountKey, dissolveAmount);
                    }
                } else {
                    foreach (var mat in dissolve_spiritMaterials) {
                        mat.SetFloat (mat_DissolveAmountKey, dissolveAmount);
                    }
                }

            }
        }
        EndOfTask ();
    }

    void DetectPlayer () {
        // Detection requires both sight and the phone in Camera mode; losing either resets the
        // counter.
        if (spiritSightDetectScript.playerInSight && GameManager.playerBehaviourScript.phoneModeStat == PlayerBehaviorScript.PhoneModeStat.Camera) {
            // With the default 0.5 s and fixedDeltaTime 0.02, the chase starts after about 25
            // consecutive detected steps.
            if (chase_DurationBeforeChaseCounter >= chase_DurationBeforeChase) {

                navMeshAgent.SetDestination (spiritSightDetectScript.playerPos);
                navMeshAgent.speed = awakeningData.runSpeed;
                animator.SetBool (chase, true);

                if (!chasingAudioSource.isPlaying) {
                    WalkingAudioSource.Stop ();
                    chasingAudioSource.Play ();
                }

                // The blink is cancelled so that it cannot hide or teleport the spirit mid-chase,
                // and the spirit is forced visible.
                if (blinkingCoroutine != null) {
                    StopCoroutine (blinkingCoroutine);
                    blinkingCoroutine = null;
                    layerChanger.ActiveObject ();
                }

                awakeningSpiritState = AwakeningSpiritState.Chase_Player;
                SpiritChasingSoundEventScript.spiritChasingSoundEvent.Chase ();
                // Reset so that any later chase needs the full detection time again.
                chase_DurationBeforeChaseCounter = 0;
            } else {
                chase_DurationBeforeChaseCounter += 1 * Time.fixedDeltaTime;
            }
        } else {
            if (chase_DurationBeforeChaseCounter != 0) {
                chase_DurationBeforeChaseCounter = 0;
            }
        }

    }

    private void OnTriggerEnter (Collider colli) {
        if (awakeningSpiritState == AwakeningSpiritState.IDLE || awakeningSpiritState == AwakeningSpiritState.Catch_Player ||
            awakeningSpiritState == AwakeningSpiritState.None || awakeningSpiritState == AwakeningSpiritState.End) { return; }

        if (colli.gameObject.CompareTag ("Player")) {

            // Contact freezes the spirit, hides it and fades the game audio for a random 3–6 s
            // before the catch. A player who is already caught or dead just retires the spirit.
            if (!GameManager.playerBehaviourScript.playerGetCatch && !GameManager.playerSS.playerDead) {

                //stop moving -> to scare
                navMeshAgent.isStopped = true;
                navMeshAgent.velocity = Vector3.zero;
                navMeshAgent.enabled = false;
                rigidBody.velocity = Vector3.zero;
                rigidBody.isKinematic = true;

                animator.SetFloat (speed, 0);
                animator.SetFloat (direction, 0);
                animator.SetBool (chase, false);
                chasingAudioSource.Stop ();
                // Setting IDLE makes OnTriggerEnter ignore repeated contacts during the wait.
                awakeningSpiritState = AwakeningSpiritState.IDLE;
                SpiritChasingSoundEventScript.spiritChasingSoundEvent.EndChase ();
                // This also kills the lifespan timer so that it cannot trigger Disapear during the
                // cooldown.
                StopAllCoroutines ();
                //hide spirit
                foreach (Renderer rendererComponent in rendererComponents) {
                    rendererComponent.enabled = false;
                }
                float secondsToWait = UnityEngine.Random.Range (3f, 6f);
                if (GameAudioManager.instance != null) {
                    GameAudioManager.instance.FadeOutVolume (secondsToWait);
                }
                StartCoroutine(CooldownBeforeJumpScare (secondsToWait));
            } else {
                EndOfTask ();
            }

        }
    }

    /// <summary>
    /// Reveals the spirit, enters Catch_Player and enables ATS, FPTLS and the IK. It then switches
    /// layers, screams, snaps to the player and locks the player into the tap minigame.
    /// </summary>
    IEnumerator CooldownBeforeJumpScare (float waitDuration) {
        yield return new WaitForSeconds (waitDuration);

        foreach (Renderer rendererComponent in rendererComponents) {
            rendererComponent.enabled = true;
        }
        if (GameAudioManager.instance != null) {
            GameAudioManager.instance.Volume_RestoreOriginalVolume ();
        }

        awakeningSpiritState = AwakeningSpiritState.Catch_Player;
        ATS.enabled = true;
        FPTLS.enabled = true;
        if (spiritIK != null) { spiritIK.enabled = true; }

        layerChanger.ChangeToTargetLayer ();
        layerChanger.ActiveObject ();

        animator.SetTrigger (Scream);

        screamingAudioSource.PlayOneShot (screamAudioClip);

        AdjustBodyPositionAndRotation ();

        GameManager.playerBehaviourScript.CatchPlayer (true);  // lock player passibility to tap

        GameManager.playerAnimation.AnimationResetDefault ();

        GameManager.playerBehaviourScript.cameraShakeComponent.StartShake ();

        if (mouthSpreadParticle != null) {
            mouthSpreadParticle.Play ();
        }

        if (faceLight != null) { faceLight.SetActive (true); }
    }


    void AdjustBodyPositionAndRotation () {
        // Keeps the spirit's own height, copies the player's xz position and rotation, steps back
        // along the shared forward and adds catchExtraRotate yaw. For example, a player at (5,0,5)
        // facing +z with distance 1 puts the spirit at (5,y,4).
        transform.position = new Vector3 (GameManager.playerObject.transform.position.x, transform.position.y, GameManager.playerObject.transform.position.z);
        transform.rotation = GameManager.playerObject.transform.rotation;
        transform.position = transform.position - (transform.forward * catchSperateDistance);
        transform.Rotate (new Vector3 (0, catchExtraRotate, 0));
    }

    private void MoveToHearingPointBehaviour () {

        if (navMeshAgent.pathPending) { return; }
        var velocity = transform.InverseTransformDirection (navMeshAgent.velocity);

        animator.SetFloat (speed, velocity.z);
        animator.SetFloat (direction, -velocity.x); // they look left, should right

        // Unlike MovingBehaviour, arriving at a heard point resumes the wander target instead of
        // disappearing.
        if (isNearDestination ()) {
            followHearingPointCounter = 0;
            navMeshAgent.SetDestination(originalDestination);
            awakeningSpiritState = AwakeningSpiritState.Moving;
        } else {
            DetectPlayer ();
        }

        if (followHearingPointCounter >= awakeningData.followHearingPointDuration) {
            followHearingPointCounter = 0;
            navMeshAgent.SetDestination(originalDestination);
            awakeningSpiritState = AwakeningSpiritState.Moving;
        } else {
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so this counts in
            // seconds.
            followHearingPointCounter += 1 * Time.deltaTime;
        }
    }

    /// <summary>
    /// Reached from the SpiritInterface dead delegate and from CallEnd. It spawns the dead particle
    /// one unit above the spirit and ends any chase sound before retiring it.
    /// </summary>
    void Dead () {
        DeadParticlePoolScript.instance.SpawnDeadParticle (transform.position + new UnityEngine.Vector3 (0, 1, 0));
        if (awakeningSpiritState == AwakeningSpiritState.Chase_Player) {
            SpiritChasingSoundEventScript.spiritChasingSoundEvent.EndChase ();
        }
        EndOfTask ();
    }

    #region Special Trigger method
    public void CallEnd () {
        //Call by seat interaction
        Dead ();
    }

    IEnumerator DeadIDLECoroutine () {
        // wait for player dead animation , make it invisible then
        yield return new WaitForSeconds (4);
        EndOfTask ();
    }

    #endregion
    void HearSomething (Vector3 objectPosition) {
        // Sounds are ignored while catching, chasing or ending, and while the hearing gate is
        // closed.
        if (awakeningSpiritState == AwakeningSpiritState.Catch_Player || awakeningSpiritState == AwakeningSpiritState.Chase_Player||
            awakeningSpiritState == AwakeningSpiritState.End) { return; }

        if (!acceptHearing) { return; }

        awakeningSpiritState = AwakeningSpiritState.CheckHeardPoint;
        followHearingPointCounter = 0;

        navMeshAgent.SetDestination (objectPosition);

        // Closes the gate for hearingIdleTime so that the next sound cannot redirect the spirit
        // immediately.
        StartCoroutine (hearingBehaviourIDLE ());
    }

    /// <summary>
    /// EndOfTask reopens the gate itself, because StopAllCoroutines can cut this coroutine off
    /// before it does.
    /// </summary>
    IEnumerator hearingBehaviourIDLE () {
        acceptHearing = false;
        yield return new WaitForSeconds (awakeningData.hearingIdleTime);
        acceptHearing = true;
    }

    private void Audio_WalkingSoundController () {
        int player_levelPos, spirit_levelPos;
        // Heights are bucketed into 4-unit bands by integer division. For example, camera y 9.5
        // gives 9/4 = 2, and spirit y 3.2 gives 0. Since the cast truncates toward zero, -3 and 3
        // both land in band 0.
        player_levelPos = (int) GameManager.playerBehaviourScript.mainCameraObject.transform.position.y;
        player_levelPos /= 4; //find same midle point
        spirit_levelPos = (int) transform.position.y;
        spirit_levelPos /= 4; //find same midle point

        if (player_levelPos == spirit_levelPos) {
            if (!audio_WalkingVolume_SameLevel) {
                audio_WalkingVolume_SameLevel = true;
                WalkingAudioSource.volume = audio_ori_WalkingVolume;
            }
        } else {
            if (audio_WalkingVolume_SameLevel) {
                audio_WalkingVolume_SameLevel = false;
                // In a different band, the walking sound plays at one tenth of its baseline
                // volume.
                WalkingAudioSource.volume = audio_ori_WalkingVolume / 10f;
            }
        }

    }

}

/// <summary>
/// Renderer.material instantiates a copy for the primary renderer, and that copy is assigned to the
/// sibling renderers. One SetFloat on spiritMaterial therefore drives all of them.
/// </summary>
[Serializable] public class SpiritMaterialSetting {
    public Renderer primaryMaterial;
    public Renderer[] rendererWithSamePrimaryMaterial;
    /// <summary>
    /// Filled by Initialize; it stays null until then.
    /// </summary>
    [HideInInspector] public Material spiritMaterial;
    public void Initialize () {
        spiritMaterial = primaryMaterial.material;
        foreach (Renderer renderer in rendererWithSamePrimaryMaterial) {
            renderer.material = spiritMaterial;
        }
    }
}
