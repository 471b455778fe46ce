/*
 * A hinged door driven by physics. Start routes InteractObjectInterface callbacks here, so while
 * the player holds interact the mouse axes become forces on the door's Rigidbody. During that time
 * player movement is off and the player's mass is adjusted, and release restores both. The
 * component starts disabled and is enabled only while its renderer is visible. When active,
 * FixedUpdate follows the Rigidbody's speed to drive a looping creak and checks for a slam once
 * the body sleeps. A locked door is kinematic and plays a lock sound once per hold, and the close
 * routines turn the door back to its starting rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AssetTag))]
[RequireComponent(typeof(InteractObjectInterface))]
[RequireComponent(typeof(HingeJoint))]
[AddComponentMenu("Project/Asset/Door/Door Interaction Physic")]
public class DoorInteractionPhysicsScript : MonoBehaviour
{
    private Rigidbody rigidBody;

    private HingeJoint hingeJoint;

    private InteractObjectInterface IOI;

    private AudioSource audiosource;

    [Header("Door Sound Scriptable Object")]
    public ScriptableDoorSound doorSound;

    [Header("Lock")]
    public bool _lock;

    public enum ForwardDirection { X, Y, Z }
    [Header("Extra Properties")]
    public bool useOwnForward;
    public ForwardDirection forwardDirection = ForwardDirection.Z;
    public bool invertDirection;
    /// <summary>
    /// Keeps the lock sound to one play per interact hold. It is cleared when the hold ends.
    /// </summary>
    bool lockSoundPlayed;

    [Header("Starting Rotation Data")]
    public bool modifedStartRotation;
    /// <summary>
    /// Used as the closed rotation only when modifedStartRotation is set. Otherwise Start takes the
    /// door's local rotation.
    /// </summary>
    public Quaternion originalStartRot = new Quaternion(0, 0, 0, 1);
    Quaternion startingQuaternion;



    /// <summary>
    /// Speeds from the current and the previous awake physics step. DoorSlamCheck compares the drop
    /// between them.
    /// </summary>
    float doorMagnitudeSpeed;
    float lastDoorMagnutudeSpeed;
    private float forceToOpen = 5f;
    /// <summary>
    /// True while the looping creak is stopped, so OpenSound starts it only once per movement.
    /// </summary>
    bool soundStop = true;

    [Header("Player Mass Control")]
    public float mass_MainGame_PlayerMassReduce = 39.5f;
    public float mass_Prolog_PlayerMassReduce = 29.5f;


    void Awake()
    {
        rigidBody = GetComponent<Rigidbody>();

        hingeJoint = GetComponent<HingeJoint>();

        IOI = GetComponent<InteractObjectInterface>();

        // The audio source is created at runtime and configured in Start.
        audiosource = gameObject.AddComponent<AudioSource>();
    }

    void Start()
    {
        // The chained assignment sets both flags to true.
        IOI.useDelegateOnly = IOI.CallInteractFunctionWhenInteract = true;

        IOI.interactDelegate = new InteractObjectInterface.InteractDelegate(InteractFunction);
        IOI.releaseInteractDelegate = new InteractObjectInterface.InteractDelegate(ReleaseFunction);

        // A 3D loop with linear falloff to 10 units. It stays disabled at volume 0 until the door
        // moves.
        audiosource.clip = doorSound.doorOpenSound; audiosource.spatialBlend = 1; audiosource.bypassReverbZones = audiosource.playOnAwake = false;
        audiosource.loop = true; audiosource.volume = 0;
        audiosource.maxDistance = 10f; audiosource.rolloffMode = AudioRolloffMode.Linear;
        audiosource.Stop(); audiosource.enabled = false;

        if (!modifedStartRotation)
        {
            startingQuaternion = transform.localRotation;
        }
        else
        {
            startingQuaternion = originalStartRot;
        }

        // Disabled until the renderer becomes visible, so physics checks run only while the door
        // is on screen.
        this.enabled = false;
    }

    void FixedUpdate()
    {
        DoorPhysicsChecking();
    }

    void DoorPhysicsChecking()
    {
        // While the body is awake, each step samples its speed and feeds the creak volume.
        if (rigidBody.IsSleeping() == false)
        {
            lastDoorMagnutudeSpeed = doorMagnitudeSpeed;
            doorMagnitudeSpeed = rigidBody.velocity.magnitude;

            OpenSound(doorMagnitudeSpeed);
        }

        else if (soundStop == false)
        {
            // This branch runs only on the first sleeping step after movement. It stops the loop
            // and checks for a slam once.
            soundStop = true;

            audiosource.Stop();
            audiosource.enabled = false;

            // For example, awake speeds of 9 and then 0.5 give a drop of 8.5. That is above the
            // default threshold of 8, so the slam clip plays.
            DoorSlamCheck();
        }
    }

    /// <summary>
    /// this funtion will be called while the door is interacted with
    /// </summary>
    public void DoorOpening(float strengthValue_X, float strengthValue_Y)
    {
        Vector3 forward, right;

        if (!useOwnForward)
        {
            // Mouse Y pushes along the player's forward and mouse X along the player's right. A
            // strength of 1 gives 5 units of force on each axis.
            forward = GameManager.playerObject.transform.forward * forceToOpen * strengthValue_X;
            right = GameManager.playerObject.transform.right * forceToOpen * strengthValue_Y;

            forward += right;
            rigidBody.AddForce(forward);

        }

        else
        {
            Vector3 forwardDirectionVector = new Vector3();
            Vector3 yAxisDirection = new Vector3();

            // Maps the chosen axis to a push direction and a sideways direction: X uses right and
            // forward, Y uses up and right, and Z uses forward and right.
            switch (forwardDirection)
            {
                case ForwardDirection.X:
                    forwardDirectionVector = this.transform.right;
                    yAxisDirection = this.transform.forward;
                    break;

                case ForwardDirection.Y:
                    forwardDirectionVector = this.transform.up;
                    yAxisDirection = this.transform.right;
                    break;

                case ForwardDirection.Z:
                    forwardDirectionVector = this.transform.forward;
                    yAxisDirection = this.transform.right;
                    break;
            }


            if (invertDirection)
            {
                forwardDirectionVector *= -1f;
                yAxisDirection *= -1f;
            }



            forward = forwardDirectionVector * forceToOpen * strengthValue_X;
            right = yAxisDirection * forceToOpen * strengthValue_Y;

            forward += right;
            rigidBody.AddForce(forward);
        }
    }

    public void DoorOpeningOnOwnAxis(ForwardDirection fDirection, bool invert_direction, float strength)
    {
        Vector3 forwardVector = new Vector3();
        switch (fDirection)
        {
            case ForwardDirection.X:
                forwardVector = this.transform.right;
                break;

            case ForwardDirection.Y:
                forwardVector = this.transform.up;
                break;

            case ForwardDirection.Z:
                forwardVector = this.transform.forward;
                break;
        }

        if (invert_direction)
            forwardVector *= -1f;

        rigidBody.AddForce(forwardVector * forceToOpen * strength);
    }

    /// <summary>
    /// Forcing player pass the dorr by open it force
    /// </summary>
    void SpiritPassing()
    {
        if (_lock)
            return;

        // Takes the hinge limit with the larger magnitude and keeps its sign. For example, limits
        // of -90 and 60 give -90.
        float force = Mathf.Abs(hingeJoint.limits.min) > hingeJoint.limits.max ? hingeJoint.limits.min : hingeJoint.limits.max;
        // The torque is about world up and scales with 50, the body's mass and that limit angle.
        rigidBody.AddTorque(Vector3.up * forceToOpen * 10 * rigidBody.mass * force);

    }

    /// <summary>
    /// Push the door until the door hit the limit. The value should only between 0 ~ 1, below 0 mean close the door
    /// This value only for Ai usage
    /// </summary>
    public void PushDoor(float degree)
    {
        if (_lock)
            return;

        // The same larger-magnitude hinge limit as above is used here.
        float force = Mathf.Abs(hingeJoint.limits.min) > hingeJoint.limits.max ? hingeJoint.limits.min : hingeJoint.limits.max;
        // Clamping turns any limit of magnitude 1 or more into just a sign. For example, -90
        // becomes -1 and 60 becomes 1.
        force = Mathf.Clamp(force, -1, 1);
        Vector3 forwardDir = transform.forward;

        if (useOwnForward)
        {
            switch (forwardDirection)
            {
                case ForwardDirection.X:
                    forwardDir = transform.right;
                    break;

                case ForwardDirection.Y:
                    forwardDir = transform.up;
                    break;

                case ForwardDirection.Z:
                    forwardDir = transform.forward;
                    break;
            }
        }

        if (invertDirection)
            forwardDir *= -1f;

        // The force equals direction times that sign, times degree, times mass. A negative degree
        // pushes the other way.
        rigidBody.AddForce(forwardDir * force * degree * rigidBody.mass);
    }

    void OpenSound(float moveValue)
    {
        if (soundStop == true)
        {
            soundStop = false;
            audiosource.enabled = true;
            audiosource.Play();
        }

        // Volume follows speed directly and is capped at 0.5.
        audiosource.volume = Mathf.Clamp(Mathf.Abs(moveValue), 0, 0.5f);

    }

    void DoorSlamCheck()
    {
        if ((lastDoorMagnutudeSpeed - doorMagnitudeSpeed) > doorSound.doorVelocityToPlaySlamSound)
        {
            AudioSource.PlayClipAtPoint(doorSound.doorSlamCloseSound, this.transform.position);
        }
    }

    #region LOCK SUB-FUNCTION

    public void Lock()
    {
        _lock = true;
        rigidBody.isKinematic = true;
    }

    public void Unlock()
    {
        _lock = false;
        // Plays the unlock clip at volume 5 and hands the door back to physics.
        AudioSource.PlayClipAtPoint(doorSound.doorUnlockSound, this.transform.position, 5);
        rigidBody.isKinematic = false;
    }

    void OnActiveTriggerActive()
    {
        Unlock();
    }

    void Observing()
    {
        DoorOpening(0.1f, 0);
    }

    public void CloseDoor()
    {
        // The body is put to sleep first, and the coroutine then turns the door kinematically.
        rigidBody.Sleep();
        StartCoroutine(CloseDoorEnum());
    }

    public void CloseDoorAndLock()
    {
        if (_lock)
            return;

        Lock();
        rigidBody.Sleep();
        StartCoroutine(CloseDoorEnum());
    }

    IEnumerator CloseDoorEnum()
    {
        rigidBody.isKinematic = true;

        // Turns 5 degrees per frame until the start rotation is reached. A door open 90 degrees
        // closes in about 18 frames.
        while (transform.localRotation != startingQuaternion)
        {
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, startingQuaternion, 5f);

            yield return null;
        }

        AudioSource.PlayClipAtPoint(doorSound.doorSlamCloseSound, transform.position, 10);

        // The body stays kinematic if the door is locked; otherwise physics resumes.
        rigidBody.isKinematic = _lock;
    }
    #endregion

    void InteractFunction()
    {
        // When the callback arrives outside an active hold, only the lock-sound flag is reset, so
        // the next attempt sounds again.
        if (!IOI.interacting)
        {
            if (_lock && lockSoundPlayed)
                lockSoundPlayed = false;
            return;
        }
        

        if (_lock)
        {
            if (!lockSoundPlayed)
            {
                AudioSource.PlayClipAtPoint(doorSound.doorLockSound, this.transform.position, 0.5f);
                lockSoundPlayed = true;
            }
            
            return;
        }

        DoorOpening(Input.GetAxis("Mouse Y"), Input.GetAxis("Mouse X"));

        // The mass adjustment value depends on whether the demo flag is set.
        if (!GameManager.GMSelf.demoGame)
            GameManager.playerBehaviourScript.RigidBody_AdjustPlayerMass(mass_MainGame_PlayerMassReduce);

        //If it is in demo game, change player gravity strength to smaller;
        else
            GameManager.playerBehaviourScript.RigidBody_AdjustPlayerMass(mass_Prolog_PlayerMassReduce);

        GameManager.playerBehaviourScript.SetPlayerMovement(false);
    }

    void ReleaseFunction()
    {
        // On release, 0 is passed to the mass adjustment and player movement is re-enabled.
        GameManager.playerBehaviourScript.RigidBody_AdjustPlayerMass(0);
        GameManager.playerBehaviourScript.SetPlayerMovement(true);
    }

    /// <summary>
    /// Re-bases the hinge limits on the door's current local Y angle. For example, a max of 90 with
    /// Y at 30 gives a max of 60 and a min of -30.
    /// </summary>
    public void UpdateHingeJointLimit()
    {
        HingeJoint hj = GetComponent<HingeJoint>();
        JointLimits tempJl = hj.limits;
        float localEulerY = this.transform.localEulerAngles.y;

        float doorLimitX = tempJl.max - localEulerY;

        tempJl.max = doorLimitX;
        tempJl.min = -localEulerY;

        hj.limits = tempJl;
    }


    /// <summary>
    /// Paired with OnBecameVisible, this disables FixedUpdate while the renderer is off screen.
    /// </summary>
    void OnBecameInvisible()
    {
        this.enabled = false;
    }

    void OnBecameVisible()
    {
        this.enabled = true;
    }
}
