/*
 * Runs the in-game pause menu. The start button, or the Steam overlay opening or closing, toggles
 * pause. Pausing freezes time, pauses audio and frees the cursor; unpausing reverses all three and
 * returns the menu to its first page. The active instance is exposed through a static field, and
 * the static pauseMenu flag is mirrored into GameManager.PauseGame. The script also shows the
 * push-to-escape text, and a pulsing save icon between Save_Saving and Save_SaveFinish.
 */
using Steamworks;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIScript : MonoBehaviour
{
    public static UIScript instance = null;

    protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;

    [Header("Audio")]
    public AudioSource selectAudioSource;
    public AudioSource selectedAudioSource;

    [SerializeField]
    private EventSystem eventSystem;

    [Header("Push To Escape Guide Text")]
    [SerializeField]
    private GameObject pushToEscapeText_UI;

    [Space(10)]
    public static bool pauseMenu;

    [Header("In Game Pause Menu")]
    public GameObject inGameMenu;
    [SerializeField]
    private GameObject Pause_PauseMenu;
    [SerializeField]
    private GameObject Pause_OverallSetting;
    [SerializeField]
    private GameObject Pause_GraphicSetting;

    [Header("Save")]
    [SerializeField]
    private Image save_Icon;
    [SerializeField]
    private float save_FadeSpeed = 0.1f;

    Coroutine savingCoroutine_Instance;

    [Space(5)]
    public bool steamOverlay = false;

    [Header("Others")]
    public bool lockAndHideCursor = true;

    private void Awake()
    {
        HideCursor();

        // This lets menu sounds play while AudioListener.pause silences everything else.
        selectAudioSource.ignoreListenerPause = true;
        selectedAudioSource.ignoreListenerPause = true;
    }
    private void Start()
    {
        ForceEventSystemActive();
    }
    void OnEnable()
    {
        if (SteamManager.Initialized)
        {
            // The overlay callback is registered only when Steam is running; without it, overlay
            // changes do not pause the game.
            m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
        }

        instance = this;
    }
    private void OnDisable()
    {
        instance = null;
    }
    private void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
    {
        if (pCallback.m_bActive != 0)
        {
            steamOverlay = true;
            UpdatePause();
        }
        else
        {
            steamOverlay = false;
            UpdatePause();
        }
    }
    private void LateUpdate()
    {
        // While the overlay is open, the start button is ignored, so it cannot toggle pause behind
        // the overlay.
        if (SteamManager.Initialized && steamOverlay)
        {
            return;
        }

        if (RIKInputManager.StartButton())
        {
            UpdatePause();
        }
    }
    public void ExitButton()
    {
        Application.Quit();
    }
    public void ExitMainMenu()
    {
        // timeScale and the listener pause are global and outlive the scene, so they are reset
        // before loading.
        Time.timeScale = 1f;
        AudioListener.pause = false;

        SceneManager.LoadScene("Main Menu");
    }
    public void Resume() // Use by event in the scene
    {
        HideCursor();
    }
    public void HideCursor()
    {
        // Hide Cursor
        lockAndHideCursor = true;
        // HideCursor sets the unpaused state outright, so calling it from Resume or Awake works
        // whatever the current flags are.
        pauseMenu = false;
        GameManager.PauseGame = pauseMenu;

        SetCursorState(CursorLockMode.Locked, false);

        Time.timeScale = 1f;
        AudioListener.pause = false;

        Pause_PauseMenu.SetActive(true);
        Pause_GraphicSetting.SetActive(false);
        Pause_OverallSetting.SetActive(false);
    }
    void UpdatePause()
    {
        // This flips the menu and both flags, and the new lockAndHideCursor value decides whether
        // to unpause or pause.
        inGameMenu.SetActive(!inGameMenu.activeInHierarchy);

        lockAndHideCursor = !lockAndHideCursor;
        pauseMenu = !pauseMenu;
        GameManager.PauseGame = pauseMenu;

        if (lockAndHideCursor)
        {
            HideCursor();
        }
        else
        {
            ShowCursor();
        }
    }
    void ShowCursor()
    {
        SetCursorState(CursorLockMode.None, true);

        Time.timeScale = 0f;
        AudioListener.pause = true;
    }
    void SetCursorState(CursorLockMode mode, bool visible)
    {
        Cursor.visible = visible;
        Cursor.lockState = CursorLockMode.None;
        Cursor.lockState = mode;
    }
    void ForceEventSystemActive()
    {
        // This makes the serialized EventSystem the current one, so menu navigation goes to it.
        if (EventSystem.current != eventSystem)
        {
            EventSystem.current = eventSystem;
        }
    }
    public void ShowPushToEscape()
    {
        pushToEscapeText_UI.SetActive(true);
    }
    public void HidePushToEscape()
    {
        pushToEscapeText_UI.SetActive(false);
    }
    public void Save_Saving()
    {
        savingCoroutine_Instance = StartCoroutine(SavingCoroutine());
    }
    public void Save_SaveFinish()
    {
        // Must follow Save_Saving, because it stops the coroutine handle stored there.
        StopCoroutine(savingCoroutine_Instance);
        save_Icon.gameObject.SetActive(false);
    }
    IEnumerator SavingCoroutine()
    {
        float savingAlpha = 1f;
        int step = 0; // 0 = fade out, 1 = fade in

        save_Icon.gameObject.SetActive(true);
        save_Icon.color = Color.white;

        while (true)
        {
            // The fade is paced by physics steps, matching its use of fixedDeltaTime.
            yield return new WaitForFixedUpdate();

            switch (step)
            {
                case 0:
                    // Alpha changes by save_FadeSpeed per second, so at the default 0.1 a full
                    // fade from 1 to 0 takes about 10 seconds. It can pass below 0 or above 1 by
                    // one step before the direction flips.
                    if (savingAlpha > 0f)
                    {
                        savingAlpha -= save_FadeSpeed * Time.fixedDeltaTime;
                    }
                    else
                    {
                        step = 1;
                    }

                    break;
                case 1:
                    if (savingAlpha < 1f)
                    {
                        savingAlpha += save_FadeSpeed * Time.fixedDeltaTime;
                    }
                    else
                    {
                        step = 0;
                    }
                    break;
                default:
                    break;
            }

            save_Icon.color = new Color(1, 1, 1, savingAlpha);
        }
    }
}
