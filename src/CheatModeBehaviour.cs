/*
 * F11 switches a free-flying inspection camera on and off. Turning it on copies the main camera's
 * pose to the cheat camera, shows that camera and freezes game time. While the camera is on, the
 * numeric keypad moves and turns it. While it is off, the same keypad keys activate the spirit
 * pools and spawn spirits. Update runs the toggle check, then camera control, then spawning. Both
 * of the last two check cheatModeEnable, so each keypad press does only one job.
 */
using UnityEngine;

public class CheatModeBehaviour : MonoBehaviour
{
    [Header("Cheat Mode")]
    public GameObject cheatModeCamera;
    private bool cheatModeEnable = false;

    private float horizontal, vertical;
    private float rotateX, rotateY;
    /// <summary>
    /// Time.deltaTime becomes 0 once Time.timeScale is 0. Movement therefore uses the frame time
    /// captured at the moment the camera is enabled.
    /// </summary>
    private float lastDeltaTime;
    public float cheatModeCameraMovingSpeed = 1.5f;

    [Header("Spirit Cheat")]
    public AwakeningSpiritPoolScript awakeningPool;
    public PeekabooPoolScript peekabooPool;
    public FollowingSpiritPoolScript followingPool;
    public TauntingSpiritPoolScript tauntingPool;
    public WanderGhostPoolScript wanderingPool;
    public ChasingGhostPoolScript chasingPool;
    public DemonPoolScript demonPool;
    public HideNSeekPoolScript hnsPool;

    // Update is called once per frame
    void Update()
    {
        CheatEnableDetect();
        CheatCameraControl();
        SpawnSpirit();
    }

    private void CheatEnableDetect()
    {
        // GetKeyUp makes one press toggle once, on release.
        if (Input.GetKeyUp(KeyCode.F11))
        {
            cheatModeEnable = !cheatModeEnable;

            if (cheatModeEnable)
            {
                cheatModeCamera.transform.position = Camera.main.transform.position;
                cheatModeCamera.transform.rotation = Camera.main.transform.rotation;

                cheatModeCamera.SetActive(true);

                // The frame time is captured before the time scale is set to 0, so the captured
                // value is still the real one.
                lastDeltaTime = Time.deltaTime;
                Time.timeScale = 0;
            }
            else
            {
                cheatModeCamera.SetActive(false);

                // The camera returns to its parent's local origin with identity rotation. The next
                // enable overwrites its world pose with the main camera's pose anyway.
                cheatModeCamera.transform.localPosition = Vector3.zero;
                cheatModeCamera.transform.localRotation = new Quaternion(0, 0, 0, 1);

                // Time scale is set back to 1, not to whatever it was before cheat mode.
                Time.timeScale = 1;
            }

        }
    }

    private void CheatCameraControl()
    {
        if (!cheatModeEnable)
        {
            return;
        }

        Control();

        // For example, speed 1.5, vertical 1 and a captured frame time of 0.02 move the camera
        // 0.03 units forward each frame.
        cheatModeCamera.transform.position += cheatModeCamera.transform.forward * cheatModeCameraMovingSpeed * vertical * lastDeltaTime;
        cheatModeCamera.transform.position += cheatModeCamera.transform.right * cheatModeCameraMovingSpeed * horizontal * lastDeltaTime;

        // Keypad plus and minus move the camera 0.2 units a frame along its local up axis. This
        // step does not depend on frame time.
        if(Input.GetKey(KeyCode.KeypadPlus))
        {
            cheatModeCamera.transform.Translate(0,0.2f,0);
        }
        if(Input.GetKey(KeyCode.KeypadMinus))
        {
            cheatModeCamera.transform.Translate(0, -0.2f, 0);
        }
        
        // Yaw turns about world up and pitch about the camera's own right axis, so the two
        // together never roll the camera.
        cheatModeCamera.transform.Rotate(0,rotateY,0, Space.World);
        cheatModeCamera.transform.Rotate(rotateX,0,0,Space.Self);

    }

