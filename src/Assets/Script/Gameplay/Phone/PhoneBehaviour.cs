using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SaveGameFree;
using static MainMenuScript;


[AddComponentMenu("Project/Phone/Phone Behaviour Script")]
public class PhoneBehaviour : MonoBehaviour
{
    
    /// <summary>
    /// PlayNoteSound takes a plain int that follows this order except at 3 and 4: there, 3 plays
    /// chasing and 4 plays demon.
    /// </summary>
    public enum PhoneNoteSound { Awakening_Record, Engaging_Record, Peeking_Record, Demon_Reocrd, Chasing_Record, Candle_Record, Charm_Record, Jade_Record }

    private AudioSource audioSource;

    /// <summary>
    /// Hashed once so each SetTrigger or SetFloat call skips the string lookup.
    /// </summary>
    private int showNotificationParameter = Animator.StringToHash("ShowNotification");
    private int timeLeft = Animator.StringToHash("TimeLeft");

    [SerializeField]
    private GameObject[] soundDataButton = new GameObject[9];
    /// <summary>
    /// currentAvailableButton is the highest index Next and Previous may reach, inclusive.
    /// lastButtonPressedNo starts at 0, so the first playSound resets button 0's visuals.
    /// </summary>
    private int soundBeingPlayed, currentAvailableButton,lastButtonPressedNo;

    private PlayerAnimation playerAnimation;
    private PlayerInventoryStatus playerInventoryStatus;

    /// <summary>
    /// Stuff for phone ui animation
    /// </summary>
    private Animator animator;
    [Header("Animator")]
    [SerializeField]
    private Animator OverlayAnimator;
    [SerializeField]
    private Animator CallAnimator;
    [SerializeField]
    private Animator TimeTextAnimator;

    [Header("Demo")]
    [SerializeField]
    private Animator callOutPanelAnimator;
    [SerializeField]
    private Animator callInPanelAnimator;


    [Header("Phone UI")]
    [SerializeField]
    Text timeText;


    [Header("Flash Light Mode")]
    [SerializeField]
    AudioClip flashLightToggleSound;

    [Header("Memory Mode")]
    [SerializeField]
    Text matcheAvailableNoText;
    [SerializeField]
    Text luckyCharmAvailableText;
    [SerializeField]
    NoteSound awakeningNoteData;
    [SerializeField]
    NoteSound engagingNoteData;
    [SerializeField]
    NoteSound peekingNoteData;
    [SerializeField]
    NoteSound demonNoteData;
    [SerializeField]
    NoteSound chasingNoteData;
    [SerializeField]
    NoteSound candleNoteData;
    [SerializeField]
    NoteSound charmNoteData;
    [SerializeField]
    NoteSound jadeNoteData;
    PhoneMemoryButtonData currentPlayingNoteSound;
    Coroutine noteSoundTimeCounterCoroutine;


    [Header("Notification")]
    [SerializeField]
    AudioClip notificationSound;
    [SerializeField]
    GameObject SoundNotificationIcon;
    [SerializeField]
    Text bannerNotificationText;
    /// <summary>
    /// Make this script not auto show banner notificaton
    /// </summary>
    [Header("Banner Notification")]
    public bool useBannerNotification = true;

    [Header("Call")]
    [SerializeField]
    GameObject CallPanel;
    [SerializeField]
    AudioClip screenCrackSound;


    [Header("Call Out Panel")]
    [SerializeField]
    GameObject callOutPanel;
    /// <summary>
    /// Each flag lets its time banner fire once. SavePhoneData clears them all.
    /// </summary>
    bool fiftyFiveMinutePlayed, fortyFiveMinutePlayed, thirdMinutePlayed, fifteenMinutePlayed, fiveMinutePlayed;

    [Header("Call In Panel")]
    [SerializeField]
    GameObject callInPanel;

    [Header("Dead Alarm")]
    public AudioClip deadAlarmMessageClip;

