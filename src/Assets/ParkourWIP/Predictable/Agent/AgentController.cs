/*
 * Builds a "heat" value each frame while the buildUpScript on the same GameObject is not idle.
 * Heat grows with elapsed time and is reduced by keyboard and mouse activity, which
 * InputHeatCalculation scores from the key presses OnGUI records. Every durationBeforeHeatChecking
 * seconds, HeatChecking compares heat with four ascending thresholds, calls the matching
 * buildUpScript stage and divides heat down. Awake reads the agent tables from StreamingAssets
 * .ini files, and Start can override the thresholds from another file. SpawnAgent maps a type
 * number to pooled objects, spawn-point helpers, or a temporary trigger sphere plus
 * detectionScript on the player that a coroutine reads after a short wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Globalization;

public class AgentController : MonoBehaviour
{
    /// <summary>
    /// Tuning values for one agent kind at one heat stage. They are stored as
    /// agentData[kind][stage]. The files fill kinds 0–5, and the Physics and Exploder files leave
    /// effectDuration at 0.
    /// </summary>
    private struct AgentData
    {
        public float effectSeverity;
        public float effectDuration;
        public float size;
        public float velocity;
    }

    /// <summary>
    /// One entry per heat stage. HeatChecking reads InitialChainChance at index 0 for soft
    /// build-up, 1 for hard build-up, 2 for soft encounter and 3 for hard encounter.
    /// </summary>
    private struct GeneralAgentData
    {
        public float spawnDistance;
        public float initialSearchRadius;
        public float targetViewOffset;
        public int NoObstructionChance;
        public float SpawnDuration;
        public int TriggerTimes;
        public int InitialChainChance;
    }

    /// <summary>
    /// When true, Start replaces the inspector heat settings with values from Director Configure
    /// File.ini, after Awake has already loaded the agent tables.
    /// </summary>
    public bool readConfigure;
    /// <summary>
    /// Seven rows of four entries each, indexed by agent kind and then by heat stage.
    /// </summary>
    private AgentData[][] agentData = new AgentData[7][] { new AgentData[4], new AgentData[4], new AgentData[4], new AgentData[4], new AgentData[4], new AgentData[4], new AgentData[4] };

    private GeneralAgentData[] generalAgentData = new GeneralAgentData[4];

    /// <summary>
    /// Seconds of heat accumulation between two threshold checks.
    /// </summary>
    public float durationBeforeHeatChecking = 5;

    #region Testing UI Element
    [Header("Testing UI")]
    public Slider heatSlider;
    public Text heatText;
    #endregion

    #region Private variables
    /// <summary>
    /// Seconds accumulated since the last check. It is reset after a check and on every idle frame.
    /// </summary>
    private float timeCounter;
    private buildUpScript BS;

    /// <summary>
    /// OnGUI keeps the two most recent distinct press events here, and InputHeatCalculation
    /// compares them.
    /// </summary>
    private KeyCode currentKey;
    private KeyCode lastKey;
    /// <summary>
    /// Time.time of the latest press and of the press before it; their difference is the gap that
    /// InputHeatCalculation tests against 0.15 s.
    /// </summary>
    private float currentTimeBuffer;
    private float inputTimeBuffer;
    #endregion

    #region Agent Controller Details
    [Header("Agent Controller Details")]
    public GameObject playerObject;
    [Range(0,1)]
    public float fieldOfSpawn;
    #endregion

    #region Heat Details
    [Header("Heat Details: The value trigger the stat")]
    public float globalHeatValue;
    public float currentHeat;
    [Space(10)]
    public float softBuildUp;
    public float hardBuildUp;
    public float softEncounter;
    public float hardEncounter;
    #endregion

    #region Agent Details
    [Header("Agent details")]
    public GameObject agentPooling;
    public GameObject ShakerPooling;
    public GameObject chasingGhostPooling;
    public GameObject wanderGhostPooling;
    public GameObject ghostBehindPooling;
    public GameObject peekabooPooling;

    public int situtationNumber;

    public int minSpawnDistanceFromPlayer;
    public int maxSpawnDistanceFromPlayer;
    #endregion

    #region Shaker Agent details
    [Header("Shaker agent details")]
    public AudioClip shakingSound;
    #endregion

    #region Player collider details
    [Header("Player collider details")]
    [Tooltip("In case forget to add sphere collider for player, this section is to define the value for the sphere collider for the shaking agent")]
    public float radiusOfCollider;
    #endregion

    /// <summary>
    /// The file alternates a label line, which is read and ignored, with a value line: six pairs in
    /// the order duration, global heat, then the four thresholds from soft build-up to hard
    /// encounter. Values use the invariant culture, so decimals need a '.'. A short file hands null
    /// to float.Parse, which throws.
    /// </summary>
    private void ReadConfigureFile()
    {
        //Heat File Reading
        string line;
        StreamReader reading = new StreamReader(Path.Combine(Application.streamingAssetsPath, "Configure File/Director Configure File.ini"));

        line = reading.ReadLine();
        durationBeforeHeatChecking = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);

        line = reading.ReadLine();
        globalHeatValue = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        line = reading.ReadLine();
        softBuildUp = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        line = reading.ReadLine();
        hardBuildUp = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        line = reading.ReadLine();
        softEncounter = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        line = reading.ReadLine();
        hardEncounter = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        reading.Close();
    }

    /// <summary>
    /// The agent tables load here, before any Start runs, so both .ini files must exist at launch
    /// or Awake throws.
    /// </summary>
    private void Awake()
    {
        timeCounter = 0;
        currentHeat = 0;
        ReadGeneralAgentData();
        ReadMultipleAgentData();

    }

    /// <summary>
    /// BS must be found here because Update dereferences it every frame, so a buildUpScript has to
    /// sit on this same GameObject. Both press timestamps start equal, which makes the first
    /// measured gap 0.
    /// </summary>
    void Start()
    {
        BS = GetComponent<buildUpScript>();
        if (readConfigure)
        {
            ReadConfigureFile();
        }
        inputTimeBuffer = Time.time;
        currentTimeBuffer = Time.time;
        lastKey = KeyCode.None;
    }

    // Update is called once per frame
    void Update()
    {
        // Heat only accumulates in a non-idle state. Going idle wipes both heat and the timer, so
        // the next active period starts from zero.
        if (!BS.currentStat.Equals(buildUpScript.StateCode.IDLE))
        {
            if (timeCounter <= durationBeforeHeatChecking)
            {
                // Example: globalHeatValue 2 at a 0.02 s frame adds 0.04. If a key is held that
                // frame, the input score of 0.1 is subtracted, giving a net −0.06. Nothing here
                // clamps heat at zero.
                currentHeat += globalHeatValue * Time.deltaTime - InputHeatCalculation();
                timeCounter += Time.deltaTime;
            }
            else
            {
                // The check runs on the first frame after the timer passes the duration, and that
                // frame adds no heat.
                HeatChecking();
                timeCounter = 0;
            }
        }
        else if (BS.currentStat.Equals(buildUpScript.StateCode.IDLE))
        {
            currentHeat = 0;
            timeCounter = 0;
        }

        // Set up UI to see the heat level
        heatSlider.value = currentHeat;
        // The text reads the value back from the slider, so it shows heat after the slider has
        // clamped it to its min/max.
        heatText.text = "Heat: " + heatSlider.value;
    }

    //Calculate the heat accumulate by player via input
    private float InputHeatCalculation()
    {
        // The score is rebuilt every frame from four sources: a press tier, a held-key bonus,
        // mouse X movement and mouse Y movement. Unity calls OnGUI later in the frame than Update.
        // On a press frame, currentKey and the two timestamps therefore still describe the presses
        // before it, not the new one.
        float tempHeatCounter = 0;

        //Player Key pressing details
        if (Input.anyKeyDown)
        {
            //if player keep pressing the same key multiple times with a bit of buffer
            if (currentKey == lastKey && (currentTimeBuffer - inputTimeBuffer) > 0.15f)
            {
                // Example: A pressed at 1.00 and A again at 1.30 gives a gap of 0.30 > 0.15, so
                // the score is 0.1. Pressing A again at 1.10 instead (gap 0.10) gives 0.5 in the
                // next branch.
                tempHeatCounter += 0.1f;
            }
            //if player keep pressing the same key multiple times without nay buffer
            else if (currentKey == lastKey && (currentTimeBuffer - inputTimeBuffer) <= 0.15f)
            {
                tempHeatCounter += 0.5f;
            }
            //if player pressing the different key with buffer
            else if (currentKey != lastKey && (currentTimeBuffer - inputTimeBuffer) > 0.15f)
            {
                tempHeatCounter += 0.1f;
            }
            //if player pressing differnet key back to back without buffer
            else if (currentKey != lastKey && (currentTimeBuffer - inputTimeBuffer) <= 0.15f)
            {
                // Rapid alternation between keys scores 0.25, half as much as rapid repeats of one
                // key.
                tempHeatCounter += 0.25f;
            }
        }
        // Held keys add 0.1 on every frame after the press frame, so the total grows with frame
        // rate while a key is down.
        if (Input.anyKey && !Input.anyKeyDown)
        {
            tempHeatCounter += 0.1f;
        }

        //Player mouse position detail
        tempHeatCounter += Mathf.Abs(Input.GetAxis("Mouse X")) / 10 + Mathf.Abs(Input.GetAxis("Mouse Y")) / 10;

        // The mouse adds each axis's absolute delta divided by 10. For example, Mouse X 3 and
        // Mouse Y −1 add 0.4.
        return tempHeatCounter;
    }

    //Helper to get the key pressed
    private void OnGUI()
    {
        // OnGUI can run several times per frame for layout and events. Only a key event whose key
        // also reports GetKeyDown this frame is recorded.
        Event e = Event.current;
        if (e.isKey && e.keyCode != KeyCode.None && Input.GetKeyDown(e.keyCode)) // a press: not its release, nor a held key's repeats
        {
            // The old current key shifts into lastKey before the new one is stored, so the pair
            // always holds the two latest presses.
            lastKey = currentKey;
            currentKey = e.keyCode;

            // The timestamps shift the same way, which makes currentTimeBuffer − inputTimeBuffer
            // the gap between those two presses.
            inputTimeBuffer = currentTimeBuffer;
            currentTimeBuffer = Time.time;
        }
    }

    /// <summary>
    /// Tiers are tried from highest to lowest, and each tier's upper bound keeps it from
    /// overlapping the one above. A tier is skipped when BS is already in that state. Example, with
    /// thresholds 10/20/30/40 and heat 25 in SoftBuildUp: 25 falls in [20,30), so heat becomes 25/3
    /// ≈ 8.33 and HardBuildUp runs with chance[1]. At heat 45 while already in HardEncounter, no
    /// lower tier matches, so only the log line runs.
    /// </summary>
    private void HeatChecking()
    {
        // Repeats Update's idle test, so a call from elsewhere is also ignored while idle.
        if (BS.currentStat != buildUpScript.StateCode.IDLE)
        {
            if (currentHeat >= hardEncounter && BS.currentStat != buildUpScript.StateCode.HardEncounter)
            {
                // Higher tiers divide by more, so heat falls further after a stronger event: 50
                // becomes 10 here, while 50 would become 25 at the lowest tier.
                currentHeat /= 5;
                BS.HardEncounter(generalAgentData[3].InitialChainChance);
            }
            else if (currentHeat >= softEncounter && currentHeat < hardEncounter && BS.currentStat != buildUpScript.StateCode.SoftEncounter)
            {
                currentHeat /= 4;
                BS.SoftEncounter(generalAgentData[2].InitialChainChance);
            }
            else if (currentHeat >= hardBuildUp && currentHeat < softEncounter && BS.currentStat != buildUpScript.StateCode.HardBuildBup)
            {
                currentHeat /= 3;
                BS.HardBuildUp(generalAgentData[1].InitialChainChance);
            }
            else if (currentHeat >= softBuildUp && currentHeat < hardBuildUp && BS.currentStat != buildUpScript.StateCode.SoftBuildUp)
            {
                currentHeat /= 2;
                BS.SoftBuildUp(generalAgentData[0].InitialChainChance);                
            }
            else
            {
                Debug.Log("Nothing Happen, " + currentHeat);
            }
        }
    }

    /// <summary>
    /// Random.Range(1, 8) on ints excludes 8, so a type of 0 picks from 1–7. Types 8–11 run only
    /// when passed in directly, and any other value matches no case and does nothing.
    /// </summary>
    public void SpawnAgent(int agentType)
    {

        int temp = agentType;
        if (agentType == 0)
        {
            temp = Random.Range(1, 8);
        }
        switch (temp)
        {
            // Case numbers map to agentData rows as follows: 1→0, 9→1, 2→2, 3→3, 10→4, 11→5.
            case 1:
                Debug.Log("Spawn Agent");
                initializeAgent(0);
                break;
            case 2:
                Debug.Log("Spawn Shaking agent single");
                initializeAgent(2);
                break;
            case 3:
                Debug.Log("Spawn Shaking agent AOE");
                initializeAgent(3);
                break;
            case 4:    
                // A pooled child counts as free when it sits within 1 unit of the pool root. The
                // first free one is initialised at a point 5 units along the player's forward with
                // no random offset, and the method returns so only one ghost spawns.
                foreach (Transform child in chasingGhostPooling.transform)
                {
                    if (Vector3.Distance(child.position, chasingGhostPooling.transform.position) <= 1f)
                    {
                        Debug.Log("Spawning Chasing Ghost");
                        child.GetComponent<ChasingGhostBehavior>().Initialize(CalculateSpawningPoint(true, 5, false));
                        return;
                    }
                }
                break;
            case 5:
                // GetChild(0) throws if this pool has no children. Only child 0 is tested for
                // being parked.
                if (Vector3.Distance(wanderGhostPooling.transform.position, wanderGhostPooling.transform.GetChild(0).transform.position) <= 1f)
                {
                    Debug.Log("Spawning Wander Ghost");
                }
                break;
            case 6:
                if (ghostBehindPooling.transform.childCount != 0)
                {
                    Debug.Log("Spawn Behind Ghost");
                }
                break;
            case 7:
                // The point comes from the raycast helper: 5–12 units ahead with a random x
                // offset. The peekaboo uses pool child 0 only when that child is parked at the
                // root.
                if (Vector3.Distance(peekabooPooling.transform.position, peekabooPooling.transform.GetChild(0).transform.position) <= 1f)
                {
                    Debug.Log("Spawn peekaboo ghost");
                    peekabooPooling.transform.GetChild(0).GetComponent<PeekabooBehavior>().Initialize(CalculateSpawningPoint(5f, 12f, true));
                }
                break;
            case 8:
                Debug.Log("Light Flicking");
                // Light flicker passes an empty type because only the "Light Unit" detection path
                // is used, and that path ignores the type string.
                AreaDetection(string.Empty, "Light Unit");
                break;
            case 9:
                Debug.Log("Spawn Interactive");
                initializeAgent(1);
                break;
            case 10:
                Debug.Log("Spawn Floater");
                initializeAgent(4);
                break;
            case 11:
                Debug.Log("Spawn Eploder");
                initializeAgent(5);
                break;
        }

    }

    /// <summary>
    /// The loop stops at the first child parked within 1 unit of the pool root. If none is parked
    /// it simply finishes, and in neither case is anything spawned by the code shown.
    /// </summary>
    private void initializeAgent(int agentType)
    {
        foreach (Transform child in agentPooling.transform)
        {
            if (Vector3.Distance(child.transform.position, agentPooling.transform.position) <= 1f)
            {
                return;
            }
        }
    }

    /// <summary>
    /// The angle is drawn as a float in [0, degreeOfSpawn + 1) and passed to Sin/Cos as radians.
    /// Example: forward (0,0,1), angle 0 and distance 3 give (0,0,2)×3 = (0,0,6), then y is set to
    /// forward.y unscaled and the centre position is added.
    /// </summary>
    private Vector3 CalculateSpawnPoint(Transform center, float degreeOfSpawn, float distance)
    {
        float angle = Random.Range(0, degreeOfSpawn + 1);

        Vector3 newLocation = new Vector3(center.forward.x + Mathf.Sin(angle), 0, center.forward.z + Mathf.Cos(angle));
        newLocation *= distance;
        newLocation.y = center.forward.y;
        newLocation += center.position;

        return newLocation;
    }



    #region Read Agent Data
    /// <summary>
    /// Seven blocks are read in a fixed order. Each block is one ignored label line followed by
    /// four values, for stages 0–3, so the file needs 35 lines in that order. The integer fields
    /// use int.Parse with the current culture, while the float fields use the invariant culture.
    /// </summary>
    private void ReadGeneralAgentData()
    {
        string line;
        // The configure files ship in StreamingAssets, which a built player keeps as it is
        StreamReader reading = new StreamReader(Path.Combine(Application.streamingAssetsPath, "Configure File/General Agent Data.ini"));

        line = reading.ReadLine();
        // Spawn distances per stage.
        for (int i = 0; i < 4; i++)
        {
            generalAgentData[i].spawnDistance = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            generalAgentData[i].initialSearchRadius = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            generalAgentData[i].targetViewOffset = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            // Integer fields such as this one fail to parse if the line holds a decimal point.
            generalAgentData[i].NoObstructionChance = int.Parse(reading.ReadLine());
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            generalAgentData[i].SpawnDuration = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            generalAgentData[i].TriggerTimes = int.Parse(reading.ReadLine());
        }
        
        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            // These are the values HeatChecking passes to the buildUpScript stage methods.
            generalAgentData[i].InitialChainChance = int.Parse(reading.ReadLine());
        }
        reading.Close();
    }

    /// <summary>
    /// Six files are read in turn, one per agentData row 0–5. Each file follows the
    /// header-then-four-values block layout. Physics and Exploder have three blocks (severity,
    /// size, velocity), and the other four files add duration as their second block. The block
    /// order in each file must match the read order below.
    /// </summary>
    private void ReadMultipleAgentData()
    {
        string line;


        #region Agent Value
        StreamReader reading = new StreamReader(Path.Combine(Application.streamingAssetsPath, "Configure File/Physics Agent.ini"));

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[0][i].effectSeverity = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }


        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[0][i].size = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[0][i].velocity = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }
        reading.Close();
        #endregion

        #region Interactive Agent Value
        // Row 1 is the one SpawnAgent reaches through case 9.
        reading = new StreamReader(Path.Combine(Application.streamingAssetsPath, "Configure File/Interactive Agent.ini"));

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[1][i].effectSeverity = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[1][i].effectDuration = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[1][i].size = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[1][i].velocity = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }
        reading.Close();
        #endregion

        #region Shaker Agent Value
        reading = new StreamReader(Path.Combine(Application.streamingAssetsPath, "Configure File/Shaker Agent.ini"));

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[2][i].effectSeverity = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[2][i].effectDuration = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[2][i].size = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[2][i].velocity = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }
        reading.Close();
        #endregion

        #region Area Shaker Agent Value
        reading = new StreamReader(Path.Combine(Application.streamingAssetsPath, "Configure File/Area Shaker Agent.ini"));

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[3][i].effectSeverity = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[3][i].effectDuration = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[3][i].size = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[3][i].velocity = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }
        reading.Close();
        #endregion

        #region Floater Agent Value
        reading = new StreamReader(Path.Combine(Application.streamingAssetsPath, "Configure File/Floater.ini"));

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[4][i].effectSeverity = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[4][i].effectDuration = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[4][i].size = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[4][i].velocity = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }
        reading.Close();
        #endregion

        #region Exploder Agent Value
        reading = new StreamReader(Path.Combine(Application.streamingAssetsPath, "Configure File/Exploder Agent.ini"));

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[5][i].effectSeverity = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[5][i].size = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }

        line = reading.ReadLine();
        for (int i = 0; i < 4; i++)
        {
            agentData[5][i].velocity = float.Parse(reading.ReadLine(), CultureInfo.InvariantCulture);
        }
        reading.Close();
        #endregion
    }
    #endregion

    #region Returning spawn point calculation
    /// <summary>
    /// Random.Range(1, 3) yields 1 or 2. On a 2, with spawnFrontOnly false, the z of forward is
    /// negated, mirroring the point front-to-back along z. The offset vector is not renormalised,
    /// so the actual distance grows with the offset. Example: forward (0,0,1), offset 0.5 and
    /// distance 4 give (2,0,4) added to the player position. Integer Random.Range excludes
    /// maxSpawnDistanceFromPlayer.
    /// </summary>
    private Vector3 CalculateSpawningPoint(bool spawnFrontOnly, bool spawnWithDifferentDirection)
    {
        int tempDecider1 = Random.Range(1, 3);

        Vector3 temp = new Vector3();

        float degreeOfSpawning = 0;

        if (spawnWithDifferentDirection)
        {
            degreeOfSpawning = Random.Range(-fieldOfSpawn, fieldOfSpawn);
        }

        if (tempDecider1 == 1 || spawnFrontOnly)
        {
            temp = new Vector3(playerObject.transform.forward.x + degreeOfSpawning, playerObject.transform.forward.y, playerObject.transform.forward.z);
        }
        else if (tempDecider1 == 2)
        {
            temp = new Vector3(playerObject.transform.forward.x + degreeOfSpawning, playerObject.transform.forward.y, -playerObject.transform.forward.z);
        }
        temp *= Random.Range(minSpawnDistanceFromPlayer, maxSpawnDistanceFromPlayer);

        temp = playerObject.transform.position + temp;

        return temp;
    }

    /// <summary>
    /// Same direction rules as the overload above, but the distance is the fixed spawnDistance
    /// instead of a random one.
    /// </summary>
    private Vector3 CalculateSpawningPoint(bool spawnFrontOnly, int spawnDistance, bool spawnWithDifferentDirection)
    {
        int tempDecider1 = Random.Range(1, 3);

        Vector3 temp = new Vector3();

        float degreeOfSpawning = 0;

        if (spawnWithDifferentDirection)
        {
            degreeOfSpawning = Random.Range(-fieldOfSpawn, fieldOfSpawn);
        }

        if (tempDecider1 == 1 || spawnFrontOnly)
        {
            temp = new Vector3(playerObject.transform.forward.x + degreeOfSpawning, playerObject.transform.forward.y, playerObject.transform.forward.z);
        }
        else if (tempDecider1 == 2)
        {
            temp = new Vector3(playerObject.transform.forward.x + degreeOfSpawning, playerObject.transform.forward.y, -playerObject.transform.forward.z);
        }
        temp *= spawnDistance;

        temp = playerObject.transform.position + temp;

        return temp;
    }

    /// <summary>
    /// The ray follows the unshifted forward direction even when the returned point uses an x
    /// offset. A hit in [min, max) uses the hit distance, a hit closer than min uses min, and no
    /// hit uses max. Example with 5/12: a wall at 3 gives 5, a wall at 8 gives 8, and open space
    /// gives 12.
    /// </summary>
    private Vector3 CalculateSpawningPoint(float minDistance, float maxDistance, bool spawnWithDifferentDirection)
    {
        Vector3 temp = new Vector3();

        float degreeOfSpawning = 0;

        if (spawnWithDifferentDirection)
        {
            degreeOfSpawning = Random.Range(-fieldOfSpawn, fieldOfSpawn);
        }

        float tmpScaler = 0;

        temp = new Vector3(playerObject.transform.forward.x + degreeOfSpawning, playerObject.transform.forward.y, playerObject.transform.forward.z);
        Ray ray = new Ray(playerObject.transform.position, playerObject.transform.forward);
        RaycastHit hitInfo;

        if (Physics.Raycast(ray, out hitInfo, maxDistance))
        {
            if (Vector3.Distance(hitInfo.point, playerObject.transform.position) < maxDistance && Vector3.Distance(hitInfo.point, playerObject.transform.position) >= minDistance)
            {
                tmpScaler = Vector3.Distance(hitInfo.point, playerObject.transform.position);
            }
            else
            {
                tmpScaler = minDistance;
            }
        }
        else
        {
            tmpScaler = maxDistance;
        }

        temp *= tmpScaler;

        temp = playerObject.transform.position + temp;

        return temp;
    }
    #endregion

    #region Agent Behavior Method
    /// <summary>
    /// A disabled trigger sphere and a disabled detectionScript are added to the player on first
    /// use. After that, the script's enabled flag works as a busy flag: a call made while a
    /// detection coroutine is still running finds it enabled and does nothing. The coroutines are
    /// started by name, so the method names must stay equal to these strings.
    /// </summary>
    private void AreaDetection(string type, string detectionType)
    {
        if (!playerObject.GetComponent<SphereCollider>())
        {
            SphereCollider collider = playerObject.AddComponent<SphereCollider>();
            collider.radius = radiusOfCollider;
            collider.isTrigger = true;
            collider.enabled = false;
        }

        if (!playerObject.GetComponent<detectionScript>())
        {
            playerObject.AddComponent<detectionScript>();
            playerObject.GetComponent<detectionScript>().enabled = false;
        }

        if (!playerObject.GetComponent<detectionScript>().enabled)
        {
            // The detection type is set before the collider and script are turned on, so it is in
            // place before any trigger contacts begin.
            playerObject.GetComponent<detectionScript>().DetectType(detectionType);

            playerObject.GetComponent<SphereCollider>().enabled = true;
            playerObject.GetComponent<detectionScript>().enabled = true;

            if (detectionType == "ghostInteractAble")
            {
                StartCoroutine("DetectAndShakeNearbyObject", type);
            }
            else if (detectionType == "Light Unit")
            {
                StartCoroutine("LightFlickingBehavior");
            }
        }
    }

    /// <summary>
    /// The 0.25 s wait gives the trigger sphere time to collect nearby objects. "single" shakes
    /// only the nearest object and "AOE" shakes every collected one; any other type string shakes
    /// nothing. Both paths still clear the list and disable the collider and script, which frees
    /// AreaDetection for its next call.
    /// </summary>
    private IEnumerator DetectAndShakeNearbyObject(string type)
    {
        yield return new WaitForSeconds(0.25f);
        detectionScript DS = playerObject.GetComponent<detectionScript>();
        if (DS.NearestObject() != null)
        {
            if (type == "single")
            {
                DS.NearestObject().AddComponent<ShakingObject>();
                DS.NearestObject().GetComponent<ShakingObject>().shakingSound = shakingSound;
            }
            else if (type == "AOE")
            {
                foreach (GameObject obj in DS.nearbyObject)
                {
                    obj.AddComponent<ShakingObject>();
                    obj.GetComponent<ShakingObject>().shakingSound = shakingSound;
                }
            }
        }
        DS.nearbyObject.Clear();
        playerObject.GetComponent<SphereCollider>().enabled = false;
        playerObject.GetComponent<detectionScript>().enabled = false;
    }

    /// <summary>
    /// When anything was collected, the farthest object flickers; when the list is empty,
    /// BS.FalseAlarm runs instead. The cleanup afterwards mirrors the shaking coroutine, so a later
    /// AreaDetection call can start again.
    /// </summary>
    private IEnumerator LightFlickingBehavior()
    {
        yield return new WaitForSeconds(0.25f);
        detectionScript DS = playerObject.GetComponent<detectionScript>();
        if (DS.nearbyObject.Count != 0)
        {
            DS.FarestObject().GetComponent<FlickingLightEffect>().StartFlicking();
        }
        else
        {
            BS.FalseAlarm();
        }
        DS.nearbyObject.Clear();
        playerObject.GetComponent<SphereCollider>().enabled = false;
        playerObject.GetComponent<detectionScript>().enabled = false;
    }
    #endregion
}
