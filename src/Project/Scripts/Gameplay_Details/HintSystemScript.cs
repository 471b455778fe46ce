/*
 * Shows a one-time hint book entry for spirit types the player sees, and timed guide text for
 * controls and objectives. ActivateChecking starts a DetectView coroutine that polls every physics
 * step until the spirit has stayed in view long enough, then flags it and calls DisplayHint, which
 * pauses time and opens the panel; hints arriving meanwhile are queued until CloseHint, triggered
 * by Fire1 release in Update. hintData is the live flag set and hintDatabaseData the last saved
 * snapshot, so SaveHintData commits and RestoreHintData rolls back. Guide methods share one text
 * field and icon.
 */
using UnityEngine;
using UnityEngine.UI;
using SaveGameFree;
using TMPro;
using System.Collections.Generic;

public class HintSystemScript : MonoBehaviour
{
    /// <summary>
    /// Sprite pair per spirit type; DisplayHint assigns its spiritSprite to spiritImageUI.
    /// </summary>
    [System.Serializable]
    public struct ImageInfo
    {
        public Sprite spiritSprite;
        public Sprite spiritTextSprite;
    }

    /// <summary>
    /// Scene-wide handle set in Awake and nulled in OnDisable, so callers see null once this
    /// component is disabled.
    /// </summary>
    public static HintSystemScript instance;
    /// <summary>
    /// Live flag set changed during play; hidden in the Inspector but still serialized by Unity,
    /// and replaced from the save in Awake when continuing.
    /// </summary>
    [HideInInspector] public HintData hintData;

    [Header("UI")]
    public Text UI_GuideText;
    public Image UI_GuideIcon;

    [Header("Details Book")]
    public GameObject hintPanel;
    [SerializeField] private TextMeshProUGUI bookDetailsText;
    public Image spiritImageUI;
    /// <summary>
    /// DisplayHint reads entries 0 to 7 by fixed index, so this list needs at least eight strings.
    /// </summary>
    public StringListScriptableObject bookDetailsStringFile;

    [Header("Image")]
    public ImageInfo awakeningHintSprite;
    public ImageInfo awakening2HintSprite;
    public ImageInfo awakening3HintSprite;
    public ImageInfo awakening4HintSprite;
    public ImageInfo peekingHintSprite;
    public ImageInfo followingHintSprite;
    public ImageInfo tauntingHintSprite;
    public ImageInfo wanderHintSprite;
    public ImageInfo chasingHintSprite;
    public ImageInfo demonHintSprite;
    public ImageInfo engagingHintSprite;

    [Header("Spirit Detection")]
    [SerializeField] float spiritDetectionRange = 35f;
    /// <summary>
    /// Layers the line-of-sight ray can hit; anything on these layers between camera and spirit
    /// blocks detection, and the spirit itself must be on one of them.
    /// </summary>
    [SerializeField] private LayerMask spiritDetectionLayerMask;

    [Header("Guide Text")]
    public StringListScriptableObject guideTextList;
    /// <summary>
    /// Only slots 0, 1, 2, 5 and 8 are read, so the array must hold at least nine sprites.
    /// </summary>
    public Sprite[] controlIconList;

    //Hint Status
    private bool hintShowing = false;
    /// <summary>
    /// Spirit whose hint is on screen; CloseHint uses it to play that spirit's dialogue.
    /// </summary>
    private GameManager.SpiritType currentHintShowingSpirit;

    //Spirit Detection
    List<GameManager.SpiritType> queueHint = new List<GameManager.SpiritType>();
    /// <summary>
    /// One entry per running DetectView coroutine, keyed by tracker ID so a coroutine can find and
    /// remove its own entry.
    /// </summary>
    List<DetectionTracker> trackedCoroutine = new List<DetectionTracker>();
    /// <summary>
    /// Rises by one per ActivateChecking call and is never decremented, so IDs stay unique for this
    /// component's lifetime.
    /// </summary>
    int nextTrackerID = 0;

    //Display
    private bool dollInDifferentLevelHint = false;
    /// <summary>
    /// Blocks Heal_DisplayCandleToHealGuideText from restarting while its 5.5-second timer runs.
    /// </summary>
    private bool healHintShowing = false;
    /// <summary>
    /// Selects the next wrong-doll guide variant; the cycle is traced in
    /// NineSideGrams_WrongDollGuide.
    /// </summary>
    private int nineSideGramWrongDollGuideNo = 1;
    private bool nineSideGramsWrongDollGuideTextDisplaying = false;

