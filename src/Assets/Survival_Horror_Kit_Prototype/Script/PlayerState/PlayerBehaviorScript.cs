/*
 * Runs the first-person player's per-frame interaction. Each Update raycasts from the view point
 * to fill observation gauges, lets crouching trigger listed observed objects, and sends the fire
 * button to the push, examine, interact, hold and pick-up handlers. Those handlers share one lock,
 * leftClickBeahviour: each claims it on grab and returns it to Empty on release. FixedUpdate
 * places the interaction icon billboard and moves a held object. A second state, phoneModeStat,
 * switches the phone between flashlight, camera, listening, memory, gallery and off, resetting
 * phone UI, fog, far clip and image effects on each switch. Awake must run first, because every
 * other method relies on the components and camera values it caches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using UnityEngine.VR;

[AddComponentMenu("Project/Player/Player Behaviour Script")]
public class PlayerBehaviorScript:MonoBehaviour {
    //Script Component Reference Start
    PlayerInventoryStatus playerInventoryStatus;
    PlayerAnimation playerAnimation;
    PlayerStatusScript playerStatusScript;
    Rigidbody rigidBody;
    RigidbodyFirstPersonController fpsController;
    [HideInInspector]
    public PhoneBehaviour phoneBehaviour;
    Animator playerAnimator;
    LeftHandAnimationDetection leftHandAnimationDection;
    CameraCatchEffectScript cameraCatchEffect;
    /// <summary>
    /// The hold-type interactable that InteractBehavior is driving now. It is kept so it can be
    /// released when the ray moves to another object or the button comes up.
    /// </summary>
    InteractObjectInterface interactingObjectDeInterface;

    // Add In Image Effect
    AmplifyOcclusionEffect amplifyOcclusionIE;
    BeautifyEffect.Beautify beautifyIE;
    AmplifyColorBase amplifyColorIE;
    HxVolumetricCamera volumtericCamera;
    CameraFilterPack_Colors_DarkColor cameraDarkColorFilter;
    ScreenSpaceReflections screenSpaceReflection;
    PostProcessLayer fxaa;
    CameraFilterPack_Blur_GaussianBlur blurFX;
    CameraFilterPack_Distortion_Dissipation dissipation;
    CameraFilterPack_AAA_Blood_Plus bloodFx;
    /// <summary>
    /// These five flags come from PlayerPrefs quality keys in Awake and UpdateImageEffectActive.
    /// SwitchImageEffect toggles FXAA, occlusion and volumetric light only when their flag is true,
    /// so a setting switched off in quality stays off across phone mode changes. When bloom is off,
    /// Beautify's bloom features are forced off.
    /// </summary>
    bool isOcclusionActivated;
    bool isFXAA_Activate;
    bool isSSR_Activate;
    bool isVolumetric_Activate;
    bool isBloom_Activate;
    // Add In Image Effect

    [HideInInspector]
    public GameObject mainCameraObject;
    /// <summary>
    /// mainCameraObject and mainCameraComponent are taken from the first-person controller's camera
    /// in Awake, not from the inspector.
    /// </summary>
    [HideInInspector]
    public Camera mainCameraComponent;
    [HideInInspector]
    public CameraShake cameraShakeComponent;


    //Script Component Reference End

    //Check the current observe items with type ObservingInterface
    [HideInInspector]
    public List<ObservingInterface> observedObject = new List<ObservingInterface>();

    //Check the gameobject that player is observing right now
    GameObject objectObserved;
    /// <summary>
    /// Cached AssetTag of objectObserved. The examine and hold code test this flag instead of
    /// calling GetComponent every frame. It must stay in step with objectObserved, which examine,
    /// hold and push all share.
    /// </summary>
    AssetTag objectObservedAssetTag;
    /// <summary>
    /// PickUpObjectChecking of the held object. It is enabled only when the grabbed object has a
    /// Rigidbody, and HolDobjectBehaviourFixedUpdate reads requireToRotate from it.
    /// </summary>
    PickUpObjectChecking objectPickUpChecking;

    /// <summary>
    /// Set true while an object is examined or while SetPlayerMovement has stopped movement.
    /// </summary>
    [HideInInspector]
    public bool disableWalkingAnimation;

    /// <summary>
    /// Set by CatchPlayer and cleared by ReleasePlayer. The examine, hold and push handlers treat
    /// it like a button release and drop whatever they hold.
    /// </summary>
    [HideInInspector]
    public bool playerGetCatch;

    /// <summary>
    /// Mirrors the last DisableRunAbility call. Run speed itself is changed through the
    /// controller's RunMultiplier.
    /// </summary>
    [HideInInspector]
    public bool run_Disable;

    [HideInInspector]
    public bool run_braveryLowDisableRun;

    //check what the player is holding right now
    //hold object will not use this function
    public enum LeftClickBehaviour {
        PickMatch,
        Interact,
        PickItem,
        Examine,
        Push,
        Empty
    };
    /// <summary>
    /// Single interaction lock. It starts at Empty and is set to Empty again in Awake. A handler
    /// sets it when it takes an object and sets Empty on release. While it is not Empty, Update
    /// runs only the handler that owns it.
    /// </summary>
    [HideInInspector]
    public LeftClickBehaviour leftClickBeahviour = LeftClickBehaviour.Empty;

    [Header("Character Settings")]
    public bool disableFlashlightBehaviour;
    /// <summary>
    /// When true, Start turns the spotlight off and records that state, so a later light restore
    /// keeps it off.
    /// </summary>
    public bool noFlashlightOnStart;
    [SerializeField]
    bool noPhoneOnStart;
    /// <summary>
    /// Run multiplier captured in Awake before any penalty. The timed and permanent run blocks
    /// restore it.
    /// </summary>
    float oriRunMultiplierValue;

    string ghostInteractableTag = "ghostInteractAble";

    //Icon Detection Information
    AssetTag icon_AssetTag;
    /// <summary>
    /// icon_AssetTag, icon_ActionTag, icon_DoorTag and icon_InteractInterface belong to
    /// icon_TargetObject. UseItemIconDetection refreshes them only when the ray hits a different
    /// object, so a GetComponent call is not made every physics step.
    /// </summary>
    ActionTag icon_ActionTag;
    DoorInteractionPhysicsScript icon_DoorTag;
    InteractObjectInterface icon_InteractInterface;
    GameObject icon_TargetObject;
    InteractObjectInterface push_InteractInterface;

    //This value will use for all the raycast action detection
    //Item picking, examining Raycast detection
    [Tooltip("This value will use for all the raycast action detection range")]
    public float allActionRaycastRange = 3f;

    //New UI for the player view
    [Header("Player UI")]
    public GameObject aimPoint;
    /// <summary>
    /// Player-view images that Observing uses in flashlight mode. Camera mode uses
    /// vignetteImagePhone and cameraRing instead.
    /// </summary>
    public Image vignettePlayerView;
    public Image ringImagePlayerView;

    [Header("Phone Rotation")]
    [SerializeField]
    RotationFollowScript phoneContainer;

    //Raycasting from center
    [Header("Raycast")]
    [Tooltip("If this is blank, it will use main camera as raycast point")]
    public Transform r_PrimaryRaycastPoint;
    /// <summary>
    /// Mask for the observing, icon, interact, pick-up, hold and auto-return rays. Examine and push
    /// cast against GameManager.rayCastLayerExceptFlashlight instead.
    /// </summary>
    public LayerMask rayCastLayer;

    //Camera
    [Header("Camera Optimization")]
    [SerializeField]
    float camera_FarClipWhenCameraMode = 15f;
    /// <summary>
    /// Far clip recorded in Awake. Every mode except camera mode restores it; camera mode applies
    /// camera_FarClipWhenCameraMode (15 by default).
    /// </summary>
    float camera_OriginalFarClip;

    //Examine behavior
    [Header("Examine Behavior")]
    public GameObject examineCamera;
    public GameObject UI_ExaminePanel;
    [Tooltip("The camera used to draw the player object")]
    public GameObject playerCharacterCamera;
    public float toExaminePointSpeed = 5f;
    /// <summary>
    /// First child of examineCamera. The examined object is lerped toward it, and its local z is
    /// the zoom distance, clamped to 0.3–1.2 and reset to 0.7 when an examine ends.
    /// </summary>
    Transform positionForExamine;
    public float examineRotationSpeed = 50f;
    /// <summary>
    /// Pose of the examined object before it was pulled in. It is written back when the button is
    /// released or the player is caught.
    /// </summary>
    Vector3 originalExamineObjectPos;
    Quaternion originalExamineObjectRot;
    /// <summary>
    /// Shared by examine and hold, and true while either one has an object. HoldObjectBehaviour
    /// won't grab while it is set, and ExamineBehavior skips its pick-up raycast.
    /// </summary>
    [HideInInspector]
    public bool originalPosRecorded;

    [HideInInspector]
    public bool fpsEnable = true;
    GameObject examineOutlineTarget;
    Renderer examineOutlineTargetRenderer;
    /// <summary>
    /// Property ID for "_ASEOutlineWidth", resolved once in Awake and used by every outline block.
    /// </summary>
    int examineOutlineTargetShaderOutlineID;
    [HideInInspector]
    public int lastBehavior;

    //Phone behavior
    [Header("Phone Behavior")]
    public GameObject phoneObject;
    public GameObject phoneModel;
    public GameObject phoneSpotlight;
    //Flashlight or phone will turn on
    [HideInInspector]
    public PhoneModeStat phoneModeStat;
    /// <summary>
    /// Spotlight state saved before leaving flashlight use. FlashLightMode restores it when
    /// returnToLightMode is set.
    /// </summary>
    [HideInInspector]
    public bool previousLightStatus;
    /// <summary>
    /// Fog end distance read from RenderSettings in Awake.
    /// </summary>
    [HideInInspector]
    public float defaultFogDistance;
    public GameObject group_Sound_Memory_Object;
    /// <summary>
    /// Recorded by SetCamereModeForceOn.
    /// </summary>
    public bool camera_ForceOn;

    [Header("Phone Camera Mode")]
    public float phoneCameraFogDistance = 30f;

    //UI
    [Header("Phone UI")]
    [SerializeField]
    GameObject cameraUI;
    [SerializeField]
    GameObject FlashLightUI;
    [SerializeField]
    GameObject torchLightOnButton;
    [SerializeField]
    GameObject torchLightOffButton;
    [SerializeField]
    GameObject phoneMemoryUI;
    [SerializeField]
    GameObject galleryUI;
    [SerializeField]
    GameObject ListeningUI;
    [SerializeField]
    GameObject SoundNotificationIcon;
    [SerializeField]
    GameObject ImageNotificationIcon;

    /// <summary>
    /// Zoom component on the phone. It is enabled only in camera mode, and Awake also gives its
    /// targetCamera the main camera's layer cull distances.
    /// </summary>
    CameraZoomingBehaviourComponent phoneCameraZoomingFeature;
    /// <summary>
    /// Set when the light state has been saved on leaving flashlight use, by a mode change or a
    /// grab. The next FlashLightMode call then restores previousLightStatus instead of toggling.
    /// RecordingMode, PhoneMemoryMode and GalleryMode save again only when this is false.
    /// </summary>
    [HideInInspector]
    public bool returnToLightMode;

    //Observe Items
    [Header("Observing Details")]
    public GameObject phoneCamera;
    public Image vignetteImagePhone;
    public Image cameraRing;
    /// <summary>
    /// Last object hit by the observing ray and its ObservingInterface. The interface is looked up
    /// again only when the hit object changes.
    /// </summary>
    GameObject o_ObserveObject;
    ObservingInterface o_ObservingInterface;
    /// <summary>
    /// Ring and vignette for the current observer. Observing picks them each frame in camera or
    /// flashlight mode; in the other modes they keep the last pair chosen.
    /// </summary>
    Image ringImage;
    Image vignetteImage;

    // Player Alert Settings
    [Header("Player Alert")]
    public AudioSource playerAlertAudioSource;
    public SoundBankScript playerAlertSoundBank;

    // Hold Object Setting
    [Header("Hold Item Section")]
    public Transform itemHoldingPos;
    /// <summary>
    /// SmoothDamp velocity carried between FixedUpdate steps for the held object. It must persist,
    /// or the smoothing restarts each step.
    /// </summary>
    Vector3 pickUpVelocity = Vector3.zero;
    /// <summary>
    /// Smooth time in seconds for SmoothDamp. Smaller values bring the held item to itemHoldingPos
    /// faster.
    /// </summary>
    public float pickUp_DesiredTimeToMoveItemToPoint = 0.15f;
    public float pickUp_ItemRotateSpeed = 5f;

    /// <summary>
    /// True while an item is held. The icon code hides the billboard while it is set.
    /// </summary>
    [HideInInspector]
    public bool playerPickItem;
    [HideInInspector]
    public bool disableHoldItemBehaviour;
    [HideInInspector]
    public bool runLockWhenHoldingObject;

    // Jump Behaviour
    [Header("Jump Behaviour")]
    public LayerMask raycast_JumpLayerMask;

    // Particle Effect
    [Header("Particle Object")]
    [SerializeField]
    GameObject playerParticleGroup;

    //animation Hash
    int couchHash = Animator.StringToHash("Crouch");

    [HideInInspector]
    // Use to record the mass and increase the player mass
    public bool player_Hiding;
    /// <summary>
    /// Mass of the held item's Rigidbody, which is added to the player's mass while holding. Zero
    /// means nothing was added, and release checks that before subtracting.
    /// </summary>
    float holdItemMass;
    /// <summary>
    /// Player mass captured in Awake. RigidBody_AdjustPlayerMass computes from this baseline, not
    /// from the current mass.
    /// </summary>
    float rb_OriginalMass;

    /// <summary>
    /// Save key shared by Awake (free mode load), RestartPlayer (load) and SavePlayerInfo (save)
    /// for the controller's movement settings.
    /// </summary>
    string fpsFileName = "fpsFileData";
    string tagTeleport = "Teleport";

    /// <summary>
    /// True after a hold-type interaction starts. While the button stays down, it keeps
    /// InteractBehavior calling Interact even when the ray leaves the object.
    /// </summary>
    bool interact_Update;
    AssetTag interact_AssetTag;
    InteractObjectInterface interact_IOI;

    /// <summary>
    /// One SmoothDamp velocity shared by every icon placement branch, so the icon glides from its
    /// last position whichever branch ran before.
    /// </summary>
    Vector3 billboardRefVelocity = Vector3.zero;

    /// <summary>
    /// Caches sibling and child components, then derives everything from the controller's camera.
    /// phoneObject, examineCamera and phoneSpotlight must be assigned in the inspector, because
    /// they are dereferenced here without checks.
    /// </summary>
    void Awake() {
        playerInventoryStatus = GetComponent<PlayerInventoryStatus>();
        playerAnimation = GetComponent<PlayerAnimation>();
        playerStatusScript = GetComponent<PlayerStatusScript>();
        playerAnimator = GetComponent<Animator>();
        fpsController = GetComponent<RigidbodyFirstPersonController>();
        rigidBody = GetComponent<Rigidbody>();
        leftHandAnimationDection = GetComponent<LeftHandAnimationDetection>();
        cameraCatchEffect = GetComponentInChildren<CameraCatchEffectScript>();
        cameraShakeComponent = GetComponentInChildren<CameraShake>();

        phoneBehaviour = phoneObject.GetComponent<PhoneBehaviour>();

        // The examine target point is taken as the first child of examineCamera.
        positionForExamine = examineCamera.transform.GetChild(0);
        previousLightStatus = phoneSpotlight.activeInHierarchy;
        phoneCameraZoomingFeature = phoneObject.GetComponent<CameraZoomingBehaviourComponent>();

        leftClickBeahviour = LeftClickBehaviour.Empty;

        // Loads FXAA, occlusion and bloom flags first. SSR and volumetric flags are read just
        // below.
        UpdateImageEffectActive();

        // SSR is forced off when a VR device is present and VR is enabled. Otherwise a stored SSR
        // quality below 2 enables it: 0 or 1 gives true, 2 or more gives false. An absent key
        // reads as 0, which enables it.
        if (VRDevice.isPresent && VRSettings.enabled) {
            isSSR_Activate = false;
        }else {
            isSSR_Activate = PlayerPrefs.GetInt(QualityKeyName.SSR.ToString()) < 2 ? true : false;
        }
        // Stored volumetric quality 0, 1 or 2 enables volumetric light; 3 or more disables it.
        isVolumetric_Activate = PlayerPrefs.GetInt(QualityKeyName.VolumetricLight.ToString()) < 3 ? true : false;

        mainCameraObject = fpsController.cam.gameObject;
        mainCameraComponent = fpsController.cam;
        camera_OriginalFarClip = mainCameraComponent.farClipPlane;
        // One distance per layer, 32 in total. Layers 10, 11 and 20 cull beyond 5 units, 27 beyond
        // 8, 12 beyond 10 and 22 beyond 15. Zero entries fall back to the camera's far clip plane.
        // The same array goes to the phone camera so both cull alike.
        float[] distances = new float[32];
        distances[10] = 5;
        distances[11] = 5;
        distances[12] = 10;
        distances[20] = 5;
        distances[27] = 8;
        distances[22] = 15;
        mainCameraComponent.layerCullDistances = distances;
        phoneCameraZoomingFeature.targetCamera.layerCullDistances = distances;
        // With no raycast point assigned, all view rays start from the main camera.
        if (r_PrimaryRaycastPoint == null) {
            r_PrimaryRaycastPoint = mainCameraObject.transform;
        }

        amplifyOcclusionIE = mainCameraObject.GetComponent<AmplifyOcclusionEffect>();
        beautifyIE = mainCameraObject.GetComponent<BeautifyEffect.Beautify>();
        amplifyColorIE = mainCameraObject.GetComponent<AmplifyColorBase>();
        volumtericCamera = mainCameraObject.GetComponent<HxVolumetricCamera>();
        cameraDarkColorFilter = mainCameraObject.GetComponent<CameraFilterPack_Colors_DarkColor>();
        blurFX = mainCameraObject.GetComponent<CameraFilterPack_Blur_GaussianBlur>();
        // TryGetSettings leaves screenSpaceReflection null when the profile has no such settings.
        mainCameraObject.GetComponent<PostProcessVolume>().profile.TryGetSettings(out screenSpaceReflection);
        fxaa = mainCameraObject.GetComponent<PostProcessLayer>();
        dissipation = mainCameraObject.GetComponent<CameraFilterPack_Distortion_Dissipation>();
        bloodFx = mainCameraObject.GetComponent<CameraFilterPack_AAA_Blood_Plus>();

        examineOutlineTargetShaderOutlineID = Shader.PropertyToID("_ASEOutlineWidth");

        defaultFogDistance = RenderSettings.fogEndDistance;

        // Captured here so later penalties can always restore the configured run speed and mass.
        oriRunMultiplierValue = fpsController.movementSettings.RunMultiplier;
        rb_OriginalMass = rigidBody.mass;

        // Outside demo games the save system is set up if needed. In free mode, the movement
        // settings are replaced by the copy saved under fpsFileName.
        if (!GameManager.GMSelf.demoGame) {
            // Read player movement setting from before game time(when choosing seconds)
            // If not demo, use the value from configure movement setting
            if (!SaveGameFree.Saver.Initialized) {
                SaveGameFree.Saver.Initialize(SaveGameFree.FormatType.Binary, SaveGameFree.PathType.PersistentDataPath);
            }
            if (PlayerPrefs.GetInt(MainMenuScript.GameMode.GameMode.ToString()) == (int)MainMenuScript.GameMode.Free_Mode) {
                fpsController.movementSettings = SaveGameFree.Saver.Load<RigidbodyFirstPersonController.MovementSettings>(fpsFileName);
            }
        }

    }

    /// <summary>
    /// Re-reads three quality flags. FXAA is on only for a stored 0, occlusion for values below 4,
    /// and bloom unless the stored value is exactly 1. New values take effect on the next
    /// SwitchImageEffect call.
    /// </summary>
    public void UpdateImageEffectActive() {
        isFXAA_Activate = PlayerPrefs.GetInt(QualityKeyName.FXAA.ToString()) == 0 ? true : false;
        isOcclusionActivated = PlayerPrefs.GetInt(QualityKeyName.Occlusion.ToString()) < 4 ? true : false;
        isBloom_Activate = PlayerPrefs.GetInt(QualityKeyName.Bloom.ToString()) == 1 ? false : true;
    }

    /// <summary>
    /// Applies the inspector start options. It runs from Start, after all Awake caching is done.
    /// </summary>
    private void InitializeCharacterSettings() {
        if (noPhoneOnStart) {
            DisablePhone();
        }

        if (noFlashlightOnStart) {
            SetNoFlashlightOnStart();
        }
    }
    /// <summary>
    /// Turns the light off and clears the saved status, so a later restore through
    /// returnToLightMode also leaves it off. The torch buttons are swapped to show the off state.
    /// </summary>
    public void SetNoFlashlightOnStart() {
        phoneSpotlight.SetActive(false);
        previousLightStatus = false;
        torchLightOffButton.SetActive(true);
        torchLightOnButton.SetActive(false);
    }

    void Start() {
        InitializeCharacterSettings();
    }

    /// <summary>
    /// Skips all work while paused. Observing and crouching run every frame whatever the lock
    /// holds. The auto-return check runs unless holding is disabled.
    /// </summary>
    void Update() {
        //do not operate when game is pausing
        if (GameManager.PauseGame) {
            return;
        }

        Observing();
        CrouchingBehavior();

        if (!disableHoldItemBehaviour) {
            PickUpAutioReturnBehaviour();
        }

        // In Empty, all five handlers are polled, but only in flashlight, recording or gallery
        // mode. Camera, memory and no-phone modes start no interactions. They see the same click
        // in this order within one frame. Once one claims the lock, only its own case runs until
        // it sets Empty. PickUpItemBehaviour runs only here and never takes the lock.
        switch (leftClickBeahviour) {
            case LeftClickBehaviour.Empty:
                if (phoneModeStat == PhoneModeStat.Flash_Light || phoneModeStat == PhoneModeStat.Recording || phoneModeStat == PhoneModeStat.Gallery) {
                    PushBehaviour();
                    ExamineBehavior();
                    InteractBehavior();
                    HoldObjectBehaviour();
                    PickUpItemBehaviour();
                }
                break;
            case LeftClickBehaviour.Examine:
                ExamineBehavior();
                break;
            case LeftClickBehaviour.Interact:
                InteractBehavior();
                break;
            case LeftClickBehaviour.PickItem:
                HoldObjectBehaviour();
                break;
            case LeftClickBehaviour.Push:
                PushBehaviour();
                break;

        }
    }

    /// <summary>
    /// Icon placement and held-object motion run in the physics step. The hold motion runs only
    /// while the lock is PickItem.
    /// </summary>
    void FixedUpdate() {
        UseItemIconDetection();
        switch (leftClickBeahviour) {

            case LeftClickBehaviour.PickItem:
                HolDobjectBehaviourFixedUpdate();
                break;

        }
    }


    /// <summary>
    /// While paused, the controller is disabled. Otherwise it is re-enabled only if the player
    /// isn't caught and no interaction holds the lock.
    /// </summary>
    void DetectPause() {
        if (GameManager.PauseGame) {
            fpsController.enabled = false;
        } else {
            if (!(fpsController.enabled) && !playerGetCatch && leftClickBeahviour == LeftClickBehaviour.Empty) {
                fpsController.enabled = true;
            }
        }
    }

    public void AbilityPenalty(float duration) {
        DisableRunForSeconds(duration);
    }

    /// <summary>
    /// A multiplier of 1 means running adds no speed. Each call starts its own timer, and each
    /// timer restores the original value when it ends. With overlapping calls, the first timer to
    /// finish restores running.
    /// </summary>
    public void DisableRunForSeconds(float duration) {
        fpsController.movementSettings.RunMultiplier = 1.0f;
        StartCoroutine(DisableRunCounter(duration));
    }

    IEnumerator DisableRunCounter(float duration) {
        yield return new WaitForSeconds(duration);
        fpsController.movementSettings.RunMultiplier = oriRunMultiplierValue;
    }

    /// <summary>
    /// Unlike DisableRunForSeconds, this lasts until it is called again with false. Sprint
    /// animation state is reset when disabling.
    /// </summary>
    public void DisableRunAbility(bool status) {
        run_Disable = status;
        if (status) {
            playerAnimation.ResetSprintStatus();
            fpsController.movementSettings.RunMultiplier = 1.0f;

        } else {
            fpsController.movementSettings.RunMultiplier = oriRunMultiplierValue;
        }
    }

    #region Player Catch State
    /// <summary>
    /// Turns hand IK off. On their next run the examine, hold and push handlers see playerGetCatch
    /// and drop their objects. Examine then leaves player control off.
    /// </summary>
    public void CatchPlayer(bool showPushToEscapeGuide) {
        playerGetCatch = true;
        playerAnimation.ikScript.useHandIK = false;
        if (showPushToEscapeGuide) {
            GameManager.GMSelf.ShowCatchGuide(true);
        }
    }

    /// <summary>
    /// Always hides the catch guide, even if CatchPlayer was called without showing it.
    /// </summary>
    public void ReleasePlayer() {
        playerGetCatch = false;
        playerAnimation.ikScript.useHandIK = true;
        GameManager.GMSelf.ShowCatchGuide(false);
    }
    #endregion

    #region Phone Mode
    /// <summary>
    /// Flash_Light is the first value, so a fresh component starts in flashlight mode. Each mode
    /// method returns at once if the phone is already in that mode.
    /// </summary>
    public enum PhoneModeStat {
        Flash_Light,
        Camera,
        Recording,
        Phone_Memory,
        No_Mode,
        Gallery
    }

    /// <summary>
    /// The first part toggles the light unless flashlight behaviour is disabled. If
    /// returnToLightMode is set, it restores the saved state instead, for example light on, then
    /// camera, then back gives light on again. The second part runs only when coming from another
    /// mode. Called while already in flashlight mode, it only toggles the light.
    /// </summary>
    public void FlashLightMode() {
        if (!disableFlashlightBehaviour) {
            if (returnToLightMode) {
                returnToLightMode = false;
                phoneSpotlight.SetActive(previousLightStatus);
            } else {
                phoneSpotlight.SetActive(!phoneSpotlight.activeInHierarchy);
            }
            torchLightOnButton.SetActive(phoneSpotlight.activeInHierarchy);
            torchLightOffButton.SetActive(!phoneSpotlight.activeInHierarchy);
        }


        //If player is still in light mode, means it is not transitions mode. Will stop the behaviour below
        if (phoneModeStat == PhoneModeStat.Flash_Light) {
            return;
        }

        if (group_Sound_Memory_Object != null) {
            group_Sound_Memory_Object.SetActive(false);
        }

        // Zero alpha hides any observation progress still shown on the phone ring and vignette.
        cameraRing.color = new Color(cameraRing.color.r, cameraRing.color.g, cameraRing.color.b, 0f);
        vignetteImagePhone.color = new Color(vignetteImagePhone.color.r, vignetteImagePhone.color.g, vignetteImagePhone.color.b, 0f);
        // Undoes what PhoneMemoryMode sets: dark filter off, controller back on, sounds stopped,
        // fog back to original.
        ResetPhoneMemorySetting();

        if (phoneBehaviour.isPhoneActive() == false) {
            phoneBehaviour.EnablePhone();
        }
        Set_PhoneUI(true, false, false, false, false);

        if (aimPoint != null) {
            aimPoint.SetActive(true);
        }
        phoneCameraZoomingFeature.enabled = false;

        mainCameraComponent.farClipPlane = camera_OriginalFarClip;

        // Restores the image effects that CameraMode turned off.
        SwitchImageEffect(true);
        phoneModeStat = PhoneModeStat.Flash_Light;
        return;
    }

    /// <summary>
    /// Same transition as FlashLightMode without the spotlight toggle, so the light and
    /// returnToLightMode keep their current values.
    /// </summary>
    public void FlashLightModeNoLightSwitch() {
        //If player is still in light mode, means it is not transitions mode. Will stop the behaviour below
        if (phoneModeStat == PhoneModeStat.Flash_Light) {
            return;
        }

        if (group_Sound_Memory_Object != null) {
            group_Sound_Memory_Object.SetActive(false);
        }

        cameraRing.color = new Color(cameraRing.color.r, cameraRing.color.g, cameraRing.color.b, 0f);
        vignetteImagePhone.color = new Color(vignetteImagePhone.color.r, vignetteImagePhone.color.g, vignetteImagePhone.color.b, 0f);
        ResetPhoneMemorySetting();
        if (phoneBehaviour.isPhoneActive() == false) {
            phoneBehaviour.EnablePhone();
        }
        Set_PhoneUI(true, false, false, false, false);
        if (aimPoint != null) {
            aimPoint.SetActive(true);
        }
        phoneCameraZoomingFeature.enabled = false;
        mainCameraComponent.farClipPlane = camera_OriginalFarClip;
        SwitchImageEffect(true);
        phoneModeStat = PhoneModeStat.Flash_Light;
        return;
    }

    // Change to Flash Mode when player starts to use Takedown animatio
    public void ForceLightOn() {
        // Lights the spotlight and syncs the torch buttons. It leaves phoneModeStat,
        // previousLightStatus and returnToLightMode unchanged.
        phoneSpotlight.SetActive(true);
        torchLightOnButton.SetActive(true);
        torchLightOffButton.SetActive(false);
    }

    /// <summary>
    /// Unlike the recording and gallery modes, this saves the light state on every entry. The fog
    /// is set after ResetPhoneMemorySetting, because that reset puts the original fog back, and the
    /// reverse order would lose the camera fog.
    /// </summary>
    public void CameraMode() {
        if (phoneModeStat == PhoneModeStat.Camera) {
            return;
        }
        if (group_Sound_Memory_Object != null) {
            group_Sound_Memory_Object.SetActive(false);
        }
        if (!disableFlashlightBehaviour) {
            returnToLightMode = true;
            previousLightStatus = phoneSpotlight.activeInHierarchy;
        }

        cameraRing.color = new Color(cameraRing.color.r, cameraRing.color.g, cameraRing.color.b, 0f);
        vignetteImagePhone.color = new Color(vignetteImagePhone.color.r, vignetteImagePhone.color.g, vignetteImagePhone.color.b, 0f);
        ResetPhoneMemorySetting();

        GameManager.GMSelf.Fog_ChangeToValue(phoneCameraFogDistance);

        Set_PhoneUI(false, true, false, false, false);
        if (phoneBehaviour.isPhoneActive() == false) {
            phoneBehaviour.EnablePhone();
        }
        if (!object.ReferenceEquals(aimPoint, null)) {
            aimPoint.SetActive(false);
        }
        phoneCameraZoomingFeature.enabled = true;
        // A shorter far clip applies only while the phone camera is in use; every other mode
        // restores the original.
        mainCameraComponent.farClipPlane = camera_FarClipWhenCameraMode;

        if (!GameManager.GMSelf.demoGame) {
            HintSystemScript.instance.CameraModeHint();
        }

        // Effects are switched off first, then the dark colour filter is turned on.
        // ResetPhoneMemorySetting turns the filter off again on the next mode change.
        SwitchImageEffect(false);
        cameraDarkColorFilter.enabled = true;
        phoneModeStat = PhoneModeStat.Camera;
        return;
    }

    /// <summary>
    /// Goes through playerAnimation instead of calling the mode methods directly: false leaves the
    /// camera without touching the light, true enters camera mode. The flag is recorded in
    /// camera_ForceOn.
    /// </summary>
    public void SetCamereModeForceOn(bool isForceOn) {
        // Changing back from camera mode
        if (!isForceOn) {
            playerAnimation.FlashLightModeWithNoLightSwitch();
        } else {
            playerAnimation.CameraMode();
        }
        camera_ForceOn = isForceOn;
    }

    /// <summary>
    /// The light state is saved only if no restore is pending. A state saved when leaving
    /// flashlight use therefore survives moving between recording, gallery and memory.
    /// </summary>
    public void RecordingMode() {
        //If player is still in listening mode, means it is not transitions mode. Will stop the behaviour below
        if (phoneModeStat == PhoneModeStat.Recording) {
            return;
        }
        if (!disableFlashlightBehaviour) {
            if (!returnToLightMode) {
                RecordSpotlightStatusAndSetActive(false);
                returnToLightMode = true;
            }
        }

        cameraRing.color = new Color(cameraRing.color.r, cameraRing.color.g, cameraRing.color.b, 0f);
        vignetteImagePhone.color = new Color(vignetteImagePhone.color.r, vignetteImagePhone.color.g, vignetteImagePhone.color.b, 0f);
        ResetPhoneMemorySetting();
        if (phoneBehaviour.isPhoneActive() == false) {
            phoneBehaviour.EnablePhone();
        }
        Set_PhoneUI(false, false, false, false, true);
        if (!object.ReferenceEquals(aimPoint, null)) {
            aimPoint.SetActive(true);
        }
        phoneCameraZoomingFeature.enabled = false;

        // The sound memory group is active only in recording mode; every other mode deactivates
        // it.
        if (group_Sound_Memory_Object != null) {
            group_Sound_Memory_Object.SetActive(true);
        }
        mainCameraComponent.farClipPlane = camera_OriginalFarClip;

        // Demo games skip scripted notices and hints.
        if (!GameManager.GMSelf.demoGame) {
            if (MainGameplayScriptedSetting.instance != null) {
                MainGameplayScriptedSetting.instance.PlayerUseListeningMode();
            }
            HintSystemScript.instance.ListeningHint();
        }

        SwitchImageEffect(true);
        phoneModeStat = PhoneModeStat.Recording;
        return;
    }

    /// <summary>
    /// Saves the light state on every entry and hides the phone entirely. All phone panels are
    /// closed, but the aim point stays visible.
    /// </summary>
    public void NoMode() {
        if (phoneModeStat == PhoneModeStat.No_Mode) {
            return;
        }
        if (!disableFlashlightBehaviour) {
            RecordSpotlightStatusAndSetActive(false);
            returnToLightMode = true;
        }

        cameraRing.color = new Color(cameraRing.color.r, cameraRing.color.g, cameraRing.color.b, 0f);
        vignetteImagePhone.color = new Color(vignetteImagePhone.color.r, vignetteImagePhone.color.g, vignetteImagePhone.color.b, 0f);
        ResetPhoneMemorySetting();
        if (phoneBehaviour.isPhoneActive()) {
            phoneBehaviour.DisablePhoneTotally();
        }
        Set_PhoneUI(false, false, false, false, false);
        if (!object.ReferenceEquals(aimPoint, null)) {
            aimPoint.SetActive(true);
        }
        phoneCameraZoomingFeature.enabled = false;
        if (group_Sound_Memory_Object != null) {
            group_Sound_Memory_Object.SetActive(false);
        }
        phoneModeStat = PhoneModeStat.No_Mode;
        mainCameraComponent.farClipPlane = camera_OriginalFarClip;

        SwitchImageEffect(true);
        return;
    }

    /// <summary>
    /// Does not call ResetPhoneMemorySetting. It sets the state that method undoes, with the dark
    /// filter on and the first-person controller disabled so the player cannot move. Any later mode
    /// change enables the controller again.
    /// </summary>
    public void PhoneMemoryMode() {
        if (phoneModeStat == PhoneModeStat.Phone_Memory) {
            return;
        }

        //Used to stop the player movement
        cameraDarkColorFilter.enabled = true;
        fpsController.enabled = false;

        if (!disableFlashlightBehaviour) {
            if (!returnToLightMode) {
                RecordSpotlightStatusAndSetActive(false);
                returnToLightMode = true;
            }
        }

        cameraRing.color = new Color(cameraRing.color.r, cameraRing.color.g, cameraRing.color.b, 0f);
        vignetteImagePhone.color = new Color(vignetteImagePhone.color.r, vignetteImagePhone.color.g, vignetteImagePhone.color.b, 0f);
        Set_PhoneUI(false, false, true, false, false);
        if (aimPoint != null) {
            aimPoint.SetActive(false);
        }
        // Viewing memory clears the pending sound notification.
        if (SoundNotificationIcon.activeInHierarchy) {
            SoundNotificationIcon.SetActive(false);
        }
        // Refreshes the memory data before any sound is stopped.
        phoneBehaviour.UpdateMemoryModeData();

        phoneBehaviour.StopSound();
        phoneCameraZoomingFeature.enabled = false;
        if (group_Sound_Memory_Object != null) {
            group_Sound_Memory_Object.SetActive(false);
        }

        phoneModeStat = PhoneModeStat.Phone_Memory;
        mainCameraComponent.farClipPlane = camera_OriginalFarClip;

        SwitchImageEffect(true);
        return;
    }

    /// <summary>
    /// Entering the gallery clears the new-image notification set by EnableImageNotifcationIcon.
    /// </summary>
    public void GalleryMode() {
        if (phoneModeStat == PhoneModeStat.Gallery) {
            return;
        }
        if (group_Sound_Memory_Object != null) {
            group_Sound_Memory_Object.SetActive(false);
        }
        if (!disableFlashlightBehaviour) {
            if (!returnToLightMode) {
                RecordSpotlightStatusAndSetActive(false);
                returnToLightMode = true;
            }
        }

        cameraRing.color = new Color(cameraRing.color.r, cameraRing.color.g, cameraRing.color.b, 0f);
        vignetteImagePhone.color = new Color(vignetteImagePhone.color.r, vignetteImagePhone.color.g, vignetteImagePhone.color.b, 0f);
        ResetPhoneMemorySetting();
        Set_PhoneUI(false, false, false, true, false);
        if (!object.ReferenceEquals(aimPoint, null)) {
            aimPoint.SetActive(true);
        }
        if (ImageNotificationIcon.activeInHierarchy) {
            ImageNotificationIcon.SetActive(false);
        }
        phoneCameraZoomingFeature.enabled = false;
        phoneModeStat = PhoneModeStat.Gallery;
        mainCameraComponent.farClipPlane = camera_OriginalFarClip;

        if (!GameManager.GMSelf.demoGame){
            if (MainGameplayScriptedSetting.instance != null) {
                MainGameplayScriptedSetting.instance.PlayerUseGalleryMode();
            }
            HintSystemScript.instance.GalleryHint();
        }

        SwitchImageEffect(true);
        return;
    }

    /// <summary>
    /// Exactly the panels passed true are active afterwards. Parameters share field names, hence
    /// the this qualifiers.
    /// </summary>
    void Set_PhoneUI(bool flashLightUI, bool cameraUI, bool phoneMemoryUI, bool galleryUI, bool listeningUI) {
        FlashLightUI.SetActive(flashLightUI);
        this.cameraUI.SetActive(cameraUI);
        this.phoneMemoryUI.SetActive(phoneMemoryUI);
        this.galleryUI.SetActive(galleryUI);
        ListeningUI.SetActive(listeningUI);
    }

    //Notify player there got something in phone gallery that haven't look
    public void EnableImageNotifcationIcon() {
        // Shows the gallery badge and forwards the notice to the phone; GalleryMode hides the
        // badge again.
        ImageNotificationIcon.SetActive(true);

        phoneBehaviour.NotificationNewGalleryImage();
    }

    /// <summary>
    /// Every mode except PhoneMemoryMode calls this on entry. It enables the controller
    /// unconditionally and restores the original fog.
    /// </summary>
    void ResetPhoneMemorySetting() {
        cameraDarkColorFilter.enabled = false;
        fpsController.enabled = true;
        phoneBehaviour.StopSound();
        phoneBehaviour.StopNoteSound();
        GameManager.GMSelf.Fog_ChangeToOriginal();
        if (!object.ReferenceEquals(aimPoint, null)) {
            aimPoint.SetActive(true);
        }
    }

    #region Phone Usable
    /// <summary>
    /// Shows the phone model, turns on right-hand animation and hand IK, and clears the
    /// disablePhone flag. Demo games also play the callout animation.
    /// </summary>
    public void EnablePhone() {

        playerAnimation.SetPlayerRightHandAnimation(true);
        playerAnimation.ikScript.useHandIK = true;
        phoneModel.SetActive(true);
        playerAnimation.disablePhone = false;

        if (GameManager.GMSelf.demoGame) {
            phoneBehaviour.PlayCalloutAnimation();
        }
    }

    /// <summary>
    /// Reverse of EnablePhone. Start uses it when noPhoneOnStart is set.
    /// </summary>
    public void DisablePhone() {
        playerAnimation.ikScript.useHandIK = false;
        playerAnimation.SetPlayerRightHandAnimation(false);
        phoneModel.SetActive(false);
        playerAnimation.disablePhone = true;
    }

    /// <summary>
    /// Clears the camera, gallery, listening and storage flags on playerAnimation.phoneFunction in
    /// one assignment.
    /// </summary>
    public void DisableAllPhoneFeature() {
        playerAnimation.phoneFunction.camera = playerAnimation.phoneFunction.gallery = playerAnimation.phoneFunction.listening = playerAnimation.phoneFunction.storage = false;
    }
    #endregion
    #endregion

    //Observing Function
    #region Observing
    void Observing() {
        // The ray origin depends on the mode: the phone camera in camera mode, the primary raycast
        // point in flashlight mode. The range is a fixed 5 units, not allActionRaycastRange.
        Ray ray = new Ray();
        switch (phoneModeStat) {
            case PhoneModeStat.Camera:
                ray = new Ray(phoneCamera.transform.position, phoneCamera.transform.forward);
                ringImage = cameraRing;
                vignetteImage = vignetteImagePhone;
                break;
            case PhoneModeStat.Flash_Light:
                ray = new Ray(r_PrimaryRaycastPoint.position, r_PrimaryRaycastPoint.forward);
                ringImage = ringImagePlayerView;
                vignetteImage = vignettePlayerView;
                break;
        }

        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 5f, rayCastLayer)) {
            if (o_ObserveObject != hit.collider.gameObject) {
                o_ObserveObject = hit.collider.gameObject;
                o_ObservingInterface = hit.collider.gameObject.GetComponent<ObservingInterface>();
            }
            // With no ObservingInterface on the hit object, it returns before the fade below, so
            // ring and vignette alpha stay where they are.
            if (o_ObservingInterface == null) {
                return;
            }
            // Player_Vision needs flashlight mode, Camera_Only needs camera mode, and Both works
            // in either. A true result means the gauge is still filling, and returning skips the
            // fade so the ring keeps its progress alpha.
            switch (o_ObservingInterface.observationType) {
                case ObservationType.Player_Vision:
                    if (phoneModeStat == PhoneModeStat.Flash_Light && ObservingFunction(o_ObservingInterface)) {
                        return;
                    }
                    break;
                case ObservationType.Camera_Only:
                    if (phoneModeStat == PhoneModeStat.Camera && ObservingFunction(o_ObservingInterface)) {
                        return;
                    }
                    break;
                case ObservationType.Both:
                    if (ObservingFunction(o_ObservingInterface)) {
                        return;
                    }
                    break;
            }
        }

        // Fades both images toward zero by a 2×deltaTime fraction each frame. At alpha 1 and
        // deltaTime 0.02 the next value is 0.96, so the decay is exponential.
        Color col = vignetteImage.color;

        if (vignetteImage != null) {
            if (col.a > 0) {
                col = new Color(col.r, col.g, col.b, Mathf.Lerp(col.a, 0f, 2f * Time.deltaTime));
                vignetteImage.color = col;
            }
        }
        col = ringImage.color;
        if (ringImage != null) {
            if (col.a > 0) {
                col = new Color(col.r, col.g, col.b, Mathf.Lerp(col.a, 0f, 2f * Time.deltaTime));
                ringImage.color = col;
            }
        }

    }

    /// <summary>
    /// ObserveObject advances the object's own gauge. Until it reports observed, the ring alpha
    /// shows progress: current 30 of 60 gives 127.5 on a 0–255 scale, which InverseLerp maps back
    /// to 0.5. InverseLerp clamps, so the alpha stays within 0–1.
    /// </summary>
    bool ObservingFunction(ObservingInterface oi) {
        oi.ObserveObject();
        if (oi.observed == false) {
            float col_a = Mathf.InverseLerp(0f, 255, (oi.currentGaugevalue / oi.gaugeValue) * 255);
            ringImage.color = new Color(ringImage.color.r, ringImage.color.g, ringImage.color.b, col_a);
            return true;
        }else {
            // When observation completes, the ring is cleared and the vignette flashes to full
            // alpha once. The flag stops it repeating. Returning false then lets Observing fade
            // the vignette out over later frames.
            if (!oi.flashVignettePlayed) {
                Color col = ringImage.color;
                col.a = 0f;
                ringImage.color = col;

                col = vignetteImage.color;
                vignetteImage.color = new Color(col.r, col.g, col.b, 1);
                oi.flashVignettePlayed = true;
            }
        }
        return false;
    }

    #endregion


    void CrouchingBehavior() {
        // While the animator's Crouch bool is true, every listed observed object runs
        // PerformBehavior each frame. The count is read once before the loop.
        if (playerAnimator.GetBool(couchHash)) {
            if (observedObject.Count != 0) {
                for (int i = 0, length = observedObject.Count; i < length; i++) {
                    observedObject[i].PerformBehavior();
                }
            }
        }
    }

    #region Item Icon
    /// <summary>
    /// Runs each physics step, only when the billboard singleton exists. Camera mode hides the icon
    /// and clears the outline. Otherwise the checks go in this order: interact, examine, pick-up,
    /// hold, push. The first flag whose state allows it places the icon and returns; if none match,
    /// the icon is disabled.
    /// </summary>
    void UseItemIconDetection() {
        if (!object.ReferenceEquals(InteractionIconBillboard.iconSelf, null)) {
            //disable icon on camera mode
            if (phoneModeStat == PhoneModeStat.Camera) {
                if (InteractionIconBillboard.iconSelf.activeInHierarchy) {
                    InteractionIconBillboard.iconSelf.SetActiveStatus(false);
                }
                CancelExamineOutlineDetection();
                return;
            } else {
                // The billboard object is reactivated on each pass outside camera mode, including
                // after UseItemIconCancel has hidden it.
                if (!InteractionIconBillboard.iconSelf.activeInHierarchy) {
                    InteractionIconBillboard.iconSelf.SetActiveStatus(true);
                }
            }
            Ray ray = new Ray(r_PrimaryRaycastPoint.position, r_PrimaryRaycastPoint.forward);
            RaycastHit raycastHit;

            // The outline update runs on every hit, before the cached tags are refreshed.
            if (Physics.Raycast(ray, out raycastHit, allActionRaycastRange, rayCastLayer)) {
                ExamineOutlineDetect(raycastHit);
                if (icon_TargetObject != raycastHit.collider.gameObject) {
                    icon_TargetObject = raycastHit.collider.gameObject;
                    icon_AssetTag = icon_TargetObject.GetComponent<AssetTag>();
                    icon_ActionTag = icon_TargetObject.GetComponent<ActionTag>();
                    icon_DoorTag = icon_TargetObject.GetComponent<DoorInteractionPhysicsScript>();
                    icon_InteractInterface = icon_TargetObject.GetComponent<InteractObjectInterface>();
                }

                if (!object.ReferenceEquals(icon_AssetTag, null)) {
                    if (icon_AssetTag.isInteractObject) {
                        if (leftClickBeahviour == LeftClickBehaviour.Empty || leftClickBeahviour == LeftClickBehaviour.Interact) {
                            //if player is not pointing on the object before, it will snap the position first
                            if (InteractionIconBillboard.iconSelf.disable) {
                                InteractionIconBillboard.iconSelf.transform.position = raycastHit.point;
                            }
                            InteractionIconBillboard.iconSelf.EnableBillboard();
                            // Hold-type interactables show Grab before the interaction, then
                            // doorHolding for doors or Grabbing for other objects while held.
                            if (!object.ReferenceEquals(icon_InteractInterface, null) && icon_InteractInterface.needHold) {
                                if (icon_InteractInterface.interacting == false) {
                                    InteractionIconBillboard.iconSelf.UpdateIcon(InteractionIconBillboard.IconName.Grab);
                                }else {
                                    if (!object.ReferenceEquals(icon_DoorTag, null)) {
                                        InteractionIconBillboard.iconSelf.UpdateIcon(InteractionIconBillboard.IconName.doorHolding);
                                    }else {
                                        InteractionIconBillboard.iconSelf.UpdateIcon(InteractionIconBillboard.IconName.Grabbing);
                                    }
                                }
                            } else {
                                InteractionIconBillboard.iconSelf.UpdateIcon(InteractionIconBillboard.IconName.Interact);
                            }
                            // The icon follows the hit point with a 0.15 second smooth time
                            // instead of jumping. The snap above handles the first frame after the
                            // icon was disabled.
                            InteractionIconBillboard.iconSelf.transform.position = Vector3.SmoothDamp(InteractionIconBillboard.iconSelf.transform.position, raycastHit.point, ref billboardRefVelocity, 0.15f);
                            return;
                        }
                    }
                    if (icon_AssetTag.isExamineObject) {
                        if (leftClickBeahviour == LeftClickBehaviour.Empty || leftClickBeahviour == LeftClickBehaviour.Examine) {
                            //if player is not pointing on the object before, it will snap the position first
                            if (InteractionIconBillboard.iconSelf.disable) {
                                InteractionIconBillboard.iconSelf.transform.position = raycastHit.point;
                            }
                            InteractionIconBillboard.iconSelf.EnableBillboard();
                            InteractionIconBillboard.iconSelf.UpdateIcon(InteractionIconBillboard.IconName.Examine);
                            InteractionIconBillboard.iconSelf.transform.position = Vector3.SmoothDamp(InteractionIconBillboard.iconSelf.transform.position, raycastHit.point, ref billboardRefVelocity, 0.15f);
                            return;
                        }
                    }
                    // Pick-up objects share the Interact icon and are also allowed while the lock
                    // is Interact.
                    if (icon_AssetTag.isPickUpObject) {
                        if (leftClickBeahviour == LeftClickBehaviour.Empty || leftClickBeahviour == LeftClickBehaviour.Interact) {
                            //if player is not pointing on the object before, it will snap the position first
                            if (InteractionIconBillboard.iconSelf.disable) {
                                InteractionIconBillboard.iconSelf.transform.position = raycastHit.point;
                            }
                            InteractionIconBillboard.iconSelf.EnableBillboard();
                            InteractionIconBillboard.iconSelf.UpdateIcon(InteractionIconBillboard.IconName.Interact);
                            InteractionIconBillboard.iconSelf.transform.position = Vector3.SmoothDamp(InteractionIconBillboard.iconSelf.transform.position, raycastHit.point, ref billboardRefVelocity, 0.15f);
                            return;
                        }
                    }
                    // While an item is held the icon is hidden through UseItemIconCancel.
                    // Otherwise the Pick icon tracks the hit point.
                    if (icon_AssetTag.isHoldAble && !disableHoldItemBehaviour) {
                        if (leftClickBeahviour == LeftClickBehaviour.Empty || leftClickBeahviour == LeftClickBehaviour.PickItem) {
                            //if player is not pointing on the object before, it will snap the position first
                            if (InteractionIconBillboard.iconSelf.disable) {
                                InteractionIconBillboard.iconSelf.transform.position = raycastHit.point;
                            }
                            if (playerPickItem) {
                                UseItemIconCancel();
                            } else {
                                InteractionIconBillboard.iconSelf.UpdateIcon(InteractionIconBillboard.IconName.Pick);
                                InteractionIconBillboard.iconSelf.EnableBillboard();
                                InteractionIconBillboard.iconSelf.transform.position = Vector3.SmoothDamp(InteractionIconBillboard.iconSelf.transform.position, raycastHit.point, ref billboardRefVelocity, 0.15f);
                            }
                            return;
                        }
                    }
                    if (icon_AssetTag.isPushAble) {
                        if (leftClickBeahviour == LeftClickBehaviour.Empty || leftClickBeahviour == LeftClickBehaviour.Push) {
                            //if player is not pointing on the object before, it will snap the position first
                            if (InteractionIconBillboard.iconSelf.disable) {
                                InteractionIconBillboard.iconSelf.transform.position = raycastHit.point;
                            }
                            // Push icons need an InteractObjectInterface. While pushing, the icon
                            // sits on objectObserved, the object PushBehaviour stored, instead of
                            // the hit point.
                            if (!object.ReferenceEquals(icon_InteractInterface, null)) {
                                if (icon_InteractInterface.interacting == true) {
                                    InteractionIconBillboard.iconSelf.UpdateIcon(InteractionIconBillboard.IconName.Pushing);
                                    InteractionIconBillboard.iconSelf.EnableBillboard();
                                    InteractionIconBillboard.iconSelf.transform.position = objectObserved.transform.position;
                                } else {
                                    InteractionIconBillboard.iconSelf.UpdateIcon(InteractionIconBillboard.IconName.Push);
                                    InteractionIconBillboard.iconSelf.EnableBillboard();
                                    InteractionIconBillboard.iconSelf.transform.position = Vector3.SmoothDamp(InteractionIconBillboard.iconSelf.transform.position, raycastHit.point, ref billboardRefVelocity, 0.15f);
                                }
                            }
                            return;
                        }
                    }
                    // The object has an AssetTag, but no flag matched with a compatible lock.
                    InteractionIconBillboard.iconSelf.DisableBillboard();
                } else {
                    // Only when no asset tag from the detection point
                    // Detect action tag here
                    if (!object.ReferenceEquals(icon_ActionTag, null)) {
                        // Without an AssetTag, a climb icon shows for an ActionTag with a jump
                        // type, but not while a jump animation is already playing.
                        if (icon_ActionTag.jumpType != ActionTag.JumpType.Nothing && playerAnimation.isJumpAnimationOnGoing() == false) {
                            if (InteractionIconBillboard.iconSelf.disable) {
                                InteractionIconBillboard.iconSelf.transform.position = raycastHit.point;
                            }
                            InteractionIconBillboard.iconSelf.UpdateIcon(InteractionIconBillboard.IconName.Climb);
                            InteractionIconBillboard.iconSelf.EnableBillboard();
                            InteractionIconBillboard.iconSelf.transform.position = Vector3.SmoothDamp(InteractionIconBillboard.iconSelf.transform.position, raycastHit.point, ref billboardRefVelocity, 0.15f);
                            return;
                        } else {
                            InteractionIconBillboard.iconSelf.DisableBillboard();
                        }
                    } else {
                        InteractionIconBillboard.iconSelf.DisableBillboard();
                    }
                }
            } else {
                // Nothing in range: hide the icon and clear any examine outline.
                InteractionIconBillboard.iconSelf.DisableBillboard();
                CancelExamineOutlineDetection();
            }
        }
    }
    /// <summary>
    /// Disables the billboard and deactivates its object, but only if it is currently active.
    /// </summary>
    void UseItemIconCancel() {
        if (InteractionIconBillboard.iconSelf.activeInHierarchy) {
            InteractionIconBillboard.iconSelf.DisableBillboard();
            InteractionIconBillboard.iconSelf.SetActiveStatus(false);
        }
    }
    #endregion

    /// <summary>
    /// Acts only on the press frame: it calls the object's pickUpDelegate and plays the first alert
    /// sound. The interaction lock is not changed.
    /// </summary>
    void PickUpItemBehaviour() {
        if (RIKInputManager.IsFire1Down()) {
            Ray ray = new Ray(r_PrimaryRaycastPoint.position, r_PrimaryRaycastPoint.forward);
            RaycastHit raycastHit;
            if (Physics.Raycast(ray, out raycastHit, allActionRaycastRange, rayCastLayer)) {
                AssetTag tag = raycastHit.collider.gameObject.GetComponent<AssetTag>();
                if (!object.ReferenceEquals(tag, null) && tag.isPickUpObject) {
                    raycastHit.collider.gameObject.GetComponent<PickUpObjectBase>().pickUpDelegate();
                    playerAlertAudioSource.PlayOneShot(playerAlertSoundBank.soundToPlay[0]);
                }
            }
        }
    }

    #region Interact Behaviour
    /// <summary>
    /// Two kinds of interactable. On the press frame, objects without needHold get Interact and
    /// then Release at once. While the button is held, needHold objects within a fixed 3 units get
    /// Interact each frame with the mouse locked. Returning on the press frame means the hold path
    /// starts on the next frame.
    /// </summary>
    void InteractBehavior() {
        if (RIKInputManager.IsFire1Down()) {
            RaycastHit hit;
            Ray ray = new Ray(r_PrimaryRaycastPoint.position, r_PrimaryRaycastPoint.forward);

            if (Physics.Raycast(ray, out hit, allActionRaycastRange, rayCastLayer)) {
                AssetTag tag = hit.collider.gameObject.GetComponent<AssetTag>();

                //analyze object interact type interface to this
                InteractObjectInterface IOI = hit.collider.gameObject.GetComponent<InteractObjectInterface>();
                // The InteractObjectInterface is assumed to be present whenever the tag marks an
                // interact object.
                if (!object.ReferenceEquals(tag, null) && tag.isInteractObject && !IOI.needHold) {
                    leftClickBeahviour = LeftClickBehaviour.Interact;
                    IOI.Interact();
                    IOI.Release();
                }
            }
            return;
        } else if (RIKInputManager.IsFire1()) {
            RaycastHit hit;
            Ray ray = new Ray(r_PrimaryRaycastPoint.position, r_PrimaryRaycastPoint.forward);

            // This range is a fixed 3 units, not allActionRaycastRange.
            if (Physics.Raycast(ray, out hit, 3f, rayCastLayer)) {
                AssetTag tag = hit.collider.gameObject.GetComponent<AssetTag>();
                interact_IOI = hit.collider.gameObject.GetComponent<InteractObjectInterface>();
                if (!object.ReferenceEquals(tag, null) && tag.isInteractObject && interact_IOI.needHold) {
                    interact_Update = true;
                    leftClickBeahviour = LeftClickBehaviour.Interact;
                    fpsController.LockMouse(true);
                    interact_IOI.Interact();

                    // When the grabbed object changes, the previous one is released before the new
                    // one is stored.
                    if (!object.ReferenceEquals(interactingObjectDeInterface, null) && !object.ReferenceEquals(interactingObjectDeInterface.gameObject, interact_IOI.gameObject)) {
                        interactingObjectDeInterface.Release();
                    }

                    if (object.ReferenceEquals(interactingObjectDeInterface, null) || !object.ReferenceEquals(interactingObjectDeInterface.gameObject, interact_IOI.gameObject)) {
                        interactingObjectDeInterface = interact_IOI;
                    }
                }
            } else if (interact_Update) {
                // The ray missed, but an interaction is under way. The remembered object keeps
                // receiving Interact, so a dragged object keeps responding while the view leaves
                // it.
                if (interact_IOI != null) {
                    interact_IOI.Interact();
                }
                if (!object.ReferenceEquals(interactingObjectDeInterface, null) && !object.ReferenceEquals(interactingObjectDeInterface.gameObject, interact_IOI.gameObject)) {
                    interactingObjectDeInterface.Release();
                }

                if (object.ReferenceEquals(interactingObjectDeInterface, null) || !object.ReferenceEquals(interactingObjectDeInterface.gameObject, interact_IOI.gameObject)) {
                    interactingObjectDeInterface = interact_IOI;
                }
            }
        }
        // On release, the mouse is unlocked, hold state is cleared and the object is released.
        // This runs only if this handler owns the lock.
        if (RIKInputManager.IsFire1Up() && leftClickBeahviour == LeftClickBehaviour.Interact) {
            leftClickBeahviour = LeftClickBehaviour.Empty;
            fpsController.LockMouse(false);
            interact_Update = false;
            interact_IOI = null;
            if (!object.ReferenceEquals(interactingObjectDeInterface, null)) {
                interactingObjectDeInterface.Release();
                interactingObjectDeInterface = null;
            }
        }
    }
    #endregion

    #region Examine
    /// <summary>
    /// Press-and-hold examine. On the first held frame with an examine object in range, the pose is
    /// recorded and the object moves to its examine setup. Later held frames pull the object to
    /// positionForExamine, zoom on scroll and rotate with the mouse. Button release or a catch
    /// restores everything.
    /// </summary>
    void ExamineBehavior() {
        if (RIKInputManager.IsFire1()) {
            if (!originalPosRecorded) {
                Ray ray = new Ray(r_PrimaryRaycastPoint.position, r_PrimaryRaycastPoint.forward);
                RaycastHit raycastHit;

                if (Physics.Raycast(ray, out raycastHit, allActionRaycastRange, GameManager.rayCastLayerExceptFlashlight)) {
                    AssetTag tag = raycastHit.collider.gameObject.GetComponent<AssetTag>();
                    if (!object.ReferenceEquals(tag, null) && tag.isExamineObject) {
                        leftClickBeahviour = LeftClickBehaviour.Examine;
                        playerAnimation.AnimationResetDefaultNoAffectFlashlight();
                        originalExamineObjectPos = raycastHit.collider.gameObject.transform.position;
                        originalExamineObjectRot = raycastHit.collider.gameObject.transform.rotation;
                        originalPosRecorded = true;
                        objectObserved = raycastHit.collider.gameObject;
                        objectObservedAssetTag = objectObserved.GetComponent<AssetTag>();
                        // Applied recursively so child renderers change layer along with the root.
                        SetLayerRecursively(objectObserved.transform, LayerMask.NameToLayer("Examine Object Layer"));
                        SetPlayerControl(false);
                        cameraDarkColorFilter.enabled = true;
                        blurFX.enabled = true;
                        // While the object is moved by transform, the trigger collider and
                        // kinematic body keep it from colliding and from being moved by physics.
                        objectObserved.GetComponent<Collider>().isTrigger = true;
                        Rigidbody examineObjectRigid = objectObserved.GetComponent<Rigidbody>();
                        if (examineObjectRigid != null) {
                            examineObjectRigid.isKinematic = true;
                        }

                        playerCharacterCamera.SetActive(false);
                        examineCamera.SetActive(true);
                        UI_ExaminePanel.SetActive(true);
                        disableWalkingAnimation = true;
                    }
                }
            } else {
                if (objectObservedAssetTag.isExamineObject) {
                    CancelExamineOutlineDetection();
                    // Moves a toExaminePointSpeed×deltaTime fraction of the remaining gap each
                    // frame; with 5 and 0.02 that is a tenth. A scroll of 1 at 0.02 shifts the
                    // zoom by 0.2 units before the clamp.
                    objectObserved.transform.position = Vector3.Lerp(objectObserved.transform.position,positionForExamine.position,toExaminePointSpeed * Time.deltaTime);

                    //for zoom out
                    positionForExamine.Translate(new Vector3(0, 0, RIKInputManager.GetMouseScrollAxis() * 10f * Time.deltaTime));
                    //block object too close or too far
                    positionForExamine.localPosition = new Vector3(0, 0, Mathf.Clamp(positionForExamine.transform.localPosition.z, 0.3f, 1.2f));
                    //for rotating the object
                    objectObserved.transform.RotateAround(positionForExamine.position, positionForExamine.right, RIKInputManager.GetMouseAxis().y * examineRotationSpeed * Time.deltaTime);
                    // Vertical mouse turns the object around the examine point's right axis, and
                    // horizontal around its up axis. With speed 50, axis 1 and deltaTime 0.02 that
                    // is 1 degree per frame.
                    objectObserved.transform.RotateAround(positionForExamine.position, positionForExamine.up, -RIKInputManager.GetMouseAxis().x * examineRotationSpeed * Time.deltaTime);
                }
            }
        }
        // A catch ends the examine like a release, but player control stays off while caught.
        if (RIKInputManager.IsFire1Up() || playerGetCatch) {
            if (originalPosRecorded) {
                // Zoom returns to 0.7 for the next examine.
                positionForExamine.transform.localPosition = new Vector3(0, 0, 0.7f);
                // Every examined object and its children return to the Default layer.
                SetLayerRecursively(objectObserved.transform, LayerMask.NameToLayer("Default"));
                objectObserved.GetComponent<Collider>().isTrigger = false;
                //Regain player fps controller control
                if (!playerGetCatch) {
                    SetPlayerControl(true);
                }
                cameraDarkColorFilter.enabled = false;
                blurFX.enabled = false;

                playerCharacterCamera.SetActive(true);
                Rigidbody examineObjectRigid = objectObserved.GetComponent<Rigidbody>();
                if (examineObjectRigid != null) {
                    examineObjectRigid.isKinematic = false;
                }
                originalPosRecorded = false;
                examineCamera.SetActive(false);
                UI_ExaminePanel.SetActive(false);
                disableWalkingAnimation = false;
                objectObserved.transform.position = originalExamineObjectPos;
                objectObserved.transform.rotation = originalExamineObjectRot;
                leftClickBeahviour = LeftClickBehaviour.Empty;
                objectObserved = null;
            }
        }
    }

    /// <summary>
    /// Tracks one outlined object at a time. A new examine target whose shared material has the
    /// outline property gets a property block of width 0.04, unless the material's width is already
    /// 0.02. The shared material is never changed. When the ray hits something else, the block
    /// resets the width to 0 and frees the slot.
    /// </summary>
    void ExamineOutlineDetect(RaycastHit hitTarget) {
        if (examineOutlineTarget == null) {
            AssetTag tag = hitTarget.collider.gameObject.GetComponent<AssetTag>();
            if (tag != null && tag.isExamineObject) {
                examineOutlineTarget = hitTarget.collider.gameObject;
                examineOutlineTargetRenderer = examineOutlineTarget.GetComponent<Renderer>();
                if (examineOutlineTargetRenderer.sharedMaterial.HasProperty(examineOutlineTargetShaderOutlineID)) {
                    if (examineOutlineTargetRenderer.sharedMaterial.GetFloat(examineOutlineTargetShaderOutlineID) != 0.02f) {
                        MaterialPropertyBlock mpb = new MaterialPropertyBlock();
                        mpb.SetFloat(examineOutlineTargetShaderOutlineID, 0.04f);
                        examineOutlineTargetRenderer.SetPropertyBlock(mpb);
                    }
                }
            }
        } else {
            if (hitTarget.Equals(null) || hitTarget.collider.gameObject != examineOutlineTarget) {

                MaterialPropertyBlock mpb = new MaterialPropertyBlock();
                mpb.SetFloat(examineOutlineTargetShaderOutlineID, 0f);
                examineOutlineTargetRenderer.SetPropertyBlock(mpb);
                examineOutlineTarget = null;
            }
        }
    }


    /// <summary>
    /// Clears any current outline with a zero-width block. Called when camera mode starts, when the
    /// ray misses and during examine.
    /// </summary>
    void CancelExamineOutlineDetection() {
        if (examineOutlineTarget != null) {
            MaterialPropertyBlock mpb = new MaterialPropertyBlock();
            mpb.SetFloat(examineOutlineTargetShaderOutlineID, 0f);
            examineOutlineTargetRenderer.SetPropertyBlock(mpb);
            examineOutlineTarget = null;
        }
    }
    #endregion

    #region Hold Object Action
    /// <summary>
    /// Starts a grab only while no examine or hold is recorded and Sprint is not held. The grabbed
    /// body's mass is added to the player's mass and its gravity is turned off. Its audio sources
    /// are muted, the light state is saved and ExtraHeatWhenNear is disabled. Then the lock is set
    /// to PickItem.
    /// </summary>
    public void HoldObjectBehaviour() {
        if (disableHoldItemBehaviour) return;

        //Mouse click and player didn't hold any item before
        if (RIKInputManager.IsFire1() && !originalPosRecorded) {
            if (Input.GetButton("Sprint")) {
                return;
            }
            Ray ray = new Ray(r_PrimaryRaycastPoint.position, r_PrimaryRaycastPoint.forward);
            RaycastHit raycastHit;

            if (Physics.Raycast(ray, out raycastHit, allActionRaycastRange, rayCastLayer)) {
                AssetTag tag = raycastHit.collider.gameObject.GetComponent<AssetTag>();
                if (!object.ReferenceEquals(tag, null) && tag.isHoldAble) {
                    playerAnimation.PhoneHideMode();
                    objectObserved = raycastHit.collider.gameObject;
                    objectObservedAssetTag = tag;
                    objectPickUpChecking = raycastHit.collider.gameObject.GetComponent<PickUpObjectChecking>();
                    Rigidbody rigidbody = raycastHit.collider.gameObject.GetComponent<Rigidbody>();
                    if (!object.ReferenceEquals(rigidbody, null)) {
                        // Example: a player of mass 70 holding a box of mass 5 weighs 75 until
                        // release subtracts the 5.
                        holdItemMass = rigidbody.mass;
                        rigidBody.mass += holdItemMass;
                        rigidbody.useGravity = false;
                        objectPickUpChecking.enabled = true;
                    }

                    // The object's audio sources stay disabled while it is held and are re-enabled
                    // on release.
                    if (raycastHit.collider.gameObject.GetComponents<AudioSource>().Length != 0) {
                        AudioSource[] sounds = raycastHit.collider.gameObject.GetComponents<AudioSource>();
                        foreach (AudioSource s in sounds) {
                            s.enabled = false;
                        }
                    }
                    originalPosRecorded = true;
                    playerPickItem = true;
                    runLockWhenHoldingObject = true;
                    // returnToLightMode is set before the light state is recorded, so
                    // FlashLightMode can later restore it.
                    if (!disableFlashlightBehaviour) {
                        returnToLightMode = true;
                        RecordSpotlightStatusAndSetActive(true);
                    }
                    ExtraHeatWhenNear extra_heat_when_near = objectObserved.GetComponent<ExtraHeatWhenNear>();
                    if (!object.ReferenceEquals(extra_heat_when_near, null)) {
                        extra_heat_when_near.enabled = false;
                    }
                    leftClickBeahviour = LeftClickBehaviour.PickItem;
                    KnockingSoundControl knock = objectObserved.GetComponent<KnockingSoundControl>();
                    if(!object.ReferenceEquals(knock, null)) {
                        knock.interactByPlayer = true;
                    }

                    if (!object.ReferenceEquals(HintSystemScript.instance, null)) {
                        HintSystemScript.instance.CheckIsTargetItem(objectObserved);
                    }
                    return;
                }
            }
        }
        //Mouse being release or player got catch. Release the item being hold
        if (RIKInputManager.IsFire1Up() || playerGetCatch) {
            // Also runs when the player is caught, so a catch always drops the held item.
            ReleaseHoldingObject();
        }
    }

    //Holding item release and throw
    public void ReleaseHoldingObject() {
        // The normal path restores gravity and pushes the object along the offset from it to
        // itemHoldingPos, times 100 and its mass. For example, an offset of 0.2 units and mass 2
        // give a force of 40 along that offset. Muted audio and the checking component are
        // restored, and the added mass is removed.
        if (originalPosRecorded && objectObservedAssetTag != null) {
            originalPosRecorded = false;
            playerPickItem = false;
            runLockWhenHoldingObject = false;
            playerAnimation.FlashLightMode();
            //when original is not empty
            if (objectObserved != null) {
                Rigidbody rigidbody = objectObserved.GetComponent<Rigidbody>();
                if (rigidbody != null) {
                    rigidbody.useGravity = true;
                    Vector3 direction = itemHoldingPos.position - objectObserved.transform.position;
                    rigidbody.AddForce(direction * 100f * rigidbody.mass);

                    if (objectObserved.GetComponents<AudioSource>().Length != 0) {
                        AudioSource[] sounds = objectObserved.GetComponents<AudioSource>();
                        foreach (AudioSource s in sounds) {
                            s.enabled = true;
                        }
                    }

                    objectPickUpChecking.enabled = false;
                }

            }
            // Mass is subtracted only if some was added, and then zeroed so it cannot be removed
            // twice.
            if (holdItemMass != 0) {
                rigidBody.mass -= holdItemMass;
                holdItemMass = 0f;
            }

            objectObserved = null;
            leftClickBeahviour = LeftClickBehaviour.Empty;
        } else if (objectObserved != null) {
            // Without a cached tag but with an object set, only the hold flags, the controller's
            // hold run lock and the added mass are cleared. The object's Rigidbody is left as it
            // is.
            originalPosRecorded = false;
            playerPickItem = false;
            runLockWhenHoldingObject = false;
            fpsController.movementSettings.SetRunLockWhenHoldItem(false);
            if (holdItemMass != 0) {
                rigidBody.mass -= holdItemMass;
                holdItemMass = 0f;
            }
            playerAnimation.FlashLightMode();
            objectObserved = null;
            leftClickBeahviour = LeftClickBehaviour.Empty;
        }
    }

    /// <summary>
    /// Each physics step, velocities are zeroed so gravity and collisions don't fight the motion.
    /// MovePosition then follows a SmoothDamp toward itemHoldingPos using the persistent
    /// pickUpVelocity.
    /// </summary>
    void HolDobjectBehaviourFixedUpdate() {
        if (RIKInputManager.IsFire1() && originalPosRecorded && !object.ReferenceEquals(objectObservedAssetTag, null) && objectObservedAssetTag.isHoldAble) {
            Rigidbody rigidbody = objectObserved.GetComponent<Rigidbody>();
            if (rigidbody) {
                rigidbody.velocity = Vector3.zero;
                rigidbody.angularVelocity = Vector3.zero;
            }
            rigidbody.MovePosition(Vector3.SmoothDamp(rigidbody.position, itemHoldingPos.position, ref pickUpVelocity, pickUp_DesiredTimeToMoveItemToPoint));
            // Rotation eases toward itemHoldingPos only for objects that require it. At speed 5
            // and a 0.02 step, a tenth of the remaining turn is covered each step.
            if (objectPickUpChecking.requireToRotate) {
                objectObserved.transform.rotation = Quaternion.Lerp(objectObserved.transform.rotation, itemHoldingPos.rotation, pickUp_ItemRotateSpeed * Time.deltaTime);
                rigidbody.MoveRotation(Quaternion.Lerp(objectObserved.transform.rotation, itemHoldingPos.rotation, pickUp_ItemRotateSpeed * Time.deltaTime));
            }
        }
    }
    #endregion

    #region Push Behaviour
    /// <summary>
    /// While the button is held, a pushable in range receives Interact every frame and takes the
    /// Push lock. If the ray loses all targets, the stored object is released and the lock returns
    /// to Empty. Button release or a catch releases it as well.
    /// </summary>
    void PushBehaviour() {
        //Mouse Click
        if (RIKInputManager.IsFire1()) {
            Ray ray = new Ray(r_PrimaryRaycastPoint.position, r_PrimaryRaycastPoint.forward);
            RaycastHit raycastHit;
            if (Physics.Raycast(ray, out raycastHit, allActionRaycastRange, GameManager.rayCastLayerExceptFlashlight)) {
                // RaycastHit.transform is the hit Rigidbody's object when the collider has one, so
                // the tag is read from that object.
                AssetTag tag = raycastHit.transform.gameObject.GetComponent<AssetTag>();

                if (!object.ReferenceEquals(tag, null) && tag.isPushAble) {
                    objectObserved = raycastHit.transform.gameObject;
                    leftClickBeahviour = LeftClickBehaviour.Push;
                    raycastHit.transform.gameObject.GetComponent<InteractObjectInterface>().Interact();
                }
            } else {
                if (!object.ReferenceEquals(objectObserved, null)) {
                    objectObserved.GetComponent<InteractObjectInterface>().Release();
                    objectObserved = null;
                    leftClickBeahviour = LeftClickBehaviour.Empty;
                }
            }
        }
        if (RIKInputManager.IsFire1Up() || playerGetCatch) {
            if (leftClickBeahviour == LeftClickBehaviour.Push) {
                if (!object.ReferenceEquals(objectObserved, null)) {
                    objectObserved.GetComponent<InteractObjectInterface>().Release();
                    objectObserved = null;
                    leftClickBeahviour = LeftClickBehaviour.Empty;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// On the press frame, an object marked auto-return gets an AssetAutoRepositionRot component
    /// added at runtime. Each qualifying press adds one.
    /// </summary>
    void PickUpAutioReturnBehaviour() {
        Ray ray = new Ray(r_PrimaryRaycastPoint.position, r_PrimaryRaycastPoint.forward);
        RaycastHit raycastHit;
        if (RIKInputManager.IsFire1Down()) {
            if (Physics.Raycast(ray, out raycastHit, allActionRaycastRange, rayCastLayer)) {
                AssetTag tag = raycastHit.collider.gameObject.GetComponent<AssetTag>();
                if (!object.ReferenceEquals(tag, null) && tag.isAutoReturnObject) {
                    raycastHit.collider.gameObject.AddComponent<AssetAutoRepositionRot>();
                }
            }
        }
    }

    /// <summary>
    /// Depth-first: the given object and all of its descendants get the layer.
    /// </summary>
    void SetLayerRecursively(Transform trans, int layerNo) {
        trans.gameObject.layer = layerNo;
        foreach (Transform ts in trans) {
            SetLayerRecursively(ts, layerNo);
        }
    }

    /// <summary>
    /// Bumping a ghost-interactable Rigidbody raises the active director's heat by mass ×
    /// globalHeatValue × deltaTime. For example, 4 × 2 × 0.02 adds 0.16. Stair and terrain contacts
    /// set movement flags that OnCollisionExit clears.
    /// </summary>
    private void OnCollisionEnter(Collision hit) {
        GameObject obj = hit.collider.gameObject;
        if (obj.CompareTag(ghostInteractableTag)) {
            Rigidbody RB = hit.collider.gameObject.GetComponent<Rigidbody>();
            if (RB != null) {
                if (DirectorSystemScript.directorSystem != null) {
                    if (DirectorSystemScript.directorSystem.gameObject.activeInHierarchy) {
                        DirectorSystemScript.directorSystem.currentHeat += RB.mass * DirectorSystemScript.directorSystem.globalHeatValue * Time.deltaTime;
                    }
                }
            }
        }

        if (obj.CompareTag("Staris")) {
            fpsController.movementSettings.PlayerOnStairs(true);
        }
        if (obj.CompareTag("Terrain")) {
            fpsController.movementSettings.PlayerOnTerrains(true);
        }
    }

    private void OnCollisionExit(Collision collision) {
        GameObject TargetObject = collision.collider.gameObject;
        if (TargetObject.CompareTag("Staris")) {
            fpsController.movementSettings.PlayerOnStairs(false);
        }
        if (TargetObject.CompareTag("Terrain")) {
            fpsController.movementSettings.PlayerOnTerrains(false);
        }
    }


    /// <summary>
    /// A Teleport trigger flashes the camera and plays the second alert sound. A Teleport Agent
    /// trigger starts the distortion animation.
    /// </summary>
    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.CompareTag(tagTeleport)) {
            cameraCatchEffect.FlashPlayer();
            playerAlertAudioSource.PlayOneShot(playerAlertSoundBank.soundToPlay[1]);
        }
        if (other.gameObject.CompareTag("Teleport Agent")) {
            TeleportAgent_PlayDistortion();
        }
    }

    /// <summary>
    /// Copies the spotlight's current active state into previousLightStatus.
    /// </summary>
    void RecordSpotlightStatusAndSetActive(bool active) {
        previousLightStatus = phoneSpotlight.activeInHierarchy;
    }

    /// <summary>
    /// Called with false only by CameraMode and with true by the other modes. FXAA switches the
    /// post-process antialiasing between FXAA and None. Each other effect changes only if it
    /// exists, and occlusion and volumetric light also need their quality flag.
    /// </summary>
    void SwitchImageEffect(bool status) {
        if (isFXAA_Activate) {
            if (status) {
                fxaa.antialiasingMode = PostProcessLayer.Antialiasing.FastApproximateAntialiasing;
            } else {
                fxaa.antialiasingMode = PostProcessLayer.Antialiasing.None;
            }
        }
        if (!object.ReferenceEquals(amplifyColorIE, null)) {
            amplifyColorIE.enabled = status;
        }
        if (!object.ReferenceEquals(amplifyOcclusionIE, null) && isOcclusionActivated) {
            amplifyOcclusionIE.enabled = status;
        }
        if (!object.ReferenceEquals(beautifyIE, null)) {
            beautifyIE.enabled = status;
            if (!isBloom_Activate) {
                beautifyIE.bloom = beautifyIE.lensDirt = beautifyIE.anamorphicFlares = false;
            }
        }
        if (isVolumetric_Activate && !object.ReferenceEquals(volumtericCamera, null)) {
            volumtericCamera.enabled = status;
        }
    }

    /// <summary>
    /// Turns the Gaussian blur on or off. Examine also turns it on and off by itself.
    /// </summary>
    public void SetBlurEffect(bool active) {
        blurFX.enabled = active;
    }




    #region Player State

    /// <summary>
    /// Order matters: the catch and phone flags are cleared first, then movement settings are
    /// reloaded from the save outside demo games, or stamina is restored in demo games. Animation,
    /// inventory, phone data and dead status are reset next, then control returns and the blood
    /// effect is cleared.
    /// </summary>
    public void RestartPlayer() {
        playerGetCatch = playerAnimation.disablePhone = false;
        if (!GameManager.GMSelf.demoGame) {
            fpsController.movementSettings = SaveGameFree.Saver.Load<RigidbodyFirstPersonController.MovementSettings>(fpsFileName);
        } else {
            fpsController.movementSettings.RunStamniaRestore();
        }

        ReleasePlayer();
        playerAnimation.AnimationResetDefaultNoAffectFlashlight();
        playerAnimation.ResetAnimator();
        playerInventoryStatus.RestorePlayerInventoryData();
        phoneBehaviour.RestorePhoneData();
        playerStatusScript.ResetPlayerDeadStatus();
        SetPlayerControl(true);
        if (bloodFx != null && bloodFx.enabled == true) {
            bloodFx.enabled = false;
        }
    }

    /// <summary>
    /// Plays the death animation, registers the death and removes control; RestartPlayer reverses
    /// this.
    /// </summary>
    public void PlayerDead() {
        playerAnimation.PlayDeadAnimation();
        playerStatusScript.RegisterPlayerDead();
        SetPlayerControl(false);
    }

    public void EnableBloodEffect() {
        bloodFx.enabled = true;
    }

    /// <summary>
    /// Writes movement settings under fpsFileName, the key that Awake and RestartPlayer load.
    /// </summary>
    public void SavePlayerInfo() {
        playerInventoryStatus.SavePlayerInventoryData();
        SaveGameFree.Saver.Save(fpsController.movementSettings, fpsFileName);
        playerStatusScript.SavePlayerStatus();
        phoneBehaviour.SavePhoneData();
    }

    /// <summary>
    /// fpsEnable always mirrors the controller's enabled state. Disabling also resets animations,
    /// leaving the flashlight untouched.
    /// </summary>
    public void SetPlayerControl(bool controlStatus) {
        fpsEnable = fpsController.enabled = controlStatus;
        if (controlStatus == false) {
            playerAnimation.AnimationResetDefaultNoAffectFlashlight();
        }
    }
    /// <summary>
    /// Movement is set on the controller itself, and the walking animation is suppressed whenever
    /// movement is off.
    /// </summary>
    public void SetPlayerMovement(bool playerCanMove) {
        fpsController.SetMovement(playerCanMove);
        disableWalkingAnimation = !playerCanMove;
    }

    public void SetPlayerParticle(bool on) {
        playerParticleGroup.SetActive(on);
    }

    void TeleportAgent_PlayDistortion() {
        StartCoroutine(TeleportAgent_DistortionAnimation());
    }

    /// <summary>
    /// Sets an absolute mass from the Awake baseline, not from the current mass: with 70
    /// originally, 10 gives 60 however often it is called.
    /// </summary>
    public void RigidBody_AdjustPlayerMass(float amountToReduce) {
        rigidBody.mass = rb_OriginalMass - amountToReduce;
    }

    /// <summary>
    /// Dissipation rises 0.5 per second to 1, then falls back to 0, about two seconds each way. At
    /// a fixed step of 0.02, each step changes it by 0.01, giving about 100 steps up and 100 down.
    /// </summary>
    IEnumerator TeleportAgent_DistortionAnimation() {
        dissipation.enabled = true;
        dissipation.Dissipation = 0f;
        float animationValue = 0f;
        while(animationValue < 1f) {
            yield return new WaitForFixedUpdate();
            animationValue += 0.5f * Time.fixedDeltaTime;
            dissipation.Dissipation = animationValue;
        }
        while (animationValue > 0f) {
            yield return new WaitForFixedUpdate();
            animationValue -= 0.5f * Time.fixedDeltaTime;
            dissipation.Dissipation = animationValue;
        }

        dissipation.enabled = false;
    }
    #endregion
}
