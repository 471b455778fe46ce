/*
 * Runs the director's escalation cycle. Each state method records the state, sets the situation on
 * the DirectorSystemScript attached to the same object, spawns agents, and may chain more spawns
 * on a falling percentage roll. Each activation increments actionQueue, and the first one in a
 * cycle raises the "Ambient" mixer parameter. FalseAlarm undoes one activation. Once none remain,
 * it enters IDLE and fades the volume out, then either replays the last state or fades back in and
 * waits before returning to None.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;

public class buildUpScript : MonoBehaviour
{
    float currentVolume;

    /// <summary>
    /// Counts activations not yet matched by a FalseAlarm call. A soft build-up that chains once
    /// makes two activations, so it needs two FalseAlarm calls before going idle.
    /// </summary>
    int actionQueue = 0;
    float idleTime;
    /// <summary>
    /// Stays true from the start of a rise until the fade-out reaches -80, so repeated activations
    /// within one cycle start only one rise.
    /// </summary>
    bool musicIncreased = false;
    bool readyToFadeOut = false;

    DirectorSystemScript agentController;

    public bool readConfigure;

    public enum StateCode { None, SoftBuildUp, HardBuildBup, SoftEncounter, HardEncounter, IDLE};

    [HideInInspector]
    public StateCode lastStat = StateCode.None;
    [HideInInspector]
    public StateCode currentStat = StateCode.None;

    [Header("State Data")]
    [Tooltip("This value will only use for main build up and soft encounter")]
    [Range(0, 100)]
    public float percentageOfFalseAlarm;
    [Range(0, 100)]
    public float chanceToGoBackLastStat;
    public float timeWaitSoftBuildUp;
    public float timeWaitHardBuildUp;
    public float timewaitSoftEncounter;
    public float timeWaitHardEncounter;

    [Space(20)]//Begin Audio Mixer
    public AudioMixer audioMixer;

    /// <summary>
    /// Expects six pairs of lines, each a label followed by a value, in the field order below; the
    /// labels are discarded. A missing or non-numeric value line makes float.Parse throw, and the
    /// relative path resolves against the working directory.
    /// </summary>
    void ReadConfigureFile()
    {
        string reader;
        StreamReader configureFile = new StreamReader("Assets/Configure File/Director Configure File 2.ini");

        reader = configureFile.ReadLine();
        percentageOfFalseAlarm = float.Parse(configureFile.ReadLine());

        reader = configureFile.ReadLine();
        chanceToGoBackLastStat = float.Parse(configureFile.ReadLine());

        reader = configureFile.ReadLine();
        timeWaitSoftBuildUp = float.Parse(configureFile.ReadLine());

        reader = configureFile.ReadLine();
        timeWaitHardBuildUp = float.Parse(configureFile.ReadLine());

        reader = configureFile.ReadLine();
        timewaitSoftEncounter = float.Parse(configureFile.ReadLine());

        reader = configureFile.ReadLine();
        timeWaitHardEncounter = float.Parse(configureFile.ReadLine());

        configureFile.Close();
    }
    // Start is called before the first frame update
    void Start()
    {
        lastStat = currentStat = StateCode.None;
        agentController = GetComponent<DirectorSystemScript>();
        if (readConfigure)
            ReadConfigureFile();
    }

    public void ActivateMovement()
    {
        actionQueue++;
        if (!musicIncreased)
        {
            musicIncreased = true;
            StartCoroutine("SoundIncrease");
        }
    }


    /// <summary>
    /// Raises "Ambient" by 0.6 per fixed step and restarts itself by name until the value passes 5.
    /// From 0 that takes nine steps (4.8 after eight, 5.4 after nine), and only then may
    /// SoundFadeOut proceed.
    /// </summary>
    IEnumerator SoundIncrease()
    {
        yield return new WaitForFixedUpdate();
        audioMixer.GetFloat("Ambient", out currentVolume);
        currentVolume += 0.6f;
        audioMixer.SetFloat("Ambient", currentVolume);

        if (currentVolume <= 5)
            StartCoroutine("SoundIncrease");
        else
            readyToFadeOut = true;
    }

    /// <summary>
    /// Polls each fixed step until the rise has finished, then lowers "Ambient" by 0.9 per step to
    /// -80, which takes about 95 steps from 5.4. It then clears both flags so the next activation
    /// rises again, and either fades back in with the idle timer or replays the last state.
    /// </summary>
    IEnumerator SoundFadeOut(bool backToLast)
    {
        yield return new WaitForFixedUpdate();
        if (readyToFadeOut)
        {
            audioMixer.GetFloat("Ambient", out currentVolume);
            currentVolume -= 0.90f;
            audioMixer.SetFloat("Ambient", currentVolume);

            if (currentVolume <= -80)
            {
                readyToFadeOut = false;
                musicIncreased = false;

                if (!backToLast)
                {
                    StartCoroutine("SoundFadeIn");
                    StartCoroutine("IdleTimeCounter");
                }
                else
                {
                    // The replay passes a chain chance of 0, so it spawns exactly one wave. Any
                    // other lastStat leaves currentStat at IDLE, because this path starts no idle
                    // timer.
                    if(lastStat.Equals(StateCode.HardBuildBup))
                    {
                        lastStat = StateCode.None;
                        HardBuildUp(0);
                    }
                    else if(lastStat.Equals(StateCode.SoftEncounter))
                    {
                        lastStat = StateCode.None;
                        SoftEncounter(0);
                    }
                }
            }
            else
                StartCoroutine("SoundFadeOut", backToLast);
        }
        else
            StartCoroutine("SoundFadeOut", backToLast);
    }

    /// <summary>
    /// Climbs 1.2 per fixed step while the value is at or below -20 and no new rise has begun. From
    /// -80 it passes -20 after about 51 steps.
    /// </summary>
    IEnumerator SoundFadeIn()
    {
        yield return new WaitForFixedUpdate();
        audioMixer.GetFloat("Ambient", out currentVolume);

        currentVolume += 1.2f;
        audioMixer.SetFloat("Ambient", currentVolume);

        if (currentVolume <= -20 && !musicIncreased)
            StartCoroutine("SoundFadeIn");
    }

    IEnumerator IdleTimeCounter()
    {
        Debug.Log("Cooldown");
        yield return new WaitForSeconds(idleTime);
        currentStat = StateCode.None;
    }

    /// <summary>
    /// All four state methods share this shape. Each chained spawn uses situation 0, halves
    /// currentHeat and lowers the chance by 25. With chainChance 60 the rolls must be at most 60,
    /// then 35, then 10, and the loop always ends once the chance reaches 0 or below. This method
    /// never sets lastStat.
    /// </summary>
    public void SoftBuildUp(int chainChance)
    {
        Debug.Log("Soft Build Up");
        ActivateMovement();
        currentStat = StateCode.SoftBuildUp;
        agentController.situationNumber = 0;
        agentController.SpawnAgent(1);
        bool chain = true;
        while (chain)
        {
            // The integer overload excludes the upper bound, so rolls run from 1 to 100.
            int random = Random.Range(1, 101);

            if (chainChance >= random)
            {
                ActivateMovement();
                agentController.situationNumber = 0;
                agentController.SpawnAgent(1);
                agentController.currentHeat /= 2;
                chainChance -= 25;
            }
            else
                chain = false;
        }
    }

    public void HardBuildUp(int chainChance)
    {
        Debug.Log("Hard Build Up");
        ActivateMovement();
        lastStat = currentStat = StateCode.HardBuildBup;
        // On a false alarm nothing spawns, and FalseAlarm at once undoes the activation just made.
        if (isNotFalseAlarm())
        {
            agentController.situationNumber = 1;
            agentController.SpawnAgent(2);

            bool chain = true;
            while (chain)
            {
                int random = Random.Range(1, 101);

                if (chainChance >= random)
                {
                    ActivateMovement();
                    agentController.situationNumber = 0;
                    agentController.SpawnAgent(2);
                    agentController.currentHeat /= 2;
                    chainChance -= 25;
                }
                else
                    chain = false;
            }
        }
        else
            FalseAlarm();
    }

    public void SoftEncounter(int chainChance)
    {
        Debug.Log("Soft Encounter");
        ActivateMovement();
        lastStat = currentStat = StateCode.SoftEncounter;

        if (isNotFalseAlarm())
        {
            agentController.situationNumber = 2;
            agentController.SpawnAgent(3);

            bool chain = true;
            while (chain)
            {
                int random = Random.Range(1, 101);

                if (chainChance >= random)
                {
                    ActivateMovement();
                    agentController.situationNumber = 0;
                    agentController.SpawnAgent(3);
                    agentController.currentHeat /= 2;
                    chainChance -= 25;
                }
                else
                    chain = false;
            }
        }
        else
            FalseAlarm();
    }

    public void HardEncounter(int chainChance)
    {
        Debug.Log("Hard Encounter");
        ActivateMovement();
        currentStat = StateCode.HardEncounter;
        agentController.situationNumber = 3;
        agentController.SpawnAgent(4);
        bool chain = true;
        while (chain)
        {
            int random = Random.Range(1, 101);

            if (chainChance >= random)
            {
                ActivateMovement();
                agentController.situationNumber = 0;
                agentController.SpawnAgent(4);
                agentController.currentHeat /= 2;
                chainChance -= 25;
            }
            else
                chain = false;
        }
    }

    /// <summary>
    /// Rolls 0 to 100, which is 101 outcomes, and passes when the roll is at least the percentage.
    /// At 30, the 71 rolls from 30 to 100 pass; at 0, every roll passes.
    /// </summary>
    bool isNotFalseAlarm()
    {
        int dice = Random.Range(0, 101);
        if (dice >= percentageOfFalseAlarm)
            return true;
        else
            return false;
    }
    
    /// <summary>
    /// Only the call that brings actionQueue to zero acts. It picks the wait for the current state,
    /// marks IDLE and starts the fade-out. The fade-out returns to lastStat when a 0-to-100 roll is
    /// at or below chanceToGoBackLastStat.
    /// </summary>
    public void FalseAlarm()
    {
        actionQueue--;
        if (actionQueue <= 0)
        {
            actionQueue = 0;
            // If the state is None or IDLE, nothing matches and idleTime keeps its previous value.
            if (currentStat.Equals(StateCode.SoftBuildUp))
                idleTime = timeWaitSoftBuildUp;
            else if (currentStat.Equals(StateCode.HardBuildBup))
                idleTime = timeWaitHardBuildUp;
            else if (currentStat.Equals(StateCode.SoftEncounter))
                idleTime = timewaitSoftEncounter;
            else if (currentStat.Equals(StateCode.HardEncounter))
                idleTime = timeWaitHardEncounter;

            currentStat = StateCode.IDLE;
            if (!lastStat.Equals(StateCode.None))
            {
                int dice = Random.Range(0, 101);
                if (dice <= chanceToGoBackLastStat)
                    StartCoroutine("SoundFadeOut", true);
                else
                    StartCoroutine("SoundFadeOut", false);
            }
            else
                StartCoroutine("SoundFadeOut", false);
        }
    }
}
