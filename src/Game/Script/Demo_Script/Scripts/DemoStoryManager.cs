/*
 * Runs the scripted demo story through its public Trigger methods. Each one plays a phone call
 * clip from demoSoundBank with a matching subtitle, then uses coroutines to time what follows:
 * spinning the fan, dropping planks, lighting a lamp, unlocking a door and releasing the chasing
 * spirit. Start picks the guide text list and subtitle content from the Steam game language, so
 * ChangeGuideText works only after Start has run. A static instance, set while the component is
 * enabled, lets the spirit script clear the guide text. The checkpoint methods record a respawn
 * point and later put the player and the scene back there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DemoStoryManager : MonoBehaviour {
    /// <summary>
    /// Cached in Awake and used by the call helpers. Several coroutines fetch their own
    /// PhoneBehaviour from the same phone object instead of using this field.
    /// </summary>
    PhoneBehaviour pb;
    /// <summary>
    /// Set in OnEnable and cleared in OnDisable, so it is null whenever this manager is disabled.
    /// Unit3SpiritScript reaches guideText through it when a catch ends.
    /// </summary>
    public static DemoStoryManager instance;
    [Header("Sound Bank")]
    public SoundBankScript demoSoundBank;

    //Localization
    [Header("Localization Guide List")]
    public StringListScriptableObject stringGuideTextList_EN;
    public StringListScriptableObject stringGuideTextList_SC;
    public StringListScriptableObject stringGuideTextList_TC;
    /// <summary>
    /// Chosen in Start from the three language lists; until then ChangeGuideText has no list to
    /// read.
    /// </summary>
    private StringListScriptableObject stringGuideTextList;
    [Space(5f)]
    public SubtitlesContent subtitleContent_EN;
    public SubtitlesContent subtitleContent_SC;
    public SubtitlesContent subtitleContent_TC;

    [Header("UI")]
    public Text guideText;

    /// <summary>
    /// The trigger 2 just a reminder call, but may never call player if they leave the house
    /// </summary>
    [Header("Trigger 2")]
    public float trigger2Lifetime = 15;
    public int call2ID;
    public int call2SubID;
    /// <summary>
    /// Handle of the pending reminder countdown started by TriggerOne. It is set back to null once
    /// the countdown fires, so TriggerThree and TriggerFour stop it only while it is still waiting.
    /// </summary>
    Coroutine coroutine_2;
    /// <summary>
    /// Once TriggerThree or TriggerFour sets this, TriggerOne starts no new countdown and a
    /// countdown already running plays nothing. Nothing in this class resets it.
    /// </summary>
    bool trigger3Triggered;
    [Header("Trigger 4")]
    public GameObject fanObject;
    public string t4TutorialText = "The chairs are off. Now to look for something to draw with.";
    public int trigger4SubID;
    public GameObject planks_Static; //the static plank
    public GameObject planks_Dynamic; //the falling plank with rigidbody component
    public float t4_DurationToDropPlanks = 2f; //counter to wait before disable static plank and enable dynamic plank. *Need to match with the fan wind speed

    [Header("Trigger 5")]
    public GameObject LightToLightUp;
    public string t5TutorialText = "I have to find this 'tainted object'. What could it be?";
    public int trigger5SubID;

    [Header("Trigger 9")]
    public GameObject shakeObject;
    public float durationOfShake = 2f;
    public float durationAfterCallPlayer_9;
    public int trigger9SubID;

    [Header("Trigger 13")]
    public float clip13DelayToPlay = 1.2f;

    [Header("Trigger 14/16B")]
    public int clip14SubID;
    public float secondsWaitToCall15;
    public int clip15SubID;
    public float secondsWaitToCall16;
    public int clip16BSubID;
    public SpiritSpecialBehaviour.ForcePlayerToLookScript forceLookingPoint;
    public DoorInteractionPhysicsScript doorToUnlock; //door will open when first clip ended
    public GameObject unit3GhostObject; //spawn this ghost when door open
    public Text tutorialText;
    /// <summary>
    /// Holds the running 14/15/16B sequence and is nulled at the end of it, so TriggerForSixteenA
    /// can stop it only while it is still waiting.
    /// </summary>
    IEnumerator fourteenCR;

    [Header("Trigger 16A")]
    public int clip16ASubID;
    public GameObject heatZoneFor16A;

    [Header("Trigger 18")]
    public float delayBeforePlayGhostSound;

    [Header("Demo End")]
    public AudioSource soundPoint;
    public Unit3SpiritScript demoEndSpirit;

    [Header("Respawn Point")]
    public GameObject[] respawnPoints;
    public GameObject firstUnit_cutscene_Object;
    [Header("First Unit Camera Cutscene")]
    public float firstUnit_cutscene_Duration = 4f;
    /// <summary>
    /// Null until UpdateCurrentRespawnPoint has run, so RespawnPlayer needs at least one checkpoint
    /// recorded first.
    /// </summary>
    GameObject currentRespawnPoint;

    private void Awake() {
        pb = GameManager.playerBehaviourScript.phoneObject.GetComponent<PhoneBehaviour>();
    }

    void Start() {
        if (SteamManager.Initialized) {
            // Steamworks returns the language API name, for example "schinese". Any value other
            // than the two Chinese names falls through to English.
            switch (Steamworks.SteamApps.GetCurrentGameLanguage()) {
                case "schinese":
                    stringGuideTextList = stringGuideTextList_SC;
                    NORMELORSubtitleSystem.subSystem.subtitleContentData = subtitleContent_SC;
                    break;
                case "tchinese":
                    stringGuideTextList = stringGuideTextList_TC;
                    NORMELORSubtitleSystem.subSystem.subtitleContentData = subtitleContent_TC;
                    break;
                default:
                    stringGuideTextList = stringGuideTextList_EN;
                    NORMELORSubtitleSystem.subSystem.subtitleContentData = subtitleContent_EN;
                    break;
            }
        } else {
            // Without an initialized Steam session the demo always uses English text and
            // subtitles.
            stringGuideTextList = stringGuideTextList_EN;
            NORMELORSubtitleSystem.subSystem.subtitleContentData = subtitleContent_EN;
        }
    }

    void OnEnable() {
        instance = this;
    }

    void OnDisable() {
        instance = null;
    }

    #region story_method

    /// <summary>
    /// Does nothing unless the phone model is active. If it is, any call cutscene already playing
    /// is cancelled so the new clip always takes over. The TriggerNine and TriggerForthteen paths
    /// work the other way and skip their call when one is already playing. The subtitle is shown
    /// only when the subtitle system's object is active.
    /// </summary>
    void CallAndCancelOnGoingCutscene(AudioClip clip, int subID) {
        if (GameManager.playerBehaviourScript.phoneModel.activeInHierarchy) {
            if (pb.isCallCutscenePlaying()) {
                pb.CancelCurrent();
            }
            pb.PlayCallIn(clip);
            if (NORMELORSubtitleSystem.subSystem.gameObject.activeInHierarchy) {
                NORMELORSubtitleSystem.subSystem.CancelCurrentAndDisplayNewSubtitle(subID);
            }
        }
    }

    public void TriggerOne() {
        if (!trigger3Triggered) {
            // Only the latest handle is kept in coroutine_2.
            coroutine_2 = this.StartCoroutine(TriggerTwoCounter());
        }
    }

    /// <summary>
    /// With the default trigger2Lifetime of 15, the reminder call comes 15 seconds after
    /// TriggerOne, unless trigger 3 happened in between. It plays without checking whether the
    /// phone model is active.
    /// </summary>
    IEnumerator TriggerTwoCounter() {
        yield return new WaitForSeconds(trigger2Lifetime);
        coroutine_2 = null;
        if (!trigger3Triggered) {
            pb.PlayCallIn(demoSoundBank.soundToPlay[call2ID]);
            if (NORMELORSubtitleSystem.subSystem.gameObject.activeInHierarchy) {
                NORMELORSubtitleSystem.subSystem.CancelCurrentAndDisplayNewSubtitle(call2SubID);
            }
        }
    }

    /// <summary>
    /// Cancels the reminder and blocks any later one.
    /// </summary>
    public void TriggerThree() {
        if (coroutine_2 != null) {
            StopCoroutine(coroutine_2);
        }
        trigger3Triggered = true;
    }

    public void TriggerFour() {
        if (coroutine_2 != null) {
            StopCoroutine(coroutine_2);
        }
        trigger3Triggered = true;
        // Sound bank indexes in this class run one below the trigger number: 3 for trigger 4, 4
        // for trigger 5, 8 for 9, 12 for 13, 13 for 14, 14 for 15, 15 for 16A and 16 for 16B.
        CallAndCancelOnGoingCutscene(demoSoundBank.soundToPlay[3], trigger4SubID);
        StartCoroutine(TriggerFourCounter());
    }

    /// <summary>
    /// The fan waits for the full call clip to finish. The planks swap t4_DurationToDropPlanks
    /// later. For example, a 6-second clip with the default 2 seconds drops the planks 8 seconds
    /// after TriggerFour.
    /// </summary>
    IEnumerator TriggerFourCounter() {
        yield return new WaitForSeconds(demoSoundBank.soundToPlay[3].length);
        fanObject.GetComponentInChildren<FanInteractScript>().SpinFan(20f);
        // ChangeGuideText indexes the list directly, so entries 5, 6 and 7 must exist in each
        // language list.
        ChangeGuideText(5);
        yield return new WaitForSeconds(t4_DurationToDropPlanks);
        planks_Static.SetActive(false);
        planks_Dynamic.SetActive(true);
    }

    public void TriggerFive() {
        CallAndCancelOnGoingCutscene(demoSoundBank.soundToPlay[4], trigger5SubID);
        StartCoroutine(TriggerFiveCounter());
    }

    IEnumerator TriggerFiveCounter() {
        // The lamp lights halfway through the call. A 10-second clip lights it after 5 seconds.
        yield return new WaitForSeconds(demoSoundBank.soundToPlay[4].length / 2);
        LightToLightUp.GetComponent<LampLightInteractionScript>().InteractFunction(false);
        ChangeGuideText(6);
    }

    public void TriggerNine() {
        // Adds a fresh ShakingScript to shakeObject on every call, initialized with 0.05f and
        // durationOfShake.
        shakeObject.AddComponent<ShakingScript>().Initialize(0.05f, durationOfShake);
        StartCoroutine(TriggerNineCounter());
    }

    IEnumerator TriggerNineCounter() {
        yield return new WaitForSeconds(durationAfterCallPlayer_9);
        PhoneBehaviour pb = GameManager.playerBehaviourScript.phoneObject.GetComponent<PhoneBehaviour>();
        // This delayed call is dropped, not queued, if another call is playing or the phone is
        // hidden when the wait ends.
        if (!pb.isCallCutscenePlaying() && GameManager.playerBehaviourScript.phoneModel.activeInHierarchy) {
            pb.PlayCallIn(demoSoundBank.soundToPlay[8]);
            if (NORMELORSubtitleSystem.subSystem.gameObject.activeInHierarchy) {
                NORMELORSubtitleSystem.subSystem.CancelCurrentAndDisplayNewSubtitle(trigger9SubID);
            }
        }
    }

    public void TriggerCallThirdteen() {
        StartCoroutine(TriggerCall13Delay());
    }

    IEnumerator TriggerCall13Delay() {
        yield return new WaitForSeconds(clip13DelayToPlay);
        PhoneBehaviour pb = GameManager.playerBehaviourScript.phoneObject.GetComponent<PhoneBehaviour>();
        if (!pb.isCallCutscenePlaying() && GameManager.playerBehaviourScript.phoneModel.activeInHierarchy) {
            // This call shows no subtitle.
            pb.PlayCallIn(demoSoundBank.soundToPlay[12]);
        }
    }

    public void TriggerForthteen() {
        if (!pb.isCallCutscenePlaying() && GameManager.playerBehaviourScript.phoneModel.activeInHierarchy) {
            pb.PlayCallIn(demoSoundBank.soundToPlay[13]);
            if (NORMELORSubtitleSystem.subSystem.gameObject.activeInHierarchy) {
                NORMELORSubtitleSystem.subSystem.CancelCurrentAndDisplayNewSubtitle(clip14SubID);
            }
        }
        // The follow-up sequence starts even when the trigger 14 call itself was skipped.
        fourteenCR = TriggerForthteenCounter();
        StartCoroutine(fourteenCR);
    }

    /// <summary>
    /// Each step re-checks the phone before calling. The final wait of the 16B clip length runs
    /// even when that call was skipped. Only after it does the door open and the ghost start
    /// chasing.
    /// </summary>
    IEnumerator TriggerForthteenCounter() {
        yield return new WaitForSeconds(secondsWaitToCall15);
        PhoneBehaviour pb = GameManager.playerBehaviourScript.phoneObject.GetComponent<PhoneBehaviour>();
        if (!pb.isCallCutscenePlaying() && GameManager.playerBehaviourScript.phoneModel.activeInHierarchy) {
            pb.PlayCallIn(demoSoundBank.soundToPlay[14]);
            if (NORMELORSubtitleSystem.subSystem.gameObject.activeInHierarchy) {
                NORMELORSubtitleSystem.subSystem.CancelCurrentAndDisplayNewSubtitle(clip15SubID);
            }
        }

        yield return new WaitForSeconds(secondsWaitToCall16);
        if (!pb.isCallCutscenePlaying() && GameManager.playerBehaviourScript.phoneModel.activeInHierarchy) {
            // Clip 16 is the 16B call, while clip 15 belongs to trigger 16A.
            pb.PlayCallIn(demoSoundBank.soundToPlay[16]);
            if (NORMELORSubtitleSystem.subSystem.gameObject.activeInHierarchy) {
                NORMELORSubtitleSystem.subSystem.CancelCurrentAndDisplayNewSubtitle(clip16BSubID);
            }
        }
        yield return new WaitForSeconds(demoSoundBank.soundToPlay[16].length);
        fourteenCR = null; //indicate that coroutine is ended and not stop before 16A trigger
        ChangeGuideText(7);
        doorToUnlock.Unlock();
        doorToUnlock.PushDoor(45f);
        forceLookingPoint.enabled = false;
        // The ghost is activated before ChangeToChase, which switches state only from IDLE.
        unit3GhostObject.SetActive(true);
        unit3GhostObject.GetComponent<Unit3SpiritScript>().ChangeToChase();
    }

    /// <summary>
    /// The alternative route to the same door-and-ghost release. Stopping fourteenCR keeps the
    /// trigger 15 and 16B calls from playing afterwards. A second ChangeToChase on a ghost already
    /// chasing is ignored by Unit3SpiritScript.
    /// </summary>
    public void TriggerForSixteenA() {
        if (fourteenCR != null) {
            StopCoroutine(fourteenCR); //if trigger4 backtrack, stop the waiting call to player
        }

        PhoneBehaviour pb = GameManager.playerBehaviourScript.phoneObject.GetComponent<PhoneBehaviour>(); ;
        if (pb.isCallCutscenePlaying()) {
            pb.CancelCurrent();
        }
        // Unlike the other calls, this one plays even when the phone model is hidden, and it
        // interrupts any current call.
        pb.PlayCallIn(demoSoundBank.soundToPlay[15]);
        StartCoroutine(CounterForSixteenA());
        if (NORMELORSubtitleSystem.subSystem.gameObject.activeInHierarchy) {
            NORMELORSubtitleSystem.subSystem.CancelCurrentAndDisplayNewSubtitle(clip16ASubID);
        }
    }

    /// <summary>
    /// Waits the length of the 16A clip, then does the same release as the end of the trigger 14
    /// sequence and also turns on heatZoneFor16A.
    /// </summary>
    IEnumerator CounterForSixteenA() {
        yield return new WaitForSeconds(demoSoundBank.soundToPlay[15].length);
        doorToUnlock.Unlock();
        doorToUnlock.PushDoor(45f);
        heatZoneFor16A.SetActive(true);
        unit3GhostObject.SetActive(true);
        unit3GhostObject.GetComponent<Unit3SpiritScript>().ChangeToChase();
        ChangeGuideText(7);
    }

    public void TriggerForEightteen() {
        StartCoroutine(CounterForEightteen());
    }

    IEnumerator CounterForEightteen() {
        yield return new WaitForSeconds(delayBeforePlayGhostSound);
    }

    /// <summary>
    /// Freezes the player first: playerGetCatch is set and the FPS controller is disabled. The
    /// spirit appears only after soundPoint's clip has played. Its ChangeToCatch then reports the
    /// player dead 1.5 seconds later.
    /// </summary>
    public void TriggerDemoEnd() {
        GameManager.playerBehaviourScript.playerGetCatch = true;
        GameManager.fpsController.enabled = false;
        GameManager.playerAnimation.AnimationResetDefaultNoAffectFlashlight();
        soundPoint.Play();
        StartCoroutine(DemoEndCoroutine());
    }

    IEnumerator DemoEndCoroutine() {
        yield return new WaitForSeconds(soundPoint.clip.length); //match above ghost sound clip length
        demoEndSpirit.gameObject.SetActive(true);
        demoEndSpirit.ChangeToCatch();
    }

    #endregion

    public void AddExplode(GameObject target) {
        // Adds a new ExplodeScript to the target with fixed Initialize arguments, including 5f.
        target.AddComponent<ExplodeScript>().Initialize(true, 5f, false, false);
    }

    #region checkpoint_method
    /// <summary>
    /// pointInIndex must be a valid index into respawnPoints. Recording a checkpoint also saves
    /// asset positions and rotations and refills bravery.
    /// </summary>
    public void UpdateCurrentRespawnPoint(int pointInIndex) {
        currentRespawnPoint = respawnPoints[pointInIndex];
        GameManager.GMSelf.SaveAssetRotPosData();
        GameManager.playerSS.Bravery_RestoreFullBravery();
    }
    /// <summary>
    /// The player object is reactivated before it is moved and restarted. The scene assets are
    /// reset next, and the respawn point's own event runs last.
    /// </summary>
    public void RespawnPlayer() {
        //reset Player object
        GameManager.playerObject.SetActive(true);
        GameManager.playerObject.transform.position = currentRespawnPoint.transform.position;
        GameManager.playerObject.transform.rotation = currentRespawnPoint.transform.rotation;
        GameManager.playerBehaviourScript.RestartPlayer();
        //reset asset position
        GameManager.GMSelf.RestartGameSimple();
        //Reset outside game
        currentRespawnPoint.GetComponent<RespawnBehaviourScript>().LaunchRespawnEvent();

    }
    /// <summary>
    /// Change guide text 
    /// </summary>
    /// <param name="indexInList">-index follow in list</param>
    public void ChangeGuideText(int indexInList) {
        // The index follows the selected language list, and there is no bounds check.
        guideText.text = stringGuideTextList.stringTextList[indexInList];
    }

    public void StartFirstUnitDoorOpenCutscene() {
        StartCoroutine(DoorCutsceneCountdown());
    }

    /// <summary>
    /// Player control is off for firstUnit_cutscene_Duration seconds (4 by default) while the
    /// cutscene object is shown, then both are reverted.
    /// </summary>
    IEnumerator DoorCutsceneCountdown() {
        firstUnit_cutscene_Object.SetActive(true);
        GameManager.playerBehaviourScript.SetPlayerControl(false);
        yield return new WaitForSeconds(firstUnit_cutscene_Duration);
        firstUnit_cutscene_Object.SetActive(false);
        GameManager.playerBehaviourScript.SetPlayerControl(true);
    }
    #endregion
}
