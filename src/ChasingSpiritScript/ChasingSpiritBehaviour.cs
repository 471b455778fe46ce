/*
 * Chasing spirit run by the ChasingState machine that FixedUpdate dispatches on each physics step.
 * Initialize puts it in IDLE and starts a lifetime timer. A player entering a separate detection
 * trigger calls ChasePlayer, and a heard sound calls HearSomething; either one sends it flying
 * straight ahead on its Rigidbody. Touching a standing player during Move_To_Player switches to
 * Catch_Player, which pins the spirit in front of the player until the tapping minigame reports a
 * result. The timer, passing the target, a refused catch, a lucky charm and death all end in
 * EndOfTask, which restores the body, animator, layer and state.
 */
using System.Collections;
using SpiritSpecialBehaviour;
using UnityEngine;

[AddComponentMenu("Project/Spirit/Chasing Spirit/Chasing Spirit Script")]
public class ChasingSpiritBehaviour : MonoBehaviour
{
    [Header("Chasing Ghost Behavior Details")] public float movingSpeed;

    /// <summary>
    /// Seconds of ability penalty given to the player when a lucky charm absorbs a failed struggle.
    /// </summary>
    public float abilityPanaltyDuration = 2;

    public float braveryLossAmount;

    [Header("Viewing")] public float chasingViewRange = 5.0f;
    public float chasingViewAngle = 110.0f;

    [Header("Distance To Maintain when catch")]
    public float targetDistance = 1.0f;
    [SerializeField]
    private Vector3 heightOffsetWhenCatch = new Vector3(0, 1.5f, 0);

    [Space(height: 5)] public Renderer[] modelRenderer;

    [Header("Off Candle Behaviour")]
    [SerializeField] float offCandleRadius = 5;

    [Header("Life Time")]
    [SerializeField] private float lifeTime = 60;



    [Header("Audio Source")] public AudioSource originalAudioSource;

    public AudioSource screamAudioSource;

    [Header("Sound")] public AudioClip startingSoundClip;

    [SerializeField]
    private SoundBankScript chasingSoundBank;

    [SerializeField]
    private SoundBankScript screamSoundBank;

    [HideInInspector]
    public ChasingState chasingState = ChasingState.None;

    private ChasingSpawningCode chasingSpawningCode;
    private Rigidbody rigidBody;
    private ActionTappingScript actionTapScript;
    private ForcePlayerToLookScript forcePlayerLookScript;

    //Animator
    private Animator animator;
    private int Scream = Animator.StringToHash("Scream");
    private int Chase = Animator.StringToHash("Chase");
    private int Hit = Animator.StringToHash("Hit");

    private LayerChanger layerChanger;

    private SpiritInterface spiritInterface;

    [Header("Face Light")] public GameObject faceLight;

    private SpiritIKScript spiritIK;

    private CapsuleCollider capsuleCollider;

    private AISoundHearingObjectScript aiSoundHearingComp;

    bool callFalseAlarm;

    Vector3 vectorZero = Vector3.zero;

    Vector3 itemPoint;

    private int count_TotalChasingClip;
    private int count_TotalScreamClip;
    /// <summary>
    /// Cached in Awake and used for the chase speed, so a later change to Time.fixedDeltaTime is
    /// not picked up.
    /// </summary>
    private float fixedDeltaTime;

    private void Awake()
    {
        rigidBody = GetComponent<Rigidbody>();
        actionTapScript = GetComponent<ActionTappingScript>();
        forcePlayerLookScript = GetComponent<ForcePlayerToLookScript>();
        layerChanger = GetComponent<LayerChanger>();
        chasingSpawningCode = GetComponentInParent<ChasingSpawningCode>();
        spiritIK = GetComponentInChildren<SpiritIKScript>();
        capsuleCollider = GetComponent<CapsuleCollider>();

        animator = GetComponentInChildren<Animator>();
        spiritInterface = GetComponent<SpiritInterface>();
        // Added with +=, which keeps other dead handlers. The hearing delegate below is assigned
        // with =, which replaces any earlier handler.
        spiritInterface.deadDelegate += Dead;

        // Cached for Random.Range, whose integer form excludes the upper bound, so indices 0 to
        // count-1 can be picked.
        count_TotalChasingClip = chasingSoundBank.soundToPlay.Count;

        aiSoundHearingComp = GetComponent<AISoundHearingObjectScript>();
        aiSoundHearingComp.hearSomethingDelegate = HearSomething;

        fixedDeltaTime = Time.fixedDeltaTime;
        count_TotalScreamClip = screamSoundBank.soundToPlay.Count;
    }

