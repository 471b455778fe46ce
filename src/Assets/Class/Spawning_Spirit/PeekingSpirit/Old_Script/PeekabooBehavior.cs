using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// State machine. The spirit walks into the player's view, picks the nearest interactable, waits
/// until the player looks at it, heads there, then goes to the nearest wall and moves on until it
/// ends.
/// </summary>
[AddComponentMenu("Project/Spirit/Peeking Spirit/Old Script/Peekaboo Behaviour")]
public class PeekabooBehavior : MonoBehaviour {
	
    [HeaderAttribute("Peekaboo Behavior details")]  
    public GameObject playerObject;
    [Space(3.0f)]
    public GameObject deadParticlePool;
    [Range(1f,100f)]
    public float speed;                                 //how fast the monster chase the player
    public float percentageOfIncrementSpeed;            // increment in percentage
    public float viewDistance;                          //how long will the raycast going to shoot

    [Space(10.0f)]
    public bool useCustomGameObject;
    public GameObject targetObject;

    [Space(10.0f)]
    public Vector3 playerTargetSightPoint;              //the point of where the monster will spawn
    public Transform pointofInterest;                   //For special scenario to make sure it will always detect the player

    [HeaderAttribute("Object pooling detail")]
    public Transform pool;

    [Space(10.0f)]
    public float timeBeforExpire;
    public float timeBeforeIncreaseSpeed;

    //privates
    NavMeshAgent navMeshAgent;
    bool isDetectedPlayer;
    float timeCounterForExpire;
    float timeCounterForDetected;
    float timeCounterForStillLooking;

    bool isAddedSpeed;

    List<GameObject> objectList = new List<GameObject>();
    List<GameObject> wallObject = new List<GameObject>();

    //CONST
    const int state_onStarting = 0;
    const int state_FindingTheCandle = 1;
    const int state_killerBraveryRaycasting = 2;
    const int state_InKiller = 3;
    const int state_holdInWall = 4;
    const int state_Observing = 5;

    DirectorSystemScript DSS;
    BuildUpManagement BUS;

    /// <summary>
    /// -1 means idle. Update still runs the view raycast and heat checks in this state.
    /// </summary>
    int processState = -1;

    void Awake()
    {
        // A "Director"-tagged object carrying both components must exist when Awake runs.
        DSS = GameObject.FindWithTag("Director").GetComponent<DirectorSystemScript>();
        BUS = GameObject.FindWithTag("Director").GetComponent<BuildUpManagement>();

        navMeshAgent = GetComponent<NavMeshAgent>();
        // Acceleration is set equal to speed, so the agent reaches full speed in about one second.
        navMeshAgent.acceleration = navMeshAgent.speed = speed;

        if (!useCustomGameObject)
        {
            // Interactables are gathered once. Objects tagged later are never considered.
            GameObject[] interactObjects = GameObject.FindGameObjectsWithTag("ghostInteractAble");
            foreach (GameObject interactObject in interactObjects)
            {
                objectList.Add(interactObject);
            }
        }

        // ProcessThree reads wallObject[0], so at least one "wall"-tagged object must exist.
        GameObject[] wallObjects = GameObject.FindGameObjectsWithTag("wall");

        foreach(GameObject wall in wallObjects)
        {
            wallObject.Add(wall);
        }
    }

    public void Initialize(Vector3 targetPosition)
    {
        playerTargetSightPoint = targetPosition;
        transform.position = targetPosition;
        // The spirit starts 10 units past the target along the player's facing and walks back to
        // the target.
        transform.position += playerObject.transform.forward * 10;

        navMeshAgent.enabled = true;	

        navMeshAgent.destination = targetPosition;
        GetComponent<MeshRenderer>().enabled = true;

        processState = state_onStarting;
    }

    /// <summary>
    /// Clears every counter and the speed boost so a reused spirit starts fresh. Deactivation comes
    /// last.
    /// </summary>
    void EndOfTask()
    {
        processState = -1;

        transform.position = pool.transform.position;
        navMeshAgent.enabled = false;
        timeCounterForDetected = 0;
        timeCounterForExpire = 0;
        timeCounterForStillLooking = 0;
        isAddedSpeed = false;
        navMeshAgent.acceleration = navMeshAgent.speed = speed;

        BUS.FalseAlarm();

        gameObject.SetActive(false);
    }