    [Header("Localized File")]
    public StringListScriptableObject phoneStringList;//he stringlist

    IEnumerator coroutine;//time checker variable
    float coroutineTime;//coroutine time

    AudioClip callOutClip;
    bool callCutscenePlaying;

    IEnumerator callCutSceneCoroutine;

    string phoneDataFileName = "playerPhoneData";

    bool noteSoundPlaying;

    PhoneDataClass phoneSaveData;




    bool gameManagerNull;


    /// <summary>
    /// Awake dereferences GameManager.GMSelf, so it must exist before this runs. phoneSaveData is
    /// built from the scene's button states before any restore, and Saver is initialised before the
    /// save or load below.
    /// </summary>
    private void Awake()

    {
        audioSource = GetComponent<AudioSource>();
        playerInventoryStatus = GetComponentInParent<PlayerInventoryStatus>();
        playerAnimation = GetComponentInParent<PlayerAnimation>();
        animator = GetComponent<Animator>();

        callOutClip = Resources.Load("Call Out Audio", typeof(AudioClip)) as AudioClip;

        phoneSaveData = new PhoneDataClass(soundDataButton);

        if (!Saver.Initialized)
        {
            Saver.Initialize(SaveGameFree.FormatType.JSON, SaveGameFree.PathType.PersistentDataPath);
        }


        if (!GameManager.GMSelf.demoGame)
        {

            // Continue restores the saved phone. Any other mode overwrites the save with the
            // scene's current state.
            if (PlayerPrefs.GetInt(GameMode.GameMode.ToString()) == (int)GameMode.Continue)
            { RestorePhoneData(); }
            else
            { SavePhoneData(); }

        }

        timeText.text = GameManager.GMSelf.gameSetting.GetCurrentTime();

        
    }