    //Hint Data
    HintData hintDatabaseData = null;
    /// <summary>
    /// Key under which Saver stores HintData; hintDatabaseData mirrors what was last loaded or
    /// written under it.
    /// </summary>
    string databaseName = "Hint Data";




    #region Check hint status/set hint
    /// <summary>
    /// Saver is initialized only once per run. When the stored game mode is Continue, the saved
    /// record is loaded and the live set becomes a separate copy of it; otherwise the current
    /// hintData is written out, replacing the stored record, and becomes the rollback snapshot.
    /// </summary>
    private void Awake()
    {
        instance = this;

        if(Saver.Initialized == false)
        {
            Saver.Initialize(FormatType.PlayerPrefs, PathType.PersistentDataPath);
        }

        //Normal gameplay
        if(PlayerPrefs.GetInt(MainMenuScript.GameMode.GameMode.ToString()) == (int)MainMenuScript.GameMode.Continue)
        {
            hintDatabaseData = Saver.Load<HintData>(databaseName);
            hintData = hintDatabaseData.Copy();
        }else
        {
            SaveHintData();
        }
    }

    /// <summary>
    /// Clears the singleton so other scripts see null rather than a disabled instance.
    /// </summary>
    private void OnDisable()
    {
        instance = null;
    }

    /// <summary>
    /// Update keeps running while Time.timeScale is 0, which is what lets a Fire1 release close the
    /// panel during the pause DisplayHint sets.
    /// </summary>
    private void Update()
    {
        if(hintShowing)
        {
            if(RIKInputManager.IsFire1Up())
            {
                CloseHint();
            }
        }
    }
    #endregion


    #region Spirit
    /// <summary>
    /// The iterator is built before the tracker so both get the same ID: with nextTrackerID at 4,
    /// DetectView receives 4, the tracker stores 4, and the counter moves to 5. The same iterator
    /// object is stored and started, which is what lets StopCoroutine find it later.
    /// </summary>
    public void ActivateChecking(Camera detectCamera, SkinnedMeshRenderer targetRenderer, 
                                    Collider targetCollider, GameManager.SpiritType spirit, float durationToTriggerHint)
    {
        DetectionData detectionData = new DetectionData(detectCamera, targetRenderer, targetCollider, spirit, durationToTriggerHint);
        var coroutine = DetectView(detectionData, nextTrackerID);
        DetectionTracker tracker = new DetectionTracker(nextTrackerID++, coroutine);
        trackedCoroutine.Add(tracker);
        StartCoroutine(coroutine);
    }

    /// <summary>
    /// The counter rises while the target is in view and falls at the same rate while not, so
    /// progress drains rather than resets: with durationToTriggerHint 2, 1.5 s seen then 0.5 s
    /// hidden leaves 1.0, needing another 1.0 s in view. The threshold test comes before the
    /// increment, so a duration of 0 fires on the first step the spirit is seen.
    /// </summary>
    private System.Collections.IEnumerator DetectView(DetectionData detectionData, int trackerID)
    {
        bool resolve = false;
        float timeCounter = 0f;

        while (!resolve)
        {
            yield return new WaitForFixedUpdate();

            //check if spirit within view or not
            if (detectionData.detectCamera.gameObject.activeSelf)
            {
                // Nothing is counted while the detecting camera's object is inactive; the counter
                // keeps its value.
                if (IsTargetView(detectionData))
                {
                    if (timeCounter >= detectionData.durationToTriggerHint)
                    {
                        //Display hint
                        resolve = true;

                        // A spirit already flagged ends the loop without showing anything, so each
                        // listed type opens the book once until its flag is rolled back.
                        if (!GetSpiritHintStatus(detectionData.spiritType))
                        {
                            // The entry is dropped before showing the hint so RestartHintSystem
                            // will not later try to stop this finished coroutine.
                            for(int i = 0; i < trackedCoroutine.Count; i++)
                            {
                                if(trackedCoroutine[i].Equal(trackerID))
                                {
                                    trackedCoroutine.Remove(trackedCoroutine[i]);
                                    break;
                                }
                            }

                            SetSpiritDetected(detectionData.spiritType);
                            DisplayHint(detectionData.spiritType);
                        }
                    }
                    else
                    {
                        timeCounter += 1f * Time.deltaTime;
                    }
                }
                else
                {
                    //if spirit not within view, set timer to 0
                    if (timeCounter >= 0f)
                    {
                        // The counter may dip just below zero for one step before being clamped
                        // back to 0 on the next.
                        timeCounter -= 1f * Time.deltaTime;
                    }
                    else
                    {
                        timeCounter = 0f;
                    }
                }
            }

            //if spirit object is destroyed
            if (!detectionData.targetCollider.gameObject.activeSelf)
            {
                //remove coroutine
                for(int i = 0; i < trackedCoroutine.Count; i++)
                {
                    if (trackedCoroutine[i].Equal(trackerID))
                    {
                        // Stopping uses the stored iterator, the same object passed to
                        // StartCoroutine; the entry is then removed so RestartHintSystem does not
                        // stop it again.
                        StopCoroutine(trackedCoroutine[i].trackerCoroutine);
                        trackedCoroutine.Remove(trackedCoroutine[i]);
                        break;
                    }
                }                
            }
        }
    }

