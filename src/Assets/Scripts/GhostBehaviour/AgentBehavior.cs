/*
 * Drives a pooled ghost through a step machine in Update. Step 1 grows the search in stages by
 * enabling larger sphere triggers. Step 2 picks the nearest collected object. Step 3 steers toward
 * it, and what happens on contact depends on a randomly rolled ghost type: one-time, timed or
 * respawning. Trigger entries fill collidedObjectList and a collision with the target sets
 * isTouchDesireObject. EndOfTask freezes the ghost, disables the component, parks it at the
 * pooling object and reports a false alarm. Initialize resets the state for reuse.
 */
using UnityEngine;

public class AgentBehavior : MonoBehaviour
{
    public bool readConfig;

    
    [Header("Agent Details")]
	public float movementSpeed;
    public float timeBeforeDestory;

    public GameObject agentPooling;

	public buildUpScript BUS;

    [Header("Duration Ghost Details")]
    public float lifeDuration;
	private float timeCounterBeforeEndDuration;


	[Header("Recycle Ghost details")]
    public GameObject playerObject;
    /// <summary>
    /// These are percent chances indexed by respawnCounter 0 to 2, so the list needs at least three
    /// entries.
    /// </summary>
    public System.Collections.Generic.List<float> chanceToRespawnFix = new System.Collections.Generic.List<float>();
    private int respawnCounter;
    private float timeCounterBeforeRespawn;
    private bool isRespawn;


    
    /// <summary>
    /// The staged search uses indices 1 to 3, so the object needs at least four SphereColliders.
    /// Index 0 is never toggled here.
    /// </summary>
    private SphereCollider[] SC;

    private int ghostType; // 1 = one time, 2 = duration, 3 = recycle

    /// <summary>
    /// processStep is 1 for search, 2 for select and 3 for move. It becomes -1 after EndOfTask,
    /// where no branch matches. currentStep runs through search stages 1 to 4, and 0 means
    /// something was found.
    /// </summary>
    private int processStep = 1;
    private int currentStep = 1;
    [System.Serializable]
    public class AgentDetail
    {
        float mass;
        float size;
        float velocity;
        float spawnDistance;
        float searchArea;
        float spawnViewOffset;
        float NoObstructionChance;
        float SpawnDuration;
        float TriggerTimes;
        float initialChainChances;
    }

    AgentDetail[] agentDetail = new AgentDetail[4];
    
	 

    private System.Collections.Generic.List<GameObject> collidedObjectList = new System.Collections.Generic.List<GameObject>();
    private GameObject targetObject;

    private float distance;
    
    private bool isTouchDesireObject;
	
	private float smallCounter;
	// Use this for initialization
	void Start ()
	{
		BUS = GameObject.Find("Agent Controller").GetComponent<buildUpScript>();
        // Ignoring the player's and the walls' colliders lets the ghost pass through them on its
        // way to the target.
        Physics.IgnoreCollision(playerObject.GetComponent<Collider>(), GetComponent<Collider>());
        GameObject[] wall = GameObject.FindGameObjectsWithTag("wall");
        foreach (GameObject load in wall)
        {
            Physics.IgnoreCollision(load.GetComponent<Collider>(), GetComponent<Collider>());
        }
            
                
        // The integer Range excludes its upper bound, so this yields 1, 2 or 3.
        ghostType = UnityEngine.Random.Range(1, 4);
		SC = GetComponents<SphereCollider>();
    }

	/// <summary>
	/// This resets every per-run counter and flag, and it undoes EndOfTask by making the body
	/// dynamic again and re-enabling the component and the audio. The ghost type is rolled again
	/// for each use.
	/// </summary>
	public void Initialize(Vector3 startingPosition)
	{
		
		transform.position = startingPosition;
		
		ghostType = UnityEngine.Random.Range(1, 4);
		respawnCounter = 0;
		isRespawn = false;
		timeCounterBeforeRespawn = 0f;
		timeCounterBeforeEndDuration = 0f;
		isTouchDesireObject = false;
		processStep = 1;
		currentStep = 1;
		collidedObjectList.Clear();
		smallCounter = 0f;
		
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<AgentBehavior>().enabled = true;
		GetComponent<AudioSource>().enabled = true;
		GetComponent<AudioSource>().Stop();
	}
	