    // Use this for initialization
    void Start()
    { 


        // A missing GameManager turns UpdateCurrentPhoneTime(string, float) into a no-op. In demo,
        // a fixed time replaces the one Awake set.
        if (GameManager.GMSelf == null)
        { gameManagerNull = true; }
        else if (GameManager.GMSelf.demoGame)
        { timeText.text = "6:56"; }

        UpdateMemoryModeData();
    }

    
    /// <summary>
    /// buttonNumber must index soundDataButton. The previous button is reset through the old
    /// lastButtonPressedNo before it is overwritten; swapping these steps would leave the old stop
    /// button showing.
    /// </summary>
    public void playSound(int buttonNumber)
    {


        // Stop also cuts any one-shot already on this source, including notification sounds.
        if (audioSource.isPlaying)
        { audioSource.Stop(); }
        

        PhoneMemoryButtonData data = soundDataButton[lastButtonPressedNo].GetComponent<PhoneMemoryButtonData>();

        data.playButton.SetActive(true);
        data.stopButton.SetActive(false);

        lastButtonPressedNo = buttonNumber;
        
        data = soundDataButton[buttonNumber].GetComponent<PhoneMemoryButtonData>();

        audioSource.PlayOneShot(data.clipForThisButton);

        soundBeingPlayed = buttonNumber;

        // coroutineTime must be set before StartCoroutine, because EndSoundDetection reads it as
        // soon as its body runs to the first yield.
        coroutineTime = data.clipForThisButton.length;

        // The old timer is stopped so it cannot end the new clip early.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        coroutine = EndSoundDetection();
        StartCoroutine(coroutine);
        

        
        data.playButton.SetActive(false);
        data.stopButton.SetActive(true);

    }

   
    void PlayDialogAndSubtitle(int dialogListIndex, int dialogIndex)
    {
        DialogSystemScript.instance.CancelAndPlayDialog(dialogListIndex, dialogIndex);

        // Subtitles are sent only while the subtitle object is active in the hierarchy; the dialog
        // plays either way.
        if (NORMELORSubtitleSystem.subSystem.gameObject.activeInHierarchy)
        { NORMELORSubtitleSystem.subSystem.CancelCurrentAndDisplayNewSubtitle(DialogSystemScript.instance.GetSubtitleIndexFromReference(dialogListIndex), DialogSystemScript.instance.GetSubtitleStartIndex(dialogListIndex, dialogIndex)); }

    }
    //This function need to be attach to a button OnClick() button function
    public void PlayNoteSound(int phoneNoteSoundNo)
    {        
        // Stopping first cancels the previous note's dialog, subtitle and timer, so two notes
        // never overlap.
        StopNoteSound();

        switch (phoneNoteSoundNo)
        {
            case 0:
                PlayDialogAndSubtitle(awakeningNoteData.dialogueListIndex, awakeningNoteData.dialogueIndex);
                awakeningNoteData.buttonData.PlaySound();
                currentPlayingNoteSound = awakeningNoteData.buttonData;
                noteSoundTimeCounterCoroutine = StartCoroutine(EndingNoteSoundCounter(DialogSystemScript.instance.SoundDuration(awakeningNoteData.dialogueListIndex, awakeningNoteData.dialogueIndex)));
                break;
            case 1:
                PlayDialogAndSubtitle(engagingNoteData.dialogueListIndex, engagingNoteData.dialogueIndex);
                engagingNoteData.buttonData.PlaySound();
                currentPlayingNoteSound = engagingNoteData.buttonData;
                noteSoundTimeCounterCoroutine = StartCoroutine(EndingNoteSoundCounter(DialogSystemScript.instance.SoundDuration(engagingNoteData.dialogueListIndex, engagingNoteData.dialogueIndex)));
                break;
            case 2:
                PlayDialogAndSubtitle(peekingNoteData.dialogueListIndex, peekingNoteData.dialogueIndex);
                peekingNoteData.buttonData.PlaySound();
                currentPlayingNoteSound = peekingNoteData.buttonData;
                noteSoundTimeCounterCoroutine = StartCoroutine(EndingNoteSoundCounter(DialogSystemScript.instance.SoundDuration(peekingNoteData.dialogueListIndex, peekingNoteData.dialogueIndex)));
                break;
            case 3:
                PlayDialogAndSubtitle(chasingNoteData.dialogueListIndex, chasingNoteData.dialogueIndex);
                chasingNoteData.buttonData.PlaySound();
                currentPlayingNoteSound = chasingNoteData.buttonData;
                noteSoundTimeCounterCoroutine = StartCoroutine(EndingNoteSoundCounter(DialogSystemScript.instance.SoundDuration(chasingNoteData.dialogueListIndex, chasingNoteData.dialogueIndex)));
                break;
            case 4:
                PlayDialogAndSubtitle(demonNoteData.dialogueListIndex, demonNoteData.dialogueIndex);
                demonNoteData.buttonData.PlaySound();
                currentPlayingNoteSound = demonNoteData.buttonData;
                noteSoundTimeCounterCoroutine = StartCoroutine(EndingNoteSoundCounter(DialogSystemScript.instance.SoundDuration(demonNoteData.dialogueListIndex, demonNoteData.dialogueIndex)));
                break;
            case 5:
                PlayDialogAndSubtitle(candleNoteData.dialogueListIndex, candleNoteData.dialogueIndex);
                candleNoteData.buttonData.PlaySound();
                currentPlayingNoteSound = candleNoteData.buttonData;
                noteSoundTimeCounterCoroutine = StartCoroutine(EndingNoteSoundCounter(DialogSystemScript.instance.SoundDuration(candleNoteData.dialogueListIndex, candleNoteData.dialogueIndex)));
                break;
            case 6:
                PlayDialogAndSubtitle(charmNoteData.dialogueListIndex, charmNoteData.dialogueIndex);
                charmNoteData.buttonData.PlaySound();
                currentPlayingNoteSound = charmNoteData.buttonData;
                noteSoundTimeCounterCoroutine = StartCoroutine(EndingNoteSoundCounter(DialogSystemScript.instance.SoundDuration(charmNoteData.dialogueListIndex, charmNoteData.dialogueIndex)));
                break;
            case 7:
                PlayDialogAndSubtitle(jadeNoteData.dialogueListIndex, jadeNoteData.dialogueIndex);
                jadeNoteData.buttonData.PlaySound();
                currentPlayingNoteSound = jadeNoteData.buttonData;
                noteSoundTimeCounterCoroutine = StartCoroutine(EndingNoteSoundCounter(DialogSystemScript.instance.SoundDuration(jadeNoteData.dialogueListIndex, jadeNoteData.dialogueIndex)));
                break;
        }


        // Set even when phoneNoteSoundNo is outside 0 to 7 and nothing started. The next
        // StopNoteSound then still cancels whatever dialog is current.
        noteSoundPlaying = true;

    }

