/*
 * Drives the first-person player's body Animator and the hand-held phone's Animator from input and
 * controller state, and keeps camera field of view, capsule collider size and audio mixer
 * snapshots in step with them. Update skips everything while GameManager.PauseGame is set;
 * otherwise it handles phone mode input first, then the movement parameters, sprint, crouch and
 * obstacle jumps. FixedUpdate eases the FOV, copies collider size from animator curves and picks
 * the breathing snapshot. The flags actionIsDoing and requireAdjsutFOV, plus targetFOV, tie these
 * steps together: a successful jump raycast sets actionIsDoing and locks physics until
 * DisableRootMotion clears it, and sprint and crouch set the FOV target that CameraFOVControl
 * eases toward. Phone modes call into PBS and then fire a trigger on the phone Animator, gated by
 * the PhoneFunction flags.
 */
using UnityStandardAssets.Characters.FirstPerson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;
using System.Collections;
using System;
using UnityEngine.VR;

[AddComponentMenu("Project/Player/Animation/Player Animation")]
public class PlayerAnimation : MonoBehaviour {
    /// <summary>
    /// Both Animators are resolved in Awake, so any public method that touches them relies on Awake
    /// having run first.
    /// </summary>
    private Animator anim;
    private Animator phoneAnimator;
    private RigidbodyFirstPersonController fpsController;
    private PlayerBehaviorScript PBS;
    private PlayerStatusScript playerStatusScript;
    private CapsuleCollider capsuleCollider;
    private Rigidbody rigidBody;
    [HideInInspector]
    public IKScript ikScript;

    /// <summary>
    /// Copied from the hit ActionTag in RayCastActionCollider, read once by the switch in
    /// DetectJump and then set back to Nothing, so an old type never fires a second trigger.
    /// </summary>
    private ActionTag.JumpType jumpType = ActionTag.JumpType.Nothing;

    /// <summary>
    /// actionIsDoing is set only by a tagged jump raycast and cleared only by DisableRootMotion;
    /// while it is true, on-air, rotation, sprint and jump handling are skipped.
    /// exitCrouchAfterRaycastClear remembers a crouch release that was blocked overhead.
    /// requireAdjsutFOV chooses whether CameraFOVControl eases to targetFOV or back to the original
    /// value.
    /// </summary>
    bool actionIsDoing, exitCrouchAfterRaycastClear, requireAdjsutFOV;
    /// <summary>
    /// originalFOV_Value is captured once in Start, after any VR override, and is the base that
    /// both offsets are added to.
    /// </summary>
    private float targetFOV, originalFOV_Value;
    Camera playerCamera;
    /// <summary>
    /// SetBreathAndAmbientSound maps these to weight slots Light 0, Heavy 1, Standard 2, so
    /// ambientSnapshots is read in that order.
    /// </summary>
    public enum BreathAndAmbientSound { Light, Standard, Heavy }

    #region Animation Float & Bool
    /// <summary>
    /// Hashes are computed once per instance so the per-frame Set and Get calls avoid string
    /// lookups; each string must match an Animator parameter name exactly, spaces included.
    /// </summary>
    private int Sprint = Animator.StringToHash("Sprint");
    private int Walk = Animator.StringToHash("Walk");
    private int Horizontal = Animator.StringToHash("Horizontal");
    private int Crouch = Animator.StringToHash("Crouch");
    private int Crawl = Animator.StringToHash("Crawl");
    private int JumpHigh = Animator.StringToHash("JumpHigh");
    private int JumpMedium = Animator.StringToHash("JumpMedium");
    private int JumpOver = Animator.StringToHash("JumpOver");
    private int IDLE = Animator.StringToHash("IDLE");
    /// <summary>
    /// ColliderControl multiplies this curve by 10 for the capsule height, while the radius curve
    /// is copied unchanged.
    /// </summary>
    private int playerCollider = Animator.StringToHash("playerCollider");
    private int playerColliderRadius = Animator.StringToHash("playerColliderRadius");
    private int Dead = Animator.StringToHash("Dead");
    private int Push = Animator.StringToHash("Push");
    private int GetHit = Animator.StringToHash("GetHit");
    private int mouseX = Animator.StringToHash("MouseX");
    private int OnAir = Animator.StringToHash("On Air");
    /// <summary>
    /// RayCastActionCollider writes 1.3 here when the player is running and 1 otherwise.
    /// </summary>
    private int jumpAnimationSpeed = Animator.StringToHash("Jump Animation Speed");
    private int animatorFlashLightMode = Animator.StringToHash("Flash Light Mode");
    private int animatorCameraMode = Animator.StringToHash("Camera Mode");
    private int animatorRecordingMode = Animator.StringToHash("Recording Mode");
    private int animatorPhoneMemoryMode = Animator.StringToHash("PhoneMemoryMode");
    private int animatorGalleryMode = Animator.StringToHash("Gallery Mode");
    private int animatorHidePhone = Animator.StringToHash("Hide Phone");
    private int animatorPhoneComeIn = Animator.StringToHash("PhoneComeIn");
    private int animatorPhoneDisable = Animator.StringToHash("PhoneDisable");
    private int interaction_PushButton = Animator.StringToHash("Interact Button");
    private int interaction_Pickup = Animator.StringToHash("Interact Pickup");
    #endregion