    private void EndOfTask()
    {
        // With -1, Update skips every branch even if the component is enabled again before
        // Initialize runs.
        processStep = -1;
        GetComponent<AudioSource>().Stop();
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<AgentBehavior>().enabled = false;
        GetComponent<AudioSource>().enabled = false;
        transform.position = agentPooling.transform.position;
        transform.rotation = agentPooling.transform.rotation;
        BUS.FalseAlarm();
    }
    
    // Update is called once per frame
    void Update()
    {
        if (processStep == 1)
        {
            objectFinding();

        }
        else if (processStep == 2)
        {
            // The nearest object is chosen with >=, so on ties the later entry wins. For example,
            // distances 3, 5 and 3 select the third object. Step 2 is reached only after a stage
            // found at least one object, so index 0 exists.
            if (collidedObjectList.Count > 1)
            {
                for (int i = 0; i < collidedObjectList.Count; i++)
                {
                    if (i == 0)
                    {
                        distance = Vector3.Distance(transform.position, collidedObjectList[i].transform.position);
                        targetObject = collidedObjectList[i];
                    }
                    else
                    {
                        if (distance >= Vector3.Distance(transform.position, collidedObjectList[i].transform.position))
                        {
                            distance = Vector3.Distance(transform.position, collidedObjectList[i].transform.position);
                            targetObject = collidedObjectList[i];
                        }
                    }
                }
            }
            else
            {
                targetObject = collidedObjectList[0];
            }

            Debug.Log("Target Object name: " + targetObject.name);
            processStep = 3;
        }
        else if (processStep == 3)
        {
            //Moving are all different.

            switch (ghostType)
            {
                case 1:
                    OneTimeAgent();
                    break;
                case 2:
                    DurationAgent();
                    break;
                case 3:
                    RecycleAgent();
                    break;

            }

        }






    }

    void OneTimeAgent()
    {
        if (isTouchDesireObject == true)
        {

            // A one-time ghost ends on its first touch of the target.
            EndOfTask();
            return; // pooled: it moves no more

        }
        MovingAgent();

    }

    void DurationAgent()
    {
        if (isTouchDesireObject == true)
        {
            // After the touch, the ghost keeps steering until lifeDuration seconds have built up.
            // For example, with lifeDuration 3 it stops after about 3 seconds of contact time.
            if (timeCounterBeforeEndDuration >= lifeDuration)
            {
                EndOfTask();
                return;
            }
            else
            {
                timeCounterBeforeEndDuration += Time.deltaTime;
            }

        }
        MovingAgent();

    }

    void RecycleAgent()
    {
        if (isTouchDesireObject == true)
        {
            if (isRespawn == false)
            {
                // A ghost can be rolled for respawn up to three times, for counters 0, 1 and 2. A
                // roll of 0 to 100 at or below the entry respawns it: with chance 60, a roll of 45
                // respawns and a roll of 70 ends. A fourth touch always ends the task.
                if (respawnCounter <= 2)
                {
                    float randomValue = UnityEngine.Random.Range(0f, 100f);
                    if (randomValue <= chanceToRespawnFix[respawnCounter])
                    {
                        isRespawn = true;
                    }
                    else
                    {
                        isTouchDesireObject = false;
                        EndOfTask();
                        return;
                    }
                }
                else
                {
                    isTouchDesireObject = false;
                    EndOfTask();
                    return;
                }
            }
            else
            {
                // After 0.5 s the ghost restarts the whole search at step 1 from its new position.
                // targetObject is kept until step 2 chooses again.
                if (timeCounterBeforeRespawn >= 0.5f)
                {
                    respawnCounter += 1;
                    isRespawn = false;
                    timeCounterBeforeRespawn = 0f;
                    isTouchDesireObject = false;
                    processStep = 1;
                    currentStep = 1;
                    collidedObjectList.Clear();
                    RespawnAgent();
                }
                else
                {
                    timeCounterBeforeRespawn += Time.deltaTime;
                }
            }

        }
        MovingAgent();
    }