    /// <summary>
    /// Phone Memory button navigation script
    /// </summary>
    public void PreviouSound()
    {
        // Wraps from 0 to currentAvailableButton; with currentAvailableButton 3, index 0 goes to
        // 3. Only the audio moves: the button visuals and the end timer still use
        // lastButtonPressedNo.
        if (soundBeingPlayed - 1 == -1)
        { soundBeingPlayed = currentAvailableButton; }
        else
        { soundBeingPlayed--; }

        if (audioSource.isPlaying)
        { audioSource.Stop(); }

        audioSource.PlayOneShot(soundDataButton[soundBeingPlayed].GetComponent<PhoneMemoryButtonData>().clipForThisButton);

        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        coroutineTime = soundDataButton[soundBeingPlayed].GetComponent<PhoneMemoryButtonData>().clipForThisButton.length;

        coroutine = EndSoundDetection();
        StartCoroutine(coroutine);
    }
    public void NextSound()
    {

        // Wraps past currentAvailableButton back to 0; with currentAvailableButton 3, index 3 goes
        // to 0.
        if (soundBeingPlayed + 1 <= currentAvailableButton)
        { soundBeingPlayed++; }
        else
        { soundBeingPlayed = 0; }

        if (audioSource.isPlaying)
        { audioSource.Stop(); }


        audioSource.PlayOneShot(soundDataButton[soundBeingPlayed].GetComponent<PhoneMemoryButtonData>().clipForThisButton);

        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        coroutineTime = soundDataButton[soundBeingPlayed].GetComponent<PhoneMemoryButtonData>().clipForThisButton.length;


        coroutine = EndSoundDetection();
        StartCoroutine(coroutine);

    }
    /// <summary>
    /// Replays soundBeingPlayed from the start and restarts its end timer.
    /// </summary>
    public void PlayButton()
    {
        if (audioSource.isPlaying)
        { audioSource.Stop(); }

        audioSource.PlayOneShot(soundDataButton[soundBeingPlayed].GetComponent<PhoneMemoryButtonData>().clipForThisButton);

        coroutineTime = soundDataButton[soundBeingPlayed].GetComponent<PhoneMemoryButtonData>().clipForThisButton.length;

        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        coroutine = EndSoundDetection();
        StartCoroutine(coroutine);
    }
    public void StopSound()
    {
        audioSource.Stop();
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        // Guards an empty array. Otherwise lastButtonPressedNo is taken as a valid index.
        if (soundDataButton.Length > 0)
        {

            PhoneMemoryButtonData data = soundDataButton[lastButtonPressedNo].GetComponent<PhoneMemoryButtonData>();
            data.playButton.SetActive(true);
            data.stopButton.SetActive(false);

        }
    }
    public void StopNoteSound()
    {
        // The early return keeps this from cancelling dialog that no note started.
        if (!noteSoundPlaying)
        { return; }

        if (currentPlayingNoteSound != null)
        {
            currentPlayingNoteSound.StopSound();
            currentPlayingNoteSound = null;
        }

        if (noteSoundTimeCounterCoroutine != null)
        {
            StopCoroutine(noteSoundTimeCounterCoroutine);
            noteSoundTimeCounterCoroutine = null;
        }

        //stop dialog and subtitle
        DialogSystemScript.instance.CancelCurrentPlayingDialog();
        if (NORMELORSubtitleSystem.subSystem != null)
        { NORMELORSubtitleSystem.subSystem.CancelCurrentSubtitle(); }

        noteSoundPlaying = false;
    }

    


   




