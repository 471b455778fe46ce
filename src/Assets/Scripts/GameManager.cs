/*
 * Runs one gameplay scene: it wires up the player rig, keeps the in-game clock, applies fear-based
 * effects, and handles death, restart, saving and the end of the game. Awake picks the desktop or
 * VR rig, copies its components into static fields for other scripts, and loads or creates the
 * save files through Saver. Update advances the clock while the state is hour_Count, and
 * FixedUpdate applies the bravery band effects and raises the phone alarm when an hour has passed.
 * Death goes through PlayerDead, then ActiveDeadScene, then RestartGame, which restores every
 * manager to the state written by SaveCurrentLevelData.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using SaveGameFree;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Audio;
using UnityStandardAssets.Characters.FirstPerson;
using UnityEngine.SceneManagement;
using UnityEngine.VR;

/// <summary>
/// Other scripts reach this component through the static GMSelf and the static player references,
/// so one instance is expected per scene.
/// </summary>
[AddComponentMenu("Project/Game Manager/Game Manager Script")]
public class GameManager : MonoBehaviour
{
    #region Singleton
    /// <summary>
    /// Set in Awake and cleared in OnDisable, so it is null before this component wakes and after
    /// it is disabled.
    /// </summary>
    public static GameManager GMSelf = null;
    #endregion

    /// <summary>
    /// Identifies the kind of spirit. The four Awakening entries are separate values, so each one
    /// counts as a distinct type.
    /// </summary>
    public enum SpiritType
    {
        //for overtime killer spirit usage
        Awakening,
        Awakening_2,
        Awakening_3,
        Awakening_4,
        Peeking,
        Following,
        Taunting,
        Wandering,
        Chasing,
        Demon,
        Engaging,
    }

    /// <summary>
    /// File names passed to Saver. The same names are used for loading in Awake and for every later
    /// save.
    /// </summary>
    const string gameSettingFileName = "GameSettingFile";
    const string gameAnalyticsFileName = "GameAnalyticsFile";

    #region Data Storage
    /// <summary>
    /// Refilled on each call to RequestStopAllClueObjectSound, so the list taken in Awake is only a
    /// starting value.
    /// </summary>
    GameObject[] clueObject;
    //This is for normal player
    public static GameObject playerObject;
    /// <summary>
    /// Static copies of the chosen rig's parts. They are assigned in Awake after
    /// ConfigureVRCharacter, so they point at the VR rig when VR is active.
    /// </summary>
    public static GameObject player_Matche_Box;
    public static GameObject playerCamera;

    /// <summary>
    /// Static mirrors of the inspector masks below, so that other scripts can read them without
    /// holding a reference to this component.
    /// </summary>
    public static LayerMask rayCastLayerExceptFlashlight;//[EXCEPT FLASHLIFGHT]
    public static LayerMask rayCastLayerIncludeLight;//[INCLUDE FLASHLIFGHT]
    #endregion

    #region Playable Area
    /// <summary>
    /// The face transform of the rig that is in use, copied from playerFace in Awake.
    /// </summary>
    public static Transform playerFacePos;
    [HideInInspector]
    public static bool PauseGame;
    [HideInInspector]
    public static bool pauseDirector;
    #endregion

    #region Timer
    /// <summary>
    /// The clock's working values. currentMinute and currentHour are read back from gameSetting
    /// whenever a minute or an hour rolls over, and that save data stays the authority.
    /// </summary>
    float currentSeconds;
    float currentMinute;
    float currentHour;
    /// <summary>
    /// HourBehaviour never reads this flag; counting is gated by gameSetting.StarTimeCounting
    /// instead.
    /// </summary>
    [HideInInspector]
    public bool stopHourCounting;
    [HideInInspector]
    public bool demoEnd;
    /// <summary>
    /// When true, Update returns at once and Awake skips all loading and saving of files.
    /// </summary>
    public bool demoGame;
    #endregion

    //VR part
    [Header("Overall Player Data")]
    public GameObject playerUI;
    //Normal player
    [Header("Normal Player Data")]
    public GameObject player_object;
    /// <summary>
    /// Replaced by the VR_ fields in ConfigureVRCharacter when a VR headset is present and enabled.
    /// </summary>
    public GameObject playerMatchBox;
    public GameObject chestPoint;
    public Transform playerFace;
    public PhoneBehaviour phoneObject;

    //Virtual player
    [Header("VR Player Data")]
    public GameObject VR_player_object;
    public GameObject VR_playerMatchBox;
    public GameObject VR_chestPoint;
    public Transform VR_playerFace;
    public PhoneBehaviour VR_phoneObject;

    /// <summary>
    /// Serialized copies of the masks; Awake copies the first two into the static fields.
    /// </summary>
    [Header("Standard Raycast Setting")]
    public LayerMask raycastLayerExceptFlashlight;//[EXCEPT FLASHLIFGHT]
    public LayerMask raycastLayerIncludeLight;//[INCLUDE FLASHLIFGHT]
    public LayerMask defaultOnlyLayerMask;//always set to default, just in case roaming spirit change layer

    public static PlayerStatusScript playerSS;
    public static PlayerInventoryStatus playerInventoryStatus;
    public static RigidbodyFirstPersonController fpsController;
    public static PlayerBehaviorScript playerBehaviourScript;
    public static PlayerAnimation playerAnimation;
    public static MatcheBoxBehaviour matcheBoxBehaviour;

    /// <summary>
    /// Picks which per-frame behaviour Update runs. SwitchEscapeState and ResetGameManagerState
    /// move between the two values.
    /// </summary>
    public enum GameManageState
    {
        hour_Count,
        escape,
    }

    [HideInInspector]
    public GameManageState gameManagerState;

    #region Bravery system Setting
    [Header("Bravery Section")]
    public BraveryEffectData braveryData;
    /// <summary>
    /// Four fear bands, from highest to lowest bravery. BraveryAmountEffect uses the stored band to
    /// apply the one-off changes only when the band changes.
    /// </summary>
    public enum BraveryEffectState
    {
        frist_State,
        second_State,
        third_State,
        fourth_State,
    }
    /// <summary>
    /// Starts at the enum default, frist_State, because it is never assigned before the first
    /// FixedUpdate.
    /// </summary>
    BraveryEffectState braveryEffectState;
    /// <summary>
    /// Glitch filter on the player camera. Its Parasite value is always written as
    /// braveryGlitchValue plus directorGlitchValue, so the two sources add up.
    /// </summary>
    CameraFilterPack_TV_CompressionFX postProcessing_glitchFX;
    /// <summary>
    /// Glitch share from the bravery band: 0, 0.25, 0.5 or 0.75.
    /// </summary>
    float braveryGlitchValue;
    /// <summary>
    /// Extra glitch while the director is active; DirectorActive sets it and DirectorCooldown
    /// resets it to 0.
    /// </summary>
    float directorGlitchValue;
    float directorDistortionValue;
    #endregion

    #region defeat data 
    [Header("Defeat data")]
    public GameObject defeatUI;
    public GameObject defeatCamera;
    public AudioSource deadEventSound;
    #endregion

    #region Game Setting
    //Game setting details
    [Header("Game Setting")]
    public GameSetting gameSetting;
    #endregion

    #region External Manager
    [Header("Manager")]
    public CandleSpawnManager candleSpawnManager;//manager control all the candle in the house
    public NineSideGramBehaviour nineSideGram;
    #endregion

    #region Overtime Spawn killing spirit
    [Header("Overtime Killer Spirit Manager")]
    public OverTimeSpiritManager overtimeKillerSpiritManager;//manager control all the overtime killer spirit, used when overtime killing spirit spawn (aff 9pm)
    #endregion

    #region Spirit Pool
    [Header("Spirit Pool")]
    public GameObject pool_awakening;
    public GameObject pool_peekaboo;
    public GameObject pool_Following;
    public GameObject pool_Taunting;
    public GameObject pool_Wandering;
    public GameObject pool_Chasing;
    public GameObject pool_Demon;
    public GameObject pool_Engaging;
    public GameObject pool_HideAndSeek;
    #endregion

    #region Sister Related
    [Header("Sister Saved Game Object")]
    public GameObject sisterSavedObject;
    #endregion

    #region Sound data
    [Header("Sound Object")]
    public GameObject SoundMemoryObject;
    public GameObject heartBeatSoundObject;
    public GameObject ambientSoundObject;
    public GameObject ambientSoundPeaceObject;
    #endregion

    #region teleport section
    [Header("Teleport")]
    public GameObject teleport_Gameobject;
    #endregion

    #region camera section
    [Header("Camera")]
    public GameObject[] allCameraList;//List of cameras need to configure its graphic specification
    #endregion

    #region Fog Setting
    //these are to adjust fog setting
    [Header("Fog")]
    public float fog_VisibleRange = 30f;
    /// <summary>
    /// Captured from RenderSettings in Awake so Fog_ChangeToOriginal can return to the scene's own
    /// fog distance.
    /// </summary>
    float fog_OriginalRange = 0f;
    #endregion

    #region all static sound that sit here
    [Header("Global Sound File")]
    public AudioClip shakingClip;
    [Tooltip("This is the sound it will play for the target item when player using listening mode")]
    public AudioClip targetItemClip_LargeAreaSound;
    public AudioClip targetItemClip_SameFloorSound;
    public AudioClip targetItemClip_NearObjectSound;
    public AudioClip targetItemClip_NotSameFloorSound;
    public AudioMixerGroup targetItemAudioMixer;
    #endregion

    #region game end setting
    [Header("End Game")]
    public GameObject endGameFireObject;
    #endregion

    [HideInInspector]
    public GameObject[] wallObject;

    #region Private Field     
    /// <summary>
    /// cutsceneCoroutine is not used by any method here.
    /// </summary>
    Coroutine cutsceneCoroutine;
    /// <summary>
    /// The hour at which OneHourPass first reports true. It is 1 for a new game and the saved hour
    /// plus one on Continue.
    /// </summary>
    float targetHour = 1f;
    /// <summary>
    /// Holds the pending AgentSpawnCounter coroutine. While it is non-null, no second spawn timer
    /// is started; the coroutine clears it after spawning.
    /// </summary>
    IEnumerator coroutineMethod;
    /// <summary>
    /// Reused heartbeat snapshot weights; every entry is rewritten before each transition.
    /// </summary>
    float[] weights = new float[4];
    #endregion

    #region New Graphic Setting
    /// <summary>
    /// Filled in Awake from every volumetric light and motion-blur object in the scene. Later
    /// toggles skip entries whose objects have been destroyed.
    /// </summary>
    private List<HxVolumetricLight> hxLightObject = new List<HxVolumetricLight>();
    private List<AmplifyMotionObject> motionObjects = new List<AmplifyMotionObject>();
    #endregion

    #region Sister Save Vector3 Data

    /// <summary>
    /// Every AssetPositionAndRotData found at Awake. Save and recover walk this list and drop
    /// destroyed entries as they go.
    /// </summary>
    List<AssetPositionAndRotData> assetPosRotData = new List<AssetPositionAndRotData>();

    #endregion

    #region Local Storage
    /// <summary>
    /// Loaded on Continue or created fresh in Awake. It stays null in demo mode, so PlayerDead's
    /// counter update is fenced by the same demo check.
    /// </summary>
    GameAnalyticsData gameAnalyticsData;
    #endregion Local Storage

    #region Buid in function
    /// <summary>
    /// Sets up the scene before any Start runs: it locks the cursor, picks the rig, caches
    /// components, then loads or creates save data unless in demo mode.
    /// </summary>
    void Awake()
    {
        // Assigned first, so that scripts woken after this one can already find the manager.
        GMSelf = this;
        #region Cache
        
        // Pause flags are static and would otherwise keep their values from a previous scene load.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        pauseDirector = false;
		PauseGame = false;

        //VR player  config here--------------------------------------------------
        clueObject = GameObject.FindGameObjectsWithTag("Clue Object Core");

        wallObject = GameObject.FindGameObjectsWithTag("wall");

        // Must run before the caching below. It swaps player_object, playerMatchBox and playerFace
        // to the VR rig, so every static reference then points at the active rig.
        ConfigureVRCharacter();
        
        playerObject = player_object;
        playerSS = playerObject.GetComponent<PlayerStatusScript>();
        playerBehaviourScript = playerObject.GetComponent<PlayerBehaviorScript>();
        playerInventoryStatus = playerObject.GetComponent<PlayerInventoryStatus>();
        playerAnimation = playerObject.GetComponent<PlayerAnimation>();
        fpsController = playerObject.GetComponent<RigidbodyFirstPersonController>();
        matcheBoxBehaviour = playerMatchBox.GetComponent<MatcheBoxBehaviour>();
        player_Matche_Box = playerMatchBox;
        playerFacePos = playerFace;
        rayCastLayerExceptFlashlight = raycastLayerExceptFlashlight;
        rayCastLayerIncludeLight = raycastLayerIncludeLight;
        // The camera comes from the first-person controller, so the blur and glitch filters must
        // be attached to that camera object.
        playerCamera = fpsController.cam.gameObject;
        braveryData.blurEffect = playerCamera.GetComponent<CameraFilterPack_Blur_BlurHole>();
        postProcessing_glitchFX = playerCamera.GetComponent<CameraFilterPack_TV_CompressionFX>();
        #endregion
        //Check Tutorial Mode
        if (!demoGame)
        {
            //Check save file first, since save file is yet not initialize
            if (!Saver.Initialized)
            {
                // Saver is only initialised once per run; later scene loads reuse it, stored as
                // XML files relative to the application path.
                Saver.Initialize(FormatType.XML, PathType.RelativeToApplication);
            }

            //Check save file existance
            if (PlayerPrefs.GetInt(MainMenuScript.GameMode.GameMode.ToString()) == (int)MainMenuScript.GameMode.Continue)
            {
                //Load continue file
                gameSetting = Saver.Load<GameSetting>(gameSettingFileName);
                gameAnalyticsData = Saver.Load<GameAnalyticsData>(gameAnalyticsFileName);
                // Continue branch: places the player at the saved respawn point and starts the
                // clock at the top of the saved hour. For example, saved hour 3 gives currentHour
                // 3 and targetHour 4, so the alarm logic waits for hour 4.
                playerObject.transform.position = gameSetting.GetRespawnPosition();
                currentMinute = currentSeconds = 0;
                currentHour = gameSetting.GetCurrentHour();
                targetHour = currentHour + 1;
            }
            else
            {
                //make sure not simple mode only assign
                gameSetting.secondsToMinute = PlayerPrefs.GetFloat("secondsToMinute");
                // New game: the clock speed comes from the menu's PlayerPrefs entry. The setting
                // is saved with oldFile false, and both files are written at once so a later
                // Continue has something to load.
                gameSetting.oldFile = false;
                Saver.Save(gameSetting, gameSettingFileName);
                //Load new file
                gameAnalyticsData = new GameAnalyticsData();
                Saver.Save(gameAnalyticsData, gameAnalyticsFileName);
            }
        }

        #region Fog configure there
        // Must be read before any Fog_ method changes the distance, otherwise the original value
        // is lost.
        fog_OriginalRange = RenderSettings.fogEndDistance;
        #endregion

        #region Sister Configure here
        //Find all asset pos rot need to get
        assetPosRotData.AddRange(FindObjectsOfType<AssetPositionAndRotData>());
        #endregion

        #region General garbage clear
        // Reseeds Unity's generator with a value from 10 to 499, drawn from its current state.
        UnityEngine.Random.InitState(UnityEngine.Random.Range(10,500));
        #endregion

        #region ALL volumetric lights saver
        // FindObjectsOfType only returns active objects, so lights or motion objects that are
        // inactive at this point are never toggled by the graphics settings.
        hxLightObject = new List<HxVolumetricLight>(FindObjectsOfType<HxVolumetricLight>());
        motionObjects = new List<AmplifyMotionObject>(FindObjectsOfType<AmplifyMotionObject>());
        GC.Collect();
        #endregion
    }

    /// <summary>
    /// Forces a garbage collection every 60 seconds for as long as the coroutine keeps running; it
    /// has no exit condition.
    /// </summary>
    IEnumerator GCClearer()
    {        
        while (true)
        {
            yield return new WaitForSeconds(60);
            GC.Collect();
        }
    }

    /// <summary>
    /// Runs after every Awake, so the cached player components and lists are filled by then.
    /// </summary>
    void Start()
    {
        // Recenters VR tracking so the headset's current pose becomes the forward direction at the
        // start.
        if (VRDevice.isPresent)
        {            
            InputTracking.Recenter();
        }
        ApplyGraphicSettings();

        #region Implement the motion blur for configure
        // A stored value of 0 means on; any other value, including a missing key read as 0, gives
        // the same result.
        bool motionBlurStat = PlayerPrefs.GetInt(QualityKeyName.MotionBlur.ToString()) == 0 ? true : false;
        // Entries are null-checked because motion objects found in Awake may have been destroyed
        // since.
        for (int i = 0, count = motionObjects.Count; i < count; i++)
        {
            if (motionObjects[i] != null)
                motionObjects[i].enabled = motionBlurStat;
        }
        #endregion

        StartCoroutine(GCClearer());
    }

    /// <summary>
    /// Apply graphic setting for the game, call asset again in case old asset are not intialized
    /// </summary>
    public void ApplyGraphicSettings()
    {
        #region Post-Processing
        // The object is only constructed; its constructor is expected to apply the camera settings
        // to allCameraList, and the reference is not kept.
        GraphicsConfigure gConfigure = new GraphicsConfigure(allCameraList);
        #endregion

        #region New Graphic Setting
        // Levels below 3 keep volumetric lights on. For example, 0, 1 or 2 means on, and 3 or more
        // means off.
        bool volumetricLightStatus = PlayerPrefs.GetInt(QualityKeyName.VolumetricLight.ToString()) < 3 ? true : false;
        //loop it to enable and disable
        foreach (HxVolumetricLight light in hxLightObject)
        {
            if (light != null)
                light.enabled = volumetricLightStatus;
        }
        #endregion

        #region Subtitle Configure here
        // Same rule as motion blur: 0 enables subtitles. This relies on the subtitle system's
        // static instance being present.
        bool subtitleStat = PlayerPrefs.GetInt(GeneralKeyName.Subtitle.ToString()) == 0 ? true : false;
        NORMELORSubtitleSystem.subSystem.enabled = subtitleStat;
        #endregion

        // Re-reads mouse speed and image effect settings so that a change made in an options menu
        // takes effect without reloading the scene.
        fpsController.mouseLook.InitializeMouseSpeed();
        playerBehaviourScript.UpdateImageEffectActive();
    }

    /// <summary>
    /// Clears the singleton so other scripts see null rather than a disabled manager.
    /// </summary>
    void OnDisable()
    {
        GMSelf = null;
    }
    #endregion 
    #region Private Function
    /// <summary>
    /// Only changes anything when a VR device is present and VR is enabled; otherwise the desktop
    /// fields stay as set in the inspector.
    /// </summary>
    void ConfigureVRCharacter()
    {
        if ((VRDevice.isPresent) && (VRSettings.enabled))
        {
            playerMatchBox = VR_playerMatchBox;
            chestPoint = VR_chestPoint;
            playerFace = VR_playerFace;
            phoneObject = VR_phoneObject;
            // The desktop rig is deactivated before the reference is replaced, since afterwards
            // there is no field left pointing at it.
            player_object.SetActive(false);

            player_object = VR_player_object;
            player_object.SetActive(true);

            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
    }

    #region Update Call
    // Update is called once per frame
    void Update()
    {
        //return if pause pause game
        if (PauseGame || demoGame)
            return;
        //main function will be control here
        switch (gameManagerState)
        {
            // Only the hour_Count state does any work; EscapeBehaviour has an empty body.
            case GameManageState.hour_Count:
                HourBehaviour();
                break;
            case GameManageState.escape:
                EscapeBehaviour();
                break;
        }
    }

    /// <summary>
    /// Runs while paused and in demo mode too, because the pause check is only in Update.
    /// </summary>
    private void FixedUpdate()
    {
        BraveryAmountEffect();
        // OneHourPass changes currentHour when it returns true, and the && means it is only called
        // when use1HourKillPlayer is set.
        if (gameSetting.use1HourKillPlayer&&OneHourPass())
        {
            ActivePlayerPhoneAlarm();
        }
    }
    #endregion

    /// <summary>
    /// Silences the sound memory object by deactivating it. ReferenceEquals skips Unity's null
    /// override, so a destroyed object still passes this check.
    /// </summary>
    public void UpdateDetailOfSoundMemoryObject()
    {
        //make all other sound of game turn off
        if (!object.ReferenceEquals(SoundMemoryObject, null))
        {
            SoundMemoryObject.SetActive(false);
        }
        else
        {
            Debug.LogError("Game Manager: Sound Memory Object field is null, please ensure drag in the game object or ignore it if there is no sound memory");
        }

    }
    
    /// <summary>
    /// Looks the clue objects up again on each call, since FindGameObjectsWithTag only returns
    /// objects active at call time. Every tagged object needs an AudioSource, or GetComponent
    /// returns null here.
    /// </summary>
    public void RequestStopAllClueObjectSound()
    {
        // The clues' texts wait hidden until observed, so Awake found none of them
        clueObject = GameObject.FindGameObjectsWithTag("Clue Object Core");
        foreach (GameObject clueObj in clueObject)
        {
            if(clueObj.GetComponent<AudioSource>().isPlaying)
                clueObj.GetComponent<AudioSource>().Stop();
        }
    }

    #region hour counter script
    /// <summary>
    /// Advances the in-game clock by one minute each time the real-time counter reaches
    /// gameSetting.secondsToMinute, then rolls minutes into hours.
    /// </summary>
    void HourBehaviour()
    {
        if (!gameSetting.StarTimeCounting)
            return;

        //running the timer
        currentSeconds += 1 * Time.deltaTime;
        // The counter is reset to 0 instead of subtracting, so any excess time in the frame is
        // dropped. With secondsToMinute 2, an in-game hour takes about 120 real seconds.
        if (currentSeconds >= gameSetting.secondsToMinute)
        {
            currentSeconds = 0;
            // The minute is re-read from gameSetting before incrementing, so the saved time
            // decides where counting resumes.
            currentMinute = gameSetting.GetCurrentMinute();

            currentMinute++;
            // Example: minute 59 becomes 60, which resets the minute to 0 and adds one to the hour
            // read from gameSetting, so 2:59 becomes 3:00.
            if (currentMinute >= 60)
            {
                currentMinute = 0;

                currentHour = gameSetting.GetCurrentHour();//get current hour again

                //this is to check current hour stat, and trigger killing event if time is 1 am
                currentHour++;
            }
            //update current time again to data storage
            gameSetting.UpdateCurrentTime(currentHour, currentMinute);

            //update ui
            playerBehaviourScript.phoneBehaviour.UpdateCurrentPhoneTime(gameSetting.GetCurrentTime(), gameSetting.GetTotalDuration());
        }
    }

    /// <summary>
    /// Only shifts the local counters. Nothing is written to gameSetting until HourBehaviour's next
    /// rollover, which re-reads minute and hour from there.
    /// </summary>
    public void AddExtraHour(float hour, float minute, float seconds)
    {
        currentHour += hour;
        currentMinute += minute;
        currentSeconds += seconds;
    }

    /// <summary>
    /// Check one hour passed
    /// </summary>
    /// <returns></returns>
    public bool OneHourPass()
    {
        // Reports true once currentHour reaches targetHour, and steps currentHour back by one so
        // the next fixed step does not report the same hour again. Example: targetHour 1 and
        // currentHour 1 give true, and currentHour becomes 0.
        if (currentHour >= targetHour)
        {
            currentHour--;
            return true;
        }
        return false;
    }
   
    /// <summary>
    /// Skip to next hour, only use for end game fire object trigger when player active
    /// </summary>
    public void SkipTimeToNextHour()
    {
        // Advances targetHour together with currentHour, so the hour being skipped to does not
        // immediately satisfy OneHourPass.
        currentMinute = 0;
        targetHour++;
        currentHour++;
        currentSeconds = 0;
        gameSetting.UpdateCurrentTime(currentHour, currentMinute);

        //update ui
        playerBehaviourScript.phoneBehaviour.UpdateCurrentPhoneTime(gameSetting.GetCurrentTime(), gameSetting.GetTotalDuration());
    }

    /// <summary>
    /// Drops minutes and seconds back to the start of the saved hour. Used by RestartGame so the
    /// clock restarts from the hour at the last save.
    /// </summary>
    public void ResetCurrentHour()
    {
        currentMinute = 0;
        currentSeconds = 0;
        gameSetting.UpdateCurrentTime(gameSetting.GetCurrentHour(), currentMinute);

        //update ui
        playerBehaviourScript.phoneBehaviour.UpdateCurrentPhoneTime();
    }
    #endregion

    #region escape function
    /// <summary>
    /// The escape state currently does nothing per frame; only the hour clock stops advancing.
    /// </summary>
    public void EscapeBehaviour()
    {
    }
    #endregion
    #endregion

    #region Update State
    /// <summary>
    /// This part is to make sure fps controller can walk as running during counter, only should be call when overtime
    /// </summary>
    public void SwitchEscapeState()
    {
        // Stops the hourly clock by leaving hour_Count, and turns on the teleport and end-game
        // fire objects.
        gameManagerState = GameManageState.escape;
        teleport_Gameobject.SetActive(true);
        endGameFireObject.SetActive(true);
        // The player's current position becomes the respawn point, so a death during escape
        // restarts here rather than at the last save.
        gameSetting.respawnPoint = playerObject.transform.position;
    }

    /// <summary>
    /// Undoes SwitchEscapeState only when the state is escape; in hour_Count it does nothing.
    /// </summary>
    public void ResetGameManagerState()
    {
        //only should be call for restart game
        if(gameManagerState == GameManageState.escape)
        {
            nineSideGram.SwitchBackFromEscpaeMOde();
            gameManagerState = GameManageState.hour_Count;
            teleport_Gameobject.SetActive(false);
            endGameFireObject.SetActive(false);
        }
    }
    #endregion

    #region Bravery Amount Effect
    /// <summary>
    /// Maps the player's bravery to one of four bands. The one-off changes (mixer snapshots, speed
    /// slowdown, glitch, spawn timer) run only when the band changes; while the band stays the
    /// same, each fixed step just eases the blur radius toward the band's target.
    /// </summary>
    void BraveryAmountEffect()
    {
        #region Bravery General Setting
        // Band limits: above 90 is band one, 60 to 90 is band two, 30 to 59.x is band three, and
        // below 30 is band four. For example, bravery 45 falls in band three.
        if (playerSS.braveryData.currentBravery > 90)
        {          
            // Because the stored band starts as frist_State, high bravery at startup only drives
            // the blur; this band's setup block runs only after coming back from a lower band.
            if (braveryEffectState == BraveryEffectState.frist_State)
            {
                if (braveryData.blurEffect._Radius != 1)
                {
                    // Lerp by blurInSpeed times the fixed step covers a fraction of the remaining
                    // gap each step, so the radius approaches 1 without landing on it exactly.
                    braveryData.blurEffect._Radius = Mathf.Lerp(braveryData.blurEffect._Radius, 1, braveryData.blurInSpeed * Time.fixedDeltaTime);
                }
                return;
            }

            // One-hot weights select the heartbeat snapshot for this band, blended over 2 seconds.
            weights[0] = 1;
            weights[1] = 0;
            weights[2] = 0;
            weights[3] = 0;
            braveryData.heartBeatMixer.TransitionToSnapshots(braveryData.heartBeatSnapShot, weights, 2);

            braveryData.mixer_Breathing.TransitionToSnapshots(braveryData.mixersSnapshot_Breathing, new float[] { 1, 0, 0 }, 2);

            // Top band: no speed penalty and no bravery glitch, so only directorGlitchValue
            // remains on the filter.
            fpsController.movementSettings.movementSpeedSlowdownValue = 0;
            fpsController.movementSettings.backMoveSpeedSlowDownValue = 0;
            playerBehaviourScript.run_braveryLowDisableRun = false;
            braveryGlitchValue = 0;
            postProcessing_glitchFX.Parasite = braveryGlitchValue + directorGlitchValue;
            braveryEffectState = BraveryEffectState.frist_State;
        }
        else if (playerSS.braveryData.currentBravery >= 60)
        {
            if (braveryEffectState == BraveryEffectState.second_State)
            {
                if (braveryData.blurEffect._Radius != 1)
                {
                    braveryData.blurEffect._Radius = Mathf.Lerp(braveryData.blurEffect._Radius, 1, braveryData.blurInSpeed * Time.fixedDeltaTime);
                }
                return;
            }
            weights[0] = 0;
            weights[1] = 1;
            weights[2] = 0;
            weights[3] = 0;
            braveryData.heartBeatMixer.TransitionToSnapshots(braveryData.heartBeatSnapShot, weights, 2);
            braveryData.mixer_Breathing.TransitionToSnapshots(braveryData.mixersSnapshot_Breathing, new float[] { 0, 1, 0 }, 2);

            playerBehaviourScript.run_braveryLowDisableRun = false;
            fpsController.movementSettings.movementSpeedSlowdownValue = 0;
            fpsController.movementSettings.backMoveSpeedSlowDownValue = 0;
            // Band two adds a quarter-strength glitch on top of any director glitch.
            braveryGlitchValue = 0.25f;
            postProcessing_glitchFX.Parasite = braveryGlitchValue + directorGlitchValue;
            braveryEffectState = BraveryEffectState.second_State;
        }
        else if (playerSS.braveryData.currentBravery >= 30)
        {
            // Bands three and four ease toward their own blur radius from braveryData instead of
            // 1.
            if (braveryEffectState == BraveryEffectState.third_State)
            {
                if (braveryData.blurEffect._Radius != braveryData.level3BraveryData.blurRadius)
                {
                    braveryData.blurEffect._Radius = Mathf.Lerp(braveryData.blurEffect._Radius, braveryData.level3BraveryData.blurRadius, braveryData.blurInSpeed * Time.fixedDeltaTime);
                }
                return;
            }
            weights[0] = 0;
            weights[1] = 0;
            weights[2] = 1;
            weights[3] = 0;
            braveryData.heartBeatMixer.TransitionToSnapshots(braveryData.heartBeatSnapShot, weights, 2);
            braveryData.mixer_Breathing.TransitionToSnapshots(braveryData.mixersSnapshot_Breathing, new float[] { 0, 0, 1 }, 2);
            // The slowdown is a percentage of the base speed. For example, ForwardSpeed 8 with
            // percentageOfReduceForSpeed 25 gives 8 / 100 × 25 = 2.
            fpsController.movementSettings.movementSpeedSlowdownValue = (fpsController.movementSettings.ForwardSpeed / 100) * braveryData.level3BraveryData.percentageOfReduceForSpeed;
            fpsController.movementSettings.backMoveSpeedSlowDownValue = (fpsController.movementSettings.BackwardSpeed/100) * braveryData.level3BraveryData.percentageOfReduceForSpeed;

            playerBehaviourScript.run_braveryLowDisableRun = false;

            // Starts one spawn timer only if none is pending. Since this block runs only on
            // entering the band, staying in band three spawns at most one agent until the band
            // changes.
            if (object.ReferenceEquals(coroutineMethod, null))
            {
                coroutineMethod = AgentSpawnCounter(1, braveryData.timeIntervalToSpawnAgent[0]);
                StartCoroutine(coroutineMethod);
            }
            // A glitch of 0.5 here means DirectorActive adds nothing extra in this band or below.
            braveryGlitchValue = 0.5f;
            postProcessing_glitchFX.Parasite = braveryGlitchValue + directorGlitchValue;
            braveryEffectState = BraveryEffectState.third_State;
        }
        else
        {
            if (braveryEffectState == BraveryEffectState.fourth_State)
            {
                if (braveryData.blurEffect._Radius != braveryData.level4BraveryData.blurRadius)
                {
                    braveryData.blurEffect._Radius = Mathf.Lerp(braveryData.blurEffect._Radius, braveryData.level4BraveryData.blurRadius, braveryData.blurInSpeed * Time.fixedDeltaTime);
                }
                return;
            }
            weights[0] = 0;
            weights[1] = 0;
            weights[2] = 0;
            weights[3] = 1;
            braveryData.heartBeatMixer.TransitionToSnapshots(braveryData.heartBeatSnapShot, weights, 2);
            // Band four uses the same breathing snapshot as band three; only the heartbeat weights
            // and the level 4 values differ.
            braveryData.mixer_Breathing.TransitionToSnapshots(braveryData.mixersSnapshot_Breathing, new float[] { 0, 0, 1 }, 2);
            fpsController.movementSettings.movementSpeedSlowdownValue = (fpsController.movementSettings.ForwardSpeed / 100) * braveryData.level4BraveryData.percentageOfReduceForSpeed;
            fpsController.movementSettings.backMoveSpeedSlowDownValue = (fpsController.movementSettings.BackwardSpeed/100) * braveryData.level4BraveryData.percentageOfReduceForSpeed;

            playerBehaviourScript.run_braveryLowDisableRun = false;

            // A timer still pending from band three is not replaced, so the band three interval
            // applies even after dropping to band four.
            if (object.ReferenceEquals(coroutineMethod, null))
            {
                coroutineMethod = AgentSpawnCounter(1, braveryData.timeIntervalToSpawnAgent[1]);
                StartCoroutine(coroutineMethod);
            }

            braveryGlitchValue = 0.75f;
            postProcessing_glitchFX.Parasite = braveryGlitchValue + directorGlitchValue;
            braveryEffectState = BraveryEffectState.fourth_State;
        }
        #endregion
    }

    /// <summary>
    /// Empty; nothing calls it.
    /// </summary>
    void HeartBeatSound()
    {

    }

    /// <summary>
    /// Waits timeRequire seconds, asks the director to spawn an agent of agentType, then clears
    /// coroutineMethod so BraveryAmountEffect may start another timer.
    /// </summary>
    IEnumerator AgentSpawnCounter(int agentType, float timeRequire)
    {
        yield return new WaitForSeconds(timeRequire);
        // The director is optional, so the wait still finishes and clears the guard when there is
        // none.
        if (DirectorSystemScript.directorSystem != null) //none in the demo
        DirectorSystemScript.directorSystem.SpawnAgent(agentType, false);
        coroutineMethod = null;
    }
    #endregion

    #region Player Dead and Victory

    /// <summary>
    /// Called from FixedUpdate after an hour passes. It turns off phone use in the animation,
    /// resets it, and sets off the phone alarm.
    /// </summary>
    public void ActivePlayerPhoneAlarm()
    {
        playerAnimation.disablePhone = true;
        playerAnimation.AnimationResetDefault();
        phoneObject.PlayAlarm();
    }

    /// <summary>
    /// Handles a death: it resets chase sound and hints, puts the sister model back, runs the
    /// player's own death logic, plays the death sound after 1 second and, outside demo mode,
    /// records analytics and saves the death count.
    /// </summary>
    public void PlayerDead(string reasonDead)
    {
        //Restart all class of behaviour
        SpiritChasingSoundEventScript.spiritChasingSoundEvent.Restart();

        if ((HintSystemScript.instance != null))
        {
            HintSystemScript.instance.RestartHintSystem();
        }

        // If the sister is being carried, she is detached before the player is disabled so her
        // model is not lost with the player object.
        if (sisterSavedObject.activeInHierarchy)//keep sister saved object original
        {
            KeepSisterModel();
        }

        //Do player object function
        playerBehaviourScript.PlayerDead();

        //Sound Stuff
        deadEventSound.PlayDelayed(1);

        if (!demoGame)
        {
            // Two separate custom analytics events: the in-game hour of death, and the reasonDead
            // text passed in by the caller.
            string eventTitle = "Dead Time";
            Dictionary<string, object> deadData = new Dictionary<string, object>();
            deadData.Add("Hour Player Dead", gameSetting.GetCurrentHour());
            Analytics.CustomEvent(eventTitle, deadData);

            string killTitle = "Spirit Kill";
            deadData = new Dictionary<string, object>();
            deadData.Add("Spirit kill player", reasonDead);
            Analytics.CustomEvent(killTitle, deadData);

            // The achievement call is skipped when there is no achievement script instance.
            if (SteamAchivementScript.instance != null)
            {
                SteamAchivementScript.instance.UnlockAchievement(SteamAchivementScript.Achievement.Game_Lose);
            }

            //Analytic data storage
            gameAnalyticsData.playerDeadCount++;
            // Saved straight away so the death count survives quitting before the next checkpoint.
            Saver.Save(gameAnalyticsData, gameAnalyticsFileName);
        }

        GC.Collect();
    }

    /// <summary>
    /// Swaps the view to the defeat screen: it frees the cursor for the UI, hides the player, and
    /// enables the defeat camera.
    /// </summary>
    public void ActiveDeadScene()
    {
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        // Deactivating the player also stops its components; RestartGame turns it back on.
        playerObject.SetActive(false);
        defeatUI.SetActive(true);
        defeatCamera.SetActive(true);
    }

    /// <summary>
    /// Puts the player in a safe state: full bravery, phone and running disabled, player particles
    /// off, spirit pools disabled and calm ambient sound.
    /// </summary>
    public void ReachSafeHouse()
    {
        //recover player bravery
        playerSS.Bravery_RestoreFullBravery();

        //Disable all spirit function and restore all spirit pool
        playerBehaviourScript.DisablePhone();

        //Disable player run ability
        playerBehaviourScript.DisableRunAbility(true);
        
        //Stop particle fog (aff player pick up important item)
        playerBehaviourScript.SetPlayerParticle(false);

        //But just in case spirit spawn back
        pool_awakening.SetActive(false);
        // Eight of the nine pool objects are turned off here; pool_HideAndSeek is left as it is.
        pool_Chasing.SetActive(false);
        pool_Demon.SetActive(false);
        pool_Engaging.SetActive(false);
        pool_Following.SetActive(false);
        pool_peekaboo.SetActive(false);
        pool_Taunting.SetActive(false);
        pool_Wandering.SetActive(false);

        // Relies on the noise agent pool's static instance existing.
        NoiseAgentPoolScript.instance.gameObject.SetActive(false);

        //And the sound also back to normal
        heartBeatSoundObject.SetActive(false);
        // Heartbeat and normal ambience are switched off and the peaceful ambience on.
        ambientSoundObject.SetActive(false);
        ambientSoundPeaceObject.SetActive(true);
    }

    /// <summary>
    /// Records completion with the stored death count, unlocks win achievements and writes a final
    /// save.
    /// </summary>
    public void GameEnd()
    {
        string eventTitle = "Game Complete";
        Dictionary<string, object> deadData = new Dictionary<string, object>();
        deadData.Add("Dead Count", gameAnalyticsData.playerDeadCount);
        Analytics.CustomEvent(eventTitle, deadData);

        if (SteamAchivementScript.instance != null)
        {
            SteamAchivementScript.instance.UnlockAchievement(SteamAchivementScript.Achievement.Game_Win);

            // The zero-death achievement reads the death count kept in the analytics file, so
            // deaths from earlier sessions of a continued game count too.
            if (gameAnalyticsData.playerDeadCount == 0)
            {
                SteamAchivementScript.instance.UnlockAchievement(SteamAchivementScript.Achievement.Game_ZeroDead);
            }
        }

        // oldFile is set false before SaveEndGame writes gameSetting, so a finished run is stored
        // as not an old file.
        gameSetting.oldFile = false;
        SaveEndGame();
    }

    /// <summary>
    /// Marks the demo as finished and stores state 2 in PlayerPrefs under "demoGameState".
    /// </summary>
    public void DemoEnd()
    {
        demoEnd = true;
        PlayerPrefs.SetInt("demoGameState", 2);

    }

    /// <summary>
    /// Rebuilds the scene from the last saved state after a death: the clock, items, jade, charms,
    /// matches, hints, candles, inventory matches, the nine-side gram and recorded asset poses,
    /// then revives the player at the respawn point.
    /// </summary>
    public void RestartGame()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        // The clock goes back first, to the start of the saved hour, before the managers restore
        // their data.
        ResetCurrentHour();
        //Update all item first which is not yet pick up or discover
        ItemSpawnManagerScript.instance.RecoverAllData();

        //Recover all jade and Lucky Charm position
        JadeManager.jadeManager.RestoreJadeInfo();
        // Each manager is reached through its static instance and restores what its own Save
        // method stored in SaveCurrentLevelData.
        LuckyCharmManager.luckyCharmManager.RestoreDataInfo();
        MatchesSpawnManager.instance.RestoreMatcheData();

        //Restart clue hint system
        HintSystemScript.instance.RestartHintSystem();

        // Candles go back to the fire status from SaveAllFireStatus.
        candleSpawnManager.RestoreAllFireStatus();

        //Restore player stuff here
        playerInventoryStatus.matcheClass.RestoreState();

        //restore nine sidegrame state
        nineSideGram.ResetNineSideGram();

        //Restore Assets
        RecoverAssetRotPosData();

        // The player is reactivated before being moved and restarted, since ActiveDeadScene had
        // turned it off.
        playerObject.SetActive(true);
        playerObject.transform.position = gameSetting.GetRespawnPosition();
        playerBehaviourScript.RestartPlayer();
        playerBehaviourScript.cameraShakeComponent.StopShake();

        //Apply other system during player dead
        overtimeKillerSpiritManager.Reset();

        // Hides the defeat screen that ActiveDeadScene showed.
        defeatUI.SetActive(false);
        defeatCamera.SetActive(false);

        SpiritChasingSoundEventScript.spiritChasingSoundEvent.Restart();

        // Without VR, the main camera rotation is rebuilt from its x and y components with z 0 and
        // w 1; with VR, tracking is recentered.
        if (!VRDevice.isPresent)
        {
            Camera.main.transform.rotation = new Quaternion(Camera.main.transform.rotation.x, Camera.main.transform.rotation.y, 0, 1);
        }
        else
        {
            InputTracking.Recenter();
        }
    }

    /// <summary>
    /// A lighter restart: it clears the defeat screen, chase sound, camera shake and camera tilt
    /// and restores asset poses, but leaves the clock, items, player position and managers
    /// unchanged.
    /// </summary>
    public void RestartGameSimple()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        defeatUI.SetActive(false);
        defeatCamera.SetActive(false);

        //Restart all class of behaviour
        SpiritChasingSoundEventScript.spiritChasingSoundEvent.Restart();
        playerBehaviourScript.cameraShakeComponent.StopShake();

        if (!VRDevice.isPresent)
        {
            Camera.main.transform.rotation = new Quaternion(Camera.main.transform.rotation.x, Camera.main.transform.rotation.y, 0, 1);
        }
        else
        {
            InputTracking.Recenter();
        }
        //Restore Assets
        RecoverAssetRotPosData();
    }

    /// <summary>
    /// Loads the scene named "Main Menu" by name, so that scene must be in the build settings.
    /// </summary>
    public void ExitMainMenu()
    {
        SceneManager.LoadScene("Main Menu");
    }
    #endregion

    /// <summary>
    /// Asks each recorded asset to store its current position and rotation, and removes entries
    /// whose objects are gone.
    /// </summary>
    public void SaveAssetRotPosData()
    {
        // Removal waits until after the loop because removing from a List while enumerating it
        // with foreach throws an exception.
        List<AssetPositionAndRotData> removalData = new List<AssetPositionAndRotData>();
        foreach (AssetPositionAndRotData posData in assetPosRotData)
        {
            // A destroyed Unity object compares equal to null here, so these entries are queued
            // for removal.
            if (posData != null)
                posData.UpdateData();
            else
                removalData.Add(posData);
        }

        //remove all null data
        for (int i = 0, count = removalData.Count; i < count; i++)
        {
            // List.Remove with a null argument removes the first null entry, so each queued entry
            // takes out one destroyed item.
            assetPosRotData.Remove(removalData[i]);
        }
    }

    /// <summary>
    /// The restore counterpart of SaveAssetRotPosData: recorded assets go back to their stored
    /// pose, and the list is pruned the same way.
    /// </summary>
    public void RecoverAssetRotPosData()
    {
        List<AssetPositionAndRotData> removalData = new List<AssetPositionAndRotData>();
        foreach (AssetPositionAndRotData posData in assetPosRotData)
        {
            if (posData != null)
                posData.RecoverData();
            else
                removalData.Add(posData);
        }

        foreach (AssetPositionAndRotData data in removalData)
        {
            assetPosRotData.Remove(data);
        }
    }

    /// <summary>
    /// Checkpoint save: it marks the file as an old file, has every manager store its state, sets
    /// the respawn point to the player's position, and writes gameSetting to disk.
    /// </summary>
    public void SaveCurrentLevelData()
    {
        // Set before saving so that oldFile is true in the written file.
        gameSetting.oldFile = true;
        ItemSpawnManagerScript.instance.UpdateAllData();
        candleSpawnManager.SaveAllFireStatus();
        playerBehaviourScript.SavePlayerInfo();
        JadeManager.jadeManager.SaveJadeInfo();
        LuckyCharmManager.luckyCharmManager.SaveDataInfo();
        MatchesSpawnManager.instance.SaveMatcheData();
        SaveAssetRotPosData();
        // The respawn point is the player's position at save time, which RestartGame and Continue
        // both use.
        gameSetting.SetRespawnPosition(playerObject.transform.position);
        HintSystemScript.instance.SaveHintData();
        // Only gameSetting is written to disk; the manager calls above are expected to put their
        // data into it first.
        Saver.Save(gameSetting, gameSettingFileName);
    }

    /// <summary>
    /// Same steps as SaveCurrentLevelData, but oldFile is left as the caller set it; GameEnd clears
    /// it first.
    /// </summary>
    public void SaveEndGame()
    {
        ItemSpawnManagerScript.instance.UpdateAllData();
        candleSpawnManager.SaveAllFireStatus();
        playerBehaviourScript.SavePlayerInfo();
        JadeManager.jadeManager.SaveJadeInfo();
        LuckyCharmManager.luckyCharmManager.SaveDataInfo();
        MatchesSpawnManager.instance.SaveMatcheData();
        SaveAssetRotPosData();
        gameSetting.SetRespawnPosition(playerObject.transform.position);
        HintSystemScript.instance.SaveHintData();
        Saver.Save(gameSetting, gameSettingFileName);
    }

    #region Killing Overtime Spirit Part
    /// <summary>
    /// Sets playerGetCatch first so sister-related logic sees the player as caught, then spawns the
    /// overtime spirit for the current in-game hour.
    /// </summary>
    public void SpawnKillingSpirit()
    {
        //make sure no sister anything spawn
        playerBehaviourScript.playerGetCatch = true;

        //update current duration
        overtimeKillerSpiritManager.Spawn((int)gameSetting.GetCurrentHour());
    }
    #endregion

    #region Sister controller part
    
    /// <summary>
    /// Attaches the sister model to the player just behind and below its origin, with no local
    /// rotation, so it moves with the player.
    /// </summary>
    public void SpawnSisterModel()
    {
        sisterSavedObject.SetActive(true);
        sisterSavedObject.transform.parent = playerObject.transform;
        sisterSavedObject.transform.localPosition = new Vector3(0, -0.05f, -0.05f);
        sisterSavedObject.transform.localRotation = new Quaternion(0, 0, 0, 1);
    }

    /// <summary>
    /// Parents the sister model back to this manager at its position and rotation, then hides it.
    /// PlayerDead calls this before disabling the player.
    /// </summary>
    public void KeepSisterModel()
    {
        sisterSavedObject.transform.parent = transform;
        sisterSavedObject.transform.position = transform.position;
        sisterSavedObject.transform.rotation = transform.rotation;
        sisterSavedObject.SetActive(false);
    }


    #endregion

    #region Phone Active Mode
    /// <summary>
    /// This function is to active the phone mode -- please bind to timeline events action, Possible Options : Flash Light/Camera/Gallery/Phone Memory/Recording
    /// (timeline thing only support for int though PhoneModeStat enum passing, so just let it as function int version)
    /// </summary>
    /// <param name="phoneMode"></param>
    public void ActivePhoneMode(PlayerBehaviorScript.PhoneModeStat phoneMode)
    {
        // Each case only turns a flag on; none of them clears the others, and values without a
        // case change nothing.
        switch (phoneMode)
        {
            case PlayerBehaviorScript.PhoneModeStat.Flash_Light:
                playerAnimation.phoneFunction.flashLight = true;
                break;

            case PlayerBehaviorScript.PhoneModeStat.Camera:
                playerAnimation.phoneFunction.camera = true;
                break;

            case PlayerBehaviorScript.PhoneModeStat.Gallery:
                playerAnimation.phoneFunction.gallery = true;
                break;

            case PlayerBehaviorScript.PhoneModeStat.Phone_Memory:
                playerAnimation.phoneFunction.storage = true;
                break;

            case PlayerBehaviorScript.PhoneModeStat.Recording:
                playerAnimation.phoneFunction.listening = true;
                break;
        }

    }

    /// <summary>
    /// Integer version for callers that cannot pass the enum. The numbers follow the comments
    /// below, so 1 gives flashlight and 0 gives camera. Values outside 0 to 4 change nothing.
    /// </summary>
    public void ActivePhoneMode(int type)
    {
        switch (type)
        {
            case 1: //flashlight
                playerAnimation.phoneFunction.flashLight = true;
                break;

            case 0: //camera
                playerAnimation.phoneFunction.camera = true;
                break;

            case 4: //gallery
                playerAnimation.phoneFunction.gallery = true;
                break;

            case 2: //phone memory
                playerAnimation.phoneFunction.storage = true;
                break;

            case 3: //recording
                playerAnimation.phoneFunction.listening = true;
                break;
        }
    }

    #endregion

    #region Other custom function
    /// <summary>
    /// Make sure fog is not active at inactive player area, where for example intercom place
    /// </summary>
    public void Fog_ChangeToVisible()
    {
        // Sets the fog end to fog_VisibleRange (30 by default in the inspector) until
        // Fog_ChangeToOriginal is called.
        RenderSettings.fogEndDistance = fog_VisibleRange;
    }

    /// <summary>
    /// Change all fog to its original before the distance change
    /// </summary>
    public void Fog_ChangeToOriginal()
    {
        // Restores the distance captured in Awake.
        RenderSettings.fogEndDistance = fog_OriginalRange;
    }

    /// <summary>
    /// Sets the fog end distance directly, with no clamping, and does not update fog_OriginalRange.
    /// </summary>
    public void Fog_ChangeToValue(float fogValue)
    {
        RenderSettings.fogEndDistance = fogValue;
    }

    public void SetPlayerControl(bool controlable)
    {
        playerBehaviourScript.SetPlayerControl(controlable);
    }

    /// <summary>
    /// The main reference to active player object in the game world
    /// </summary>
    /// <param name="activeStatus"></param>
    public void SetPlayerCharacterActive(bool activeStatus)
    {
        // Sets the active state of whichever rig Awake selected.
        playerObject.SetActive(activeStatus);
    }

    /// <summary>
    /// Show Push to Escape Logo depended on whats been call
    /// </summary>
    /// <param name="stat"></param>
    public void ShowCatchGuide(bool stat)
    {
        // Relies on UIScript's static instance existing.
        if (stat)
        {
            UIScript.instance.ShowPushToEscape();
        }
        else
        {
            UIScript.instance.HidePushToEscape();
        }
    }
    #endregion

    #region Special Events
    /// <summary>
    /// This return the current player active inside the game world
    /// </summary>
    /// <returns></returns>
    public bool GetPlayerActiveStatus()
    {
        // activeInHierarchy is also false when a parent is inactive, not only when the player
        // object itself is off.
        return playerObject.activeInHierarchy;
    }
    #endregion

    #region Director Related
    /// <summary>
    /// Tops the camera glitch up to at least 0.5 while the director is active. For example, bravery
    /// glitch 0.25 gives director glitch 0.25, total 0.5; bravery glitch 0.75 gives 0, total 0.75.
    /// </summary>
    public void DirectorActive()
    {
        if(braveryGlitchValue < 0.5f)
        {
            directorGlitchValue = 0.5f - braveryGlitchValue;
        }
        else
        {
            directorGlitchValue = 0;
        }

        postProcessing_glitchFX.Parasite = braveryGlitchValue + directorGlitchValue;
    }

    /// <summary>
    /// Removes only the director's share and leaves the bravery band's glitch in place.
    /// </summary>
    public void DirectorCooldown()
    {
        directorGlitchValue = 0;
        postProcessing_glitchFX.Parasite = braveryGlitchValue + directorGlitchValue;
    }
    #endregion
}
