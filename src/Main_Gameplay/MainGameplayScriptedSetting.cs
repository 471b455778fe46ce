using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainGameplayScriptedSetting : MonoBehaviour
{
    #region Parameter
    /// <summary>
    /// Set in OnEnable and cleared in OnDisable, so this is null while the component is disabled.
    /// </summary>
    public static MainGameplayScriptedSetting instance;

    [Header("Game Starting Details")]
    [SerializeField] private GameObject sisterNoEmiPhone;
    [SerializeField] private GameObject sisterEmiPickupPhone;
    [SerializeField] private GameObject startGameCutsceneObjects;
    [SerializeField] private DoorInteractionPhysicsScript[] startingDoorLockObject;

    // When Player Gets Sister Phone
    [Header("Pick Up Phone")]
    public GameObject pickUpPhone_flashlightBanner;

    [Header("Note Mode")]
    [SerializeField] private GameObject firstTimeCandleCutsceneGroup;

    [Header("Demon")]
    [SerializeField] private AudioSource demon_SpawnAudio;

    // Coroutine
    Coroutine EngagingDistanceCoroutine;

    [Header("First Doll Searching")]
    public float distanceBetweenDollToPlayDialogue = 2.0f;

    #endregion

    #region Default Function
    void Start()
    {
        if(PlayerPrefs.GetInt(MainMenuScript.GameMode.GameMode.ToString()) == (int)MainMenuScript.GameMode.New)
        {
            NewGameSetting();
        }
        else
        {
            // A run that isn't a new game skips the opening cutscene objects and the tutorial
            // setup below.
            startGameCutsceneObjects.SetActive(false);
        }
    }

    void OnEnable()
    {
        instance = this;
    }
    void OnDisable()
    {
        instance = null;
    }
    #endregion

    #region Script Mod
    // For New Game
    private void NewGameSetting() 
    {
        // These features are switched off for the tutorial. CoroutineToEnableGameplaySettings
        // turns time counting, the director and phone memory back on.
        GameManager.playerBehaviourScript.DisablePhone();
        DirectorSystemScript.directorSystem.gameObject.SetActive(false);
        GameManager.playerBehaviourScript.DisableAllPhoneFeature();
        GameManager.playerBehaviourScript.SetNoFlashlightOnStart();
        GameManager.GMSelf.gameSetting.StarTimeCounting = false;

        //Setup Candle Spawn Point
        NineSideGramBehaviour.instance.Candle[0].spawnPoint.SetActive(false);

        //Lock Door
        foreach (DoorInteractionPhysicsScript element in startingDoorLockObject)
        {
            // The doors stay locked until CoroutineToEnableCamaraMode unlocks them after the first
            // doll drop.
            element.Lock();
        }

        StartCoroutine(TimeCounterBeforeTakeOutPhoneToCallSister());
    }

    /// <summary>
    /// Timeline from the start of a new game: first line at 2 s, second line at 17 s, and the
    /// phones swap at 27 s.
    /// </summary>
    private IEnumerator TimeCounterBeforeTakeOutPhoneToCallSister()
    {
        yield return new WaitForSeconds(2f);
        //"Hello, Hello? Can you hear me?";
        PlayDialogAndSubtitle(0, 0);

        yield return new WaitForSeconds(15f);
        //Hey, It seems like my phone is corrupted...Problem is...
        PlayDialogAndSubtitle(0, 1);

        yield return new WaitForSeconds(10f);
        //Disable sister not emi pick up phone and enable sister emi pick up phone
        sisterNoEmiPhone.SetActive(false);
        sisterEmiPickupPhone.SetActive(true);
    }

    public void PlayerPickUpSisterPhone()
    {
        //Listen to it. See if you can find the right Emi in here.
        PlayDialogAndSubtitle(0, 2);

        StartCoroutine(SisterPhoneDialogCoroutine());
    }

    private IEnumerator SisterPhoneDialogCoroutine()
    {
        // Waits 18 s after the sister-phone line before hiding the banner and unlocking gallery
        // mode.
        yield return new WaitForSeconds(18f);
        pickUpPhone_flashlightBanner.SetActive(false);

        // Display Gallery Mode Guide Text
        HintSystemScript.instance.DisplayGalleryModeGuideText();
        // Enable Gallery Mode
        GameManager.playerAnimation.EnablePhoneFunction(PlayerBehaviorScript.PhoneModeStat.Gallery);
    }

    public void PlayerUseGalleryMode()
    {
        // This method reads activated_galleryMode but never sets it, so the block runs on every
        // call while the flag is still false.
        if (!HintSystemScript.instance.hintData.activated_galleryMode)
        {
            //Okay, let's see here.
            PlayDialogAndSubtitle(0, 3);

            StartCoroutine(CoroutineToPromptListeningHintAfterGallery());

            //spawn first candle
            NineSideGramBehaviour.instance.Candle[0].spawnPoint.SetActive(true);

            // Also can trigger first doll spawn
            ItemSpawnManagerScript.instance.EnableFirstDoll();
        }
    }

    private IEnumerator CoroutineToPromptListeningHintAfterGallery()
    {
        yield return new WaitForSeconds(10f);

        // Display Record Mode Guide Text
        HintSystemScript.instance.DisplayListeningModeGuideText();
        // Enable Record Mode
        GameManager.playerAnimation.EnablePhoneFunction(PlayerBehaviorScript.PhoneModeStat.Recording);
    }

    public void PlayerUseListeningMode()
    {
        // As with gallery mode, the flag is read here but not set.
        if (!HintSystemScript.instance.hintData.activated_listeningMode)
        {
            //listen to it
            PlayDialogAndSubtitle(0, 4);

            // Enable Gameplay and spirit
            StartCoroutine(CoroutineToEnableGameplaySettings());
        }
    }

    /// <summary>
    /// Starts 7 s after the listening line and restores what NewGameSetting turned off.
    /// </summary>
    private IEnumerator CoroutineToEnableGameplaySettings()
    {
        yield return new WaitForSeconds(7f);

        // Start Counting Time
        GameManager.GMSelf.gameSetting.StarTimeCounting = true;

        // Enable Director_system
        DirectorSystemScript.directorSystem.gameObject.SetActive(true);

        // Enable phone memory switching
        GameManager.playerAnimation.EnablePhoneFunction(PlayerBehaviorScript.PhoneModeStat.Phone_Memory);

        // Play Dialog When player is near the doll
        StartCoroutine(CoroutineToCheckPlayerAndDollDistanceToPlayDialogue());

        // Enable Flashlight Mode
        HintSystemScript.instance.DisplayFlashlightModeGuidetText();
        // Polls once per frame until the player enters flashlight mode, then shows the hint once
        // and ends.
        while (true)
        {
            yield return null;
            if (RIKInputManager.IsFlashLightMode())
            {
                HintSystemScript.instance.FlashlightModeHint();
                break;
            }
        }
    }
    
    /// <summary>
    /// Checks once per physics step. If there is no current target item, it ends without playing
    /// the line.
    /// </summary>
    private IEnumerator CoroutineToCheckPlayerAndDollDistanceToPlayDialogue()
    {
        while (true)
        {
            yield return new WaitForFixedUpdate();
            GameObject doll = NineSideGramBehaviour.instance.GetCurrentTargetItem();
            if (doll == null)
                yield break;
            Vector3 dollPos = doll.transform.position;
            Vector3 playerPos = GameManager.playerObject.transform.position;
            // The distance test is strict, so at exactly 2.0 units with the default value the line
            // doesn't play.
            if (Vector3.Distance(playerPos, dollPos) < distanceBetweenDollToPlayDialogue)
            {
                //"Eh? It's Lebo? Pick her up and see what's going on";
                PlayDialogAndSubtitle(1, 0);
                break;
            }
        }
    }

    public void PlayerPickUpDollFirstTime()
    {
        //Oh, you should check what's she saying is.
        PlayDialogAndSubtitle(1, 1);
    }

    public void PlayerDropDollToCircleFirstTime()
    {
        //Where is that smell coming from?
        PlayDialogAndSubtitle(1, 2);
    }

    public void PlayDropDollDialogue(int dropCount)
    {
        // Only drop counts 0 and 2 have dialogue, and any other count does nothing. Count 0 also
        // starts the camera-mode unlock.
        switch (dropCount)
        {
            case 0:
                //Where is that smell coming from?
                PlayDialogAndSubtitle(1, 2);
                StartCoroutine(CoroutineToEnableCamaraMode());
                break;
            case 2:
                //I could see her!! And here! And there! I could see it!
                PlayDialogAndSubtitle(3, 0);
                break;
        }
    }

    private IEnumerator CoroutineToEnableCamaraMode()
    {
        // Waits for the length of dialogue (1, 2), the line just started by the first drop.
        yield return new WaitForSeconds(DialogSystemScript.instance.SoundDuration(1, 2));

        // enable camera mode
        GameManager.playerAnimation.EnablePhoneFunction(PlayerBehaviorScript.PhoneModeStat.Camera);
        HintSystemScript.instance.DisplayCameraModeGuideText();

        // unlock door control
        foreach (DoorInteractionPhysicsScript element in startingDoorLockObject)
        {
            element.Unlock();
            // Each door is unlocked before it is pushed open with a force of 10.
            element.PushDoor(10f);
        }
        StartCoroutine(CoroutineToShowDollGuide());
    }

    private IEnumerator CoroutineToShowDollGuide()
    {
        // The doll-location hint appears 85 s after camera mode is enabled.
        yield return new WaitForSeconds(85f);
        
        HintSystemScript.instance.DisplayDollMightInDifferentLevel();
    }

    public void PlayerEngagingDistanceCheck()
    {
        // Each call overwrites the stored handle. After that, only the latest check can be stopped
        // by DisableEngagingPlayerDistanceCheck.
        EngagingDistanceCoroutine = StartCoroutine(CoroutinePlayerEngagingDistanceCheck());
    }

    private IEnumerator CoroutinePlayerEngagingDistanceCheck()
    {
        while (true)
        {
            yield return new WaitForFixedUpdate();
            // Triggers when the player is closer than 15 units to the engaging spirit.
            if (Vector3.Distance(GameManager.playerObject.transform.position, EngagingSpawningManager.instance.engagingScript.transform.position) < 15)
            {
                PlayDialogAndSubtitle(2, 0);
                HintSystemScript.instance.hintData.activated_EngagingDistanceCheck = true;
                break;
            }
        }
        // Clearing the handle on completion keeps DisableEngagingPlayerDistanceCheck from stopping
        // a finished coroutine.
        EngagingDistanceCoroutine = null;
    }

    public void DisableEngagingPlayerDistanceCheck()
    {
        if ((EngagingDistanceCoroutine != null))
        {
            StopCoroutine(EngagingDistanceCoroutine);
            EngagingDistanceCoroutine = null;
        }
    }

    public void PlayDemonSpawnDialogue()
    {
        if (!HintSystemScript.instance.hintData.activated_DemonSpawn)
        {
            // The flag is set before playback, so the demon line, shake and spawn audio happen
            // only once per hintData.
            HintSystemScript.instance.hintData.activated_DemonSpawn = true;
            PlayDialogAndSubtitle(3, 1);
            GameManager.playerBehaviourScript.cameraShakeComponent.ShakeCamera(2f, 2f, true);
            StartCoroutine(SpawnAudioDisableCountdown());
        }
    }

    private IEnumerator SpawnAudioDisableCountdown()
    {
        yield return new WaitForSeconds(1.5f);
        demon_SpawnAudio.Play();
        // The source is disabled once the clip has played through. demon_SpawnAudio must have a
        // clip assigned, or reading its length throws.
        yield return new WaitForSeconds(demon_SpawnAudio.clip.length);
        demon_SpawnAudio.enabled = false;
    }

    public void PlayHNSSpawnDialogue()
    {
        //"Hey. What's that???"
        PlayDialogAndSubtitle(3, 2);
    }

    public void PlayHNSHidedDialogue()
    {
        if (!HintSystemScript.instance.hintData.activated_HNSHideDialogue)
        {
            HintSystemScript.instance.hintData.activated_HNSHideDialogue = true;

            //"It hides when it see means are not coming from her."
            PlayDialogAndSubtitle(3, 3);
        }
    }

    public void PlayHNSNearPlayerDialogue()
    {
        PlayDialogAndSubtitle(6, 1);
    }

    public void PlayHNSSaveByPlayerDialogue()
    {
        PlayDialogAndSubtitle(6, 0);
    }

    public void PlayDialogueForSpirit(GameManager.SpiritType spiritType)
    {
        switch (spiritType)
        {
            case GameManager.SpiritType.Engaging:
                //Shit, unlocking means, call means.
                PlayDialogAndSubtitle(2, 1);
                StartCoroutine(UnlockRecordedSoundAfterPlay(PhoneBehaviour.PhoneNoteSound.Engaging_Record, DialogSystemScript.instance.SoundDuration(2, 1)));
                break;
            case GameManager.SpiritType.Awakening:
            // All four awakening types share one line, played once across them through
            // awakeningDialoguePlayed.
            case GameManager.SpiritType.Awakening_2:
            case GameManager.SpiritType.Awakening_3:
            case GameManager.SpiritType.Awakening_4:
                if (!HintSystemScript.instance.hintData.awakeningDialoguePlayed)
                {
                    HintSystemScript.instance.hintData.awakeningDialoguePlayed = true;
                    PlayDialogAndSubtitle(2, 2);
                    StartCoroutine(UnlockRecordedSoundAfterPlay(PhoneBehaviour.PhoneNoteSound.Awakening_Record, DialogSystemScript.instance.SoundDuration(2, 2)));
                }
                break;
            // The engaging, chasing, demon and peeking lines have no played flag here, so each
            // call replays them and starts another unlock.
            case GameManager.SpiritType.Chasing:
                //"Your sister is... crying. "Why did you give up her"? By her, I believe it means you..."
                PlayDialogAndSubtitle(2, 7);
                StartCoroutine(UnlockRecordedSoundAfterPlay(PhoneBehaviour.PhoneNoteSound.Chasing_Record, DialogSystemScript.instance.SoundDuration(2, 7)));
                break;
            case GameManager.SpiritType.Demon:
                //I once saw one of those... Tall, Shiny body...very cute...
                PlayDialogAndSubtitle(2, 6);
                StartCoroutine(UnlockRecordedSoundAfterPlay(PhoneBehaviour.PhoneNoteSound.Demon_Reocrd, DialogSystemScript.instance.SoundDuration(2, 6)));
                break;
            // The following and taunting lines unlock no recorded sound.
            case GameManager.SpiritType.Following:
                //It was his friend! It followed his footstep!! I think he is heading towards something...
                PlayDialogAndSubtitle(2, 4);
                break;
            case GameManager.SpiritType.Taunting:
                //"It is trying to scare you. Maybe it found something you don't find. Following her may find answers."
                PlayDialogAndSubtitle(2, 5);
                break;
            case GameManager.SpiritType.Peeking:
                //"Oh! It is peeking the dolls! Maybe it will tell us something!"
                PlayDialogAndSubtitle(2, 3);
                StartCoroutine(UnlockRecordedSoundAfterPlay(PhoneBehaviour.PhoneNoteSound.Peeking_Record, DialogSystemScript.instance.SoundDuration(2, 3)));
                break;
        }
    }

    public void PlayDialogueForSupportItem(SupportItem supportItem)
    {
        switch (supportItem)
        {
            case SupportItem.Candle:
                if (!HintSystemScript.instance.hintData.activated_candle)
                {
                    // Each support item's flag is set before its line plays, so the tutorial runs
                    // once per item.
                    HintSystemScript.instance.hintData.activated_candle = true;
                    //"Watch out the position where you found the item. maybe the spirit will keep hiding in there."
                    PlayDialogAndSubtitle(4, 0);

                    firstTimeCandleCutsceneGroup.SetActive(true);
                    StartCoroutine(NoteModeTutorialBannerDisableCounter());
                    StartCoroutine(UnlockRecordedSoundAfterPlay(PhoneBehaviour.PhoneNoteSound.Candle_Record, DialogSystemScript.instance.SoundDuration(4, 0)));
                }
                break;
            case SupportItem.Charm:
                if (!HintSystemScript.instance.hintData.activated_charm)
                {
                    HintSystemScript.instance.hintData.activated_charm = true;
                    //"Use the item at the location"
                    PlayDialogAndSubtitle(4, 1);

                    StartCoroutine(UnlockRecordedSoundAfterPlay(PhoneBehaviour.PhoneNoteSound.Charm_Record, DialogSystemScript.instance.SoundDuration(4, 1)));

                    HintSystemScript.instance.Guide_CharmHintText();
                }
                break;
            case SupportItem.Jade:
                if (!HintSystemScript.instance.hintData.activated_jade)
                {
                    HintSystemScript.instance.hintData.activated_jade = true;
                    //"Use the item at the location"
                    PlayDialogAndSubtitle(4, 2);

                    StartCoroutine(UnlockRecordedSoundAfterPlay(PhoneBehaviour.PhoneNoteSound.Jade_Record, DialogSystemScript.instance.SoundDuration(4, 2)));

                    HintSystemScript.instance.Guide_JadeHintText();
                }
                break;
        }
    }

    private IEnumerator UnlockRecordedSoundAfterPlay(PhoneBehaviour.PhoneNoteSound noteSound, float dialogueDuration)
    {
        // The sound unlocks 2 s after the dialogue ends. For example, a 6.5 s line unlocks it at
        // 8.5 s.
        yield return new WaitForSeconds(dialogueDuration + 2f);
        GameManager.playerBehaviourScript.phoneBehaviour.UnlockSound(noteSound);
    }

    private IEnumerator NoteModeTutorialBannerDisableCounter()
    {
        // The candle note-mode tutorial group stays visible for 20 s.
        yield return new WaitForSeconds(20f);
        firstTimeCandleCutsceneGroup.SetActive(false);
    }

    public void PlayAlmostTimeUpDialogue()
    {
        //"Time is almost over";
        PlayDialogAndSubtitle(5, 0);
    }

    public void PlayDialogWhenPlayerNearTeleport()
    {
        //"I can feel strong force, she must be here"
        PlayDialogAndSubtitle(7, 0);
    }

    public void PlayDialogueWhenRoomFireTrigger()
    {
        //"Look at this! This candle is still burning..."
        PlayDialogAndSubtitle(7, 1);
    }

    public void PlayDialogueAfterTeleport()
    {
        //"Don't worry about it..."
        PlayDialogAndSubtitle(8, 0);
        StartCoroutine(KeepSisterAfterTeleport());
    }

    private IEnumerator KeepSisterAfterTeleport()
    {
        // The sister model is kept only after dialogue (8, 0) has finished.
        yield return new WaitForSeconds(DialogSystemScript.instance.SoundDuration(8, 0));
        GameManager.GMSelf.KeepSisterModel();
    }


    public void PlayDialogueWhenCloseToSisterThatStandAtDoor()
    {
        PlayDialogAndSubtitle(8, 1);
    }

    public void PlayDialogueCallSisterName()
    {
        PlayDialogAndSubtitle(8, 2);
    }
    #endregion

    #region Script Mod - Dialog Play Controller
    private void PlayDialogAndSubtitle(int dialogListIndex, int dialogIndex)
    {
        // The dialogue always plays, but a subtitle is shown only if the subtitle object is active
        // in the hierarchy. Both calls cancel what is currently playing, so a new line cuts off
        // the previous one.
        DialogSystemScript.instance.CancelAndPlayDialog(dialogListIndex, dialogIndex);
        if (NORMELORSubtitleSystem.subSystem.gameObject.activeInHierarchy)
            NORMELORSubtitleSystem.subSystem.CancelCurrentAndDisplayNewSubtitle(DialogSystemScript.instance.GetSubtitleIndexFromReference(dialogListIndex),
            DialogSystemScript.instance.GetSubtitleStartIndex(dialogListIndex, dialogIndex));
    }
    #endregion
}