    /// <summary>
    /// Unlocks the first inactive button in array order, one per call, and saves at once. When
    /// every button is already active, only the notification sound plays and the count is
    /// unchanged.
    /// </summary>
    public void UnlockNextSound()
    {
        audioSource.PlayOneShot(notificationSound);

        foreach (GameObject soundButton in soundDataButton)
        {
            if (!soundButton.activeSelf)
            {
                currentAvailableButton++;
                soundButton.SetActive(true);

                SoundNotificationIcon.SetActive(true);

                SavePhoneData();

                return;
            }
        }

    }

    /// <summary>
    /// The flags are written to phoneSaveData but not saved here. They persist at the next
    /// SavePhoneData.
    /// </summary>
    public void UnlockSound(PhoneNoteSound noteSound)
    {
        switch (noteSound)
        {
            
            case PhoneNoteSound.Awakening_Record:

                awakeningNoteData.buttonData.gameObject.SetActive(true);

                phoneSaveData.awakeningActive = true;

                break;
            case PhoneNoteSound.Candle_Record:
                candleNoteData.buttonData.gameObject.SetActive(true);
                phoneSaveData.candleActive = true;
                break;
            case PhoneNoteSound.Charm_Record:
                charmNoteData.buttonData.gameObject.SetActive(true);
                phoneSaveData.charmActive = true;
                break;
            case PhoneNoteSound.Chasing_Record:
                chasingNoteData.buttonData.gameObject.SetActive(true);
                phoneSaveData.chasingActive = true;
                break;
            case PhoneNoteSound.Demon_Reocrd:
                demonNoteData.buttonData.gameObject.SetActive(true);
                phoneSaveData.demonActive = true;
                break;
            case PhoneNoteSound.Engaging_Record:
                engagingNoteData.buttonData.gameObject.SetActive(true);
                phoneSaveData.engagingActive = true;
                break;
            case PhoneNoteSound.Jade_Record:
                jadeNoteData.buttonData.gameObject.SetActive(true);
                phoneSaveData.jadeActive = true;
                break;
            case PhoneNoteSound.Peeking_Record:
                peekingNoteData.buttonData.gameObject.SetActive(true);
                phoneSaveData.peekingActive = true;
                break;
        }

        SoundRecordedNotification();
    }


    /// <summary>
    /// After coroutineTime seconds this resets the visuals of lastButtonPressedNo, not
    /// soundBeingPlayed.
    /// </summary>
    IEnumerator EndSoundDetection()
    {
        yield return new WaitForSeconds(coroutineTime);
        coroutine = null;

        PhoneMemoryButtonData data = soundDataButton[lastButtonPressedNo].GetComponent<PhoneMemoryButtonData>();
        data.StopSound();
    }
    /// <summary>
    /// Clears the note state after the dialog's duration, unless StopNoteSound stopped this
    /// coroutine first.
    /// </summary>
    IEnumerator EndingNoteSoundCounter(float soundDuration)
    {
        yield return new WaitForSeconds(soundDuration);

        if (currentPlayingNoteSound != null)
        {
            currentPlayingNoteSound.StopSound();
            currentPlayingNoteSound = null;
        }

        noteSoundTimeCounterCoroutine = null;

        noteSoundPlaying = false;
    }




    /// <summary>
    /// Ends the call-in cutscene once the clip's length has passed. CancelCurrent can stop this
    /// early.
    /// </summary>
    IEnumerator SoundCounter(float duration)
    {
        yield return new WaitForSeconds(duration);

        playerAnimation.disablePhone = false;
        callCutscenePlaying = false;
        callInPanel.SetActive(false);
        callCutSceneCoroutine = null;
    }