    public void Initialize(bool callFalseAlarm)
    {
        originalAudioSource.enabled = true;

        chasingState = ChasingState.IDLE;

        capsuleCollider.enabled = true;

        originalAudioSource.clip = startingSoundClip;
        originalAudioSource.Play();
        this.callFalseAlarm = callFalseAlarm;

        spiritIK.enabled = false;

        rigidBody.velocity = vectorZero;

        // Started by name because StopCoroutine with a string only stops coroutines that were
        // started with the string form.
        StartCoroutine("ChasingLifeTime");
    }

    #region Deactivation

    //Deactivation
    public void EndOfTask()
    {
        capsuleCollider.enabled = false;

        transform.position = transform.parent.position;

        if (callFalseAlarm)
        {
            BuildUpManagement.buildUpManagement.FalseAlarm();
        }

        // Puts the body to sleep and undoes the kinematic state that a catch sets.
        rigidBody.Sleep();
        rigidBody.isKinematic = false;

        animator.Rebind();

        // Also cancels ChasingLifeTime if it is still pending.
        StopAllCoroutines();

        chasingState = ChasingState.None;

        faceLight.SetActive(false);

        layerChanger.ChangeBackOriginalLayer();

        chasingSpawningCode.EndOfTask();
    }

    #endregion

    #region Chasing Player Function

    //Ghost Chasing Player function
    public void ChasePlayer()
    {
        // Faces the player's chest once. From here the spirit flies straight along this forward
        // vector without steering.
        transform.LookAt(GameManager.GMSelf.chestPoint.transform.position);
        chasingState = ChasingState.Move_To_Player;

        animator.SetTrigger(Chase);
        originalAudioSource.Stop();
        originalAudioSource.clip = chasingSoundBank.soundToPlay[Random.Range(0,count_TotalChasingClip)];
        originalAudioSource.Play();

        chasingSpawningCode.PlayScareSound();
    }

    private void FixedUpdate()
    {
        switch (chasingState)
        {
            case ChasingState.Move_To_Player:
                MoveToPlayerBehaviour();
                break;
            case ChasingState.Catch_Player:
                CatchPlayerBehaviour();
                break;
            case ChasingState.Move_To_Hearing_Point:
                MoveToHearingPointBehaviour();
                break;
        }
    }

    private void MoveToPlayerBehaviour()
    {
        // Velocity is movingSpeed times the cached step: a speed of 50 at 0.02 s gives 1 unit per
        // second.
        rigidBody.velocity = transform.forward * movingSpeed * fixedDeltaTime;

        //If Ghost is Behind Player, End.
        if (transform.InverseTransformPoint(GameManager.playerObject.transform.position).z <= -1f)
        {
            // Player position in the spirit's local space. A z of -1 or less means the spirit has
            // flown at least one local unit past the player, so the pass missed.
            EndOfTask();
        }
    }

