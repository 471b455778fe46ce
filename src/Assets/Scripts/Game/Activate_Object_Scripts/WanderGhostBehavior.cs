/*
 * Drives a pooled wandering ghost that is spawned in front of the player and glides its ghost
 * child from a fixed starting pose toward a target in FixedUpdate. While moving, it raises the
 * director's heat and drains the player's bravery. Coming within 1 unit of the target, or Dead,
 * ends it. EndOfTask raises the optional false alarm, starts the particle's delayed hide,
 * deactivates the object and returns it to the pool through KeepObject.
 */
using UnityEngine;

[AddComponentMenu("Project/Spirit/Wandering Spirit/Wandering Spirit Script")]
public class WanderGhostBehavior : MonoBehaviour
{
    [Header("Fill in this area if object drag to scene manually")]
    public Transform pool;

    [Header("Wander Ghost Details")]
    public Transform ghostObject;
    public Transform startingPosition;
    public Transform targetPosition;
    [SerializeField]
    private AudioSource ghostObjectAudioSource;
    [Tooltip("The moving speed of the object")]
    public float movingSpeed;
    [Range(0, 100)]
    [Space(3)]
    public float chanceToCauseFloatEffect = 20;

    [Space(3)]
    [Tooltip("This value will add extra value on the Heat over time")]
    public float heatIncreaseSpeed = 2;

    [Header("Wander Ghost Particle")]
    [SerializeField]
    private WanderGhostParticleScript wanderGhostParticle;

    public enum WanderGhostState
    {
        None = 0,
        IDLE = 1,
        Move = 2
    }

    private bool callFalseAlarm = false;

    /// <summary>
    /// Looked up from pool in Start, so pool must be set before the first Start, either in the
    /// inspector or by the pool right after instantiating.
    /// </summary>
    private WanderGhostPoolScript poolScript;
    private WanderGhostState wanderGhostState;

    void Start()
    {
        poolScript = pool.GetComponent<WanderGhostPoolScript>();
    }

    public void Initialize(Vector3 spawningPosition, bool callFalseAlarm)
    {
        this.transform.position = spawningPosition;
        this.transform.rotation = GameManager.playerObject.transform.rotation;
        // Adds 0.5 to the local Y, half a unit up in the parent's space, after the world
        // placement.
        this.transform.localPosition += new Vector3(0, 0.5f, 0);

        wanderGhostParticle.ActiveWonderGhostParticle();
        //audio player
        ghostObjectAudioSource.Play();

        //start position is fix, the position set on the editor mode
        ghostObject.localPosition = startingPosition.localPosition;
        ghostObject.localRotation = startingPosition.localRotation;
        wanderGhostState = WanderGhostState.Move;

        this.callFalseAlarm = callFalseAlarm;
    }

    public void EndOfTask()
    {
        this.transform.localPosition = Vector3.zero;
        wanderGhostState = WanderGhostState.None;

        if (callFalseAlarm)
        {
            DirectorSystemScript.directorSystem.BS.FalseAlarm();
        }

        wanderGhostParticle.ReadyToDestroy();
        
        this.gameObject.SetActive(false);
        poolScript.KeepObject(this.gameObject);
    }

    void FixedUpdate()
    {

        switch (wanderGhostState)
        {
            case WanderGhostState.None:
                {

                }
                break;
            case WanderGhostState.IDLE:
                {

                }
                break;
            case WanderGhostState.Move:
                {
                    // Only Move has work; None and IDLE leave the ghost still.
                    MoveBehaviour();
                }
                break;
        }
    }

    private void MoveBehaviour()
    {
        // The heading is recomputed every step, so the ghost keeps aiming at the target even if
        // the target moves.
        Vector3 dir = targetPosition.position - ghostObject.transform.position;
        Vector3 dirNormalized = dir.normalized;

        // Speed is per second because of Time.deltaTime, so movingSpeed 2 covers 2 units per
        // second. Heat likewise climbs by heatIncreaseSpeed per second; for example, 2 adds 6
        // after 3 seconds.
        ghostObject.transform.Translate(dirNormalized * movingSpeed * Time.deltaTime, Space.World);

        //reduce the power of AI
        DirectorSystemScript.directorSystem.currentHeat += heatIncreaseSpeed * Time.deltaTime;

        //reduce bravery
        GameManager.playerSS.AddBravery(-0.5f * Time.deltaTime);

        //quit the state if reach the destination
        if (Vector3.Distance(ghostObject.position, targetPosition.position) <= 1)
        {
            EndOfTask();
        }
    }


    void Dead()
    {
        // The dead particle is spawned at this object's renderer bounds centre before EndOfTask
        // deactivates the object.
        DeadParticlePoolScript.instance.SpawnDeadParticle(this.GetComponent<Renderer>().bounds.center);
        EndOfTask();
    }

    void OnEnable()
    {
    }

}
