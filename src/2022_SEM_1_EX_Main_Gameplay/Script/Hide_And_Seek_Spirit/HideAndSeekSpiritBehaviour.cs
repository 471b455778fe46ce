/*
 * Drives the hide-and-seek spirit as a state machine that FixedUpdate steps forward. After
 * Initialize it idles in view, then runs on its NavMeshAgent to a random child of
 * MovingPointGroup, hides there in IDLE and slowly turns. If the player views it in camera phone
 * mode, or touches it outside camera mode, it runs to another spot. A touch in camera mode enters
 * Player_Touch; a successful tap then moves it to Object_Save, plays the save dialogue and, after
 * a fixed delay, spawns the sister model and parks the spirit through EndOfTask. Sounds, animator
 * parameters and render layers follow these state changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

[AddComponentMenu("Project/Spirit/Hide and Seek Spirit/Hide And Seek Spirit Script")]
public class HideAndSeekSpiritBehaviour : MonoBehaviour
{
    public GameObject objectPool;

    private SpiritSpecialBehaviour.ActionTappingScript ATS;
    private SpiritSpecialBehaviour.ForcePlayerToLookScript forcePlayerLookScript;
    private SpiritSpecialBehaviour.SpiritSightDetectionScript spiritView;

    [Header("Hide N Seek Spirit Section")]
    public GameObject MovingPointGroup;
    public float playerEnterWaitTime = 6f;
    public List<AudioClip> jingleSoundClip = new List<AudioClip>();
    public List<AudioClip> IDLE_SoundClip = new List<AudioClip>();

    [Header("State")]
    [SerializeField]
    private HideAndSeekState HNSState = HideAndSeekState.Starting;

    [Header("Starting Infor")]
    [SerializeField]
    private float startingIDLEDurationBeforeMove = 3f;

    [Header("Footstep Audio Source")]
    public AudioSource footStepAudioComponent;

    [Header("Jingle Sound")]
    public AudioSource jingleAudioSource;

    [Header("IDLE Sound")]
    public AudioSource IDLEAudioSource;

    [Header("Sister Model Object")]
    public GameObject[] sisterModelObject;

    [Header("Spirit Renderer")]
    public List<GameObject> layerChangeTarget = new List<GameObject>();

    /// <summary>
    /// Signed degrees per second for the idle turn; RotateBehaviour only ever flips its sign.
    /// </summary>
    private float rotateSpeed = 10f;
    private bool generateAngle = true;
    private float desireAngle;
    private float rotationCounter;
    private Vector3 movingPosition = new Vector3();
    /// <summary>
    /// Handle of the running stay countdown, kept so the touch, tap and exit paths can stop it;
    /// null when no countdown is running.
    /// </summary>
    private IEnumerator coroutineIE;

    [Header("Animator")]
    public Animator ghostAnimator;
    public int totalIDLEType = 4;
    private float animationType;
    private int direction = Animator.StringToHash("direction");
    private int moveSpeed = Animator.StringToHash("moveSpeed");
    private int idleType = Animator.StringToHash("idleType");
    private int IDLE = Animator.StringToHash("IDLE");

    private NavMeshAgent navMeshAgent;
    private NavMeshPath navPath;

    private bool disableHNSAllBehaviour = false;
    /// <summary>
    /// Limits the near-player dialogue to once per hiding spot; it is cleared when the spirit
    /// reaches a new spot.
    /// </summary>
    private bool playerNearDialoguePlayed = false;

    private void Awake()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        ATS = GetComponent<SpiritSpecialBehaviour.ActionTappingScript>();
        forcePlayerLookScript = GetComponent<SpiritSpecialBehaviour.ForcePlayerToLookScript>();
        spiritView = GetComponentInChildren<SpiritSpecialBehaviour.SpiritSightDetectionScript>();
    }

    private void FixedUpdate()
    {
        if (disableHNSAllBehaviour)
            return;

        UpdateAnimation();

        switch (HNSState)
        {
            case HideAndSeekState.IDLE:
                IDLEBehaviour();
                break;
            case HideAndSeekState.Player_Touch:
                PlayerTouchBehaviour();
                break;
            case HideAndSeekState.Start_To_Move:
                StartToMoveBehaviour();
                break;
            case HideAndSeekState.Object_Save:
                break;
            default:
                break;
        }
    }

    private void UpdateAnimation()
    {
        // Velocity in the spirit's local space: z is forward speed, and x is sideways speed, which
        // is sent negated as the direction value.
        Vector3 axisSpeed = transform.InverseTransformDirection(navMeshAgent.velocity);
        ghostAnimator.SetFloat(moveSpeed, axisSpeed.z);
        ghostAnimator.SetFloat(direction, -axisSpeed.x);
    }

    public enum HideAndSeekState
    {
        IDLE, Start_To_Move, Player_Touch, Object_Save, Starting
    }

    /// <summary>
    /// Places the spirit at the given pose with its agent stopped and sets the Starting state. Warp
    /// moves the agent itself, since setting transform.position alone does not relocate an enabled
    /// agent. StartingIDLE then keeps the spirit visible for startingIDLEDurationBeforeMove seconds
    /// before its first run.
    /// </summary>
    public void Initialize(Vector3 spawnPosition, Quaternion spawnRotation)
    {
        transform.position = spawnPosition;
        transform.rotation = spawnRotation;
        navMeshAgent.enabled = true;
        navMeshAgent.Warp(spawnPosition);
        navMeshAgent.isStopped = true;
        gameObject.SetActive(true);

        HNSState = HideAndSeekState.Starting;

        generateAngle = true;
        StartCoroutine(StartingIDLE());

        ghostAnimator.SetFloat(idleType, 3);
        ghostAnimator.SetTrigger(IDLE);
        PlayIDLESound();
    }

    /// <summary>
    /// Parks the spirit at objectPool, cancels every coroutine including the stay countdown, resets
    /// the turning state, puts it back on the camera-only layer and deactivates it. The restart
    /// flag also re-enables the player's hold-item behaviour.
    /// </summary>
    public void EndOfTask(bool isRestartGame)
    {
        transform.position = objectPool.transform.position;
        StopAllCoroutines();
        coroutineIE = null;

        if (isRestartGame)
            GameManager.playerBehaviourScript.disableHoldItemBehaviour = false;

        desireAngle = 0;
        rotationCounter = 0;
        generateAngle = true;
        disableHNSAllBehaviour = false;
        ChangeLayer(LayerMask.NameToLayer("Camera View Only Layer"));
        gameObject.SetActive(false);
    }

    private void IDLEBehaviour()
    {
        RotateBehaviour();

        // Fires once per hide, only when the sight script reports the player in range and the two
        // are within one unit of each other in height.
        if (!playerNearDialoguePlayed && spiritView.playerInRange && IsSameLevelWithPlayer())
        {
            playerNearDialoguePlayed = true;
            if (MainGameplayScriptedSetting.instance != null)
                MainGameplayScriptedSetting.instance.PlayHNSNearPlayerDialogue();
        }

        if (DetectPlayer())
            MoveAndFindPosition();
    }

    private void RotateBehaviour()
    {
        if (generateAngle)
        {
            // Integer Random.Range gives a target of -180 to 179 degrees, and the sign of that
            // target picks the turn direction.
            desireAngle = Random.Range(-180, 180);
            generateAngle = false;

            rotateSpeed = desireAngle >= 0 ? Mathf.Abs(rotateSpeed) : -Mathf.Abs(rotateSpeed);
        }
        else if (rotationCounter <= Mathf.Abs(desireAngle))
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step. Example: with desireAngle -90,
            // speed 10 and a 0.02 s step, the spirit turns -0.2 degrees per step. About 450 steps
            // (9 s) pass before the counter exceeds 90, and a new angle is drawn on the following
            // step.
            float currentSpeed = rotateSpeed * Time.deltaTime;
            transform.Rotate(new Vector3(0, currentSpeed, 0));
            rotationCounter += Mathf.Abs(currentSpeed);
        }
        else
        {
            generateAngle = true;
            rotationCounter = 0;
        }
    }

    private bool DetectPlayer()
    {
        // Being in the sight cone is not enough; the player must also hold the phone in camera
        // mode.
        if (spiritView.playerInSight &&
            GameManager.playerBehaviourScript.phoneModeStat == PlayerBehaviorScript.PhoneModeStat.Camera)
            return true;
        return false;
    }

    private void MoveAndFindPosition()
    {
        HNSState = HideAndSeekState.Start_To_Move;
        movingPosition = FindTargetPosition();
        navMeshAgent.SetDestination(movingPosition);
        navMeshAgent.isStopped = false;

        PlayJingleSound();
    }

    private Vector3 FindTargetPosition()
    {
        Vector3 targetPos;
        // Redraws until the point is more than 1 unit from the spirit, so it never picks the spot
        // it stands on; MovingPointGroup needs at least one child beyond that distance for the
        // loop to finish.
        do
        {
            targetPos = MovingPointGroup.transform.GetChild(Random.Range(0, MovingPointGroup.transform.childCount)).position;
        }
        while (Vector3.Distance(transform.position, targetPos) <= 1.0f);
        return targetPos;
    }

    private void StartToMoveBehaviour()
    {
        if (IsNearToMovingTarget())
        {
            rotationCounter = 0;
            generateAngle = true;

            HNSState = HideAndSeekState.IDLE;
            RandomAnimationState();
            PlayIDLESound();
            playerNearDialoguePlayed = false;
            if (MainGameplayScriptedSetting.instance != null)
                MainGameplayScriptedSetting.instance.PlayHNSHidedDialogue();
        }
    }

    private bool IsNearToMovingTarget()
    {
        // Right after SetDestination the path may still be computing and remainingDistance is not
        // yet meaningful, so arrival is only judged once pathPending is false.
        if (navMeshAgent.pathPending)
            return false;
        if (navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance)
            return true;
        return false;
    }

    private void RandomAnimationState()
    {
        // Float Random.Range includes both ends. With totalIDLEType 4, a draw of 2.6 rounds to 3,
        // and the result runs from 0 to 4, with 0 and 4 about half as likely as the middle values.
        animationType = Random.Range(0f, totalIDLEType);
        animationType = Mathf.Round(animationType);
        if (animationType > totalIDLEType)
            animationType = totalIDLEType;

        if (ghostAnimator != null)
            ghostAnimator.SetFloat(idleType, animationType);
        else
            Debug.LogError("Hide and seek spirit: No animator detected, please drag in");
    }

    private void PlayerTouchBehaviour()
    {
        // Once the tap succeeds, the stay countdown is cancelled so it cannot send the spirit
        // running. Tapping and forced looking are then turned off, and the game switches to its
        // escape state before the save sequence starts.
        if (ATS.tapStatus == SpiritSpecialBehaviour.ActionTappingScript.TapStatus.Success)
        {
            if (coroutineIE != null)
            {
                StopCoroutine(coroutineIE);
                coroutineIE = null;
            }

            ATS.enabled = forcePlayerLookScript.enabled = false;
            HNSState = HideAndSeekState.Object_Save;
            GameManager.GMSelf.SwitchEscapeState();
            GameManager.GMSelf.ShowCatchGuide(false);
            SaveBehaviour();
        }
    }

    private void SaveBehaviour()
    {
        if (MainGameplayScriptedSetting.instance != null)
            MainGameplayScriptedSetting.instance.PlayHNSSaveByPlayerDialogue();
        StartCoroutine(CountdownBeforeSwitchModel());
    }

    /// <summary>
    /// Player control is off for the 7.5 s the save plays. Afterwards control returns, the sister
    /// model spawns, and EndOfTask(false) parks the spirit without touching the hold-item
    /// behaviour.
    /// </summary>
    private IEnumerator CountdownBeforeSwitchModel()
    {
        GameManager.playerBehaviourScript.SetPlayerControl(false);
        yield return new WaitForSeconds(7.5f);

        GameManager.playerBehaviourScript.SetPlayerControl(true);
        GameManager.GMSelf.SpawnSisterModel();
        EndOfTask(false);
    }

    private void OnTriggerEnter(Collider colli)
    {
        // Interactable objects the spirit brushes past while running get a SpiritPassing message;
        // this check comes before the IDLE guard, so it also works while the spirit is moving.
        AssetTag assetTag = colli.gameObject.GetComponent<AssetTag>();
        if (assetTag != null && assetTag.isInteractObject)
        {
            if (HNSState == HideAndSeekState.Start_To_Move)
            {
                colli.gameObject.SendMessage("SpiritPassing");
            }
        }

        if (HNSState != HideAndSeekState.IDLE)
            return;

        // In camera mode a touch catches the spirit: it enters Player_Touch, enables tapping and
        // forced looking, shows the catch guide and switches to the Default layer. Outside camera
        // mode the touch just makes it run to another spot.
        if (colli.gameObject == GameManager.playerObject && HNSState == HideAndSeekState.IDLE)
        {
            if (GameManager.playerBehaviourScript.phoneModeStat == PlayerBehaviorScript.PhoneModeStat.Camera)
            {
                HNSState = HideAndSeekState.Player_Touch;
                ATS.enabled = forcePlayerLookScript.enabled = true;
                if (coroutineIE != null)
                    StopCoroutine(coroutineIE);
                coroutineIE = null;
                GameManager.GMSelf.ShowCatchGuide(true);
                ChangeLayer(LayerMask.NameToLayer("Default"));
            }
            else
                MoveAndFindPosition();
        }
    }

    private void ChangeLayer(int layerNum)
    {
        foreach (GameObject target in layerChangeTarget)
        {
            target.layer = layerNum;
        }
    }

    /// <summary>
    /// Starts the stay countdown unless the spirit is already running; after playerEnterWaitTime
    /// the countdown sends it off and disables tapping and forced looking.
    /// </summary>
    private void CheckPlayerStay()
    {
        if (HNSState != HideAndSeekState.Start_To_Move)
        {
            coroutineIE = EnterStayCountDown();
            StartCoroutine(coroutineIE);
        }
    }

    private void CheckPlayerExit()
    {
        if (coroutineIE != null && HNSState != HideAndSeekState.Start_To_Move)
            StopCoroutine(coroutineIE);
    }

    private void PlayFootStepRunSound()
    {
        footStepAudioComponent.PlayOneShot(footStepAudioComponent.clip);
    }

    private void PlayJingleSound()
    {
        if (jingleSoundClip != null)
            jingleAudioSource.PlayOneShot(jingleSoundClip[Random.Range(0, jingleSoundClip.Count)]);
    }

    private void PlayIDLESound()
    {
        IDLEAudioSource.Stop();
        IDLEAudioSource.clip = IDLE_SoundClip[Random.Range(0, IDLE_SoundClip.Count)];
        IDLEAudioSource.Play();
    }

    private IEnumerator EnterStayCountDown()
    {
        yield return new WaitForSeconds(playerEnterWaitTime);
        MoveAndFindPosition();
        ATS.enabled = false;
        forcePlayerLookScript.enabled = false;
        coroutineIE = null;
    }

    /// <summary>
    /// During the opening pause the spirit is on the Default layer; it moves to the camera-only
    /// layer just before its first run.
    /// </summary>
    private IEnumerator StartingIDLE()
    {
        ChangeLayer(LayerMask.NameToLayer("Default"));
        yield return new WaitForSeconds(startingIDLEDurationBeforeMove);
        ChangeLayer(LayerMask.NameToLayer("Camera View Only Layer"));
        MoveAndFindPosition();
    }

    private bool IsSameLevelWithPlayer()
    {
        bool isSameLevel = false;
        float spiritY = transform.position.y;
        float playerY = GameManager.playerObject.transform.position.y;
        // The band is inclusive and spans one unit either way: a spirit at y 2 matches a player
        // anywhere from y 1 to y 3.
        if (spiritY + 1f >= playerY &&
            spiritY - 1f <= playerY)
            isSameLevel = true;
        return isSameLevel;
    }
}