    //Peekaboo process start here
    void Update()
    {
        //managing the state of the Peekaboo
        switch (processState)
        {
            case state_onStarting: ProcessZero(); break; //Spawned in player sight
            case state_FindingTheCandle: ProcessOne(); break;
            case state_killerBraveryRaycasting: ProcessTwo(); break;
            case state_InKiller: ProcessThree(); break;
            case state_holdInWall: ProcessFour(); break;
            case state_Observing: ProcessFive(); break;
            default: break;
        }

        //if the monster is in the player sight
        if (RayCastFromPlayer())
        {//Deduct more bravery
            // Costs 5 bravery per second whenever the player looks straight at the spirit, in any
            // state.
            playerObject.GetComponent<PlayerStatusScript>().AddBravery(-5f *Time.deltaTime);
        }

        // Within 3 units, adds 2 heat per second.
        if (Vector3.Distance(transform.position, playerObject.transform.position) <= 3.0f)
        {
            DSS.currentHeat += 2.0f * Time.deltaTime;
        }
    }

    //To make the monster move to the player sight
    void ProcessZero()
    {
        if (navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance)
        {
            processState = state_FindingTheCandle;
        }
    }

    //To pick the object to be point of interest
    void ProcessOne()
    {
        if (useCustomGameObject)
        {
            pointofInterest = targetObject.transform;
        }
        else
        {
            if (objectList.Count != 0)
            {
                float distance = Vector3.Distance(objectList[0].transform.position, gameObject.transform.position);
                GameObject tempObject = objectList[0];

                // Straight-line distance is used. The strict comparison keeps the earlier object
                // on a tie.
                for (int i = 1; i < objectList.Count; i++)
                {
                    if (distance > Vector3.Distance(objectList[i].transform.position, gameObject.transform.position))
                    {
                        distance = Vector3.Distance(objectList[i].transform.position, gameObject.transform.position);
                        tempObject = objectList[i];
                    }
                }

                pointofInterest = tempObject.transform;
            }
            else
                EndOfTask();
        }

        processState = state_killerBraveryRaycasting;
    }

    //Raycast on player bravery to see if the monster can see the player
    void ProcessTwo()
    {
        DoRayCastFromPlayer();

        //if player detected for specific time
        if (isDetectedPlayer && timeCounterForDetected >= 0.5f)
        {
            navMeshAgent.destination = pointofInterest.transform.position;
            processState = state_InKiller;
        }
        else if (isDetectedPlayer && timeCounterForDetected <= 0.5f)
        {
            timeCounterForDetected += Time.deltaTime;
            timeCounterForExpire = 0;
        } //if player not detected for specific time and end of justice
        else if (!isDetectedPlayer && timeCounterForExpire >= timeBeforExpire)
        {
            EndOfTask();
        }
        else if (!isDetectedPlayer && timeCounterForExpire <= timeBeforExpire)
        {
            timeCounterForExpire += Time.deltaTime;
            // Any frame without a look restarts the 0.5 second count.
            timeCounterForDetected = 0;
        }
    }

