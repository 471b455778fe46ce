using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Analytics;
using NORMELOR_Kit;
using SaveGameFree;

/// <summary>
/// Main menu. It records the chosen game mode and difficulty in PlayerPrefs for the scenes loaded
/// next, then starts loading with the loading sound and slider.
/// </summary>
public class MainMenuScript : MonoBehaviour
{
    public string demoSceneName = "RoomDemo";
    public string cutSceneName;
    public string gameSceneName;
    public MultiSceneLoading mutlSceneLoadingObject;

    private AsyncOperation loadingOperation;

    public enum GameMode
    {
        New = 0,
        Continue,
        GameMode,
        Free_Mode
    }

    [Header("Loading")]
    public AudioClip loading_StartClip;
    public AudioClip loading_EndClip;
    public AudioClip loading_LoopClip;
    public AudioSource loading_AudioSource;
    public Slider ui_Loading_Slider;

    [Header("UI")]
    public Button continueGameButton;
    public Text continueGameButtonText;
    [Header("Start Game Button Configuration")]
    public GameObject prequalOnlyButtonGroup;    //PreQual-Only button group
    public GameObject prequalWithAcutalGameButtonGroup;  //PreQual + Actual Game Button Group

    [Header("Difficulty Settings")]
    public float secondsToMinute_Easy = 120f;
    public float secondsToMinute_Normal = 30f;
    public float secondsToMinute_Hard = 15f;
    public float secondsToMinute_Nightmare = 5f;

    private GameSetting gameSettingFromDatabase;
    private string gameSettingFileName = "GameSettingFile";

    void Awake()
    {
        // Unity keeps Time.timeScale and AudioListener.pause across scene loads, so a pause left
        // at 0 or true would freeze or mute the menu.
        Time.timeScale = 1.0f;
        AudioListener.pause = false;
    }

    void Start()
    {
        //Reset Cursor Setting
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;     //Fix a bug that surviver can keep the mouse cursor even they entered MainMenu
        Cursor.lockState = CursorLockMode.Confined;

        //Check if the PreQual game is finished
        if (PlayerPrefs.GetInt("PrequalDone") == 0)
        {
            // GetInt returns 0 when the key was never written, so a fresh install shows only the
            // prequal group. Otherwise both groups keep their scene state.
            prequalOnlyButtonGroup.SetActive(true);
            prequalWithAcutalGameButtonGroup.SetActive(false);
        }

        //Initialize the Game Setting file
        if (!Saver.Initialized)
        {
            // Saver must be initialised before the Load below. The guard prevents a second
            // initialisation when the menu is entered again.
            Saver.Initialize(FormatType.JSON, PathType.Documents);
        }

        //* Load the "GameSettingFile"
        gameSettingFromDatabase = Saver.Load<GameSetting>(gameSettingFileName);

        //* Disable Continue button if no old gameSetting file is found
        if (!gameSettingFromDatabase.oldFile)
        {
            // This only disables the button. It is never enabled here, so when an old file exists
            // the button keeps its state from the scene.
            continueGameButton.interactable = false;
        }
    }

    public void PlayButton()
    {
        Cursor.visible = false;

        //Clear the UnuselSpace
        System.GC.Collect();

        //Collect Analytics Data for game dev only
        if (gameSettingFromDatabase.oldFile)
        {
            // Sent only when an earlier save exists, with the hour that save had reached.
            Analytics.CustomEvent("Player Start New Game", new System.Collections.Generic.Dictionary<string, object>()
            {
                { "Hour that player restart",  gameSettingFromDatabase.GetCurrentHour() }
            });
        }

        //Set GameMode as New Game
        PlayerPrefs.SetInt(GameMode.GameMode.ToString(), (int)GameMode.New);

        //Play loading 
        loading_AudioSource.clip = loading_LoopClip;
        loading_AudioSource.Play();

        // The callback is assigned before StartLoad so it is already set when loading finishes and
        // the end clip plays.
        mutlSceneLoadingObject.finishLoadCallBack = PlayLoadEndClip;   //Set Callback
        mutlSceneLoadingObject.ui_LoadingbarSlider = ui_Loading_Slider;
        mutlSceneLoadingObject.StartLoad();
    }