    #region Player Breathing Sound
    [Header("Player Breathing")]
    public AudioMixer playerBreathingMixer;
    /// <summary>
    /// Two entries are used: index 0 for heavy breathing when stamina is at or below half, index 1
    /// for light breathing otherwise; the two times are transition lengths in seconds.
    /// </summary>
    public AudioMixerSnapshot[] breathingSnapshots;
    [Space(2)]
    public float timeToHeavyBreath = 2f;
    public float timeToLightBreath = 5f;
    #endregion

    #region Ambient Sound
    [Header("Ambient Mixer")]
    public AudioMixer ambientMixer;
    /// <summary>
    /// Indexed Light, Heavy, Standard; every ambient transition in SetBreathAndAmbientSound takes
    /// timeToLoudAmbient seconds.
    /// </summary>
    public AudioMixerSnapshot[] ambientSnapshots;
    [Space(2)]
    public float timeToStandardAmbient = 5f;
    public float timeToLoudAmbient = 2f;
    #endregion

    #region FOV Offset
    [Header("FOV Data")]
    public float FOVAdjustingSpeed;
    /// <summary>
    /// The offsets are added to the base FOV once in Start, so changing them later has no effect;
    /// with a base of 60 and a sprint offset of 10 the sprint target is 70.
    /// </summary>
    public float FOV_Offset_Crouch;
    public float FOV_Offset_Sprint;
    [HeaderAttribute("VR FOV")]
    public float VR_FOV = 100f;
    private float FOV_ValueForCrouch;
    private float FOV_ValueForSprint;
    #endregion

    #region For Phone
    [Header("For Phone")]
    public PhoneFunction phoneFunction;
    public Texture nineSideGramTargetTexture;
    public Texture cameraTexture;
    [HideInInspector]
    public PlayerBehaviorScript.PhoneModeStat lastMode;
    #endregion

    #region Variables For Interaction
    [Header("Capsule")]
    public float defaultRadius = 2;
    public float defaultHeight = 4;
    [Header("Interaction")]
    public float int_PushButtonAnimationDuration = 2f;
    public float int_PickupItemAnimationDuration = 2f;
    public GameObject lightColliderObject;
    /// <summary>
    /// Handle of the running interaction timer, kept so a new interaction can stop the old one; the
    /// coroutine sets it back to null when it finishes.
    /// </summary>
    IEnumerator interactionCoroutine;
    #endregion

    #region Animation Reflect To UI
    [Header("Jumping")]
    [SerializeField]
    private AudioClip jumpingAudioClip;
    [SerializeField]
    private AudioClip landingAudioClip;
    #endregion

    #region Particular Use
    [HideInInspector]
    public bool disablePhone;

    #endregion

    /// <summary>
    /// Velocity state that Mathf.SmoothDamp needs between frames for the Horizontal parameter.
    /// </summary>
    private float refHori;
    void Awake() {
        fpsController = GetComponent<RigidbodyFirstPersonController>();
        PBS = GetComponent<PlayerBehaviorScript>();
        playerStatusScript = GetComponent<PlayerStatusScript>();
        capsuleCollider = GetComponent<CapsuleCollider>();
        rigidBody = GetComponent<Rigidbody>();
        ikScript = GetComponent<IKScript>();

        anim = GetComponent<Animator>();
        // PBS and its phoneObject must already be set when this runs, or this line throws.
        phoneAnimator = PBS.phoneObject.GetComponent<Animator>();
    }

    void Start() {
        playerCamera = Camera.main;
        // The VR override happens before the base value is read, so in VR the base FOV becomes
        // VR_FOV.
        if (VRDevice.isPresent && VRSettings.enabled) {
            playerCamera.fieldOfView = VR_FOV;
        }
        originalFOV_Value = playerCamera.fieldOfView;

        FOV_ValueForSprint = originalFOV_Value + FOV_Offset_Sprint;
        FOV_ValueForCrouch = originalFOV_Value + FOV_Offset_Crouch;
    }

    void Update() {
        if (GameManager.PauseGame) {
            return;
        }
        // Phone handling runs before movement, so its sprint check reads the Sprint bool left by
        // the previous frame's DetectSprint.
        PhoneObjectBehavior();
        PlayerBehaviour();

    }

    /// <summary>
    /// Not gated by GameManager.PauseGame here, unlike Update.
    /// </summary>
    private void FixedUpdate() {
        CameraFOVControl();
        ColliderControl();
        BreathingSoundControl();
    }

