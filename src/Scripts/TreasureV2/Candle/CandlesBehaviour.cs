/*
 * Runs a candle that can be lit, burn out and be put out, and its lit state changes what happens
 * to things entering its trigger. Start sets the first state from candleOnStart and passes regen
 * values from the candle data to a RegenCandleBehaviour child. Interaction goes to
 * ActivateMatcheGame. With the holy lantern the candle lights at once. Otherwise one match is
 * used, the match-box minigame opens, and a coroutine polls its result, lighting after onFireDelay
 * on success and handing control back either way. OnFire and OffFire keep flag, particles, light,
 * audio, interactivity and burn timer in step.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Project/Asset/Candle/Candle Behaviour")]
public class CandlesBehaviour : MonoBehaviour
{
    /// <summary>
    /// Starting state chosen in Start: lit, lit on a coin flip, or off.
    /// </summary>
    public enum CandleOnStartStatus
    {
        FireOnStart,
        RandomOnStart,
        Off
    }

    /// <summary>
    /// Wait_For_Game while this candle's match minigame is open; ActivateMatcheGame ignores
    /// interaction in that state.
    /// </summary>
    private enum MatcheGameStatus
    {
        Wait_For_Game,
        None
    }

    public GameObject candle_stick;
    public GameObject fire;

    [Header("Candle Details")] public CandleOnStartStatus candleOnStart;
    /// <summary>
    /// When true, OnFire starts no burn-out timer, so the candle stays lit until OffFire.
    /// </summary>
    public bool infiniteFire;
    /// <summary>
    /// Supplies braveryRegenAmount, regenRange, fireDuration and onFireDelay.
    /// </summary>
    public CandleDataScriptableObject candleData;
    public bool ableToLightUp;

    /// <summary>
    /// When set, SaveFireStatus and RestoreFireStatus do nothing for this candle.
    /// </summary>
    [Space(5)] public bool isNineSideGramCandle;

    [Header("Audio")] public AudioSource candleAudioSource = null;

    /// <summary>
    /// The lit flag checked by OnFire and OffFire, which makes repeated calls no-ops; also read
    /// through IsFireOn by the trigger and the regen component.
    /// </summary>
    bool fireActiveStatus;

    private MatcheGameStatus matcheGameStatus = MatcheGameStatus.None;

    /// <summary>
    /// Snapshot written by SaveFireStatus and replayed by RestoreFireStatus; false until a save
    /// happens.
    /// </summary>
    private bool savedFireStatus = false;

    /// <summary>
    /// Handle of the pending burn-out timer, kept so OffFire can cancel it.
    /// </summary>
    private Coroutine fireBurningCoroutine;

    /// <summary>
    /// Only element 0 is played and stopped; ChangeFireColor recolours every element.
    /// </summary>
    private ParticleSystem[] fireParticle;
    private Light fireLight;

    private RegenCandleBehaviour regenCandleBehaviour = null;
    private SphereCollider sphereCollider = null;

    private Renderer candleStickRenderer;

    private InteractObjectInterface interactInterface;

    private AssetTag assetTag;

    /// <summary>
    /// Expects candle_stick to have a Renderer, and fire to have at least one child ParticleSystem
    /// and a Light. The other lookups may return null and are checked where they are used.
    /// </summary>
    private void Awake()
    {
        sphereCollider = GetComponent<SphereCollider>();
        candleStickRenderer = candle_stick.GetComponent<Renderer>();
        fireParticle = fire.GetComponentsInChildren<ParticleSystem>();
        fireLight = fire.GetComponentInChildren<Light>();
        regenCandleBehaviour = GetComponentInChildren<RegenCandleBehaviour>();
        interactInterface = GetComponentInChildren<InteractObjectInterface>();
        assetTag = GetComponentInChildren<AssetTag>();

        if (interactInterface != null)
        {
            // Plain assignment makes this candle the interface's only interact handler.
            interactInterface.interactDelegate = ActivateMatcheGame;
        }
    }

    // Use this for initialization
    void Start()
    {
        switch (candleOnStart)
        {
            case CandleOnStartStatus.FireOnStart:
                //Light Up the fire
                fireParticle[0].Play();
                fireLight.enabled = true;

                if (candleAudioSource != null)
                {
                    candleAudioSource.Play();
                }

                // Sets the flag directly instead of calling OnFire, so a candle lit at start has
                // no burn-out timer and keeps its asset tag interactive.
                fireActiveStatus = true;
                break;
            // Random.Range(0, 2) returns 0 or 1, so about half these candles start lit. That
            // branch calls OnFire while the flag is still false, so it does start a burn-out timer
            // unless infiniteFire is set.
            case CandleOnStartStatus.RandomOnStart:
                //random
                if (Random.Range(0, 2) == 0)
                {
                    //light up
                    fireParticle[0].Play();
                    fireLight.enabled = true;
                    if (candleAudioSource != null)
                    {
                        candleAudioSource.Play();
                    }

                    OnFire();
                }
                else
                {
                    //No light
                    fireParticle[0].Stop();
                    fireActiveStatus = false;
                    fireLight.enabled = false;

                    if (candleAudioSource != null)
                    {
                        candleAudioSource.Stop();
                    }
                }

                break;
            // Also disables the audio source; OnFire enables it again before playing.
            case CandleOnStartStatus.Off:
                //No light
                fireParticle[0].Stop();
                fireActiveStatus = false;
                fireLight.enabled = false;

                if (candleAudioSource != null)
                {
                    candleAudioSource.Stop();
                    candleAudioSource.enabled = false;
                }

                break;
        }

        // The regen range goes onto this object's SphereCollider, so a candle with a regen child
        // needs one.
        if (regenCandleBehaviour != null)
        {
            //assign the regen amount
            regenCandleBehaviour.braveryRegenAmount = candleData.braveryRegenAmount;
            sphereCollider.radius = candleData.regenRange;
        }
    }

    /// <summary>
    /// Per-state dispatcher for the polled form of the minigame: watch for a new attempt, or wait
    /// for the running attempt's result.
    /// </summary>
    private void MatcheGameBehaviour()
    {
        switch (matcheGameStatus)
        {
            case MatcheGameStatus.Wait_For_Game:
                MatcheGameWaitForGame();
                break;
            case MatcheGameStatus.None:
                MatcheGameNone();
                break;
        }
    }

    /// <summary>
    /// Acts on Fire1 release, and only while the candle stick is visible to a camera. With the holy
    /// lantern the candle lights directly. Otherwise four things must hold before the minigame
    /// opens: a ray from the camera must hit candle_stick within 3 units on the given layer mask,
    /// the candle must be unlit, the match box must not already be out, and a match must be
    /// consumed. It starts no coroutine and leaves the result to MatcheGameWaitForGame.
    /// </summary>
    private void MatcheGameNone()
    {
        if (RIKInputManager.IsFire1Up())
        {
            if (!candleStickRenderer.isVisible)
            {
                return;
            }

            if (!GameManager.playerInventoryStatus.holyLatern.holyLaternAvailable)
            {
                Ray rayFromPlayer = new Ray(GameManager.playerBehaviourScript.mainCameraObject.transform.position,
                    GameManager.playerBehaviourScript.mainCameraObject.transform.forward);

                if (Physics.Raycast(rayFromPlayer, out var rch, 3.0f, GameManager.rayCastLayerExceptFlashlight))
                {
                    if (rch.collider.gameObject == candle_stick)
                    {
                        if (!fireActiveStatus)
                        {
                            if (!GameManager.player_Matche_Box.activeInHierarchy)
                            {
                                if (GameManager.playerInventoryStatus.matcheClass.useMatche())
                                {
                                    GameManager.playerBehaviourScript.FlashLightMode();
                                    GameManager.fpsController.enabled = false;

                                    GameManager.player_Matche_Box.SetActive(true);
                                    GameManager.matcheBoxBehaviour.Initialize();
                                    GameManager.playerAnimation.PhoneHideMode();
                                    matcheGameStatus = MatcheGameStatus.Wait_For_Game;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                OnFire();
            }
        }
    }

    /// <summary>
    /// The early return keeps one minigame per candle at a time. With the holy lantern no match is
    /// used, and OnFire does nothing if the candle is already lit.
    /// </summary>
    private void ActivateMatcheGame()
    {
        if (matcheGameStatus == MatcheGameStatus.Wait_For_Game)
        {
            return;
        }

        if (GameManager.playerInventoryStatus.holyLatern.holyLaternAvailable)
        {
            OnFire();
        }
        else
        {
            if (!fireActiveStatus)
            {
                if (!GameManager.player_Matche_Box.activeInHierarchy)
                {
                    // If useMatche returns false, for example when no matches are left, nothing
                    // changes.
                    if (GameManager.playerInventoryStatus.matcheClass.useMatche())
                    {
                        GameManager.playerBehaviourScript.FlashLightMode();
                        // Player movement stays disabled from here until the coroutine sees solve
                        // or fail.
                        GameManager.fpsController.enabled = false;

                        GameManager.player_Matche_Box.SetActive(true);
                        GameManager.matcheBoxBehaviour.Initialize();
                        GameManager.playerAnimation.PhoneHideMode();
                        matcheGameStatus = MatcheGameStatus.Wait_For_Game;
                        // The state is already Wait_For_Game, so any later interaction returns
                        // early until a result arrives.
                        StartCoroutine(MatcheGameCoroutine());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Yields first, so the result is read from the next frame onward, then polls once per frame.
    /// Solve schedules DelayFire and fail does not. Both reset the state and give back movement and
    /// the flashlight animation, and the match stays used after a failure. If the status never
    /// changes, the loop keeps running.
    /// </summary>
    IEnumerator MatcheGameCoroutine()
    {
        bool exitCoroutine = false;
        while (!exitCoroutine)
        {
            yield return null;
            if (GameManager.matcheBoxBehaviour.GetMatcheSolveStatus() == MatcheBoxBehaviour.MatcheSolveStatus.solve)
            {
                StartCoroutine(DelayFire());
                matcheGameStatus = MatcheGameStatus.None;
                GameManager.fpsController.enabled = true;
                GameManager.playerAnimation.FlashLightMode();
                exitCoroutine = true;
            }
            else if (GameManager.matcheBoxBehaviour.GetMatcheSolveStatus() == MatcheBoxBehaviour.MatcheSolveStatus.fail)
            {
                matcheGameStatus = MatcheGameStatus.None;
                GameManager.fpsController.enabled = true;
                GameManager.playerAnimation.FlashLightMode();
                exitCoroutine = true;
            }
        }
    }

    /// <summary>
    /// Single-poll form of the coroutine's checks; it does nothing until the status reads solve or
    /// fail.
    /// </summary>
    void MatcheGameWaitForGame()
    {
        if (GameManager.matcheBoxBehaviour.GetMatcheSolveStatus() == MatcheBoxBehaviour.MatcheSolveStatus.solve)
        {
            StartCoroutine(DelayFire());
            matcheGameStatus = MatcheGameStatus.None;
            GameManager.fpsController.enabled = true;
            GameManager.playerAnimation.FlashLightMode();
        }
        else if (GameManager.matcheBoxBehaviour.GetMatcheSolveStatus() == MatcheBoxBehaviour.MatcheSolveStatus.fail)
        {
            matcheGameStatus = MatcheGameStatus.None;
            GameManager.fpsController.enabled = true;
            GameManager.playerAnimation.FlashLightMode();
        }
    }

    /// <summary>
    /// Does nothing if already lit. Re-enables the audio source before playing, because OffFire and
    /// the Off start state disable it. Starts the burn-out timer unless infiniteFire is set, and
    /// makes the asset tag non-interactive while the candle is lit.
    /// </summary>
    public void OnFire()
    {
        if (!fireActiveStatus)
        {
            fireParticle[0].Play();
            fireLight.enabled = true;
            fireActiveStatus = true;
            if (candleAudioSource != null)
            {
                candleAudioSource.enabled = true;
                candleAudioSource.Play();
            }

            if (!infiniteFire)
            {
                fireBurningCoroutine = StartCoroutine(FireBurnCoroutine());
            }

            if (assetTag != null)
            {
                assetTag.isInteractive = false;
            }
        }
    }

    /// <summary>
    /// Reverse of OnFire. It also cancels a pending burn-out timer, otherwise an old timer could
    /// put out a candle that was relit later.
    /// </summary>
    public void OffFire()
    {
        if (fireActiveStatus)
        {
            fireParticle[0].Stop();
            fireLight.enabled = false;
            fireActiveStatus = false;
            if (candleAudioSource != null)
            {
                candleAudioSource.Stop();
                candleAudioSource.enabled = false;
            }

            if (assetTag != null)
            {
                assetTag.isInteractive = true;
            }

            if (!ReferenceEquals(fireBurningCoroutine, null))
            {
                StopCoroutine(fireBurningCoroutine);
            }
        }
    }

    /// <summary>
    /// Affects only the next OnFire; a timer already running still burns out.
    /// </summary>
    public void SetInfiniteFire(bool isInfiniteFire)
    {
        infiniteFire = isInfiniteFire;
    }

    public bool IsFireOn()
    {
        return fireActiveStatus;
    }

    /// <summary>
    /// Records the lit flag; skipped for the nine-side candle.
    /// </summary>
    public void SaveFireStatus()
    {
        if (isNineSideGramCandle)
        {
            return;
        }

        savedFireStatus = fireActiveStatus;
    }

    /// <summary>
    /// Replays the saved state through OnFire or OffFire. A candle that is relit gets a fresh full
    /// fireDuration timer unless infiniteFire is set, and a candle already in the saved state is
    /// left as it is.
    /// </summary>
    public void RestoreFireStatus()
    {
        if (isNineSideGramCandle)
        {
            return;
        }

        if (savedFireStatus)
        {
            OnFire();
        }
        else
        {
            OffFire();
        }
    }

    /// <summary>
    /// While the candle is lit, an Agent entering the trigger dies, and a Spirit has its
    /// deadDelegate invoked, with an error logged if it lacks SpiritInterface. Separately from the
    /// lit state, the player entering plays the candle support dialogue unless the hint data marks
    /// the candle as already activated.
    /// </summary>
    void OnTriggerEnter(Collider colli)
    {
        if (fireActiveStatus)
        {
            if (colli.gameObject.CompareTag("Agent"))
            {
                colli.gameObject.GetComponent<AgentBasicBehavior>().Dead();
            }

            if (colli.gameObject.CompareTag("Spirit"))
            {
                SpiritInterface spiritInterface = colli.gameObject.GetComponent<SpiritInterface>();

                if (spiritInterface != null)
                {
                    spiritInterface.deadDelegate.Invoke();
                }
                else
                {
                    Debug.LogError($"{colli.gameObject.name} has something wrong with Spirit Interface");
                }
            }
        }

        if (HintSystemScript.instance != null && HintSystemScript.instance.hintData.activated_candle)
        {
            return;
        }

        if (ReferenceEquals(colli.gameObject, GameManager.playerObject) && MainGameplayScriptedSetting.instance != null)
        {
            MainGameplayScriptedSetting.instance.PlayDialogueForSupportItem(SupportItem.Candle);
        }
    }

    /// <summary>
    /// Observing and TriggerEnter both put the candle out if it is lit.
    /// </summary>
    void Observing()
    {
        if (IsFireOn())
        {
            OffFire();
        }
    }

    void TriggerEnter()
    {
        if (IsFireOn())
        {
            OffFire();
        }
    }

    /// <summary>
    /// Waits onFireDelay seconds after a solved minigame before lighting.
    /// </summary>
    IEnumerator DelayFire()
    {
        yield return new WaitForSeconds(candleData.onFireDelay);
        OnFire();
    }

    /// <summary>
    /// startColor affects particles emitted from now on; the light colour changes at once.
    /// </summary>
    public void ChangeFireColor(Color fireColor)
    {
        foreach (ParticleSystem particle in fireParticle)
        {
            ParticleSystem.MainModule mm = particle.main;
            mm.startColor = fireColor;
        }

        fireLight.color = fireColor;
    }

    IEnumerator FireBurnCoroutine()
    {
        yield return new WaitForSeconds(candleData.fireDuration);
        // Cleared before OffFire, so OffFire does not try to stop the coroutine that is calling
        // it.
        fireBurningCoroutine = null;
        OffFire();
    }
}