    public void PlayButton(int difficulty)
    {
        Cursor.visible = false;

        //Clear the UnuselSpace
        System.GC.Collect();

        //Collect Analytics Data for game dev only
        if (gameSettingFromDatabase.oldFile)
        {
            Analytics.CustomEvent("Player Start New Game", new System.Collections.Generic.Dictionary<string, object>()
            {
                { "Hour that player restart",  gameSettingFromDatabase.GetCurrentHour() }
            });
        }

        //Set GameMode as New Game
        PlayerPrefs.SetInt(GameMode.GameMode.ToString(), (int)GameMode.New);

        // Only 1 to 4 are mapped, with Easy 120 down to Nightmare 5. Any other value leaves the
        // previously stored secondsToMinute unchanged.
        switch (difficulty)
        {
            case 1:
                PlayerPrefs.SetFloat("secondsToMinute", secondsToMinute_Easy);
                break;
            case 2:
                PlayerPrefs.SetFloat("secondsToMinute", secondsToMinute_Normal);
                break;
            case 3:
                PlayerPrefs.SetFloat("secondsToMinute", secondsToMinute_Hard);
                break;
            case 4:
                PlayerPrefs.SetFloat("secondsToMinute", secondsToMinute_Nightmare);
                break;
        }

        //Play loading 
        loading_AudioSource.clip = loading_LoopClip;
        loading_AudioSource.Play();

        mutlSceneLoadingObject.finishLoadCallBack = PlayLoadEndClip;   //Set Callback
        mutlSceneLoadingObject.ui_LoadingbarSlider = ui_Loading_Slider;
        mutlSceneLoadingObject.StartLoad();
    }

    public void ContinueGame()
    {
        Cursor.visible = false;

        //Clear the UnuselSpace
        System.GC.Collect();

        //Set GameMode as Continue Game
        PlayerPrefs.SetInt(GameMode.GameMode.ToString(), (int)GameMode.Continue);

        //Play loading 
        loading_AudioSource.clip = loading_LoopClip;
        loading_AudioSource.Play();

        mutlSceneLoadingObject.finishLoadCallBack = PlayLoadEndClip;   //Set Callback
        mutlSceneLoadingObject.ui_LoadingbarSlider = ui_Loading_Slider;
        mutlSceneLoadingObject.StartLoad();
    }

    public void PlayDemoButton()
    {
        Cursor.visible = false;

        //Clear the UnuselSpace
        System.GC.Collect();

        // State 2 is kept as it is. Every other value, including the default 0, becomes 1.
        if (PlayerPrefs.GetInt("demoGameState") != 2)
        {
            PlayerPrefs.SetInt("demoGameState", 1); //Play cutscene
        }

        //Save game
        PlayerPrefs.Save();

        StartCoroutine(LoadingCoroutine(demoSceneName));
    }

    public void Quit()
    {
        Application.Quit();
    }

    IEnumerator LoadingCoroutine(string scene)
    {
        loadingOperation = SceneManager.LoadSceneAsync(scene);
        // While activation is held back, progress stops at 0.9. That is why the loop waits for 0.9
        // and not 1.
        loadingOperation.allowSceneActivation = false;

        //Starting Loading 
        loading_AudioSource.PlayOneShot(loading_StartClip);
        // The loop clip starts only after the start clip's full length has played.
        yield return new WaitForSeconds(loading_StartClip.length);   //Wait till Start Clip End

        loading_AudioSource.clip = loading_LoopClip;       //Play Loading Clip
        loading_AudioSource.Play();
        while (loadingOperation.progress < 0.9f)           //Loading
        {
            ui_Loading_Slider.value = loadingOperation.progress;
            yield return null;
        }

        // The slider never gets past 0.9 on its own, so it is set to full here.
        ui_Loading_Slider.value = 1f;//Loading has done 
        PlayLoadEndClip();

        yield return new WaitForSeconds(loading_EndClip.length);   //Wait till end clip end

        // The scene switches only after the end clip has finished.
        loadingOperation.allowSceneActivation = true;
    }

    public void PlayLoadEndClip()
    {
        /*** Called after the MultiSceneLoader loaded all the scene ***/
        loading_AudioSource.Stop();
        // Stop ends the looping clip so that only the end clip is heard.
        loading_AudioSource.PlayOneShot(loading_EndClip);
    }

    private void OnGameOverlayActivated(Steamworks.GameOverlayActivated_t pCallback)
    {
        // A nonzero m_bActive means the Steam overlay is open. Game time is frozen while it is
        // shown and restored to 1 when it closes.
        if (pCallback.m_bActive != 0)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }
}