    #region Custom Method


    /// <summary>
    /// stringTextList needs at least 7 entries, because this class reads indices 0 to 6.
    /// </summary>
    public void SoundRecordedNotification()
    {
        audioSource.PlayOneShot(notificationSound);

        SoundNotificationIcon.SetActive(true);

        ShowNotificationBanner(phoneStringList.stringTextList[3]);
    }
    public void PlayNotifiationSound()
    {
        audioSource.PlayOneShot(notificationSound);
    }
    public void NotificationNewGalleryImage()
    {
        audioSource.PlayOneShot(notificationSound);

        ShowNotificationBanner(phoneStringList.stringTextList[2]);
    }
    /// <summary>
    /// The alarm coroutine is not stored, so CancelCurrent cannot stop it. After the clip ends, the
    /// panel hides and a killing spirit spawns.
    /// </summary>
    public void PlayAlarm()
    {
        CallPanel.SetActive(true);
        CallAnimator.SetTrigger("Reset");
        audioSource.PlayOneShot(deadAlarmMessageClip);

        StartCoroutine(AlarmDuration());
    }
    IEnumerator AlarmDuration()
    {
        yield return new WaitForSeconds(deadAlarmMessageClip.length);

        CallPanel.SetActive(false);
        GameManager.GMSelf.SpawnKillingSpirit();
    }



    void TimeChecker()
    {
        if (GameManager.GMSelf == null) { return; }

        // Example: a current minute of 15 gives 45 left and triggers the 45 banner. Mathf.Round
        // returns the even integer on .5, so 44.5 becomes 44. The checks use equality, so a banner
        // fires only if some update lands while the rounded value matches.
        float minutesLeft = 60 - GameManager.GMSelf.gameSetting.GetCurrentMinute();

        // Thresholds map to list entries as follows: 55 to 4, 45 to 5, 30 to 1, 15 to 0, 5 to 6.
        if (Mathf.Round(minutesLeft) == 55 && !fiftyFiveMinutePlayed)
        {
            fiftyFiveMinutePlayed = true;

            ShowNotificationBanner(phoneStringList.stringTextList[4]);

            PlayNotifiationSound();
        }
        if (Mathf.Round(minutesLeft) == 45 && !fortyFiveMinutePlayed)
        {
            fortyFiveMinutePlayed = true;

            ShowNotificationBanner(phoneStringList.stringTextList[5]);

            PlayNotifiationSound();
        }
        if (Mathf.Round(minutesLeft) == 30 && !thirdMinutePlayed)
        {
            thirdMinutePlayed = true;

            ShowNotificationBanner(phoneStringList.stringTextList[1]);

            PlayNotifiationSound();
        }
        if (Mathf.Round(minutesLeft) == 15 && !fifteenMinutePlayed)
        {
            fifteenMinutePlayed = true;

            ShowNotificationBanner(phoneStringList.stringTextList[0]);

            PlayNotifiationSound();

            MainGameplayScriptedSetting.instance.PlayAlmostTimeUpDialogue();
        }
        if (Mathf.Round(minutesLeft) == 5 && !fiveMinutePlayed)
        {
            fiveMinutePlayed = true;

            ShowNotificationBanner(phoneStringList.stringTextList[6]);

            PlayNotifiationSound();
        }

    }

    public void UpdateCurrentPhoneTime()
    {
        timeText.text = GameManager.GMSelf.gameSetting.GetCurrentTime();
    }
    public void UpdateCurrentPhoneTime(string timeString, float currentTotalDuration)
    {
        if (gameManagerNull)
        { return; }

        timeText.text = timeString;

        // Turning off banners also stops TimeTextAnimator updates. TimeLeft receives the current
        // minute, not minutes left.
        if (useBannerNotification)
        { 
        TimeChecker();
        if (!gameManagerNull)
            {
                TimeTextAnimator.SetFloat(timeLeft, GameManager.GMSelf.gameSetting.GetCurrentMinute());
            }
        }
        
    }