    void CameraFOVControl() {
        if (VRDevice.isPresent && VRSettings.enabled) {
            return;
        }
        if (requireAdjsutFOV) {
            // With FOVAdjustingSpeed 10 and a fixed step of 0.02, this factor is 0.01 per step,
            // while the return branch below uses 0.2.
            playerCamera.fieldOfView = Mathf.Lerp(playerCamera.fieldOfView, targetFOV, (FOVAdjustingSpeed * Time.fixedDeltaTime) / 20f);
        }
        else {
            playerCamera.fieldOfView = Mathf.Lerp(playerCamera.fieldOfView, originalFOV_Value, FOVAdjustingSpeed * Time.fixedDeltaTime);
        }
    }

    void ColliderControl() {
        // Writes only when the value differs, so the collider is not reset every step; a curve
        // value of 0.4 gives a height of 4.
        if (capsuleCollider.height != anim.GetFloat(playerCollider) * 10) {
            capsuleCollider.height = anim.GetFloat(playerCollider) * 10;
        }
        if (capsuleCollider.radius != anim.GetFloat(playerColliderRadius)) {
            capsuleCollider.radius = anim.GetFloat(playerColliderRadius);
        }
    }

    void PlayerBehaviour() {
        // Movement parameters update only while the controller is enabled and the player is not
        // caught.
        if (fpsController.enabled && !PBS.playerGetCatch) {
            DetectOnAir();
            WalkingBehavior();
            DetectSprint();
            DetectCrouch();
            DetectJump();
        }
        // Called even when movement is blocked, because CharacterRotation zeroes MouseX in that
        // case.
        CharacterRotation();
    }

    void DetectOnAir() {
        if (!actionIsDoing) {
            // Left alone during an action, so the kinematic body used while jumping does not flip
            // the on-air state.
            anim.SetBool(OnAir, !fpsController.m_IsGrounded);
        }
    }

    void CharacterRotation() {
        if (actionIsDoing) {
            return;
        }
        if (fpsController.enabled && !PBS.playerGetCatch) {
            float lastValue = anim.GetFloat(mouseX);
            float targetValue = Input.GetAxis("Mouse X");
            // The factor is 2 times the frame time, so with last 0, mouse 3 and a 0.02 second
            // frame the value moves to 0.12 before clamping to the range -1 to 1.
            float LerpValue = Mathf.Lerp(lastValue, targetValue, 2f * Time.deltaTime);
            LerpValue = Mathf.Clamp(LerpValue, -1f, 1f);
            anim.SetFloat(mouseX, LerpValue);
        }
        else {
            anim.SetFloat(mouseX, 0);
        }
    }

    void WalkingBehavior() {
        if (!PBS.disableWalkingAnimation) {
            // Animator damping with dampTime 1 and a deltaTime scaled by 10 smooths Walk over
            // roughly a tenth of a second; Horizontal uses SmoothDamp with 0.15 seconds instead.
            anim.SetFloat(Walk, Input.GetAxis("Vertical"), 1f, Time.deltaTime * 10);
            float refValue = Mathf.SmoothDamp(anim.GetFloat(Horizontal), Input.GetAxis("Horizontal"), ref refHori, 0.15f);
            anim.SetFloat(Horizontal, refValue);
        }
        else {
            // During an action the walk values are kept, so they are not zeroed in the middle of a
            // jump.
            if (!actionIsDoing) {
                anim.SetFloat(Walk, 0f);
                anim.SetFloat(Horizontal, 0f);
            }
        }
    }

    void DetectSprint() {
        if (PBS.playerGetCatch || actionIsDoing || PBS.run_Disable || PBS.run_braveryLowDisableRun)
            return;

        // The two checks are not exclusive: running with no forward input runs both blocks in one
        // frame, and the second undoes the first, so Sprint stays true only when running with
        // forward input.
        if (fpsController.movementSettings.Running) {
            // Sprinting forces the phone back to flashlight unless it is already in flashlight or
            // no mode.
            if (PBS.phoneModeStat != PlayerBehaviorScript.PhoneModeStat.Flash_Light && PBS.phoneModeStat != PlayerBehaviorScript.PhoneModeStat.No_Mode) {
                FlashLightMode();
            }

            anim.SetBool(Sprint, true);

            targetFOV = FOV_ValueForSprint;
            SetBreathAndAmbientSound(BreathAndAmbientSound.Heavy);

            requireAdjsutFOV = true;
        }

        if (!fpsController.movementSettings.Running || Input.GetAxis("Vertical") <= 0f) {
            anim.SetBool(Sprint, false);
            // crouching, DetectCrouch sets the ambient: no transition back and forth each frame
            if (!anim.GetBool(Crouch)) {
                SetBreathAndAmbientSound(BreathAndAmbientSound.Standard);
            }
            requireAdjsutFOV = false;
        }
    }

    /// <summary>
    /// Public path to the same state the not-running branch of DetectSprint sets, without the
    /// crouch check.
    /// </summary>
    public void ResetSprintStatus() {
        anim.SetBool(Sprint, false);
        SetBreathAndAmbientSound(BreathAndAmbientSound.Standard);
        requireAdjsutFOV = false;
    }

    public bool IsPlayerSprint() {
        return anim.GetBool(Sprint);
    }

