// The player, as the level and the demo ("RoomDemo") hold it: body and controller with the status, inventory,
// behaviour, animation, IK and left-hand scripts; the camera (MainCamera) with its shake, catch overlays and image
// effects; the phone, in its swaying container, with its screen; the match box; the player's view UI; the vault,
// dead and match clips' events. The scene's GameManager (level.gameManager) must exist first.
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

namespace Example.Scenes.Level
{
    public static class PlayerBuilder
    {
        /// <summary>Creates the whole player at the origin, facing +z, and wires the GameManager's player fields.</summary>
        public static void Build(Level level)
        {
            GameObject player = SceneKit.New("Player");
            player.tag = "Player";
            // NameToLayer gives -1 when the project defines no "Player" layer, and Unity rejects
            // -1 as a layer.
            player.layer = LayerMask.NameToLayer("Player");
            Rigidbody body = player.AddComponent<Rigidbody>();
            body.mass = 60f;
            // Keeps collisions from tipping the capsule over. Only the controller turns the
            // player.
            body.constraints = RigidbodyConstraints.FreezeRotation;
            CapsuleCollider capsule = player.AddComponent<CapsuleCollider>();
            // Half the 1.8 height, so the capsule's bottom sits at the player's origin, on the
            // floor.
            capsule.center = new Vector3(0f, 0.9f, 0f);
            // The animator defaults below repeat these sizes (1.8 stored as 0.18, radius 0.3), so
            // change both places together.
            capsule.height = 1.8f;
            capsule.radius = 0.3f;
            Animator animator = player.AddComponent<Animator>();
            // The controller's defaults of the curves PlayerAnimation sizes the capsule from (height / 10, radius)
            animator.DefineParameter("playerCollider", 0.18f);
            animator.DefineParameter("playerColliderRadius", 0.3f);
            RigidbodyFirstPersonController controller = player.AddComponent<RigidbodyFirstPersonController>();
            PlayerBehaviorScript behaviour = player.AddComponent<PlayerBehaviorScript>();
            PlayerStatusScript status = player.AddComponent<PlayerStatusScript>();
            status.braveryData.maxBravery = status.braveryData.currentBravery = 100f;
            status.braveryData.timeNeededBeforeStartRegen = 3f;
            // Bravery regained per second, standing still
            status.regenSpeed.belowTwenty = status.regenSpeed.aboveTwenty = status.regenSpeed.aboveFourty = 0.5f;
            status.regenSpeed.aboveSixty = status.regenSpeed.aboveEighty = 0.5f;
            player.AddComponent<PlayerInventoryStatus>();
            PlayerAnimation animation = player.AddComponent<PlayerAnimation>();
            animation.ambientSnapshots = LevelKit.Snapshots("Ambient", "Light", "Heavy", "Standard");
            // Taken from the first snapshot, so Snapshots must return at least one.
            animation.ambientMixer = animation.ambientSnapshots[0].audioMixer;
            animation.breathingSnapshots = LevelKit.Snapshots("Breathing", "Heavy", "Light");
            animation.playerBreathingMixer = animation.breathingSnapshots[0].audioMixer;
            animation.FOVAdjustingSpeed = 5f;
            animation.FOV_Offset_Sprint = 10f;
            animation.FOV_Offset_Crouch = -5f;

            // The camera and its image effects (switched on and off by the phone modes and the bravery)
            GameObject view = SceneKit.New("Main Camera", player.transform);
            view.tag = "MainCamera";
            // Eye height, 0.2 below the top of the 1.8 capsule.
            view.transform.localPosition = new Vector3(0f, 1.6f, 0f);
            controller.cam = view.AddComponent<Camera>();
            view.AddComponent<CameraShake>();
            view.AddComponent<CameraFilterPack_Blur_BlurHole>();
            view.AddComponent<CameraFilterPack_TV_CompressionFX>();
            view.AddComponent<CameraFilterPack_Colors_DarkColor>().enabled = false;
            view.AddComponent<CameraFilterPack_Blur_GaussianBlur>().enabled = false;
            view.AddComponent<CameraFilterPack_Distortion_Dissipation>().enabled = false;
            view.AddComponent<CameraFilterPack_AAA_Blood_Plus>().enabled = false;
            view.AddComponent<PostProcessVolume>();
            view.AddComponent<PostProcessLayer>();
            view.AddComponent<BeautifyEffect.Beautify>();
            // The camera's motion blur and volumetric light, which the graphics settings switch
            view.AddComponent<AmplifyMotionEffect>();
            view.AddComponent<HxVolumetricCamera>();
            view.AddComponent<HxVolumetricImageEffectOpaque>();
            behaviour.examineCamera = SceneKit.New("Examine Camera", view.transform, false);
            SceneKit.New("Examine Point", behaviour.examineCamera.transform);
            behaviour.itemHoldingPos = SceneKit.New("Item Holding Point", view.transform).transform;
            behaviour.itemHoldingPos.localPosition = new Vector3(0f, -0.2f, 0.8f);
            // One mask serves both the interaction ray and the jump check.
            behaviour.rayCastLayer = behaviour.raycast_JumpLayerMask = LevelKit.WorldMask();
            behaviour.playerAlertAudioSource = SceneKit.Add<AudioSource>("Player Alert", player.transform);
            behaviour.playerAlertSoundBank = LevelKit.Bank("Player Alert", 2, 1f);
            LevelKit.Set(behaviour, "playerParticleGroup", SceneKit.New("Player Particles", player.transform, false));

            // The player's view: aim point, observation vignette and ring
            Transform ui = SceneKit.New("Player UI", player.transform).transform;
            behaviour.aimPoint = SceneKit.New("Aim Point", ui);
            behaviour.vignettePlayerView = SceneKit.Add<Image>("Vignette", ui);
            behaviour.ringImagePlayerView = SceneKit.Add<Image>("Ring", ui);
            // The examine panel: how to turn and zoom what the player examines
            behaviour.UI_ExaminePanel = SceneKit.New("Examine Panel", ui, false);
            LevelKit.Label("Mouse To Rotate", behaviour.UI_ExaminePanel.transform, "Mouse to rotate");
            LevelKit.Label("Scroll To Zoom", behaviour.UI_ExaminePanel.transform, "Scroll to zoom");

            // The catch, death and teleport-flash overlays of the camera, played by their animator
            SceneKit.Add<Animator>("Camera Catch Effect", view.transform).gameObject.AddComponent<CameraCatchEffectScript>();
            // The phone's container, which sways with the mouse
            RotationFollowScript sway = SceneKit.Add<RotationFollowScript>("Phone Container", view.transform);
            // The container turns itself rather than some other object.
            sway.moveTarget = sway.gameObject;
            LevelKit.Set(behaviour, "phoneContainer", sway);
            // The phone is parented to the container, not the camera, so it inherits the sway.
            PhoneBehaviour phone = Phone(behaviour, sway.transform);

            IKScript ik = player.AddComponent<IKScript>();
            ik.anim = animator;
            ik.lookObject = view.transform;
            ik.phoneHolding = phone.transform;
            ik.actualHandPoint = SceneKit.New("Right Hand Point", player.transform).transform;
            ik.leftHandTargetIK = SceneKit.New("Left Hand Point", player.transform).transform;
            ik.elbowPoint = SceneKit.New("Right Elbow Point", player.transform);
            // A single key gives a constant 0.1 at every time.
            ik.handUpdateSpeedCurve = new AnimationCurve(new Keyframe(0f, 0.1f));
            // The left hand that reaches for the pickup, holdable or door under the crosshair
            LeftHandAnimationDetection leftHand = player.AddComponent<LeftHandAnimationDetection>();
            leftHand.raycastLayer = LevelKit.WorldMask();
            // Linear from 0 to 1 over the curve's unit range.
            LevelKit.Set(leftHand, "m_HandSpeedCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
            // The vault clips' sounds, and their events, which the host calls as the clips would
            LevelKit.Set(animation, "jumpingAudioClip", SceneKit.Clip("Jump", 0.5f));
            LevelKit.Set(animation, "landingAudioClip", SceneKit.Clip("Land", 0.5f));
            player.AddComponent<VaultClipEvents>();
            // The Dead clip's event, which shows the defeat screen (or ends the demo)
            player.AddComponent<DemoDeadClipEvent>();

            // The match box of the candle mini-game, shown while a candle is lit
            GameObject box = SceneKit.New("Match Box", view.transform, false);
            MatcheBoxBehaviour matches = box.AddComponent<MatcheBoxBehaviour>();
            matches.miniGameSlider = SceneKit.Add<Slider>("Mini Game Slider", box.transform);
            matches.targetSlider = SceneKit.Add<Slider>("Target Slider", box.transform);
            matches.matcheGameData = LevelKit.Data<MatcheBoxGameScriptableObject>("Matche Game Data");
            matches.matchboxAnimator = box.AddComponent<Animator>();
            matches.matcheParticle = SceneKit.New("Match Fire", box.transform);
            matches.matcheAudioSource = box.AddComponent<AudioSource>();
            matches.successClip = SceneKit.Clip("Match Success", 1f);
            matches.failClip = SceneKit.Clip("Match Fail", 1f);
            // Its strike clips' events: a hit strikes again, the last hit or a miss puts the box away
            ClipEvents.Add(matches.matchboxAnimator, "Correct", 1f, (1f, "Continue"));
            ClipEvents.Add(matches.matchboxAnimator, "Final Correct", 1f, (1f, "Disable"));
            ClipEvents.Add(matches.matchboxAnimator, "Incorrect", 1f, (1f, "Disable"));

            // Everything above is already built by now, so a missing GameManager fails here with
            // the player left in the scene.
            level.gameManager.player_object = player;
            level.gameManager.playerMatchBox = box;
            level.gameManager.playerFace = SceneKit.New("Face", view.transform).transform;
            level.gameManager.phoneObject = phone;
            // The player's camera is the only entry.
            level.gameManager.allCameraList = new[] { view };
            level.player = player;
            level.playerCamera = controller.cam;
        }

        /// <summary>The phone in the right hand: model, flashlight, phone camera, and the screen of each mode.</summary>
        static PhoneBehaviour Phone(PlayerBehaviorScript behaviour, Transform view)
        {
            GameObject phoneObject = SceneKit.New("Phone", view);
            phoneObject.tag = "Player Phone";
            phoneObject.transform.localPosition = new Vector3(0.2f, -0.25f, 0.4f);
            phoneObject.AddComponent<Animator>();
            phoneObject.AddComponent<AudioSource>();
            // Blurred as it moves, while motion blur is on
            phoneObject.AddComponent<AmplifyMotionObject>();
            PhoneBehaviour phone = phoneObject.AddComponent<PhoneBehaviour>();
            CameraZoomingBehaviourComponent zoom = phoneObject.AddComponent<CameraZoomingBehaviourComponent>();
            // Stays off until the phone's camera mode needs it. Its target is the phone camera,
            // not the main one.
            zoom.enabled = false;
            behaviour.phoneObject = phoneObject;
            behaviour.phoneModel = SceneKit.New("Phone Model", phoneObject.transform);
            behaviour.phoneSpotlight = SceneKit.Add<Light>("Flashlight", phoneObject.transform).gameObject;
            behaviour.phoneCamera = SceneKit.New("Phone Camera", phoneObject.transform, false);
            zoom.targetCamera = behaviour.phoneCamera.AddComponent<Camera>();

            Transform screen = SceneKit.New("Phone Screen", phoneObject.transform).transform;
            Text time = SceneKit.Add<Text>("Time", screen);
            LevelKit.Set(phone, "timeText", time);
            LevelKit.Set(phone, "TimeTextAnimator", time.gameObject.AddComponent<Animator>());
            Text banner = SceneKit.Add<Text>("Notification Banner", screen);
            LevelKit.Set(phone, "bannerNotificationText", banner);
            LevelKit.Set(phone, "OverlayAnimator", banner.gameObject.AddComponent<Animator>());
            GameObject soundIcon = SceneKit.New("Sound Notification", screen, false);
            LevelKit.Set(phone, "SoundNotificationIcon", soundIcon);
            // One icon object is shared by the phone and the behaviour, so showing or hiding it
            // from either affects both.
            LevelKit.Set(behaviour, "SoundNotificationIcon", soundIcon);
            LevelKit.Set(behaviour, "ImageNotificationIcon", SceneKit.New("Image Notification", screen, false));
            Panel(phone, "CallPanel", "CallAnimator", screen);
            Panel(phone, "callOutPanel", "callOutPanelAnimator", screen);
            Panel(phone, "callInPanel", "callInPanelAnimator", screen);

            GameObject flashLightUI = SceneKit.New("Flash Light UI", screen);
            LevelKit.Set(behaviour, "FlashLightUI", flashLightUI);
            LevelKit.Set(behaviour, "torchLightOnButton", SceneKit.New("Torch On", flashLightUI.transform));
            // Of the pair, only the on button starts visible.
            LevelKit.Set(behaviour, "torchLightOffButton", SceneKit.New("Torch Off", flashLightUI.transform, false));
            GameObject cameraUI = SceneKit.New("Camera UI", screen, false);
            LevelKit.Set(behaviour, "cameraUI", cameraUI);
            behaviour.cameraRing = SceneKit.Add<Image>("Camera Ring", cameraUI.transform);
            behaviour.vignetteImagePhone = SceneKit.Add<Image>("Camera Vignette", cameraUI.transform);
            LevelKit.Set(behaviour, "galleryUI", SceneKit.New("Gallery UI", screen, false));
            LevelKit.Set(behaviour, "ListeningUI", SceneKit.New("Listening UI", screen, false));

            // Memory mode: match and charm counts, and the voice note of each spirit and item (its dialog clip), whose
            // Play button passes PlayNoteSound the note's number (its switch takes chasing as 3, demon as 4)
            GameObject memory = SceneKit.New("Phone Memory UI", screen, false);
            LevelKit.Set(behaviour, "phoneMemoryUI", memory);
            LevelKit.Set(phone, "matcheAvailableNoText", SceneKit.Add<Text>("Matches", memory.transform));
            LevelKit.Set(phone, "luckyCharmAvailableText", SceneKit.Add<Text>("Lucky Charm", memory.transform));
            string[] notes = { "awakening", "engaging", "peeking", "demon", "chasing", "candle", "charm", "jade" };
            // Each row is (dialogueListIndex, dialogueIndex) for the note at the same index. The
            // spirit notes come from list 2 and the item notes from list 4.
            int[,] dialogs = { { 2, 2 }, { 2, 1 }, { 2, 3 }, { 2, 6 }, { 2, 7 }, { 4, 0 }, { 4, 1 }, { 4, 2 } };
            // Index i of notes, the dialogs row i and plays[i] describe the same note, so the
            // three arrays must be reordered together. Only demon and chasing differ from their
            // own position: "demon" (i = 3) passes 4 and "chasing" (i = 4) passes 3.
            int[] plays = { 0, 1, 2, 4, 3, 5, 6, 7 };
            for (int i = 0; i < notes.Length; i++)
            {
                PhoneMemoryButtonData button = SceneKit.Add<PhoneMemoryButtonData>(notes[i] + " Note", memory.transform, false);
                Button play = SceneKit.Add<Button>("Play", button.transform);
                Button stop = SceneKit.Add<Button>("Stop", button.transform, false);
                // Copied so each lambda keeps its own number. A lambda capturing i would share the
                // loop's single variable and see 8 after the loop, past the end of plays.
                int note = plays[i];
                // Its label marks it new until it is first played (the mark goes first: playing hides the button)
                LevelKit.Label("Label", play.transform, notes[i] + " (Unlock)");
                play.onClick.AddPersistentListener(play.gameObject.AddComponent<PhoneButtonOnClickHandler>().OnClick);
                play.onClick.AddPersistentListener(() => phone.PlayNoteSound(note));
                stop.onClick.AddPersistentListener(phone.StopNoteSound);
                button.playButton = play.gameObject;
                button.stopButton = stop.gameObject;
                // The note's name is also the prefix of the phone field it fills, so "demon" sets
                // "demonNoteData". Renaming a note means renaming that field.
                LevelKit.Set(phone, notes[i] + "NoteData", new NoteSound { buttonData = button, dialogueListIndex = dialogs[i, 0], dialogueIndex = dialogs[i, 1] });
            }
            // The recorded-sound buttons of the older memory screen: none in this phone
            LevelKit.Set(phone, "soundDataButton", new GameObject[0]);

            LevelKit.Set(phone, "flashLightToggleSound", SceneKit.Clip("Flash Light Toggle", 0.3f));
            LevelKit.Set(phone, "notificationSound", SceneKit.Clip("Notification", 1f));
            LevelKit.Set(phone, "screenCrackSound", SceneKit.Clip("Screen Crack", 1f));
            phone.deadAlarmMessageClip = SceneKit.Clip("Dead Alarm Message", 5f);
            phone.phoneStringList = LevelKit.Strings("Phone Text", 7);
            return phone;
        }

        // A hidden screen panel and its animator
        static void Panel(PhoneBehaviour phone, string panelField, string animatorField, Transform screen)
        {
            // The field name doubles as the object's name, and false leaves the panel hidden.
            Animator panel = SceneKit.Add<Animator>(panelField, screen, false);
            LevelKit.Set(phone, panelField, panel.gameObject);
            LevelKit.Set(phone, animatorField, panel);
        }
    }
}