    private void CatchPlayerBehaviour()
    {
        // Polled each step while caught. Any status other than Success or Fail keeps the spirit
        // holding the player.
        switch (actionTapScript.tapStatus)
        {
            // Escape: bravery still drops to minimum and Hit plays. The state becomes None, so
            // FixedUpdate stops calling this.
            case ActionTappingScript.TapStatus.Success:
                actionTapScript.enabled = false;
                forcePlayerLookScript.enabled = false;

                //Release/Miss Penalty for player
                GameManager.playerBehaviourScript.ReleasePlayer();

                //Decrease Bravery
                GameManager.playerSS.ReduceBraveryToMinimum();

                //Animation for when player reaction
                GameManager.playerAnimation.PushAnimation();

                //Animation of ghost, using animation events, we can have it changed so it play a dash forward
                animator.SetTrigger(Hit);

                chasingState = ChasingState.None;
                GameManager.playerBehaviourScript.cameraShakeComponent.StopShake();
                break;
            case ActionTappingScript.TapStatus.Fail:
                actionTapScript.enabled = false;
                forcePlayerLookScript.enabled = false;

                //Release/Miss Penalty for player
                GameManager.playerBehaviourScript.ReleasePlayer();

                // A usable charm burns, pauses the player's abilities for abilityPanaltyDuration
                // and ends the spirit at once. Without a charm, Hit plays as on a success, but
                // with no bravery drop.
                if (GameManager.playerInventoryStatus.luckyCharm.UseCharm())
                {
                    LuckyCharmManager.luckyCharmManager.SpawnBurningCharm(transform.position);
                    GameManager.playerBehaviourScript.AbilityPenalty(abilityPanaltyDuration);
                    GameManager.playerAnimation.GetHitAnimation();
                    EndOfTask();
                }
                else
                {
                    //Animation for when player reaction
                    GameManager.playerAnimation.PushAnimation();

                    //Animation of ghost, using animation events, we can have it changed so it play a dash forward
                    animator.SetTrigger(Hit);

                    chasingState = ChasingState.None;
                }
                GameManager.playerBehaviourScript.cameraShakeComponent.StopShake();
                break;
        }

        // Keeps the spirit pinned in front of the player on every step this method runs.
        AdjustBodyPosition();
    }

    private void MoveToHearingPointBehaviour()
    {
        rigidBody.velocity = transform.forward * movingSpeed * Time.deltaTime;

        Vector3 diff = GameManager.playerObject.transform.position - forcePlayerLookScript.cameraLookingPoint.position;
        // Angle between the looking point's forward and the direction to the player. With 110
        // degrees, the player must be within 55 degrees on either side.
        float angle = Vector3.Angle(diff, forcePlayerLookScript.cameraLookingPoint.forward);

        if (angle < chasingViewAngle / 2)
        {
            Ray ray = new Ray(forcePlayerLookScript.cameraLookingPoint.position, diff.normalized);
            RaycastHit hit;
            // The ray must hit the player object itself within chasingViewRange, so anything
            // nearer blocks the sighting.
            if (Physics.Raycast(ray, out hit, chasingViewRange, GameManager.rayCastLayerExceptFlashlight) &&
                hit.collider.gameObject == GameManager.playerObject)
            {
                // Re-aims one unit above the player's position and turns into a normal chase. The
                // timer stops, so this chase cannot time out.
                transform.LookAt(GameManager.playerObject.transform.position + new Vector3(0, 1, 0));
                chasingState = ChasingState.Move_To_Player;
                StopCoroutine("ChasingLifeTime");
            }
        }

        //If Ghost is Behind Player, End.
        if (transform.InverseTransformPoint(itemPoint).z <= -1f)
        {
            // The same pass test as the chase, measured against the heard sound point.
            EndOfTask();
        }
    }

    #endregion

    #region When Catch Player Function

    private void AdjustBodyPosition()
    {
        // Horizontal vector from spirit to player: the spirit's height is replaced by the
        // player's.
        Vector3 diff = GameManager.playerObject.transform.position -
            new Vector3(transform.position.x, GameManager.playerObject.transform.position.y, transform.position.z);
        // Example: with the player at (0,0,0) and the spirit at (3,5,0), diff is (-3,0,0). With
        // targetDistance 1 the spirit moves to (1,0,0), then with the default offset to (1,1.5,0).
        transform.position = GameManager.playerObject.transform.position;
        //Ghost back targetDistance away from player
        transform.position -= diff.normalized * targetDistance;

        //Ghost Looking at player
        transform.LookAt(GameManager.playerObject.transform.position);

        // Keeps only yaw, so the spirit does not tilt toward the player's pivot.
        transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);