    public void PlayScreenCrackSound()
    {
        audioSource.PlayOneShot(screenCrackSound);
    }

    //flashlight mode
    public void PlayFlashlightToggleSound()
    {
        audioSource.PlayOneShot(flashLightToggleSound);
    }
    //Memory mode
    public void UpdateMemoryModeData()
    {
        
        // Example: 2 pieces found of 5, with 1 completed charm, shows "(2/5) x 1". Demo returns
        // before any focus selection.
        matcheAvailableNoText.text = playerInventoryStatus.matcheClass.availableMatches.ToString();
        
        luckyCharmAvailableText.text = "(" + playerInventoryStatus.luckyCharm.pieceFound + "/" + playerInventoryStatus.luckyCharm.totalPieceRequiredToBecomeCharm + ") x " + playerInventoryStatus.luckyCharm.completedCharm;

        
        if (GameManager.GMSelf.demoGame)
        { return; }
        
        // Focus goes to the first active note in this order, which is not the enum's order.
        if (awakeningNoteData.buttonData.gameObject.activeSelf)
        { awakeningNoteData.buttonData.playButton.GetComponentInChildren<Button>().Select(); }
        else if (candleNoteData.buttonData.gameObject.activeSelf)
        { candleNoteData.buttonData.playButton.GetComponentInChildren<Button>().Select(); }
        else if (charmNoteData.buttonData.gameObject.activeSelf)
        { charmNoteData.buttonData.playButton.GetComponentInChildren<Button>().Select(); }
        else if (chasingNoteData.buttonData.gameObject.activeSelf)
        { chasingNoteData.buttonData.playButton.GetComponentInChildren<Button>().Select(); }
        else if (demonNoteData.buttonData.gameObject.activeSelf)
        { demonNoteData.buttonData.playButton.GetComponentInChildren<Button>().Select(); }
        else if (engagingNoteData.buttonData.gameObject.activeSelf)
        { engagingNoteData.buttonData.playButton.GetComponentInChildren<Button>().Select(); }
        else if (jadeNoteData.buttonData.gameObject.activeSelf)
        { jadeNoteData.buttonData.playButton.GetComponentInChildren<Button>().Select(); }
        else if (peekingNoteData.buttonData.gameObject.activeSelf)
        { peekingNoteData.buttonData.playButton.GetComponentInChildren<Button>().Select(); }
        
    }

    public void DisablePhoneTotally()
    {
        // The layer 0 weight doubles as the phone's on/off state that isPhoneActive reads.
        animator.SetLayerWeight(0, 0);
    }
    public void EnablePhone()
    {
        animator.SetLayerWeight(0, 1);
    }
    public bool isPhoneActive()
    {
        // Exact comparison: any weight other than 1 counts as inactive.
        if (animator.GetLayerWeight(0) == 1)
        { return true; }
        else
        { return false; }
    }














    public void ShowNotificationBanner(string notification_Text)
    {

        bannerNotificationText.text = notification_Text;

        OverlayAnimator.SetTrigger(showNotificationParameter);
    }



    public void PlayCalloutAnimation()
    {
        // Without a call-out panel nothing happens, and the cutscene flag stays false.
        if (callOutPanel != null)
        {
            callOutPanel.SetActive(true);
            callOutPanelAnimator.SetTrigger("Call Out");

            playerAnimation.disablePhone = true;
            callCutscenePlaying = true;

            audioSource.PlayOneShot(callOutClip);
        }
    }
    /// <summary>
    /// Reverses the flags set by PlayCalloutAnimation. callOutPanel must be assigned.
    /// </summary>
    public void DisableCallOutPanel()
    {
        callOutPanel.SetActive(false);

        playerAnimation.disablePhone = false;
        callCutscenePlaying = false;
    }
    /// <summary>
    /// audio must be non-null; its length decides when SoundCounter ends the cutscene.
    /// </summary>
    public void PlayCallIn(AudioClip audio)
    {
        playerAnimation.FlashLightModeWithNoLightSwitch();
        callInPanel.SetActive(true);
        callInPanelAnimator.SetTrigger("Reset");

        playerAnimation.disablePhone = true;
        callCutscenePlaying = true;

        audioSource.PlayOneShot(audio);


        callCutSceneCoroutine = SoundCounter(audio.length);
        StartCoroutine(callCutSceneCoroutine);
    }