    /// <summary>
    /// Three cheap tests come first: the collider bounds must intersect detectCamera's frustum, the
    /// renderer must be visible to some camera, and the target must be within spiritDetectionRange
    /// of the player's main camera. Only then is a ray cast from that main camera toward the
    /// renderer's bounds center, and it counts only if the first hit on spiritDetectionLayerMask is
    /// the target collider's own object.
    /// </summary>
    private bool IsTargetView(DetectionData detectionData)
    {
        //Is target within camera view
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(detectionData.detectCamera);
        bool result = false;

        if (GeometryUtility.TestPlanesAABB(planes, detectionData.targetCollider.bounds) && detectionData.targetRenderer.isVisible &&
            Vector3.Distance(GameManager.playerBehaviourScript.mainCameraObject.transform.position, detectionData.targetCollider.gameObject.transform.position) <= spiritDetectionRange)
        {
            //does the ray hit target
            RaycastHit hit;
            Vector3 direction = detectionData.targetRenderer.bounds.center - GameManager.playerBehaviourScript.mainCameraObject.transform.position;

            if (Physics.Raycast(GameManager.playerBehaviourScript.mainCameraObject.transform.position, direction, out hit, spiritDetectionRange, spiritDetectionLayerMask))
            {
                if (hit.collider.gameObject == detectionData.targetCollider.gameObject)
                {
                    result = true;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Flags the spirit in the live set only; nothing is stored until SaveHintData. Achievements
    /// unlock for seven types when the achievement singleton exists; Awakening_2, Awakening_3,
    /// Awakening_4 and Taunting only get the flag, and unlisted types change nothing.
    /// </summary>
    public void SetSpiritDetected(GameManager.SpiritType spirit)
    {
        switch(spirit)
        {
            case GameManager.SpiritType.Awakening:
                hintData.activated_Awakening = true;
                break;
            case GameManager.SpiritType.Awakening_2:
                hintData.activated_Awakening_2 = true;
                break;
            case GameManager.SpiritType.Awakening_3:
                hintData.activated_Awakening_3 = true;
                break;
            case GameManager.SpiritType.Awakening_4:
                hintData.activated_Awakening_4 = true;
                break;
            case GameManager.SpiritType.Chasing:
                hintData.activated_Chasing = true;
                break;
            case GameManager.SpiritType.Demon:
                hintData.activated_Demon = true;
                break;
            case GameManager.SpiritType.Engaging:
                hintData.activated_Engaging = true;
                break;
            case GameManager.SpiritType.Following:
                hintData.activated_Follwing = true;
                break;
            case GameManager.SpiritType.Peeking:
                hintData.activated_Peeking = true;
                break;
            case GameManager.SpiritType.Taunting:
                hintData.activated_Taunting = true;
                break;
            case GameManager.SpiritType.Wandering:
                hintData.activated_Wandering = true;
                break;
        }

        //if steam is active
        if (SteamAchivementScript.instance != null)
        {
            switch(spirit)
            {
                case GameManager.SpiritType.Awakening:
                    SteamAchivementScript.instance.UnlockAchievement(SteamAchivementScript.Achievement.Spirit_Awakening);
                    break;
                case GameManager.SpiritType.Chasing:
                    SteamAchivementScript.instance.UnlockAchievement(SteamAchivementScript.Achievement.Spirit_Chasing);
                    break;
                case GameManager.SpiritType.Demon:
                    SteamAchivementScript.instance.UnlockAchievement(SteamAchivementScript.Achievement.Spirit_Demon);
                    break;
                case GameManager.SpiritType.Engaging:
                    SteamAchivementScript.instance.UnlockAchievement(SteamAchivementScript.Achievement.Spirit_Engaging);
                    break;
                case GameManager.SpiritType.Following:
                    SteamAchivementScript.instance.UnlockAchievement(SteamAchivementScript.Achievement.Spirit_Following);
                    break;
                case GameManager.SpiritType.Peeking:
                    SteamAchivementScript.instance.UnlockAchievement(SteamAchivementScript.Achievement.Spirit_Peeking);
                    break;
                case GameManager.SpiritType.Wandering:
                    SteamAchivementScript.instance.UnlockAchievement(SteamAchivementScript.Achievement.Spirit_Wandering);
                    break;
            }
        }
    }

    /// <summary>
    /// Returns false for any type not listed, the same as an unseen spirit.
    /// </summary>
    public bool GetSpiritHintStatus(GameManager.SpiritType spirit)
    {
        bool hintStatus = false;

        switch (spirit)
        {
            case GameManager.SpiritType.Awakening:
                hintStatus = hintData.activated_Awakening;
                break;
            case GameManager.SpiritType.Awakening_2:
                hintStatus = hintData.activated_Awakening_2;
                break;
            case GameManager.SpiritType.Awakening_3:
                hintStatus = hintData.activated_Awakening_3;
                break;
            case GameManager.SpiritType.Awakening_4:
                hintStatus = hintData.activated_Awakening_4;
                break;
            case GameManager.SpiritType.Chasing:
                hintStatus = hintData.activated_Chasing;
                break;
            case GameManager.SpiritType.Demon:
                hintStatus = hintData.activated_Demon;
                break;
            case GameManager.SpiritType.Engaging:
                hintStatus = hintData.activated_Engaging;
                break;
            case GameManager.SpiritType.Following:
                hintStatus = hintData.activated_Follwing;
                break;
            case GameManager.SpiritType.Peeking:
                hintStatus = hintData.activated_Peeking;
                break;
            case GameManager.SpiritType.Taunting:
                hintStatus = hintData.activated_Taunting;
                break;
            case GameManager.SpiritType.Wandering:
                hintStatus = hintData.activated_Wandering;
                break;
        }

        return hintStatus;
    }

    /// <summary>
    /// While a hint is open the new spirit is appended to queueHint and shown later by CloseHint in
    /// arrival order. Text entries are shared: Following, Peeking and Taunting all use entry 6,
    /// Chasing and Wandering entry 1. Setting Time.timeScale to 0 also freezes every WaitForSeconds
    /// timer in this component.
    /// </summary>
    public void DisplayHint(GameManager.SpiritType spirit)
    {
        //if hint is showing, wait for it to finish before display new hint
        if (hintShowing)
        {
            queueHint.Add(spirit);
            return;
        }else
        {
            currentHintShowingSpirit = spirit;
        }

        //apply hint
        switch (spirit)
        {
            case GameManager.SpiritType.Awakening:
                spiritImageUI.sprite = awakeningHintSprite.spiritSprite;
                UpdateHintText(3);
                break;
            case GameManager.SpiritType.Awakening_2:
                spiritImageUI.sprite = awakening2HintSprite.spiritSprite;
                UpdateHintText(5);
                break;
            case GameManager.SpiritType.Awakening_3:
                spiritImageUI.sprite = awakening3HintSprite.spiritSprite;
                UpdateHintText(2);
                break;
            case GameManager.SpiritType.Awakening_4:
                spiritImageUI.sprite = awakening4HintSprite.spiritSprite;
                UpdateHintText(4);
                break;
            case GameManager.SpiritType.Chasing:
                spiritImageUI.sprite = chasingHintSprite.spiritSprite;
                UpdateHintText(1);
                break;
            case GameManager.SpiritType.Demon:
                spiritImageUI.sprite = demonHintSprite.spiritSprite;
                UpdateHintText(7);
                break;
            case GameManager.SpiritType.Engaging:
                spiritImageUI.sprite = engagingHintSprite.spiritSprite;
                // Engaging also calls MainGameplayScriptedSetting to turn off its engaging player
                // distance check, so that singleton must be present.
                MainGameplayScriptedSetting.instance.DisableEngagingPlayerDistanceCheck();
                UpdateHintText(0);
                break;
            case GameManager.SpiritType.Following:
                spiritImageUI.sprite = followingHintSprite.spiritSprite;
                UpdateHintText(6);
                break;
            case GameManager.SpiritType.Peeking:
                spiritImageUI.sprite = peekingHintSprite.spiritSprite;
                UpdateHintText(6);
                break;
            case GameManager.SpiritType.Taunting:
                spiritImageUI.sprite = tauntingHintSprite.spiritSprite;
                UpdateHintText(6);
                break;
            case GameManager.SpiritType.Wandering:
                spiritImageUI.sprite = wanderHintSprite.spiritSprite;
                UpdateHintText(1);
                break;
        }

        //hint open
        hintPanel.SetActive(true);
        hintShowing = true;

        //pause game
        Time.timeScale = 0f;
        GameManager.PauseGame = true;
    }

    private void UpdateHintText(int textNo)
    {
        // Stored strings carry line breaks as a backslash followed by n; Replace turns each pair
        // into a real newline.
        bookDetailsText.text = bookDetailsStringFile.stringTextList[textNo].Replace("\\n", "\n");
    }

    /// <summary>
    /// Unpauses first, then plays the closed spirit's dialogue. hintShowing is cleared before
    /// dequeuing, so a queued spirit is shown at once and pauses the game again; with two queued,
    /// each Fire1 release reveals the next.
    /// </summary>
    public void CloseHint()
    {
        Time.timeScale = 1f;
        GameManager.PauseGame = false;

        hintShowing = false;

        hintPanel.SetActive(false);

        //play spirit dialogue
        if (MainGameplayScriptedSetting.instance != null)
        {
            MainGameplayScriptedSetting.instance.PlayDialogueForSpirit(currentHintShowingSpirit);
        }

        //if have new spirit hint in the queue, display next spirit hint
        if (queueHint.Count != 0)
        {
            // Takes the oldest entry; Remove drops the first matching value, which is this same
            // index-0 entry.
            GameManager.SpiritType spiritType = queueHint[0];
            queueHint.Remove(spiritType);

            DisplayHint(spiritType);
        }
    }

    /// <summary>
    /// Writes the live set to storage, then snapshots it so RestoreHintData returns exactly what
    /// was saved. Copy yields an independent snapshot because HintData holds only bool fields.
    /// </summary>
    public void SaveHintData()
    {
        Saver.Save(hintData, databaseName);
        hintDatabaseData = hintData.Copy();
    }

    /// <summary>
    /// Discards unsaved flag changes; needs hintDatabaseData set by Awake or SaveHintData.
    /// </summary>
    public void RestoreHintData()
    {
        hintData = hintDatabaseData.Copy();
    }

    /// <summary>
    /// Stops tracked detection coroutines, rolls flags back to the last save, then
    /// StopAllCoroutines also ends any guide-text timers started here. healHintShowing is reset
    /// because the timer that would have cleared it is now stopped.
    /// </summary>
    public void RestartHintSystem()
    {
        //stop coroutine
        int trackingAmount = trackedCoroutine.Count;
        for (int i = 0; i < trackingAmount; i++)
        {
            StopCoroutine(trackedCoroutine[i].trackerCoroutine);
        }
        trackedCoroutine.Clear();

        RestoreHintData();

        StopAllCoroutines();

        healHintShowing = false;

        ClearGuideText();

    }
    #endregion



    #region Pick doll/place doll first time
    /// <summary>
    /// Once activated_pickDollFirstTime is set, every later call returns at once; until then the
    /// item is compared with NineSideGramBehaviour's current target.
    /// </summary>
    public void CheckIsTargetItem(GameObject checkItem)
    {
        //only detect 1 time
        if (hintData.activated_pickDollFirstTime)
        {
            return;
        }

        //check is current target item
        if (NineSideGramBehaviour.instance.IsCurrentTargetItem(checkItem))
        {
            //mission display
            if (MainGameplayScriptedSetting.instance != null)
            {
                MainGameplayScriptedSetting.instance.PlayerPickUpDollFirstTime();
            }

            SetPickUpHintSystemStatus(false);
        }
    }

    public void SetPickUpHintSystemStatus(bool result)
    {
        // The argument is inverted into the flag: passing false marks the first-pick hint as done,
        // passing true re-enables it.
        hintData.activated_pickDollFirstTime = !result;
    }
    #endregion


    #region Guide Text
    /// <summary>
    /// Each Display method pairs a guideTextList entry with a controlIconList icon; the matching
    /// Hint method sets that mode's flag once and clears the text the first time the mode is used.
    /// </summary>
    public void DisplayListeningModeGuideText()
    {
        UI_GuideText.text = guideTextList.stringTextList[0];
        UI_GuideIcon.enabled = true;
        UI_GuideIcon.sprite = controlIconList[5];
    }

    public void ListeningHint()
    {
        if(!hintData.activated_listeningMode)
        {
            hintData.activated_listeningMode = true;
            ClearGuideText();
        }
    }

    public void DisplayGalleryModeGuideText()
    {
        UI_GuideText.text = guideTextList.stringTextList[1];
        UI_GuideIcon.enabled = true;
        UI_GuideIcon.sprite = controlIconList[2];
    }

    public void GalleryHint()
    {
        if(!hintData.activated_galleryMode)
        {
            hintData.activated_galleryMode = true;
            ClearGuideText();
        }
    }

    public void DisplayCameraModeGuideText()
    {
        UI_GuideText.text = guideTextList.stringTextList[2];
        UI_GuideIcon.enabled = true;
        UI_GuideIcon.sprite = controlIconList[0];
    }

    /// <summary>
    /// Unlike the other mode hints, this sets the flag without clearing the guide text.
    /// </summary>
    public void CameraModeHint()
    {
        if(!hintData.activated_cameraMode)
        { 
            hintData.activated_cameraMode = true;
        }
    }

    /// <summary>
    /// Both showing and hiding the scroll prompt are skipped once activated_ScrollZoom is set.
    /// </summary>
    public void ZoomHint_DisplayScrollToZoomGuideText()
    {
        if(!hintData.activated_ScrollZoom)
        {
            UI_GuideText.text = guideTextList.stringTextList[4];
            UI_GuideIcon.enabled = true;
            UI_GuideIcon.sprite = controlIconList[8];
        }
    }

    public void ZoomHint_HideHintGuide()
    {
        if(!hintData.activated_ScrollZoom)
        {
            ClearGuideText();
        }        
    }

    /// <summary>
    /// The first zoom sets the flag, clears the prompt and, if it has not run yet, starts the
    /// look-for-doll guide.
    /// </summary>
    public void ZoomHint_ZoomMode()
    {
        if(!hintData.activated_ScrollZoom)
        {
            hintData.activated_ScrollZoom = true;
            ClearGuideText();

            if(!hintData.activated_HintToLookForDoll)
            {
                Hint_LookForDoll();
            }
        }
    }

    public void Hint_LookForDoll()
    {
        if(hintData.activated_HintToLookForDoll)
        {
            return;
        }

        StartCoroutine(Hint_LookForDollCounter());
    }

    private System.Collections.IEnumerator Hint_LookForDollCounter()
    {
        // The flag is set before the first wait, so calls during the delay do not start a second
        // copy. Entry 11 appears after 1 s and is cleared 7.5 s later, 8.5 s after the call in
        // unpaused time.
        hintData.activated_HintToLookForDoll = true;

        yield return new WaitForSeconds(1f);

        UI_GuideText.text = guideTextList.stringTextList[11];       

        yield return new WaitForSeconds(7.5f);

        ClearGuideText();
    }

    public void Heal_DisplayCandleToHealGuideText()
    {
        //guide shows only 1 time
        if(healHintShowing)
        {
            return;
        }

        // The flag stays true for 5.5 s, blocking repeat calls in that window.
        healHintShowing = true;

        UI_GuideText.text = guideTextList.stringTextList[6];

        StartCoroutine(Coroutine_Heal_DisplayCandleToHealGuideText());
    }

    private System.Collections.IEnumerator Coroutine_Heal_DisplayCandleToHealGuideText()
    {
        yield return new WaitForSeconds(5.5f);

        // Clearing the flag first lets the next call show the text again. The text is then cleared
        // only if it is still entry 6, so a different guide shown during the wait stays.
        healHintShowing = false;

        //if text not changed, clear text
        if(UI_GuideText.text == guideTextList.stringTextList[6])
        {
            ClearGuideText();
        }
    }

    public void DisplayFlashlightModeGuidetText()
    {
        UI_GuideText.text = guideTextList.stringTextList[3];
        UI_GuideIcon.enabled = true;
        UI_GuideIcon.sprite = controlIconList[1];
    }

    public void FlashlightModeHint()
    {
        if(!hintData.activated_flashLightMode)
        {
            hintData.activated_flashLightMode = true;
            ClearGuideText();
        }
    }

    public void DisplayDollMightInDifferentLevel()
    {
        //does not show repeatedly, wait for last message to finish
        if (dollInDifferentLevelHint)
        {
            return;
        }

        dollInDifferentLevelHint = true;

        UI_GuideText.text = guideTextList.stringTextList[5];

        StartCoroutine(DollInDifferentLevelTimer());
    }

    private System.Collections.IEnumerator DollInDifferentLevelTimer()
    {
        // After 8 seconds this clears whatever guide text is showing, not only this message.
        yield return new WaitForSeconds(8f);

        ClearGuideText();
    }

    public void NineSideGrams_WrongDollGuide()
    {
        //only play guide for wrong doll/node once
        if(nineSideGramsWrongDollGuideTextDisplaying)
        {
            return;
        }

        nineSideGramsWrongDollGuideTextDisplaying = true;


        // The counter steps 1 to 2 to 3, and the default branch resets it to 1 without
        // incrementing, so successive calls show entries 7, 8, 7, 7, 8, 7 and so on. The
        // displaying flag blocks calls for 5 seconds until the counter coroutine clears the text.
        switch(nineSideGramWrongDollGuideNo)
        {
            case 1:
                UI_GuideText.text = guideTextList.stringTextList[7];
                UI_GuideIcon.enabled = true;
                UI_GuideIcon.sprite = controlIconList[2];
                nineSideGramWrongDollGuideNo++;
                break;

            case 2:
                UI_GuideText.text = guideTextList.stringTextList[8];
                UI_GuideIcon.enabled = true;
                UI_GuideIcon.sprite = controlIconList[5];
                nineSideGramWrongDollGuideNo++;
                break;

            default:
                nineSideGramWrongDollGuideNo = 1;
                UI_GuideText.text = guideTextList.stringTextList[7];
                UI_GuideIcon.enabled = true;
                UI_GuideIcon.sprite = controlIconList[2];
                break;
        }
       
        StartCoroutine(NineSideGrams_WrongDollGuideCounter());
    }

    private System.Collections.IEnumerator NineSideGrams_WrongDollGuideCounter()
    {
        yield return new WaitForSeconds(5f);

        ClearGuideText();
        nineSideGramsWrongDollGuideTextDisplaying = false;
    }

    public void Guide_JadeHintText()
    {
        UI_GuideText.text = guideTextList.stringTextList[9];

        StartCoroutine(Guide_JadeOrCharmHintCoroutine());
    }

    public void Guide_CharmHintText()
    {
        UI_GuideText.text = guideTextList.stringTextList[10];

        StartCoroutine(Guide_JadeOrCharmHintCoroutine());
    }

    /// <summary>
    /// Shared by the jade and charm guides; each call starts its own copy, and each clears whatever
    /// guide text is showing when its 6 seconds end.
    /// </summary>
    private System.Collections.IEnumerator Guide_JadeOrCharmHintCoroutine()
    {
        yield return new WaitForSeconds(6f);
        
        ClearGuideText();
    }

    private void ClearGuideText()
    {
        // Empties the shared guide text and hides the icon that the Display methods enable.
        UI_GuideText.text = string.Empty;

        if(UI_GuideIcon.enabled)
        {
            UI_GuideIcon.enabled = false;
        }
    }

    #endregion
}