        transform.position += heightOffsetWhenCatch;
    }

    #endregion

    #region Collision Detection

    private void OnTriggerEnter(Collider colli)
    {
        // Only a contact during Move_To_Player counts. Contacts in any other state fall through to
        // the prop check.
        if (colli.gameObject.CompareTag("Player") && chasingState == ChasingState.Move_To_Player)
        {
            //Catch player animation
            if (!GameManager.playerBehaviourScript.playerGetCatch && !GameManager.playerSS.playerDead)
            {
                // A crouching player is passed over with a despawn, as is a player who is already
                // caught or dead.
                if (!GameManager.playerAnimation.GetPlayerIsCrouching())
                {
                    GameManager.playerBehaviourScript.CatchPlayer(true);

                    //Ghost attach around player, and go die
                    //Decrease Bravery
                    GameManager.playerSS.AddBravery(-braveryLossAmount);

                    actionTapScript.enabled = true;
                    forcePlayerLookScript.enabled = true;

                    rigidBody.velocity = Vector3.zero;
                    // Kinematic so physics stops moving the body; AdjustBodyPosition places it
                    // directly each step.
                    rigidBody.isKinematic = true;

                    spiritIK.enabled = true;
                    layerChanger.ChangeToTargetLayer();

                    animator.SetTrigger(Scream);

                    originalAudioSource.Stop();
                    screamAudioSource.PlayOneShot(screamSoundBank.soundToPlay[Random.Range(0, count_TotalScreamClip)]);

                    chasingState = ChasingState.Catch_Player;

                    OffCandleBehaviour();

                    faceLight.SetActive(true);
                    AdjustBodyPosition();

                    GameManager.playerBehaviourScript.cameraShakeComponent.StartShake();

                    // A held player must not be dropped by the lifetime timer.
                    StopCoroutine("ChasingLifeTime");
                }
                else
                {
                    EndOfTask();
                }
            }
            else
            {
                EndOfTask();
            }
        }

        var itemCheck = colli.gameObject.GetComponent<AssetTag>();

        //Check if the object if interactable.
        if (itemCheck != null && itemCheck.isInteractObject)
        {
            //Skip Character Controller if true
            colli.gameObject.SendMessage("SpiritPassing");
        }
    }

    #endregion

    #region When Die/End of Task

    private void Dead()
    {
        // Needs at least one model renderer; the particle appears at the centre of the first one's
        // bounds.
        DeadParticlePoolScript.instance.SpawnDeadParticle(modelRenderer[0].bounds.center);
        EndOfTask();
        if (GameManager.playerBehaviourScript.playerGetCatch)
        {
            GameManager.playerBehaviourScript.playerGetCatch = false;
        }
    }

    private void Observing()
    {
        Dead();
    }

    public void CallEnd()
    {
        Dead();
    }

    #endregion

    private void HearSomething(Vector3 soundPoint)
    {
        // Only IDLE and None react to sounds; a chase, a catch or an earlier sound keeps its
        // target.
        if (chasingState == ChasingState.Catch_Player || chasingState == ChasingState.Move_To_Player || chasingState == ChasingState.Move_To_Hearing_Point)
        {
            return;
        }

        chasingState = ChasingState.Move_To_Hearing_Point;
        transform.LookAt(soundPoint);
        // Kept for the pass test in MoveToHearingPointBehaviour.
        itemPoint = soundPoint;

        animator.SetTrigger(Chase);
        originalAudioSource.Stop();
        originalAudioSource.clip = chasingSoundBank.soundToPlay[Random.Range(0, count_TotalChasingClip)];
        originalAudioSource.Play();

        chasingSpawningCode.PlayScareSound();
    }

    private void OffCandleBehaviour()
    {
        RaycastHit[] hitInfo;
        string candleName = "Candle";

        // Casts a sphere of offCandleRadius from the spirit's position and puts out each hit that
        // is tagged Candle.
        hitInfo = Physics.SphereCastAll(transform.position, offCandleRadius,
            Vector3.up, GameManager.rayCastLayerExceptFlashlight);

        foreach (var hit in hitInfo)
        {
            if (hit.collider.gameObject.CompareTag(candleName))
            {
                hit.collider.gameObject.GetComponent<CandlesBehaviour>().OffFire();
            }
        }
    }

    IEnumerator ChasingLifeTime()
    {
        yield return new WaitForSeconds(lifeTime);
        EndOfTask();
    }

    /// <summary>
    /// IDLE waits for a trigger, the three moving states run in FixedUpdate, and None is inactive.
    /// </summary>
    public enum ChasingState
    {
        IDLE,
        Move_To_Player,
        Catch_Player,
        Move_To_Hearing_Point,
        None
    }
}