    void RespawnAgent()
    {

        // Each horizontal axis gets -1, 0 or 1, and the spacing is between 2 and 6. For example,
        // (1, 0, -1) with spacing 4 gives an offset of (4, player y, -4) from the target. When
        // both axes are 0, there is no horizontal offset.
        Vector3 induceZ = new Vector3(UnityEngine.Random.Range(-1, 2), 0f, UnityEngine.Random.Range(-1, 2));
        int randomObstructSpace = UnityEngine.Random.Range(2, 7);
        transform.position = targetObject.transform.position + new Vector3(induceZ.x * randomObstructSpace, playerObject.transform.position.y, induceZ.z * randomObstructSpace);
    }

    void MovingAgent()
    {
        Vector3 moveToDirection = targetObject.transform.position - transform.position;
        // Slerp at a rate of 5 × deltaTime turns the ghost gradually. Velocity follows the current
        // forward direction, so the path curves toward the target rather than snapping to it.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(moveToDirection), 5.0f * Time.deltaTime);
        GetComponent<Rigidbody>().velocity = transform.forward * movementSpeed;

    }


    /// <summary>
    /// Stages 1 to 3 each enable SC[stage] and wait 0.25 s. If anything was collected, currentStep
    /// becomes 0 and the default branch moves on to step 2. If stage 4 is reached with an empty
    /// list, the task ends.
    /// </summary>
    void objectFinding()
    {
        switch (currentStep)
        {
            case 1:
                if (SC[currentStep].enabled != true)
                {
                    SC[currentStep].enabled = true;
                }
                ObjectFoundDetermination(2);
                break;
            case 2:
                if (SC[currentStep].enabled != true)
                {
                    SC[currentStep].enabled = false;
                    SC[currentStep].enabled = true;
                }
                ObjectFoundDetermination(3);
                break;
            case 3:
                if (SC[currentStep].enabled != true)
                {
                    SC[currentStep].enabled = false;
                    SC[currentStep].enabled = true;
                }
                ObjectFoundDetermination(4);
                break;
            case 4:
                EndOfTask();
                break;
            default:
                processStep = 2;
                break;
        }

    }

    void ObjectFoundDetermination(int nextStep)
    {
        // Each stage samples for 0.25 s, which is about 15 frames at 60 fps.
        if (smallCounter >= 0.25)
        {
            if (collidedObjectList.Count != 0)
            {
                SC[currentStep].enabled = false;
                currentStep = 0;
                smallCounter = 0f;
            }
            else
            {
                currentStep = nextStep;
                smallCounter = 0f;
            }
        }
        else
        {
            smallCounter += Time.deltaTime;
        }
    }



    void OnTriggerEnter(Collider colli)
    {
        // Only these two tags are gathered. An object that enters again is added again.
        if (colli.gameObject.tag == "ghostInteractAble" || colli.gameObject.tag == "Light Unit")
        {
            collidedObjectList.Add(colli.gameObject);

        }

    }

    void OnCollisionEnter(Collision colli)
    {
        if (processStep == 3)
        {
            // Matching is by name, so any object that shares the target's name also counts as a
            // touch.
            if (colli.gameObject.name == targetObject.gameObject.name)
            {
                isTouchDesireObject = true;
                
            }
        }
        if (colli.gameObject.tag == "ghostInteractAble")
        {
            if (processStep == 3)
            {
                // The sound plays on every collision with an interactable object while the ghost
                // is moving.
                GetComponent<AudioSource>().Play();
            }
        }

    }
}