    void DetectCrouch() {
        // A crouching player who moves gets standard ambient and normal FOV; one who stands still
        // gets light ambient and the crouch FOV.
        if (RIKInputManager.IsPlayerCouch()) {
            anim.SetBool(Crouch, true);
            if (Mathf.Abs(Input.GetAxis("Vertical")) >= 0.1f) {
                SetBreathAndAmbientSound(BreathAndAmbientSound.Standard);
                requireAdjsutFOV = false;
            }
            else {
                targetFOV = FOV_ValueForCrouch;
                requireAdjsutFOV = true;
                SetBreathAndAmbientSound(BreathAndAmbientSound.Light);
            }
        }

        if (RIKInputManager.IsPlayerCouchRelease()) {

            // The ray starts one unit above the transform and checks two units up, so with feet at
            // y 0 anything on PBS.rayCastLayer between y 1 and y 3 keeps the player crouched.
            Ray rayToTest = new Ray(transform.position + Vector3.up, Vector3.up);
            RaycastHit hit;
            if (!Physics.Raycast(rayToTest, out hit, 2.0f, PBS.rayCastLayer)) {
                anim.SetBool(Crouch, false);
                requireAdjsutFOV = false;
                SetBreathAndAmbientSound(BreathAndAmbientSound.Standard);
            }
            else {
                // A blocked release is not dropped: the check below repeats every frame until the
                // space overhead is clear.
                exitCrouchAfterRaycastClear = true;
            }
        }

        if (exitCrouchAfterRaycastClear) {
            Ray rayToTest = new Ray(transform.position + Vector3.up, Vector3.up);
            RaycastHit hit;
            if (!Physics.Raycast(rayToTest, out hit, 2.0f, PBS.rayCastLayer)) {
                exitCrouchAfterRaycastClear = false;

                anim.SetBool(Crouch, false);
                requireAdjsutFOV = false;
                SetBreathAndAmbientSound(BreathAndAmbientSound.Standard);
            }
        }
    }

    public bool GetPlayerIsCrouching() {
        // Reads the same parameter as the Crouch hash, by string.
        return anim.GetBool("Crouch");
    }

    void DetectJump() {
        // Jumps are only considered while the left-click behaviour is Empty.
        if (PBS.leftClickBeahviour != PlayerBehaviorScript.LeftClickBehaviour.Empty) {
            return;
        }

        // GetButton is true for every frame the key is held, so holding Space retries the raycast
        // until an action starts.
        if (Input.GetButton("Jump")) { //If Space is pressed
            if (actionIsDoing) {
                return;
            }

            ActionTag actionTag;
            if (!isJumpClipPlaying()) {
                if (RayCastActionCollider(out actionTag)) { //Raycast to see if player is facing an object which is able to jump over
                    // Resets walk, sprint, mouse and ambient before the trigger so the jump clip
                    // starts from idle values.
                    AnimationResetDefaultNoAffectFlashlight();
                    switch (jumpType) {
                        case ActionTag.JumpType.JumpHigh:
                            anim.SetTrigger(JumpHigh);
                            // Each type has its own match window in normalized clip time, for
                            // example 0.025 to 0.71 on the right foot for the high jump.
                            StartCoroutine(MatchTargetCoroutine(actionTag, AvatarTarget.RightFoot, 0.025f, 0.71f));
                            break;
                        case ActionTag.JumpType.JumpMedium:
                            anim.SetTrigger(JumpMedium);
                            StartCoroutine(MatchTargetCoroutine(actionTag, AvatarTarget.LeftFoot, 0.043f, 0.786f));
                            break;
                        case ActionTag.JumpType.CrossOver:
                            anim.SetTrigger(JumpOver);
                            StartCoroutine(MatchTargetCoroutine(actionTag, AvatarTarget.RightFoot, 0.35f, 0.400f));
                            break;
                    }

                    jumpType = ActionTag.JumpType.Nothing;
                }
            }
        }
    }

