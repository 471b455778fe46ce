/*
 * Fades an event sound in when the player's camera is near the demon on the same floor band, and
 * fades it out when they are on different bands. FixedUpdate first updates soundStatus from the
 * two positions, then steps the volume for Increase or Decrease. Max and None leave the volume as
 * it is.
 */
using UnityEngine;

public class DemonEventSoundControl : MonoBehaviour
{
    [Header("Sound Detail")]
    public float soundIncreaseSpeed;
    public float soundDecreaseSpeed;
    [Space(5)] public float maxVolume;

    [Header("Demon")] public GameObject demonGameObject;

    AudioSource audiosource;

    public enum SoundStatus{Increase, Decrease, None, Max}
    SoundStatus soundStatus = SoundStatus.None;

    [Header("Between Demon and Player")]
    public float nearDistanceToStartPlayingSound = 5;

    bool decreased = true;



    private void Awake()
    {
        audiosource = GetComponent<AudioSource>();
    }

    private void FixedUpdate()
    {
        DetectPositionAndDistance();

        switch (soundStatus)
        {
            case SoundStatus.Increase:
                IncreaseSoundBehaviour();
                break;
            case SoundStatus.Decrease:
                DecreaseSoundBehaviour();
                break;
        }
    }

    //If player is not on the same stage as demon, off sound
    void DetectPositionAndDistance()
    {
        Vector3 demonPos = demonGameObject.transform.position;
        Vector3 playerPos = GameManager.playerBehaviourScript.mainCameraObject.transform.position;

        // Floor band is height divided by 4, truncated: y 5 and 7.5 both give 1. Staying in the
        // band but beyond nearDistanceToStartPlayingSound leaves the status unchanged.
        if ((int)(demonPos.y / 4f) == (int)(playerPos.y / 4f))
        {
            if (Vector3.Distance(demonPos, playerPos) <= nearDistanceToStartPlayingSound)
            {
                if (soundStatus == SoundStatus.Max || soundStatus == SoundStatus.Increase)
                {
                    return;
                }

                // Reached only when not already Increase or Max, so a fade-in is not restarted
                // every step.
                audiosource.Play();
                soundStatus = SoundStatus.Increase;
                decreased = false;
            }
        }
        else
        {
            // decreased stays true until the first fade-in after Awake or a disable, so a sound
            // that never started is not faded.
            if (soundStatus == SoundStatus.Decrease || decreased)
            {
                return;
            }
            soundStatus = SoundStatus.Decrease;
        }
    }

    void IncreaseSoundBehaviour()
    {
        // Each step closes soundIncreaseSpeed*dt of the remaining gap: a speed of 2 at 0.02 s
        // closes 4% per step. Max is set only once the volume equals maxVolume.
        audiosource.volume = Mathf.Lerp(audiosource.volume, maxVolume, soundIncreaseSpeed * Time.fixedDeltaTime);
        if (audiosource.volume == maxVolume)
        {
            soundStatus = SoundStatus.Max;
        }
    }

    void DecreaseSoundBehaviour()
    {
        audiosource.volume = Mathf.Lerp(audiosource.volume, 0, soundDecreaseSpeed * Time.fixedDeltaTime);
        // The lerp nears zero but never reaches it
        if (audiosource.volume <= 0.01f)
        {
            soundStatus = SoundStatus.None;
            audiosource.Stop();
        }
    }

    private void OnDisable()
    {
        soundStatus = SoundStatus.None;
        // Reset so that re-enabling starts silent, in None.
        audiosource.volume = 0;
        decreased = true;
    }
}
