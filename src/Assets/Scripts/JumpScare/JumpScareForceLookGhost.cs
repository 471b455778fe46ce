/*
 * Plays a jump scare each time the object is enabled. It freezes the player's controller, lowers
 * bravery, plays the scream and, in each frame, turns both the player body and the camera toward
 * the ghost. When the clip's length has passed, the coroutine hides the ghost and its first child,
 * stops the audio and switches to turning the player back to the stored rotations. Once those are
 * reached, control returns and the object deactivates itself. OnDisable shows the renderer again
 * for the next activation. When a VR device is present, the camera is not turned back and only the
 * body is checked.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using UnityEngine.VR;

[AddComponentMenu("Project/Ghost/Jump Scare Force looking Ghost")]
public class JumpScareForceLookGhost : MonoBehaviour
{
    public AudioClip screamClip;
    public float forceRotatingSpeed;
    public float braveryMinusValue;

    private float effectDuration;

    private AudioSource audioSource;

    private GameObject playerObject;
    private GameObject playerCamera;
    private Quaternion originalRotation;
    private Quaternion originalCameraRotation;


    private bool requireRotate;
    private bool requireReturn;

    // Use this for initialization
    void Awake()
    {
        playerObject = GameObject.FindWithTag("Player");
        playerCamera = GameObject.FindWithTag("MainCamera");
        audioSource = GetComponent<AudioSource>();
        // The scare lasts exactly as long as the scream clip, so screamClip must be assigned
        // before Awake.
        effectDuration = screamClip.length;
    }
    void Update()
    {
        if (requireRotate == true)
        {
            RotatePlayerObject();
        }
        if (requireReturn == true)
        {
            PlayerDataReturn();
        }
    }

    /// <summary>
    /// Awake runs before the first OnEnable, so the references are cached. Because UnlockPlayer
    /// deactivates the object, enabling it again replays the whole scare.
    /// </summary>
    private void OnEnable()
    {
        playerObject.GetComponent<RigidbodyFirstPersonController>().enabled = false;
        playerObject.GetComponent<PlayerAnimation>().AnimationResetDefault();
        playerObject.GetComponent<PlayerStatusScript>().AddBravery(-braveryMinusValue);
        GameObject.FindGameObjectWithTag("Player Phone").GetComponent<Animator>().SetBool("Sprint", false);
        GameObject.FindGameObjectWithTag("Player Phone").GetComponent<Animator>().SetTrigger("Flash Light Mode");
        // Store Default Orentation
        originalRotation = playerObject.transform.rotation;
        originalCameraRotation = playerCamera.transform.rotation;

        requireRotate = true;

        audioSource.clip = screamClip;
        audioSource.Play();
        StartCoroutine(stopCounter());
    }

    void RotatePlayerObject()
    {
        Quaternion rotation = Quaternion.LookRotation(transform.position - playerObject.transform.position);
        // Zeroing x and z keeps mostly the yaw part, so the body turns about the vertical axis.
        // Lerp normalises the result.
        rotation.x = 0;
        rotation.z = 0;
        // Using Lerp with t = speed × deltaTime closes a fixed fraction of the gap each frame. For
        // example, a speed of 5 and a deltaTime of 0.02 covers 10% of the remaining angle per
        // frame.
        playerObject.transform.rotation = Quaternion.Lerp(playerObject.transform.rotation, rotation, forceRotatingSpeed * Time.deltaTime);

        // The camera also pitches so that it looks straight at the ghost.
        Quaternion cameraRotation = Quaternion.LookRotation(transform.position - playerCamera.transform.position);
        playerCamera.transform.rotation = Quaternion.Lerp(playerCamera.transform.rotation, cameraRotation, forceRotatingSpeed * Time.deltaTime);
    }


    IEnumerator stopCounter()
    {
        yield return new WaitForSeconds(effectDuration);
        requireRotate = false;
        requireReturn = true;
        GetComponent<Renderer>().enabled = false;
        transform.GetChild(0).gameObject.SetActive(false);
        audioSource.Stop();
    }

    private void PlayerDataReturn()
    {
        playerObject.transform.rotation = Quaternion.Lerp(playerObject.transform.rotation, originalRotation, forceRotatingSpeed * Time.deltaTime);

        if (VRDevice.isPresent == false)
        {
            playerCamera.transform.rotation = Quaternion.Lerp(playerCamera.transform.rotation, originalCameraRotation, forceRotatingSpeed * Time.deltaTime);
        }

        if (VRDevice.isPresent == false)
        {
            // The int cast treats any angle under 1 degree as 0. Snapping to the stored rotations
            // then ends the Lerp, which would otherwise only approach its goal.
            if ((int)Quaternion.Angle(playerObject.transform.rotation, originalRotation) == 0 && (int)Quaternion.Angle(playerCamera.transform.rotation, originalCameraRotation) == 0)
            {
                playerObject.transform.rotation = originalRotation;
                playerCamera.transform.rotation = originalCameraRotation;
                UnlockPlayer();
            }
        }
        else
        {
            if ((int)Quaternion.Angle(playerObject.transform.rotation, originalRotation) == 0)
            {
                playerObject.transform.rotation = originalRotation;
                UnlockPlayer();
            }
        }


    }

    private void UnlockPlayer()
    {
        requireReturn = false;
        playerObject.GetComponent<RigidbodyFirstPersonController>().enabled = true;
        // Deactivating stops Update and calls OnDisable.
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        GetComponent<Renderer>().enabled = true;
    }
}
