/*
 * Runs a nine-candle puzzle in which the player must drop one specific item into each candle in
 * turn. currentCandle counts the completed candles from 0 to 9. It picks the expected item from
 * ItemSpawnManagerScript.itemFindList, the heat added each physics step, and the scripted events
 * in ScriptedHourBehaviour. Awake loads saved progress or writes fresh data, and
 * SpawnTransparentItem builds the ghost previews and fake-room copies, then replays saved candles
 * in RestoreDataCheck. A correct drop passes through CheckIsDesireItem to
 * LightOutCurrentCandleOpenNextItem, which advances and saves the counter and starts
 * CooldownToEnableNextItem to reveal the next item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[AddComponentMenu("Project/Nine Side Gram/Nine Side Gram Behaviour")]
public class NineSideGramBehaviour : MonoBehaviour
{
    public static NineSideGramBehaviour instance;

    [Header("9 Side Grams")]
    public ParticleSystem itemDropInParticle;
    public ParticleSystem itemRepositionParticle;
    /// <summary>
    /// Index matches currentCandle, activeData, fakeRoomItemList and itemFindList.
    /// </summary>
    public CandleProperties[] Candle = new CandleProperties[9];

    [Header("Animation")]
    [SerializeField] private Animator nineSideGramAnimator;
    [SerializeField] private Animator dummySisterAnimator;
    private int playEndLight = Animator.StringToHash("PlayEndLight");

    [Space(5)]
    [SerializeField] private ActiveData[] activeData = new ActiveData[9];
    /// <summary>
    /// Completed-candle count; 9 means the puzzle is finished, and RestoreDataCheck raises it to
    /// the saved value.
    /// </summary>
    private int currentCandle;

    [Header("Drop In Correct")]
    public AudioSource successAudioSource;

    [Header("After Drop In FX")] 
    [SerializeField] private float afterDropInFX_DurationBeforePlay = 1f;
    [SerializeField] private AudioSource afterDropInFX_AfterDropInSoundFX;
    
    [Header("Explode for Wrong Drop In Item")] 
    public AudioSource explode_AudioSource;
    public float explode_Value = 5f;

    [Header("Fake Room")] 
    [SerializeField] private Transform fakeRoomItemSpawnPos;

    [Header("Light Color")] 
    [SerializeField] private Color lightColorAfterItemFound = Color.blue;

    [Header("Off Light Data")]
    [Tooltip("The which will turn off after period off time, refer to the document")]
    [SerializeField] private GameObject[] LightGroup;
    [Tooltip("Duration of time before the light turn off")]
    [SerializeField] private float timeBeforeLightOff = 150f;

    [Header("Data for spirit")]
    [Tooltip("This value use as duration to wait then only add the number of max awakening spirit")]
    [SerializeField] private float timeToIncreaseAwakeningSecondHour = 300f;
    private IEnumerator peekingCoroutine;

    [Header("Transparent Shader")]
    [SerializeField] private Shader transparentShader;

    [Header("Spirit Pool")]
    [SerializeField]private AwakeningSpiritPoolScript awakeningPool;

    [Header("Extra Heat Per hour")]
    [SerializeField]private float heat_Hour0;
    /// <summary>
    /// Heat added per physics step, chosen by currentCandle.
    /// </summary>
    [SerializeField] private float heat_Hour1 = 1f, heat_Hour2 = 2f, heat_Hour3 = 3f, heat_Hour4 = 4f, heat_Hour5 = 5f, heat_Hour6 = 6f, heat_Hour7 = 7f, heat_Hour8 = 8f, heat_Hour9 = 9f;

    private void Awake()
    {
        instance = this;
        
        
        if (!SaveGameFree.Saver.Initialized)
        {
            SaveGameFree.Saver.Initialize(SaveGameFree.FormatType.JSON, SaveGameFree.PathType.PersistentDataPath);
        }
        
        // The preference key is the GameMode enum's name; a value of 1 loads the saved counter,
        // and any other value starts from zero.
        if (PlayerPrefs.GetInt(MainMenuScript.GameMode.GameMode.ToString()) == 1)
        {
            nineSideGramData = SaveGameFree.Saver.Load<NineSideGramsData>(nineSideGramFileName);
            isContinueGame = true;
        }
        else
        {
            nineSideGramData = new NineSideGramsData();
            // A new game overwrites the save with a counter of 0.
            SaveGameFree.Saver.Save(nineSideGramData, nineSideGramFileName);
        }
    }

    private void Start()
    {
        ReloadHourBehavour();
    }

    private void FixedUpdate()
    {
        // Runs every physics step, so heat per second scales with the step rate; heat_Hour2 = 2 at
        // 50 steps per second adds 100 each second.
        IncreaseHeat();
    }

    private void IncreaseHeat()
    {
        // Values outside 0–9 add no heat.
        switch (currentCandle)
        {
            case 0:
                DirectorSystemScript.directorSystem.AddHeat(heat_Hour0);
                break;
            case 1:
                DirectorSystemScript.directorSystem.AddHeat(heat_Hour1);
                break;
            case 2:
                DirectorSystemScript.directorSystem.AddHeat(heat_Hour2);
                break;
            case 3:
                DirectorSystemScript.directorSystem.AddHeat(heat_Hour3);
                break;
            case 4:
                DirectorSystemScript.directorSystem.AddHeat(heat_Hour4);
                break;
            case 5:
                DirectorSystemScript.directorSystem.AddHeat(heat_Hour5);
                break;
            case 6:
                DirectorSystemScript.directorSystem.AddHeat(heat_Hour6);
                break;
            case 7:
                DirectorSystemScript.directorSystem.AddHeat(heat_Hour7);
                break;
            case 8:
                DirectorSystemScript.directorSystem.AddHeat(heat_Hour8);
                break;
            case 9:
                DirectorSystemScript.directorSystem.AddHeat(heat_Hour9);
                break;
        }
    }

    private void ReloadHourBehavour()
    {
        // Replays every hour up to and including currentCandle; at 2 it runs 0, 1 and 2, so the
        // light-off timer is started and then stopped with the lights off.
        for (int i = 0; i <= currentCandle; i++)
        {
            ScriptedHourBehaviour(i);
        }
    }

    private void LightOutCurrentCandleOpenNextItem()
    {
        // Everything indexed before the increment below refers to the candle just completed.
        Candle[currentCandle].candle.GetComponent<CandlesBehaviour>().ChangeFireColor(lightColorAfterItemFound);

        // Fires only when the event has inspector-assigned listeners; listeners added only at
        // runtime are not reached here.
        if (activeData[currentCandle].hourAction.GetPersistentEventCount() != 0)
        {
            activeData[currentCandle].hourAction.Invoke();
        }

        if (activeData[currentCandle].spiritToActive != null)
        {
            activeData[currentCandle].spiritToActive.SetActive(true);
        }

        fakeRoomItemList[currentCandle].SetActive(false);

        if (MainGameplayScriptedSetting.instance != null)
        {
            MainGameplayScriptedSetting.instance.PlayDropDollDialogue(currentCandle);
        }

        if (SteamAchivementScript.instance != null)
        {
            // Achievement id from the completed index, "Hour_0" for the first candle.
            SteamAchivementScript.instance.UnlockAchievement("Hour_" + currentCandle);
        }

        currentCandle++;
        
        // The saved value is the number of completed candles, which RestoreDataCheck later
        // replays.
        nineSideGramData.currentCandleNo = currentCandle;
        SaveGameFree.Saver.Save(nineSideGramData, nineSideGramFileName);

        GameManager.GMSelf.SkipTimeToNextHour();
        GameManager.playerSS.Bravery_RestoreFullBravery();
        UIScript.instance.Save_Saving();
        // Gets the new count, which is also the index of the next item to reveal.
        StartCoroutine(CooldownToEnableNextItem(currentCandle));
    }

    List<GameObject> fakeRoomItemList = new List<GameObject>();
    /// <summary>
    /// itemData needs at least nine entries. Item 0's preview and fake copy stay visible, while
    /// items 1–8 start hidden until their turn.
    /// </summary>
    public void SpawnTransparentItem(List<GameObject> itemData)
    {
        Vector3 originalPos = fakeRoomItemSpawnPos.transform.position;
        Quaternion originalRotation = fakeRoomItemSpawnPos.transform.rotation;
        // Ghost preview half a unit above the spawn point, parented to it and left rotating.
        GameObject go = Instantiate(itemData[0], Candle[0].spawnPoint.transform.position + new Vector3(0, 0.5f, 0), Candle[0].spawnPoint.transform.rotation);
        DestroyItemComponent(go);
        ChangeTransparentShader(go);
        go.transform.parent = Candle[0].spawnPoint.transform;
        go.AddComponent<SelfAutoRotateScript>();

        // Fake-room copy turned 180° locally; its position in fakeRoomItemList equals its candle
        // index.
        GameObject fakeRoomItem = Instantiate(itemData[0], originalPos, originalRotation, fakeRoomItemSpawnPos);
        fakeRoomItem.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        fakeRoomItemList.Add(fakeRoomItem);
        DestroyItemComponent(fakeRoomItem);

        for (int i = 1; i < 9; i++)
        {
            go = Instantiate(itemData[i], Candle[i].spawnPoint.transform.position + new Vector3(0, 0.5f, 0), Candle[i].spawnPoint.transform.rotation);
            DestroyItemComponent(go);
            ChangeTransparentShader(go);
            go.transform.parent = Candle[i].spawnPoint.transform;
            go.AddComponent<SelfAutoRotateScript>();
            Candle[i].spawnPoint.SetActive(false);

            fakeRoomItem = Instantiate(itemData[i], originalPos, originalRotation, fakeRoomItemSpawnPos);
            fakeRoomItem.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            fakeRoomItemList.Add(fakeRoomItem);
            DestroyItemComponent(fakeRoomItem);
            fakeRoomItem.SetActive(false);
        }
        // Must follow the loop, because restoring reads fakeRoomItemList by index.
        RestoreDataCheck();
    }

    /// <summary>
    /// Recurses through all children; Renderer.materials gives this renderer its own material
    /// instances, so other objects sharing those materials keep their shader.
    /// </summary>
    private void ChangeTransparentShader(GameObject go)
    {
        Renderer goRenderer = go.GetComponent<Renderer>();
        if (goRenderer != null)
        {
            foreach (var material in goRenderer.materials)
            {
                material.shader = transparentShader;
            }

            goRenderer.receiveShadows = false;
            goRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }

        for (int i = 0; i < go.transform.childCount; i++)
        {
            ChangeTransparentShader(go.transform.GetChild(i).gameObject);
        }
    }

    public bool CheckIsDesireItem(GameObject dropInObject)
    {
        // After nine candles nothing is accepted, which also keeps itemFindList from being read at
        // index 9.
        if (currentCandle == 9)
            return false;

        if (IsCurrentTargetItem(dropInObject))
        {
            // Same object as the one just compared, taken from the list, before its behaviours are
            // stripped.
            dropInObject = ItemSpawnManagerScript.instance.itemFindList[currentCandle];
            dropInObject.GetComponent<TargetItemScript>().RemoveThisComponent();
            DestroyItemComponent(dropInObject);
            LightOutCurrentCandleOpenNextItem();
            return true;
        }
        return false;
    }

    public bool IsCurrentTargetItem(GameObject checkItem)
    {
        // Reference comparison with the current candle's item; it is not guarded against a count
        // of 9 here, so CheckIsDesireItem checks that first.
        if (ItemSpawnManagerScript.instance.itemFindList[currentCandle] == checkItem)
        {
            return true;
        }
        return false;
    }

    public GameObject GetCurrentTargetItem()
    {
        if (currentCandle == 9)
            return null;
        return ItemSpawnManagerScript.instance.itemFindList[currentCandle];
    }

    private void RestoreDataCheck()
    {
        // Replays each saved candle; a saved value of 3 handles candles 0–2 and leaves
        // currentCandle at 3 with item 3 revealed.
        if (nineSideGramData.currentCandleNo != 0)
        {
            List<GameObject> restoreItemObject = new List<GameObject>();
            for (int i = 0; i < nineSideGramData.currentCandleNo; i++)
            {
                GameObject restoreItem = ItemSpawnManagerScript.instance.itemFindList[i];
                restoreItemObject.Add(restoreItem);
                restoreItem.GetComponent<TargetItemScript>().RemoveThisComponent();
                DestroyItemComponent(restoreItem);
                Candle[i].candle.GetComponent<CandlesBehaviour>().ChangeFireColor(lightColorAfterItemFound);

                // Unlike the live path, this checks only for null, not for persistent listeners.
                if (activeData[i].hourAction != null)
                {
                    activeData[i].hourAction.Invoke();
                }

                if (activeData[i].spiritToActive != null)
                {
                    activeData[i].spiritToActive.SetActive(true);
                }
                fakeRoomItemList[i].SetActive(false);

                currentCandle++;
                // Runs the hour events for each new count in turn, from 1 up to the saved value.
                ScriptedHourBehaviour(currentCandle);
                // After the last candle (i = 8) there is no next item to reveal.
                if (i + 1 < Candle.Length)
                {
                    Candle[i + 1].spawnPoint.SetActive(true);
                    ItemSpawnManagerScript.instance.itemFindList[i + 1].GetComponent<TargetItemScript>().enabled = true;
                    ItemSpawnManagerScript.instance.itemFindList[i + 1].GetComponent<ExtraHeatWhenNear>().enabled = true;
                    fakeRoomItemList[i + 1].SetActive(true);
                }
                // Freezes the restored item and places it on its candle's reposition point.
                Candle[i].candleCollider.DisableAndResetObject(restoreItem);
                Candle[i].candleCollider.SetToDropInPosition(restoreItem);
            }
        }
    }

    /// <summary>
    /// Leaves only the Transform, MeshFilter, MeshRenderer and SkinnedMeshRenderer on the object
    /// and its children, so a visual-only copy remains; types are matched exactly.
    /// </summary>
    private void DestroyItemComponent(GameObject item)
    {
        List<Component> components = new List<Component>();
        components.AddRange(item.GetComponents<Component>());
        components.AddRange(item.GetComponentsInChildren<Component>());

        int listCount = components.Count;
        for (int i = 0; i < listCount; i++)
        {
            if (components[i].GetType() != typeof(Transform) && components[i].GetType() != typeof(MeshFilter) && components[i].GetType() != typeof(MeshRenderer) && components[i].GetType() != typeof(SkinnedMeshRenderer))
                Destroy(components[i]);
        }
    }

    public void ResetNineSideGram()
    {
        // Only completed candles get the Restart message and their reset action.
        for (int i = 0; i < currentCandle; i++)
        {
            if (activeData[i].spiritToActive != null)
            {
                activeData[i].spiritToActive.SendMessage("Restart");
            }

            if (activeData[i].resetAction.GetPersistentEventCount() != 0)
            {
                activeData[i].resetAction.Invoke();
            }
        }

        // Only counts 0, 1, 2 and 8 have extra reset steps; at 0 the lights come back on and the
        // light-off timer restarts.
        switch (currentCandle)
        {
            case 0:
                foreach (GameObject go in LightGroup)
                {
                    go.SetActive(true);
                }
                ScriptedHourBehaviour(0);
                break;

            case 1:
                ScriptedHourBehaviour(1);
                break;

            case 2:
                ScriptedHourBehaviour(2);
                break;

            case 8:
                GameManager.GMSelf.ResetGameManagerState();
                break;
        }
    }

    /// <summary>
    /// Scripted events keyed by the completed count; 2, 4, 5 and 8 have no case. The pool is always
    /// told the currentCandle field, not the argument.
    /// </summary>
    public void ScriptedHourBehaviour(int currentHourCandle)
    {
        switch (currentHourCandle)
        {
            case 0:
                // Started by name, so case 1 can stop it by the same name.
                StartCoroutine("LightOffCoroutine");
                break;

            case 1:
                StopCoroutine("LightOffCoroutine");
                foreach (GameObject go in LightGroup)
                {
                    if (go.activeSelf)
                        go.SetActive(false);
                }
                break;

            case 3:
                if (peekingCoroutine != null)
                    StopCoroutine(peekingCoroutine);
                break;

            case 6:
                AwakeningSpiritPoolScript.instance.Spawn_SetNoOfAwakening(2);
                break;

            case 7:
                MainGameplayScriptedSetting.instance.PlayDemonSpawnDialogue(); 
                break;
            case 9:
                AwakeningSpiritPoolScript.instance.Spawn_SetNoOfAwakening(3);
                MainGameplayScriptedSetting.instance.PlayHNSSpawnDialogue();
                // Final stage: end-light animation, forced camera mode and no running until
                // EndOfHNSCutscene undoes the last two.
                nineSideGramAnimator.SetTrigger(playEndLight);
                GameManager.playerBehaviourScript.SetCamereModeForceOn(true);
                GameManager.playerBehaviourScript.DisableRunAbility(true);
                break;
        }
        awakeningPool.ScriptedHourBehaviourUpdate(currentCandle);
    }

    public void EnableHNS()
    {
        GameManager.GMSelf.pool_HideAndSeek.SetActive(true);
    }

    public void EndOfHNSCutscene()
    {
        GameManager.playerBehaviourScript.SetCamereModeForceOn(false);
        GameManager.playerBehaviourScript.DisableRunAbility(false);
    }

    public void SwitchBackFromEscpaeMOde()
    {

    }

    public void EscapeMode()
    {

    }

    IEnumerator LightOffCoroutine()
    {
        // Polls every frame until the game minute reaches the threshold, 150 by default, then
        // turns every light in LightGroup off.
        while (GameManager.GMSelf.gameSetting.GetCurrentMinute() < timeBeforeLightOff)
        {
            yield return null;
        }

        yield return null;
        foreach (GameObject go in LightGroup)
        {
            go.SetActive(false);
        }
    }

    IEnumerator IncreaseAwakeningCoroutine()
    {
        while (GameManager.GMSelf.gameSetting.GetCurrentMinute() < timeToIncreaseAwakeningSecondHour)
        {
            yield return null;
        }

        yield return null;
    }

    IEnumerator CooldownToEnableNextItem(int itemNo)
    {
        // Waits one drop-in particle duration before the next item appears.
        yield return new WaitForSeconds(itemDropInParticle.main.duration);
        // A count of 9 skips the reveal, as does a spawn point with no preview child.
        if (itemNo <= 8 && Candle[itemNo].spawnPoint.transform.childCount != 0)
        {
            Candle[itemNo].spawnPoint.SetActive(true);
            ItemSpawnManagerScript.instance.itemFindList[itemNo].GetComponent<TargetItemScript>().enabled = true;
            ItemSpawnManagerScript.instance.itemFindList[itemNo].GetComponent<ExtraHeatWhenNear>().enabled = true;
            fakeRoomItemList[itemNo].SetActive(true);
            GameManager.playerBehaviourScript.EnableImageNotifcationIcon();
        }

        GameManager.GMSelf.SaveCurrentLevelData();
        ScriptedHourBehaviour(currentCandle);

        yield return new WaitForSeconds(afterDropInFX_DurationBeforePlay);
        // The clip is enabled, played, waited out and disabled again, then the saving indicator
        // started in LightOutCurrentCandleOpenNextItem is finished.
        afterDropInFX_AfterDropInSoundFX.enabled = true;
        afterDropInFX_AfterDropInSoundFX.Play();
        yield return new WaitForSeconds(afterDropInFX_AfterDropInSoundFX.clip.length);
        afterDropInFX_AfterDropInSoundFX.enabled = false;
        UIScript.instance.Save_SaveFinish();
    }

    bool isContinueGame;
    NineSideGramsData nineSideGramData;
    /// <summary>
    /// File key used for both loading and saving the progress data.
    /// </summary>
    string nineSideGramFileName = "9SideGramData";
}

/// <summary>
/// One candle's object, the spawn point for its ghost preview, and its trigger script.
/// </summary>
[System.Serializable]
public class CandleProperties
{
    public GameObject candle;
    [Tooltip("Item spawn point")]
    public GameObject spawnPoint;

    public CandleColliderScript candleCollider;
}

/// <summary>
/// Events and spirit for one candle: hourAction and spiritToActive apply on completion, resetAction
/// on reset.
/// </summary>
[System.Serializable]
public class ActiveData
{
    public UnityEvent hourAction;
    [Space(3)]
    public GameObject spiritToActive;
    [Space(3)]
    public UnityEvent resetAction;
}

/// <summary>
/// Persisted progress: the count of completed candles, starting at 0.
/// </summary>
[System.Serializable]
public class NineSideGramsData
{
    public int currentCandleNo;

    public NineSideGramsData()
    {
        currentCandleNo = 0;
    }
}