    /// <summary>
    /// Each axis is set from a pair of opposite keys and falls back to 0 when neither is held. When
    /// both keys are held, the second check wins: 8 and 5 give -1, 4 and 6 give 1, 7 and 9 give 2,
    /// 1 and 3 give -1. Rotation is in degrees per frame.
    /// </summary>
    private void Control()
    {
        if (Input.GetKey(KeyCode.Keypad8) || Input.GetKey(KeyCode.Keypad5))
        {
            if (Input.GetKey(KeyCode.Keypad8))
            {
                vertical = 1;
            }

            if (Input.GetKey(KeyCode.Keypad5))
            {
                vertical = -1;
            }
        }
        else
        {
            vertical = 0;
        }

        if (Input.GetKey(KeyCode.Keypad4) || Input.GetKey(KeyCode.Keypad6))
        {

            if (Input.GetKey(KeyCode.Keypad4))
            {
                horizontal = -1;
            }
            if (Input.GetKey(KeyCode.Keypad6))
            {
                horizontal = 1;
            }
        }
        else
        {
            horizontal = 0;
        }

        if (Input.GetKey(KeyCode.Keypad7) || Input.GetKey(KeyCode.Keypad9))
        {
            if(Input.GetKey(KeyCode.Keypad7))
            {
                rotateY = -2;
            }

            if (Input.GetKey(KeyCode.Keypad9))
            {
                rotateY = 2;
            }
        }
        else
        {
            rotateY = 0;
        }

        if(Input.GetKey(KeyCode.Keypad1) || Input.GetKey(KeyCode.Keypad3))
        {
            if(Input.GetKey(KeyCode.Keypad1))
            {
                rotateX = 1;
            }

            if(Input.GetKey(KeyCode.Keypad3))
            {
                rotateX = -1;
            }
        }
        else
        {
            rotateX = 0;
        }
    }

    /// <summary>
    /// GetKeyDown fires once per press. These are the same keys that steer the camera, hence the
    /// early return while cheat mode is on.
    /// </summary>
    private void SpawnSpirit()
    {
        if(cheatModeEnable)
        {
            return;
        }

        //Keypad1 (Spirit Phrase 1)
        if (Input.GetKeyDown(KeyCode.Keypad1))
        {
            // The pool object is activated before Spawn is called on it.
            awakeningPool.gameObject.SetActive(true);
            awakeningPool.Spawn(false);
        }

        //Keypad2
        if (Input.GetKeyDown(KeyCode.Keypad2))
        {
            peekabooPool.gameObject.SetActive(true);
            peekabooPool.Spawn(false);
        }

        //Keypad3
        if (Input.GetKeyDown(KeyCode.Keypad3))
        {
            followingPool.gameObject.SetActive(true);
            followingPool.Spawn(false);
        }

        //Keypad4
        if (Input.GetKeyDown(KeyCode.Keypad4))
        {
            tauntingPool.gameObject.SetActive(true);
            tauntingPool.Spawn(false);
        }

        //Keypad5
        if (Input.GetKeyDown(KeyCode.Keypad5))
        {
            wanderingPool.gameObject.SetActive(true);
            wanderingPool.Spawn(false);
        }

        //Keypad6
        if (Input.GetKeyDown(KeyCode.Keypad6))
        {
            chasingPool.gameObject.SetActive(true);
            chasingPool.Spawn(false);
        }

        //Keypad7
        if (Input.GetKeyDown(KeyCode.Keypad7))
        {
            // Keypad 7 only activates the demon pool; keypad 8 calls Restart on it.
            demonPool.gameObject.SetActive(true);
        }

        //Keypad8
        if (Input.GetKeyDown(KeyCode.Keypad8))
        {
            demonPool.Restart();
        }

        // Keypad9
        if (Input.GetKeyDown(KeyCode.Keypad9))
        {
            hnsPool.gameObject.SetActive(true);
        }
    }
}
