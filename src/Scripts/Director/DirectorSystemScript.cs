/*
 * Turns player behaviour into a heat value and escalates the director's events when heat crosses
 * thresholds. Each LateUpdate adds heat from a constant rate and from bravery, and subtracts input
 * activity. Once a randomly timed interval elapses, HeatChecking compares heat with four
 * thresholds and calls the matching BuildUpManagement method. A coroutine adds heat every few
 * seconds based on how little the player has moved, and OnGUI records key presses for the input
 * calculation. The spawn methods activate inactive pooled agents near the player using
 * situationNumber, which BuildUpManagement sets before spawning.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Project/Director System/Director Script")]
public class DirectorSystemScript : MonoBehaviour
{
    public static DirectorSystemScript directorSystem;

    #region Configure UI
    public Toggle situationToogle_TestUI;
    public InputField situationNumberIF_TestUI;

    #endregion
    #region Director Checking
    /// <summary>
    /// Seconds accumulated toward durationBeforeChecking; reset after each check and while IDLE.
    /// </summary>
    private float timeCounter;
    [HideInInspector]
    public BuildUpManagement BS;
    #endregion

    #region Director Checking

    /// <summary>
    /// Window in seconds within which two presses count as rapid in InputHeatCalculation.
    /// </summary>
    private const float BufferTime = 0.15f;
    /// <summary>
    /// Subtracted from the input value when no key is held. Because the input value is itself
    /// subtracted from heat, an idle player gains 0.1 heat per second.
    /// </summary>
    private const float StayInRoomReduction = 0.1f;

    private KeyCode currentKey, lastKey; //upper is new one, low is old one
    private float currentTimeBuffer, inputTimeBuffer; // between new key and old key for checking
    /// <summary>
    /// Current interval in seconds between heat checks; it is redrawn after every check.
    /// </summary>
    [HideInInspector]
    public float durationBeforeChecking;// execute each sec

    #region Code Checking with Code
    private Vector3 directorCheck_LastPlayerPosition;
    #endregion

    #endregion
    [Header("Agent Data")]
    public AgentBehaviourData agentBehaviourData;

    #region Heat Data
    /// <summary>
    /// globalHeatValue is heat gained per second regardless of input. HeatChecking treats the four
    /// thresholds as ascending bands, so a threshold set above the next one leaves its band empty.
    /// </summary>
    [Header("Heat Details: The value trigger the stat")]
    public float globalHeatValue;
    /// <summary>
    /// Zeroed while BuildUpManagement is IDLE, halved by each chained spawn, and clamped to zero in
    /// LateUpdate and ReduceHeat.
    /// </summary>
    [HideInInspector]
    public float currentHeat; //for tracking purpose
    [Space(10)]
    public float softBuildUp;
    public float hardBuildUp, softEncounter, hardEncounter;
    private float totalHeatToAdd;
    #endregion
    #region SituationData
    /// <summary>
    /// Set to 0 to 3 by BuildUpManagement before each spawn, or overridden by the test UI, and
    /// passed to agents to choose spawn distance.
    /// </summary>
    [HideInInspector]
    public int situationNumber;
    #endregion

    #region Agent Data
    [Header("Agent Details")]
    public GameObject agentPooling;
    public NoiseAgentPoolScript noiseAgentPool;

    [Header("Teleport Agent Details")]
    [SerializeField]
    private TeleportAgentPool teleportAgentPool;

    #endregion

    #region Spirit Spawner
    [Header("Spirit Details")]
    public GameObject awakeningPool;
    public GameObject peekingPool;
    public GameObject followingPool;
    public GameObject tauntingPool;
    public GameObject wanderingPool;
    public GameObject chasingPool;
    #endregion

    #region SoftBUChance
    [Header("Agent and Spirit Spawning Chance")]
    public PieChart softBuildUpChance;
    public PieChart hardBuildUpChance, softEncounterChance, hardEncounterChance;
    #endregion


    #region False Alarm
    [Header("Testing UI")]
    public bool useTestUI = true;
    [Header("Director Checking")]
    public float initialDurationBeforeHeatChecking = 5.0f;
    [Tooltip("This value will use to random from negative to positive value and add on initialDurationBeforeHeatChecking")]
    public int randomDurationForNextHeatChecking = 5;
    [HideInInspector]
    public bool callFalseAlarm = true;

    #region Code Checking Agent
    /// <summary>
    /// The first field is the number of seconds between position checks in the distance coroutine.
    /// </summary>
    [Space(5)]
    [SerializeField]
    private float directorCheck_DurationToCheckPlayerMovingDistance = 3.0f;
    [SerializeField]
    private float directorCheck_BaseDistanceBasedDirectorValue = 50.0f;    //the distance between two check if long, the false alarm will be good to work or if near, the false alarm will less impact to director value  
    /// <summary>
    /// Half-width of the random jitter added to heat when an event starts.
    /// </summary>
    [Space(5)]
    public float randomHeatIncreaseDecreaseValue = 20.0f;
    /// <summary>
    /// Percent chance used by SpawnTeleportAgent.
    /// </summary>
    [Range(1, 100)]
    [SerializeField]
    private int teleportAgent_ChanceToSpawn = 5;
    #endregion
    #endregion
    /// <summary>
    /// Added to the input value while Left Shift is held, so sprinting lowers heat by this much per
    /// second.
    /// </summary>
    [Header("Heat")]
    public float valueToReducePerSecIfPlayerSprint = 5.0f;  
    /// <summary>
    /// Clears heat entirely; the overload below subtracts and floors at zero.
    /// </summary>
    public void ReduceHeat()
    {
        currentHeat = 0;
    }
    public void ReduceHeat(float amount)
    {
        currentHeat -= amount;
        currentHeat = currentHeat < 0 ? 0 : currentHeat;
    }

    private void Awake()
    {
        timeCounter = 0;
        currentHeat = 0.0f;
        // BuildUpManagement must sit on the same GameObject, since it looks up this script the
        // same way.
        BS = GetComponent<BuildUpManagement>();

        inputTimeBuffer = currentTimeBuffer = Time.time;
        lastKey = KeyCode.None; //Set None
        durationBeforeChecking = initialDurationBeforeHeatChecking;

        directorSystem = this;
    }
    private void Start()
    {
        // dirSys is this component, and every chance table gets the same six spirit pools.
        var dirSys = GetComponent<DirectorSystemScript>();
        softBuildUpChance.Initialize(dirSys, awakeningPool, peekingPool, followingPool, tauntingPool, wanderingPool, chasingPool);
        hardBuildUpChance.Initialize(dirSys, awakeningPool, peekingPool, followingPool, tauntingPool, wanderingPool, chasingPool);
        softEncounterChance.Initialize(dirSys, awakeningPool, peekingPool, followingPool, tauntingPool, wanderingPool, chasingPool);
        hardEncounterChance.Initialize(dirSys, awakeningPool, peekingPool, followingPool, tauntingPool, wanderingPool, chasingPool);

        #region Existing False Alarm
        //Make sure all false alarm event is spawn on the top of the player 
        directorCheck_LastPlayerPosition = GameManager.playerObject.transform.position;
        // The starting position is captured before the coroutine's first wait, so the first check
        // measures movement since Start.
        StartCoroutine(Coroutine_DirectorCheckPlayerDistanceCheck());

        #endregion
        currentHeat = 0.0f;
    }

    private void LateUpdate()
    {
        // While the player is dead or either pause flag is set, heat and the check timer are
        // frozen.
        if (GameManager.playerSS.playerDead || GameManager.pauseDirector || GameManager.PauseGame) return;

        // Outside IDLE, heat builds until the timer passes durationBeforeChecking, then one check
        // runs and a new interval is drawn.
        if (BS.currentStat != BuildUpManagement.StateCode.IDLE)
        {
            if (timeCounter <= durationBeforeChecking)
            {
                #region Heat Status
                // Per-second rates are scaled by frame time, and InputHeatCalculation is
                // subtracted, so activity cools heat and stillness warms it. Example at 60 fps
                // with globalHeatValue 3, bravery 50 and no input: 0.05 + 0.00167 + 0.00833, about
                // 0.06 per frame.
                totalHeatToAdd = globalHeatValue * Time.deltaTime - InputHeatCalculation() + (GameManager.playerSS.braveryData.currentBravery / 100f * Time.deltaTime);
                currentHeat += totalHeatToAdd;
                #endregion          
                timeCounter += 1 * Time.deltaTime;
                if (currentHeat <= 0)
                    currentHeat = 0;
            }
            else
            {
                HeatChecking();
                timeCounter = 0;
                // The integer Random.Range excludes its maximum, so with 5 and 5 the offset is -5
                // to 4 and the interval 0 to 9, clamped to 1 to 9 seconds.
                durationBeforeChecking = Mathf.Clamp(initialDurationBeforeHeatChecking + Random.Range(-randomDurationForNextHeatChecking, randomDurationForNextHeatChecking),1,30); //For checking each sec and random number 
            }
        }
        else if (BS.currentStat == BuildUpManagement.StateCode.IDLE)
        {
            // Heat and timer stay at zero here, so the next cycle starts fresh once
            // BuildUpManagement leaves IDLE.
            currentHeat = 0;
            timeCounter = 0;
        }
    }


    /// <summary>
    /// Returns an activity score scaled by frame time. It is positive while keys are pressed, Shift
    /// is held or the mouse moves, and slightly negative when nothing is held. A fresh press scores
    /// 10 for the same key within BufferTime, 8 for a different key within it and 7.5 otherwise.
    /// Held frames score 7.5, and each mouse axis adds half its absolute value.
    /// </summary>
    private float InputHeatCalculation()
    {
        var value = 0.0f;
        if (Input.anyKey)
        {
            if (Input.anyKeyDown)
            {
                if (currentKey == lastKey && currentTimeBuffer - inputTimeBuffer > BufferTime)
                    value += 7.5f;
                else if (currentKey == lastKey && currentTimeBuffer - inputTimeBuffer <= BufferTime)
                    value += 10.0f;
                else if (currentKey != lastKey && currentTimeBuffer - inputTimeBuffer > BufferTime)
                    value += 7.5f;
                else if (currentKey != lastKey && currentTimeBuffer - inputTimeBuffer <= BufferTime)
                    value += 8.0f;
            }
            if (Input.anyKey && !Input.anyKeyDown)
                value += 7.5f;

            #region Stat Value: Sprint

            // Speed 
            if (Input.GetKey(KeyCode.LeftShift))
            {
                value += valueToReducePerSecIfPlayerSprint;
            }

            #endregion
        }
        else
            value -= StayInRoomReduction;
        #region Mouse Detection
        value += (Mathf.Abs(Input.GetAxis("Mouse X")) / 2) + (Mathf.Abs(Input.GetAxis("Mouse Y")) / 2);
        #endregion

        return value * Time.deltaTime;
    }

    #region False Alarm
    #region Director Checking Player
    /// <summary>
    /// Every interval, compares the player's position with the last sample and adds less heat the
    /// farther they moved: 50 minus a tenth of the distance, clamped to 0 to 50. Example: 100 units
    /// gives 40, and 500 or more gives 0. A skipped interval keeps the old position, so the next
    /// distance spans it.
    /// </summary>
    private IEnumerator Coroutine_DirectorCheckPlayerDistanceCheck()
    {
        //For checking each sec and random number 
        while (true)
        {
            yield return new WaitForSeconds(directorCheck_DurationToCheckPlayerMovingDistance);
            if (GameManager.playerSS.playerDead || GameManager.pauseDirector || GameManager.PauseGame
                || !gameObject.activeInHierarchy) continue;
            //the distance between each position of player after check on start and end of this code, this will save performance compare to update code
            var playerDistance = Vector3.Distance(directorCheck_LastPlayerPosition, GameManager.playerObject.transform.position);
            directorCheck_LastPlayerPosition = GameManager.playerObject.transform.position; //save current position

            var distanceToDirectorValue = Mathf.Clamp(directorCheck_BaseDistanceBasedDirectorValue - (playerDistance / 10), 0, 50); //if add the value without this code, the false alarm will less effect
            // AddHeat multiplies by the frame time, so a value of 40 adds about 0.67 heat at 60
            // fps.
            AddHeat(distanceToDirectorValue);
        }
    }

    private void OnGUI()
    {
        Event e = Event.current;
        if (e.isKey && e.keyCode != KeyCode.None && Input.GetKeyDown(e.keyCode)) // a press: not its release, nor a held key's repeats
        {
            // Shifts the previous press into lastKey and its time into inputTimeBuffer, keeping
            // the two latest presses for InputHeatCalculation.
            lastKey = currentKey;
            currentKey = e.keyCode;

            inputTimeBuffer = currentTimeBuffer;
            currentTimeBuffer = Time.time;
        }
    }

    #endregion

    /// <summary>
    /// Tries tiers from highest to lowest. A tier starts only when heat lies in its band and the
    /// current state ranks below it, so events escalate but never step down. Example: with
    /// thresholds 20, 40, 60 and 80, heat 65 during SoftBuildUp starts a soft encounter, while heat
    /// 85 during a hard encounter starts nothing. Heat is jittered before each call.
    /// </summary>
    private void HeatChecking()
    {
        if (BS.currentStat != BuildUpManagement.StateCode.IDLE)
        {
            if (currentHeat >= hardEncounter && BS.currentStat != BuildUpManagement.StateCode.HardEncounter && BS.currentStat < BuildUpManagement.StateCode.HardEncounter)
            {
                currentHeat += Random.Range(-randomHeatIncreaseDecreaseValue, randomHeatIncreaseDecreaseValue);
                BS.HardEncounter(GetRandomInitialChainChance(agentBehaviourData.generalAgentData.initialChainChance, 3));
            }
            else if (currentHeat >= softEncounter && currentHeat < hardEncounter && BS.currentStat != BuildUpManagement.StateCode.SoftEncounter && BS.currentStat < BuildUpManagement.StateCode.SoftEncounter)
            {
                currentHeat += Random.Range(-randomHeatIncreaseDecreaseValue, randomHeatIncreaseDecreaseValue);
                BS.SoftEncounter(GetRandomInitialChainChance(agentBehaviourData.generalAgentData.initialChainChance, 2));
            }
            else if (currentHeat >= hardBuildUp && currentHeat < softEncounter && BS.currentStat != BuildUpManagement.StateCode.HardBuildBup && BS.currentStat < BuildUpManagement.StateCode.HardBuildBup)
            {
                currentHeat += Random.Range(-randomHeatIncreaseDecreaseValue, randomHeatIncreaseDecreaseValue);
                BS.HardBuildUp(GetRandomInitialChainChance(agentBehaviourData.generalAgentData.initialChainChance, 1));
            }
            else if (currentHeat >= softBuildUp && currentHeat < hardBuildUp && BS.currentStat != BuildUpManagement.StateCode.SoftBuildUp && BS.currentStat < BuildUpManagement.StateCode.SoftBuildUp)
            {
                currentHeat += Random.Range(-randomHeatIncreaseDecreaseValue, randomHeatIncreaseDecreaseValue);
                BS.SoftBuildUp(GetRandomInitialChainChance(agentBehaviourData.generalAgentData.initialChainChance, 0));
            }
        }
    }


    /// <summary>
    /// Draws the initial chain chance for tiers 0 to 3 from the configured min and max. Any other
    /// number returns 0, which ChainChance never chains.
    /// </summary>
    private int GetRandomInitialChainChance(AgentBehaviourData.InitialChainChance initialChance, int situationNo)
    {
        switch (situationNo)
        {
            case 0:
                return Random.Range(initialChance.softBUMinMaxValue.minValue, initialChance.softBUMinMaxValue.maxValue);
            case 1:
                return Random.Range(initialChance.hardBUMinMaxValue.minValue, initialChance.hardBUMinMaxValue.maxValue);
            case 2:
                return Random.Range(initialChance.softEMinMaxValue.minValue, initialChance.softEMinMaxValue.maxValue);
            case 3:
                return Random.Range(initialChance.hardEMinMaxValue.minValue, initialChance.hardEMinMaxValue.maxValue);
        }
        return 0;
    }

    /// <summary>
    /// Scales by the frame time, so the value acts as a per-second rate applied for one frame.
    /// </summary>
    public void AddHeat(float value)
    {
        currentHeat += value * Time.deltaTime;
    }

    #endregion

    #region Agent Spawning
    #region Condition of Spawning Chance based on Situation Number
    /// <summary>
    /// Maps the requested type 1 to 6 onto pool agent types 1, 3, 4, 2, 5 and 6, with the
    /// false-alarm flag set; other numbers spawn nothing. With the test toggle on, situationNumber
    /// is first replaced by the input field, whose text must parse as an integer or int.Parse
    /// throws.
    /// </summary>
    public void SpawnAgent(int agentType)
    {
        if (useTestUI && situationToogle_TestUI.isOn)
        {
            situationNumber = int.Parse(situationNumberIF_TestUI.text);
        }
        switch (agentType)
        {
            case 1:
                initializeAgent(1, true);
                break;
            case 2:
                initializeAgent(3, true);
                break;
            case 3:
                initializeAgent(4, true);
                break;
            case 4:
                initializeAgent(2, true);
                break;
            case 5:
                initializeAgent(5, true);
                break;
            case 6:
                initializeAgent(6, true);
                break;
        }
    }

    /// <summary>
    /// Uses the same mapping, with the false-alarm flag chosen by the caller.
    /// </summary>
    public void SpawnAgent(int agentType, bool useFalseAlarm)
    {
        if (useTestUI && situationToogle_TestUI.isOn)
        {
            situationNumber = int.Parse(situationNumberIF_TestUI.text);
        }
        switch (agentType)
        {
            case 1:
                initializeAgent(1, useFalseAlarm);
                break;
            case 2:
                initializeAgent(3, useFalseAlarm);
                break;
            case 3:
                initializeAgent(4, useFalseAlarm);
                break;
            case 4:
                initializeAgent(2, useFalseAlarm);
                break;
            case 5:
                initializeAgent(5, useFalseAlarm);
                break;
            case 6:
                initializeAgent(6, useFalseAlarm);
                break;
        }
    }

    /// <summary>
    /// Uses the same mapping, with the flag fixed to false.
    /// </summary>
    public void SpawnAgentWithNoFalseAlarm(int agentType)
    {
        if (useTestUI && situationToogle_TestUI.isOn)
        {
            situationNumber = int.Parse(situationNumberIF_TestUI.text);
        }
        switch (agentType)
        {
            case 1:
                initializeAgent(1, false);
                break;
            case 2:
                initializeAgent(3, false);
                break;
            case 3:
                initializeAgent(4, false);
                break;
            case 4:
                initializeAgent(2, false);
                break;
            case 5:
                initializeAgent(5, false);
                break;
            case 6:
                initializeAgent(6, false);
                break;
        }
    }

    /// <summary>
    /// Activates the first inactive pooled agent as type 4. The spawn distance uses the
    /// situationNumber field, while the agent receives situationNo. If every pooled agent is
    /// active, nothing happens.
    /// </summary>
    public void SpawnAreaShaker_NoAlarm(int situationNo) //Area Shaker no need for false alarm
    {
        foreach (Transform agent in agentPooling.transform)
        {
            if (!agent.gameObject.activeInHierarchy)
            {
                agent.gameObject.SetActive(true);
                AgentBasicBehavior agentBehaviour = agent.GetComponent<AgentBasicBehavior>();
                agentBehaviour.Initialize(4, CalculateSpawnPoint(GameManager.playerObject.transform, 360, agentBehaviour.GetRandomSpawnDistance(4, situationNumber)), situationNo, false);
                break;
            }
        }
    }

    #region Instantiate and Initialize Function
    /// <summary>
    /// Takes the first inactive child of agentPooling, activates it before initializing it and
    /// places it one unit above the computed point. When the pool is exhausted and the flag is set,
    /// FalseAlarm is called directly so BuildUpManagement's count still drops.
    /// </summary>
    private void initializeAgent(int agentType, bool falseAlarm)
    {
        foreach (Transform agent in agentPooling.transform)
        {
            if (!agent.gameObject.activeInHierarchy)
            {
                agent.gameObject.SetActive(true);
                var agentBehaviour = agent.GetComponent<AgentBasicBehavior>();
                agentBehaviour.Initialize(agentType, CalculateSpawnPoint(GameManager.playerObject.transform, 360, agentBehaviour.GetRandomSpawnDistance(agentType, situationNumber)) + new Vector3(0, 1, 0), situationNumber, falseAlarm);
                return;
            }
        }
        if (falseAlarm)
            BS.FalseAlarm();
    }

    /// <summary>
    /// Randomly pick a teleport agent from pool to teleport player
    /// </summary>
    public void SpawnTeleportAgent()
    {
        // An integer draw of 0 to 99; at the default of 5, draws 0 to 5 pass, a 6% chance.
        int teleportChance = Random.Range(0, 100);
        if (teleportChance <= teleportAgent_ChanceToSpawn)
        {
            //Pick a agent
            teleportAgentPool.Spawn();
        }
    }
    #endregion
    #region Calculate Distance
    /// <summary>
    /// Scales each random factor by the matching component of the center's forward vector, so
    /// sideways spread depends on forward's x part. Example: forward (0,0,1) and distance 10 give x
    /// 0 and z from -1 to 10, straight ahead or up to 1 unit behind. The height stays at the
    /// center's.
    /// </summary>
    private Vector3 CalculateSpawnPoint(Transform center, float degreeOfSpawn, float distance)
    {
        //test out with cone
        float x = (Random.Range(-1.0f, 1.0f)) * center.forward.x;
        float z = (Random.Range(-0.1f, 1.0f)) * center.forward.z;
        Vector3 finalPosition = new Vector3(x, 0, z) * distance;
        finalPosition = center.position + finalPosition;
        return finalPosition;
    }
    private Vector3 PositionOfSpawnFront(Transform center, float distance)
    {
        return center.position + center.forward * distance;
    }
    private Vector3 CalculateSpawnPointWithinFOV(Transform center, float distance)
    {
        // Example: a 60-degree field of view gives an offset of up to 3 units along world X before
        // moving forward by distance.
        float offSetX = Camera.main.fieldOfView / 2 / 10; //the offset will be locate on the center of field view between the maximum 
        Vector3 spawnPoint = new Vector3(center.position.x + Random.Range(-offSetX, offSetX), center.position.y, center.position.z);
        spawnPoint = spawnPoint + center.forward * distance;
        return spawnPoint;
    }
    /// <summary>
    /// Returns a point distance units to the center's left on a draw of 1, or to its right on a
    /// draw of 2.
    /// </summary>
    private Vector3 CalculateSpawnPointBehind(Transform center, float distance)
    {
        Vector3 spawnPoint = new Vector3();
        var behindPosition = Random.Range(1, 3);
        if (behindPosition == 1)
            spawnPoint = center.position + -center.right * distance;
        else
            spawnPoint = center.position + center.right * distance;
        return spawnPoint;
    }
    #endregion
    #endregion
    #endregion
}