    //keep going to the point of interest
    void ProcessThree()
    {
        DoRayCastFromPlayer();

        //reset the increase speed if player facing it for specific time
        if (!isAddedSpeed)
        {
            //if player is detected and facing it for certain amount of time, increase the speed and change back the variable to true
            if (isDetectedPlayer && timeCounterForStillLooking >= timeBeforeIncreaseSpeed)
            {
                // Example: a speed of 10 with 20 percent gives 12. The boost applies once until
                // EndOfTask clears isAddedSpeed.
                float speedIncrease = (speed * percentageOfIncrementSpeed) / 100;
                navMeshAgent.acceleration = navMeshAgent.speed = speed + speedIncrease;

                isAddedSpeed = true;
            }
            else if (isDetectedPlayer && timeCounterForStillLooking <= timeBeforeIncreaseSpeed)
            {
                timeCounterForStillLooking += Time.deltaTime;
            }
            else
            {
                // Looking away restarts the look timer.
                timeCounterForStillLooking = 0;
            }
        }

        //when the monster reach near the player then go find the wall
        if (Vector3.Distance(transform.position, pointofInterest.position) <= 3.0f)
        {
            float distance = Vector3.Distance(transform.position, wallObject[0].transform.position);
            GameObject tempWall = wallObject[0];

            for (int i = 1; i < wallObject.Count; i++)
            {
                // The >= comparison lets a later wall win a tie.
                if (distance >= Vector3.Distance(transform.position, wallObject[i].transform.position))
                {
                    distance = Vector3.Distance(transform.position, wallObject[i].transform.position);
                    tempWall = wallObject[i];
                }
            }

            navMeshAgent.destination = tempWall.transform.position;

            processState = state_holdInWall;
        }
    }

    //going to the wall
    void ProcessFour()
    {
        //Continue to move to the special wall 
        if (Vector3.Distance(transform.position, navMeshAgent.destination) <= 1)
        {
            // The agent is switched off so ProcessFive can move the spirit by Translate.
            navMeshAgent.enabled = false;
            processState = state_Observing;
        }
    }

    //Move in random direction until the monster take over the player
    void ProcessFive()
    {
        // Keeps walking forward while within 2 units of the last destination. Once it is past
        // that, the task ends.
        if (Vector3.Distance(transform.position, navMeshAgent.destination) <= 2.0f)
        {
            transform.Translate(transform.forward * navMeshAgent.speed * Time.deltaTime, Space.World);
        }
        else
        {
                EndOfTask();
        }
    }

    void DoRayCastFromPlayer()
    {
        Ray ray = new Ray(playerObject.transform.position, playerObject.transform.forward);
        RaycastHit hit;
        // Only colliders on layer 8 are hit. Other layers neither count nor block the ray.
        int layerMask = 1 << 8;

        if(Physics.Raycast(ray, out hit, viewDistance, layerMask))
        {
            // Only a collider on this same GameObject counts, not one on a child.
            if(hit.collider.gameObject.GetInstanceID() == gameObject.GetInstanceID())
            {
                isDetectedPlayer = true;
            }
            else
            {
                isDetectedPlayer = false;
            }
        }
        else
        {
            isDetectedPlayer = false;
        }
    }

    /// <summary>
    /// Same test as DoRayCastFromPlayer, but it returns the result and leaves isDetectedPlayer
    /// untouched.
    /// </summary>
    bool RayCastFromPlayer()
    {
        Ray ray = new Ray(playerObject.transform.position, playerObject.transform.forward);
        RaycastHit hit;
        int layerMask = 1 << 8;

        if (Physics.Raycast(ray, out hit, viewDistance, layerMask))
        {
            if (hit.collider.gameObject.GetInstanceID() == gameObject.GetInstanceID())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
            return false;
    }
    //End of the Peekaboo

    void OnTriggerEnter(Collider colli)
    {
        if(colli.gameObject.GetComponent<AssetTag>() && colli.gameObject.GetComponent<AssetTag>().isInteractObject)
        {
            // SendMessage with default options logs an error if nothing on the object receives
            // SpiritPassing.
            colli.gameObject.SendMessage("SpiritPassing");
        }

        if(colli.gameObject.tag == "Candle")
        {
            colli.gameObject.GetComponent<CandlesBehaviour>().OffFire();
        }
    }

    /// <summary>
    /// Rewards the player and spawns the particle at the renderer's bounds centre. EndOfTask is
    /// called last because it deactivates the object.
    /// </summary>
    void Observing(float braveryValue)
    {
        //Give the player some bravery
        playerObject.GetComponent<PlayerStatusScript>().AddBravery(braveryValue);

        //reset the the object
        GetComponent<ObservingInterface>().Reset();

        //Particle
        deadParticlePool.GetComponent<DeadParticlePoolScript>().SpawnDeadParticle(GetComponent<Renderer>().bounds.center);

        //Offset the Peekaboo
        EndOfTask();
    }

}