    IEnumerator MatchTargetCoroutine(ActionTag actionTag, AvatarTarget avatarTarget, float startTime, float endTime) {
        // The normalized start value is also used as a delay in seconds plus 0.1, so the high jump
        // waits 0.125 seconds before matching begins.
        yield return new WaitForSeconds(startTime + 0.1f);
        // Runs until layer 0's current state passes endTime; the yield comes first, so each
        // MatchTarget call uses the state of the following frame.
        while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < endTime) {
            yield return null;

            anim.MatchTarget(actionTag.targetPoint.position, actionTag.targetPoint.rotation, avatarTarget,
                 new MatchTargetWeightMask(new Vector3(1f, 1f, 1f), 0f),
                 startTime, endTime);
        }
    }

    /// <summary>
    /// Stays true from the jump raycast until DisableRootMotion, not only while a clip plays.
    /// </summary>
    public bool isJumpAnimationOnGoing() {
        return actionIsDoing;
    }

    void DetectCrawl() {
        // Toggles Crawl on each press; entering crawl clears the phone mode and fires its No Mode
        // trigger, and leaving it restores the flashlight.
        if (Input.GetButtonDown("Crawl")) {
            anim.SetBool("Crawl", !anim.GetBool("Crawl"));
            if (anim.GetBool("Crawl")) {
                PBS.NoMode();
                phoneAnimator.SetTrigger("No Mode");
            }
            else {
                FlashLightMode();
            }
        }
    }

    /// <summary>
    /// Reverses the lock that RayCastActionCollider and EnableRootMotion apply, and it is the only
    /// place that clears actionIsDoing, so until it is called jumps and sprint stay blocked.
    /// </summary>
    public void DisableRootMotion() {
        fpsController.LockControlExceptMouse(false);
        rigidBody.isKinematic = false;
        rigidBody.WakeUp();
        rigidBody.detectCollisions = true;
        capsuleCollider.enabled = true;
        anim.applyRootMotion = false;
        actionIsDoing = false;
    }

    /// <summary>
    /// Hands movement to the animation and turns collisions off so the clip can carry the body
    /// through the obstacle; it does not change actionIsDoing.
    /// </summary>
    public void EnableRootMotion() {
        anim.applyRootMotion = true;
        capsuleCollider.enabled = false;
        rigidBody.detectCollisions = false;
    }

    public void PlayJumpSound() {
        PBS.playerAlertAudioSource.PlayOneShot(jumpingAudioClip);
    }

    public void PlayLandSound() {
        PBS.playerAlertAudioSource.PlayOneShot(landingAudioClip);
    }

    /// <summary>
    /// Checks only the current state on layer 0, so these strings must match the state names in the
    /// Animator.
    /// </summary>
    bool isJumpClipPlaying() {
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("Jump Down - Medium")) {
            return true;
        }
        else if (anim.GetCurrentAnimatorStateInfo(0).IsName("Jump Down - High")) {
            return true;
        }
        else if (anim.GetCurrentAnimatorStateInfo(0).IsName("Jump Over")) {
            return true;
        }
        else if (anim.GetCurrentAnimatorStateInfo(0).IsName("Climb Up - Medium")) {
            return true;
        }
        else if (anim.GetCurrentAnimatorStateInfo(0).IsName("Jump Up - High")) {
            return true;
        }
        return false;
    }

    bool RayCastActionCollider(out ActionTag actionTager) {
        if (!actionIsDoing) {
            // The ray reaches one unit from the camera along its forward axis and only hits
            // colliders on PBS.raycast_JumpLayerMask.
            Ray clickRay = new Ray(playerCamera.transform.position, playerCamera.transform.forward);
            RaycastHit tempHit;
            if (Physics.Raycast(clickRay, out tempHit, 1f, PBS.raycast_JumpLayerMask)) {
                ActionTag tag = tempHit.collider.gameObject.GetComponent<ActionTag>();
                // A hit without an ActionTag is treated as no hit and returns false with a null
                // tag.
                if (tag != null) {
                    actionIsDoing = true;
                    if (fpsController.movementSettings.Running) {
                        anim.SetFloat(jumpAnimationSpeed, 1.3f);
                    }
                    else {
                        anim.SetFloat(jumpAnimationSpeed, 1f);
                    }
                    // Physics is frozen and movement locked before the player is moved, so the
                    // rigidbody does not fight the repositioning.
                    rigidBody.isKinematic = true;
                    rigidBody.Sleep();
                    fpsController.LockControlExceptMouse(true);
                    transform.rotation = tempHit.collider.gameObject.transform.rotation;
                    // Syncs mouse look to the new rotation so the next look update does not turn
                    // the player back.
                    fpsController.mouseLook.UpdateLookRotation(transform, PBS.mainCameraObject.transform);
                    targetFOV = originalFOV_Value;
                    requireAdjsutFOV = false;

                    Vector3 targetPos = tempHit.collider.gameObject.transform.position;
                    // Entry point example: obstacle at x 5, z 10 facing +z, player at y 1,
                    // distance 1.5 gives entry (5, 1, 8.5).
                    Vector3 entryPos = new Vector3(targetPos.x, transform.position.y, targetPos.z);
                    entryPos -= tempHit.collider.gameObject.transform.forward * tag.distanceToPerformAction;
                    transform.position = entryPos;
                    jumpType = tag.jumpType;
                    actionTager = tag;
                    return true;
                }
            }
        }
        actionTager = null;
        return false;
    }

    void PhoneObjectBehavior() {
        // Phone input is ignored while dead, caught, with the phone model inactive, with the
        // camera forced on, or with a left-click behaviour set.
        if (playerStatusScript.playerDead || PBS.playerGetCatch || !PBS.phoneModel.activeInHierarchy || PBS.camera_ForceOn || PBS.leftClickBeahviour != PlayerBehaviorScript.LeftClickBehaviour.Empty) {
            return;
        }

        // Mode changes happen only while not sprinting, not picking an item and not crawling.
        if (!anim.GetBool(Sprint) && !PBS.playerPickItem && ! anim.GetBool(Crawl)) {
            // The flashlight check runs before the disablePhone return, so the flashlight can
            // still be chosen when the other modes are disabled.
            if (RIKInputManager.IsFlashLightMode() && PBS.phoneModeStat != PlayerBehaviorScript.PhoneModeStat.Camera && phoneFunction.flashLight) {
                FlashLightMode();
            }
            if (disablePhone) {
                return;
            }
            if (phoneFunction.camera) {
                // Release is tested before press, so camera mode lasts while Fire2 is held and
                // release returns to lastMode.
                if (RIKInputManager.IsFire2Up()) {
                    PBS.phoneCamera.SetActive(false);
                    switch (lastMode) {
                        case PlayerBehaviorScript.PhoneModeStat.Flash_Light:
                            FlashLightMode();
                            break;
                        case PlayerBehaviorScript.PhoneModeStat.Recording:
                            RecordingMode();
                            break;
                        case PlayerBehaviorScript.PhoneModeStat.Phone_Memory:
                            PhoneMemoryMode();
                            break;
                        case PlayerBehaviorScript.PhoneModeStat.Gallery:
                            GalleryMode();
                            break;
                        case PlayerBehaviorScript.PhoneModeStat.No_Mode:
                            NoMode();
                            break;
                    }
                }
                else if (RIKInputManager.IsFire2Down() && PBS.phoneModeStat != PlayerBehaviorScript.PhoneModeStat.Camera) {
                    lastMode = PBS.phoneModeStat;
                    CameraMode();
                }
            }
            // Recording, memory and gallery are blocked while in camera mode and need their
            // PhoneFunction flag.
            if (RIKInputManager.IsRecordingModeTrigger() && PBS.phoneModeStat != PlayerBehaviorScript.PhoneModeStat.Camera && phoneFunction.listening) {
                RecordingMode();
            }
            if (RIKInputManager.IsPhoneMemoryMOde() && PBS.phoneModeStat != PlayerBehaviorScript.PhoneModeStat.Camera && phoneFunction.storage) {
                PhoneMemoryMode();
            }
            if (RIKInputManager.GalleryMode() && PBS.phoneModeStat != PlayerBehaviorScript.PhoneModeStat.Camera && phoneFunction.gallery) {
                GalleryMode();
            }
        }
    }

    /// <summary>
    /// The cursor is locked and hidden unless the pause menu is open, then PBS changes mode and the
    /// phone Animator gets its trigger.
    /// </summary>
    public void FlashLightMode() {
        PBS.phoneCamera.SetActive(false);
        PBS.SetBlurEffect(false);
        if (!UIScript.pauseMenu) {
            Cursor.lockState = CursorLockMode.None;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        PBS.FlashLightMode();
        phoneAnimator.SetTrigger(animatorFlashLightMode);
    }

    /// <summary>
    /// Same steps as FlashLightMode except for the PBS call; it is used before a jump.
    /// </summary>
    public void FlashLightModeWithNoLightSwitch() {
        PBS.phoneCamera.SetActive(false);
        PBS.SetBlurEffect(false);
        if (!UIScript.pauseMenu) {
            Cursor.lockState = CursorLockMode.None;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        PBS.FlashLightModeNoLightSwitch();
        phoneAnimator.SetTrigger(animatorFlashLightMode);
    }
    /// <summary>
    /// The only mode that turns the phone camera object and the blur effect on.
    /// </summary>
    public void CameraMode() {
        PBS.phoneCamera.SetActive(true);
        PBS.SetBlurEffect(true);
        if (!UIScript.pauseMenu) {
            Cursor.lockState = CursorLockMode.None;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        PBS.CameraMode();
        phoneAnimator.SetTrigger(animatorCameraMode);
    }

    void RecordingMode() {
        PBS.phoneCamera.SetActive(false);
        PBS.SetBlurEffect(false);
        if (!UIScript.pauseMenu) {
            Cursor.lockState = CursorLockMode.None;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        PBS.RecordingMode();
        // Clears the PhoneMemoryMode parameter on the phone Animator before firing the recording
        // trigger.
        phoneAnimator.SetBool(animatorPhoneMemoryMode, false);
        phoneAnimator.SetTrigger(animatorRecordingMode);
    }

    /// <summary>
    /// Stops walking and sends the body to idle, then confines and shows the cursor, unlike the
    /// other modes, which lock and hide it.
    /// </summary>
    void PhoneMemoryMode() {
        PBS.phoneCamera.SetActive(false);
        PBS.SetBlurEffect(false);
        phoneAnimator.SetTrigger(animatorPhoneMemoryMode);
        anim.SetFloat(Walk, 0);
        anim.SetTrigger(IDLE);
        if (!UIScript.pauseMenu) {
            Cursor.lockState = CursorLockMode.None;
            Cursor.lockState = CursorLockMode.Confined;
            Cursor.visible = true;
        }
        PBS.PhoneMemoryMode();
    }

    void GalleryMode() {
        PBS.phoneCamera.SetActive(false);
        PBS.SetBlurEffect(false);
        if (!UIScript.pauseMenu) {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        PBS.GalleryMode();
        phoneAnimator.SetTrigger(animatorGalleryMode);
    }

    /// <summary>
    /// Fires no phone trigger and leaves phoneCamera as it is; DetectCrawl fires the No Mode
    /// trigger itself.
    /// </summary>
    public void NoMode() {
        PBS.SetBlurEffect(false);
        if (!UIScript.pauseMenu) {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        PBS.NoMode();
    }

    /// <summary>
    /// Only triggers the hide animation; the PBS mode is not changed.
    /// </summary>
    public void PhoneHideMode() {
        PBS.SetBlurEffect(false);
        if (!UIScript.pauseMenu) {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        phoneAnimator.SetTrigger(animatorHidePhone);
    }

    public void AnimationResetDefault() {
        FlashLightMode();
        if (!disablePhone) {
            // Layer 1 is the layer SetPlayerRightHandAnimation turns on and off along with the
            // phone.
            anim.SetLayerWeight(1, 1f);
        }
        anim.SetFloat(Walk, 0);
        anim.SetBool(Sprint, false);
        anim.SetTrigger(IDLE);
        anim.SetFloat(mouseX, 0f);
        SetBreathAndAmbientSound(BreathAndAmbientSound.Standard);
        requireAdjsutFOV = false;
    }

    public void AnimationResetDefaultNoAffectFlashlight() {
        FlashLightModeWithNoLightSwitch();
        if (!disablePhone) {
            anim.SetLayerWeight(1, 1f);
        }
        anim.SetFloat(Walk, 0);
        anim.SetBool(Sprint, false);
        anim.SetTrigger(IDLE);
        anim.SetFloat(mouseX, 0f);
        SetBreathAndAmbientSound(BreathAndAmbientSound.Standard);
        requireAdjsutFOV = false;
    }

    /// <summary>
    /// Only ever sets a flag to true; No_Mode, or any other value, changes nothing.
    /// </summary>
    public void EnablePhoneFunction(PlayerBehaviorScript.PhoneModeStat phoneModeToEnable) {
        switch (phoneModeToEnable) {
            case PlayerBehaviorScript.PhoneModeStat.Camera:
                phoneFunction.camera = true;
                break;
            case PlayerBehaviorScript.PhoneModeStat.Flash_Light:
                phoneFunction.flashLight = true;
                break;
            case PlayerBehaviorScript.PhoneModeStat.Gallery:
                phoneFunction.gallery = true;
                break;
            case PlayerBehaviorScript.PhoneModeStat.Phone_Memory:
                phoneFunction.storage = true;
                break;
            case PlayerBehaviorScript.PhoneModeStat.Recording:
                phoneFunction.listening = true;
                break;
        }
    }

    /// <summary>
    /// Its own numbering: 0 camera, 1 flashlight, 2 gallery, 3 storage, 4 listening; any other
    /// number is ignored.
    /// </summary>
    public void EnablePhoneFunction(int phoneModeToEnable) {
        switch (phoneModeToEnable) {
            case 0:
                phoneFunction.camera = true;
                break;
            case 1:
                phoneFunction.flashLight = true;
                break;
            case 2:
                phoneFunction.gallery = true;
                break;
            case 3:
                phoneFunction.storage = true;
                break;
            case 4:
                phoneFunction.listening = true;
                break;
        }
    }

    public void PlayDeadAnimation() {
        ikScript.useHandIK = false;
        // Drops layer 1 to zero weight and turns off hand IK so the death clip plays on the base
        // layer alone.
        anim.SetLayerWeight(1, 0f);
        anim.SetTrigger(Dead);
    }

    public void DeadScene() {
        // Only a demo that has reached its end goes to DemoEndScene; every other case activates
        // the dead scene.
        if (GameManager.GMSelf.demoGame) {
            if (!GameManager.GMSelf.demoEnd) {
                GameManager.GMSelf.ActiveDeadScene();
            }
            else {
                DemoEndScene();
            }
        }
        else {
            GameManager.GMSelf.ActiveDeadScene();
        }
    }

    public void DemoEndScene() {
        // The flag is written before the two second wait, so it is already saved if the scene
        // change never happens.
        PlayerPrefs.SetInt("PrequalDone", 1);
        StartCoroutine(DemoEndSwitchSceneCoroutine());
    }

    IEnumerator DemoEndSwitchSceneCoroutine() {
        // WaitForSeconds uses scaled time, so the scene load waits while Time.timeScale is 0.
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene("Prequal End Loading Scene");
    }

    public void ResetAnimator() {
        // Rebind returns the Animator to its default state and parameter values.
        anim.Rebind();
    }

    public void PushAnimation() {
        anim.SetTrigger(Push);
    }

    public void GetHitAnimation() {
        anim.SetTrigger(GetHit);
    }

    /// <summary>
    /// Starts on Standard; each call sets one slot to 1 and the others to 0.
    /// </summary>
    float[] ambientWeights = { 0, 0, 1 };
    void SetBreathAndAmbientSound(BreathAndAmbientSound breathAndAmbientSoundType) {
        switch (breathAndAmbientSoundType) {
            case BreathAndAmbientSound.Heavy:
                ambientWeights[1] = 1;
                ambientWeights[0] = ambientWeights[2] = 0;
                break;
            case BreathAndAmbientSound.Light:
                ambientWeights[0] = 1;
                ambientWeights[1] = ambientWeights[2] = 0;
                break;
            case BreathAndAmbientSound.Standard:
                ambientWeights[2] = 1;
                ambientWeights[0] = ambientWeights[1] = 0;
                break;
        }
        // It does not compare with the current weights, so every call starts a transition,
        // including the per-frame calls from DetectSprint and DetectCrouch.
        ambientMixer.TransitionToSnapshots(ambientSnapshots, ambientWeights, timeToLoudAmbient);
    }

    float[] breathingSnapshotsWeights = { 0, 1 };
    void BreathingSoundControl() {
        // With stamina 40 and a half value of 50 this picks heavy breathing; the weight check
        // makes the transition start only once per change.
        if (fpsController.movementSettings.CurrentRunStamina <= fpsController.movementSettings.HalfStaminaValue) {
            if (breathingSnapshotsWeights[0] != 1f) {
                breathingSnapshotsWeights[0] = 1;
                breathingSnapshotsWeights[1] = 0;
                playerBreathingMixer.TransitionToSnapshots(breathingSnapshots, breathingSnapshotsWeights, timeToHeavyBreath);
            }
        }
        else {
            if (breathingSnapshotsWeights[1] != 1f) {
                breathingSnapshotsWeights[1] = 1;
                breathingSnapshotsWeights[0] = 0;
                playerBreathingMixer.TransitionToSnapshots(breathingSnapshots, breathingSnapshotsWeights, timeToLightBreath);
            }
        }
    }

    public enum InteractionAnimation
    {
        PushButton,
        Pickup
    }

    public void PlayInteractAnimation(InteractionAnimation interactAnimation) {
        // Layer 2 stays at full weight until the timer for the chosen clip runs out.
        anim.SetLayerWeight(2, 1);
        // Stopping the previous timer means a second interaction started early keeps the layer on
        // for the full new duration.
        if (interactionCoroutine != null) {
            StopCoroutine(interactionCoroutine);
        }
        switch (interactAnimation) {
            case InteractionAnimation.Pickup:
                anim.SetTrigger(interaction_Pickup);
                interactionCoroutine = InteractAnimationCoroutine(int_PickupItemAnimationDuration);
                StartCoroutine(interactionCoroutine);
                break;
            case InteractionAnimation.PushButton:
                anim.SetTrigger(interaction_PushButton);
                interactionCoroutine = InteractAnimationCoroutine(int_PushButtonAnimationDuration);
                StartCoroutine(interactionCoroutine);
                break;
        }
    }

    /// <summary>
    /// Same as the PushButton case of the overload above.
    /// </summary>
    public void PlayInteractAnimation() {
        anim.SetLayerWeight(2, 1);
        if (interactionCoroutine != null) {
            StopCoroutine(interactionCoroutine);
        }
        anim.SetTrigger(interaction_PushButton);
        interactionCoroutine = InteractAnimationCoroutine(int_PushButtonAnimationDuration);
        StartCoroutine(interactionCoroutine);
    }

    void DisablePlayerAnimationLayer3() {
        anim.SetLayerWeight(2, 0);
    }

    IEnumerator InteractAnimationCoroutine(float duration) {
        yield return new WaitForSeconds(duration);
        DisablePlayerAnimationLayer3();
        interactionCoroutine = null;
    }

    public void SetPlayerRightHandAnimation(bool toEnable) {
        if (toEnable) {
            // When enabling, the weight goes up before the phone enters; when disabling, the phone
            // trigger fires first and the weight drops at once.
            anim.SetLayerWeight(1, 1);
            phoneAnimator.SetTrigger(animatorPhoneComeIn);
        }
        else {
            phoneAnimator.SetTrigger(animatorPhoneDisable);
            anim.SetLayerWeight(1, 0);
        }
    }

    IEnumerator LerpRightHandAnimation(float lerpTarget) {
        // Starts at the opposite end: target 0 starts from 1, any other target starts from 0.
        float lerpValue = lerpTarget == 0 ? 1 : 0;
        float lerpStartValue = lerpValue;
        while (lerpValue != lerpTarget) {
            // The lerp factor is the current value plus 0.1 times the frame time; Mathf.Lerp
            // clamps it, so the loop ends once the factor reaches 1 and the value equals the
            // target.
            lerpValue = Mathf.Lerp(lerpStartValue, lerpTarget, lerpValue + 0.1f * Time.deltaTime);
            Debug.Log(lerpValue);
            anim.SetLayerWeight(1, lerpValue);
            yield return null;
        }
    }
}

[System.Serializable]
public class PhoneFunction {
    public bool flashLight = true;
    public bool camera = true;
    public bool listening = true;
    public bool storage = true;
    public bool gallery = true;
}