    public bool isCallCutscenePlaying()
    {
        return callCutscenePlaying;
    }

    public void CancelCurrent()
    {
        //stop playing and stop coroutine
        if (callCutSceneCoroutine != null)
        {
            StopCoroutine(callCutSceneCoroutine);
        }

        playerAnimation.disablePhone = false;
        callCutscenePlaying = false;
        callInPanel.SetActive(false);

        // Stop cuts every sound on this source, not only the call audio.
        audioSource.Stop();
    }





    /// <summary>
    /// Demo never saves. Every save clears the time-banner flags, so those banners can fire again
    /// afterwards.
    /// </summary>
    public void SavePhoneData()
    {
        if (!GameManager.GMSelf.demoGame)
        {
            phoneSaveData.UpdateActive(soundDataButton);


            Saver.Save(phoneSaveData, phoneDataFileName);

            fiftyFiveMinutePlayed = fortyFiveMinutePlayed = thirdMinutePlayed = fifteenMinutePlayed = fiveMinutePlayed = false;
        }
    }

    /// <summary>
    /// soundButtonActive must hold at least as many entries as soundDataButton, since the loop
    /// indexes it by position.
    /// </summary>
    public void RestorePhoneData()
    {
        if (!GameManager.GMSelf.demoGame)
        {

            phoneSaveData = Saver.Load<PhoneDataClass>(phoneDataFileName);

            //restore button
            for (int i = 0; i < soundDataButton.Length; i++)
            {
                soundDataButton[i].SetActive(phoneSaveData.soundButtonActive[i]);
            }

            //Restore the note mode
            awakeningNoteData.buttonData.gameObject.SetActive(phoneSaveData.awakeningActive);
            candleNoteData.buttonData.gameObject.SetActive(phoneSaveData.candleActive);
            charmNoteData.buttonData.gameObject.SetActive(phoneSaveData.charmActive);
            chasingNoteData.buttonData.gameObject.SetActive(phoneSaveData.chasingActive);
            demonNoteData.buttonData.gameObject.SetActive(phoneSaveData.demonActive);
            engagingNoteData.buttonData.gameObject.SetActive(phoneSaveData.engagingActive);
            jadeNoteData.buttonData.gameObject.SetActive(phoneSaveData.jadeActive);
            peekingNoteData.buttonData.gameObject.SetActive(phoneSaveData.peekingActive);

            // Refreshes the counts and the focus after the note buttons change.
            UpdateMemoryModeData();
        }
    }

#endregion









}

/// <summary>
/// Saved and loaded as JSON through Saver. The parameterless constructor leaves soundButtonActive
/// empty.
/// </summary>
[System.Serializable]
public class PhoneDataClass
{

   
    public bool matcheActive,jadeActive, charmActive, candleActive, awakeningActive, engagingActive, peekingActive, chasingActive, demonActive;

    public List<bool> soundButtonActive = new List<bool>();


    public PhoneDataClass() { }
    public PhoneDataClass(GameObject[] buttonTarget)
    {
        foreach (var button in buttonTarget)
        {
            soundButtonActive.Add(button.activeSelf);
        }
    }
    public void UpdateActive(GameObject[] buttonTarget)
    {
        // Cleared first so that repeated saves replace the list instead of appending to it.
        soundButtonActive.Clear();

        foreach (var button in buttonTarget)
        {
            soundButtonActive.Add(button.activeSelf);
        }


    }


    

}
