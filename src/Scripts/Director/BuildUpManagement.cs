/*
 * Runs the director's event state machine: DirectorSystemScript calls one of the four build-up or
 * encounter methods, and each one claims a slot through ActivateMovement, spawns from the matching
 * PieChart and may chain more spawns. FalseAlarm releases slots. When the count reaches zero, the
 * state becomes IDLE and LateUpdate drives a mixer fade-out. After the fade, either the idle
 * coroutine runs and returns the state to None, or a stored hard build-up or soft encounter is
 * replayed. DirectorSystemScript reads currentStat to decide which event may start next.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

[AddComponentMenu("Project/Director System/Build Up Script")]
public class BuildUpManagement : MonoBehaviour
{
    /// <summary>
    /// The numeric order matters: DirectorSystemScript.HeatChecking compares states with &lt;, so
    /// None (0) through HardEncounter (4) form the escalation ladder and IDLE (5) ranks above all
    /// of them. Reordering changes which events can start.
    /// </summary>
    public enum StateCode { None, SoftBuildUp, HardBuildBup, SoftEncounter, HardEncounter, IDLE }
    /// <summary>
    /// Only SoundFadeOut does any work in LateUpdate; the other values do nothing there.
    /// </summary>
    public enum BuildUpState { None, SoundRequireIncrease, SoundFadeIn, SoundFadeOut }

    #region Unity Events
    private void Awake()
    {
        lastStat = currentStat = StateCode.None;
        directorSystem = GetComponent<DirectorSystemScript>();
        eventAudioSource = GetComponent<AudioSource>();
        // The enumerator is created but not started here, so ActivateMovement has an instance to
        // pass to StopCoroutine even before the first idle period.
        idleEmuerator = DirectorIDLE();
        buildUpManagement = this;
    }
    private void Start()
    {
        eventAudioSource.Play();
    }
    private void LateUpdate()
    {
        if (GameManager.PauseGame) return;

        switch (buildUpState)
        {
            case BuildUpState.SoundFadeIn:
                break;
            case BuildUpState.SoundFadeOut:
                SoundFadeOut();
                break;
            case BuildUpState.SoundRequireIncrease:
                break;
        }
    }
    #endregion
    #region Global Usable
    /// <summary>
    /// Counts overlapping events in actionQueue. Only the step from 0 to 1 raises the event sound,
    /// cancels a pending idle period and notifies GameManager, so a chained spawn inside an active
    /// event only adds to the count. Each increment is released by a FalseAlarm call.
    /// </summary>
    public void ActivateMovement()
    {
        actionQueue++;
        if (actionQueue == 1)
        {
            SoundIncrease();
            if (currentStat == StateCode.IDLE)
            {
                // Leaving IDLE early stops the idle coroutine, so its delayed reset to None cannot
                // overwrite the new state.
                currentStat = StateCode.None;
                StopCoroutine(idleEmuerator); //there not consideration if currentHeat is zero if is not false alarm
            }
            GameManager.GMSelf.DirectorActive();
        }
    }
    #endregion
    #region Mixer Usable
    /// <summary>
    /// Puts full weight on snapshot 1 over timeToLoudEventSound seconds; the three weights pair
    /// with eventSnapshots by index.
    /// </summary>
    private void SoundIncrease()
    {
        eventWeights[0] = 0.0f;
        eventWeights[1] = 1.0f;
        eventWeights[2] = 0.0f;
        eventAudioMixer.TransitionToSnapshots(eventSnapshots, eventWeights, timeToLoudEventSound);
    }
    /// <summary>
    /// LateUpdate calls this every frame during the fade, so the weight check starts the transition
    /// on the first call only. Completion is detected by reading the exposed mixer parameter, and
    /// -80 dB is the mixer's lowest volume.
    /// </summary>
    private void SoundFadeOut()
    {
        if (eventWeights[2] != 1.0f)
        {
            eventWeights[0] = 0.0f;
            eventWeights[1] = 0.0f;
            eventWeights[2] = 1.0f;
            eventAudioMixer.TransitionToSnapshots(eventSnapshots, eventWeights, timeToNormalEventSound);
        }

        eventAudioMixer.GetFloat("Event Happen Sound", out currentVolume);
        if (currentVolume <= -80.0f)
        {
            buildUpState = BuildUpState.None;
            if (!backToLast)
            {
                SoundFadeIn();
                // A fresh enumerator is needed because a finished iterator cannot be run again.
                idleEmuerator = DirectorIDLE();
                StartCoroutine(idleEmuerator);
            }
            else
            {
                if (lastStat == StateCode.HardBuildBup)
                {
                    backToLast = false;
                    lastStat = StateCode.None;
                    // A chain chance of 0 never beats ChainChance's draw of 1 to 100, so the
                    // replay spawns a single group.
                    HardBuildUp(0);
                }
                else if (lastStat == StateCode.SoftEncounter)
                {
                    backToLast = false;
                    lastStat = StateCode.None;
                    SoftEncounter(0);
                }
            }
        }
    }
    private void SoundFadeIn()
    {
        eventWeights[0] = 1.0f;
        eventWeights[1] = 0.0f;
        eventWeights[2] = 0.0f;
        eventAudioMixer.TransitionToSnapshots(eventSnapshots, eventWeights, timeToGoBackNormalFromSilent);
        buildUpState = BuildUpState.None;
    }
    #endregion
    #region Director Idle State
    /// <summary>
    /// lastStat is written only by HardBuildUp and SoftEncounter, so those are the only states
    /// SoundFadeOut can replay.
    /// </summary>
    [HideInInspector]
    public StateCode lastStat = StateCode.None, currentStat = StateCode.None;
    private float currentVolume;
    /// <summary>
    /// Number of spawn groups started and not yet released by FalseAlarm.
    /// </summary>
    private int actionQueue;
    private bool backToLast;
    private DirectorSystemScript directorSystem;
    /// <summary>
    /// Replaced in FalseAlarm by the wait time of the state that just ended.
    /// </summary>
    private float idleTime = 2.0f; //2 seconds by default
    public static BuildUpManagement buildUpManagement;
    private IEnumerator idleEmuerator;
    [Header("State Data")][Range(0,100)][Tooltip("This value will only use for main build up and soft encounter")]
    public float percentageOfFalseAlarm;
    [Range(0, 100)]
    public float chanceToGoBackLastStat;
    public float timeWaitSoftBuildUp, timeWaitHardBuildUp, timewaitSoftEncounter, timeWaitHardEncounter;
    /// <summary>
    /// Tells GameManager the director is cooling down, then returns the state to None after
    /// idleTime. While the state is IDLE, DirectorSystemScript holds heat at zero, so this wait is
    /// the quiet period between events.
    /// </summary>
    private IEnumerator DirectorIDLE()
    {
        GameManager.GMSelf.DirectorCooldown();
        yield return new WaitForSeconds(idleTime);
        currentStat = StateCode.None;
    }
    #endregion
    #region Weight Analysis State
    [Header("Event Audio Mixer")]
    public AudioMixer eventAudioMixer;
    public AudioMixerSnapshot[] eventSnapshots;
    /// <summary>
    /// Starts fully on snapshot 0. SoundFadeOut checks whether index 2 is exactly 1.0 to know its
    /// transition has already begun.
    /// </summary>
    private float[] eventWeights = new float[] { 1.0f, 0f, 0f };
    private AudioSource eventAudioSource;
    [Space(2)]
    public float timeToLoudEventSound = 2.0f, timeToNormalEventSound = 2.0f, timeToGoBackNormalFromSilent = 1.0f;

    #endregion
    #region Build Up and Encounter
    /// <summary>
    /// Unlike HardBuildUp and SoftEncounter, this never rolls for a false alarm and does not set
    /// lastStat, so it is never replayed.
    /// </summary>
    public void SoftBuildUp(int chainChance)
    {
        ActivateMovement();
        currentStat = StateCode.SoftBuildUp;
        directorSystem.situationNumber = 0;
        SpiritAndAgentSpawning(StateCode.SoftBuildUp);
        ChainChance(StateCode.SoftBuildUp,chainChance,0);
    }
    public void HardBuildUp(int chainChance)
    {
        ActivateMovement();
        lastStat = currentStat = StateCode.HardBuildBup;
        if (isNotFalseAlarm())
        {
            directorSystem.situationNumber = 1;
            SpiritAndAgentSpawning(StateCode.HardBuildBup);
            ChainChance(StateCode.HardBuildBup, chainChance, 1);
        }
        else 
        {
            // On a false alarm only a noise agent spawns, and FalseAlarm immediately gives back
            // the slot that ActivateMovement took.
            directorSystem.noiseAgentPool.Spawn(true);
            FalseAlarm();
        }
    }
    public void SoftEncounter(int chainChance)
    {
        ActivateMovement();
        lastStat = currentStat = StateCode.SoftEncounter;
        if (isNotFalseAlarm())
        {
            directorSystem.situationNumber = 2;
            SpiritAndAgentSpawning(StateCode.SoftEncounter);
            ChainChance(StateCode.SoftEncounter, chainChance, 2);
        }
        else
        {
            directorSystem.noiseAgentPool.Spawn(true);
            FalseAlarm();
        }
    }
    /// <summary>
    /// Like SoftBuildUp, this has no false-alarm roll and leaves lastStat unchanged.
    /// </summary>
    public void HardEncounter(int chainChance)
    {
        ActivateMovement();
        currentStat = StateCode.HardEncounter;
        directorSystem.situationNumber = 3;
        SpiritAndAgentSpawning(StateCode.HardEncounter);
        ChainChance(StateCode.HardEncounter, chainChance, 3);
    }

    /// <summary>
    /// Each pass draws 1 to 100 and chains while chainChance is strictly greater. Every chain
    /// spawns again, halves the shared heat and lowers the chance by 25. Example: a chance of 60
    /// chains on draws 1 to 59, then continues at 35, then at 10; at 0 or below no draw can pass,
    /// so the loop ends.
    /// </summary>
    private void ChainChance(StateCode state, int chainChance, int situationNo)
    {
        bool chain = true;  // Initialize the flag

        while (chain)  //Keep iterating until chain is set to false naturally.
        {
            int chainRandomChance = Random.Range(1, 101);  //Generate the random chance inside the loop
            if (chainChance > chainRandomChance)  //Check if the chainChance is greater than the random chance
            {
                ActivateMovement();
                directorSystem.situationNumber = situationNo;
                SpiritAndAgentSpawning(state);
                directorSystem.currentHeat /= 2.0f;
                chainChance -= 25;
            }
            else  //End the loop when the chain chance is not met
            {
                chain = false;
            }
        }
    }

    /// <summary>
    /// Draws 0 to 100 inclusive, and any draw at or above the percentage means a real event.
    /// Example: at 30, draws 30 to 100 pass, which is 71 of 101 outcomes.
    /// </summary>
    private bool isNotFalseAlarm()
    {
        int positiveOrNegative = Random.Range(0, 101);
        if (positiveOrNegative >= percentageOfFalseAlarm)
            return true;
        return false;
    }
    /// <summary>
    /// Releases one slot. When none remain, it picks the idle wait for the ending state, marks the
    /// director IDLE and starts the fade-out. The count is clamped at zero, and states other than
    /// the four events keep the previous idleTime.
    /// </summary>
    public void FalseAlarm()
    {
        actionQueue--;

        if (actionQueue <= 0)
        {
            actionQueue = 0;
            if (currentStat.Equals(StateCode.SoftBuildUp))
                idleTime = timeWaitSoftBuildUp;
            else if (currentStat.Equals(StateCode.HardBuildBup))
                idleTime = timeWaitHardBuildUp;
            else if (currentStat.Equals(StateCode.SoftEncounter))
                idleTime = timewaitSoftEncounter;
            else if (currentStat.Equals(StateCode.HardEncounter))
                idleTime = timeWaitHardEncounter;

            currentStat = StateCode.IDLE;
            if (lastStat != StateCode.None) //There no all value reset to none because need to keep last stat for future used if player not reach encounter
            {
                // A draw of 0 to 100 at or below chanceToGoBackLastStat replays the stored state
                // after the fade.
                int backToLastStat = Random.Range(0, 101);
                if (backToLastStat <= chanceToGoBackLastStat)
                    backToLast = true;
                else
                    backToLast = false;
            }

            buildUpState = BuildUpState.SoundFadeOut;
        }
    }
    private BuildUpState buildUpState = BuildUpState.None;
    /// <summary>
    /// Chooses the table from currentStat, not from the parameter, and draws a point between 0 and
    /// the table's total to pick what spawns. When no event state is active, it releases the slot
    /// through FalseAlarm instead.
    /// </summary>
    private void SpiritAndAgentSpawning(StateCode currentState)
    {
        switch (currentStat)
        {
            case StateCode.SoftBuildUp:
                directorSystem.softBuildUpChance.SpawnRelatedField(Random.Range(0, directorSystem.softBuildUpChance.GetTotalPercentage()));
                break;
            case StateCode.HardBuildBup:
                directorSystem.hardBuildUpChance.SpawnRelatedField(Random.Range(0, directorSystem.hardBuildUpChance.GetTotalPercentage()));
                break;
            case StateCode.SoftEncounter:
                directorSystem.softEncounterChance.SpawnRelatedField(Random.Range(0, directorSystem.softEncounterChance.GetTotalPercentage()));
                break;
            case StateCode.HardEncounter:
                directorSystem.hardEncounterChance.SpawnRelatedField(Random.Range(0, directorSystem.hardEncounterChance.GetTotalPercentage()));
                break;
            default:
                FalseAlarm();
                break;
        }
    }
    #endregion

    /// <summary>
    /// The integer Random.Range excludes its upper bound, so the type is 1 to 6, matching the six
    /// cases of DirectorSystemScript.SpawnAgent.
    /// </summary>
    private void SpawnAgent()
    {
        directorSystem.SpawnAgent(Random.Range(1, 7));
    }
}
