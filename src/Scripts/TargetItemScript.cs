/*
 * Gives an item three looping 3D sounds that are heard only while the player's phone is in
 * recording mode. Start adds and configures the sources. On each physics step, the same-floor
 * sound is enabled when the item and the camera share a 4-unit height band, and the near sound is
 * added when the camera is also within 8 units. A shared volume ramps up while recording and down
 * otherwise. All three sources take that one volume, so which sources are enabled decides what is
 * heard. RemoveThisComponent removes the sources and the script together.
 */
using UnityEngine;

[AddComponentMenu("Project/Asset/Target Find Item Script")]
public class TargetItemScript : MonoBehaviour
{
    enum ApartmentLevel
    {
        Level_G,
        Level_1,
        Level_2,
        Level_3
    }

    // Components

    AudioSource OuterAudioSource;
    AudioSource innerAudioSource;
    AudioSource nearAudioSource;

    // Variable

    int noOfObjectsBlock = 1;
    /// <summary>
    /// This is the shared level from 0 to 1 for all three sources. It changes by 0.2 per second, so
    /// a full fade takes 5 seconds.
    /// </summary>
    float audioVolume = 0;

    /// <summary>
    /// These flags record what was last applied, so Play and Stop run only when the state changes,
    /// not on every physics step.
    /// </summary>
    bool nearAudioSourcePlaying = false;
    bool sameFloorSoundPlaying = false;
    bool targetItemAndPlayerSameFloor = false;

    void Start()
    {
        // The large-area source plays from the start at volume 0 and stays enabled, so it is heard
        // on any floor once recording raises the volume.
        OuterAudioSource = gameObject.AddComponent<AudioSource>();
        OuterAudioSource.clip = GameManager.GMSelf.targetItemClip_LargeAreaSound;
        OuterAudioSource.spatialBlend = 1;
        OuterAudioSource.loop = true;
        OuterAudioSource.volume = 0;
        OuterAudioSource.minDistance = 1;
        OuterAudioSource.outputAudioMixerGroup = GameManager.GMSelf.targetItemAudioMixer;
        OuterAudioSource.Play();

        // The same-floor and near sources start stopped and disabled; PlayerDollLevelAudioUpdate
        // and PlayerDollNearAudioUpdate switch them on.
        innerAudioSource = gameObject.AddComponent<AudioSource>();
        innerAudioSource.clip = GameManager.GMSelf.targetItemClip_SameFloorSound;
        innerAudioSource.spatialBlend = 1;
        innerAudioSource.loop = true;
        innerAudioSource.volume = 0;
        innerAudioSource.minDistance = 1;
        innerAudioSource.outputAudioMixerGroup = GameManager.GMSelf.targetItemAudioMixer;
        innerAudioSource.Stop();
        innerAudioSource.enabled = false;

        nearAudioSource = gameObject.AddComponent<AudioSource>();
        nearAudioSource.clip = GameManager.GMSelf.targetItemClip_NearObjectSound;
        nearAudioSource.spatialBlend = 1;
        nearAudioSource.loop = true;
        nearAudioSource.volume = 0;
        nearAudioSource.minDistance = 1;
        // maxDistance matches the 8-unit radius used to switch this source on.
        nearAudioSource.maxDistance = 8;
        nearAudioSource.outputAudioMixerGroup = GameManager.GMSelf.targetItemAudioMixer;
        nearAudioSource.Play();
        nearAudioSource.Stop();
        nearAudioSource.enabled = false;
    }
    void FixedUpdate()
    {
        // The floor check runs first because both audio updates read its result.
        CheckIsTargetItemAndPlayerSameFloor();
        PlayerDollLevelAudioUpdate();
        PlayerDollNearAudioUpdate();

        if (GameManager.playerBehaviourScript.phoneModeStat == PlayerBehaviorScript.PhoneModeStat.Recording)
        {
            if (audioVolume != 1)
            {
                audioVolume += Time.fixedDeltaTime * 0.2f;
                audioVolume = Mathf.Clamp(audioVolume, 0f, 1f);
                // With a factor already clamped to the range 0 to 1, this Lerp returns the same
                // value.
                audioVolume = Mathf.Lerp(0, 1, audioVolume);
            }
            // The volume is applied on every step while recording; outside recording it is applied
            // only until it reaches 0.
            UpdateAudioVolume();
        }
        else
        {
            if (audioVolume != 0)
            {
                audioVolume -= Time.fixedDeltaTime * 0.2f;
                audioVolume = Mathf.Clamp(audioVolume, 0f, 1f);
                audioVolume = Mathf.Lerp(0, 1, audioVolume);
                UpdateAudioVolume();
            }
        }
    }
    void RaycastToDetectNoOfObjectsBlock()
    {
        Vector3 playerPos = GameManager.playerCamera.transform.position;
        Vector3 Self = transform.position;
        float distance = Vector3.Distance(playerPos, Self);

        if (distance <= 20f)
        {
            Vector3 direction = playerPos - Self;
            Ray ray = new Ray(Self, direction);

            RaycastHit[] hits = Physics.RaycastAll(ray, distance, (int)GameManager.rayCastLayerExceptFlashlight);

            noOfObjectsBlock = hits.Length - 1;
            noOfObjectsBlock = Mathf.Clamp(noOfObjectsBlock, 1, 10);
        }
        else
        {
            noOfObjectsBlock = 1;
        }
    }
    void UpdateAudioVolume()
    {
        // noOfObjectsBlock is never below 1 wherever it is set, so this never divides by zero, and
        // at 1 the volume passes through unchanged.
        float vol = (audioVolume / noOfObjectsBlock);

        OuterAudioSource.volume = vol;
        innerAudioSource.volume = vol;
        nearAudioSource.volume = vol;
    }
    void PlayerDollLevelAudioUpdate()
    {
        if (targetItemAndPlayerSameFloor)
        {
            if (!sameFloorSoundPlaying)
            {
                innerAudioSource.enabled = sameFloorSoundPlaying = true;
                innerAudioSource.Play();
            }
        }
        else
        {
            if (sameFloorSoundPlaying)
            {
                innerAudioSource.Stop();
                innerAudioSource.enabled = sameFloorSoundPlaying = false;
            }
        }
    }
    void PlayerDollNearAudioUpdate()
    {
        // The near sound needs both the same floor and a camera distance of at most 8 units;
        // losing either condition stops it.
        if (targetItemAndPlayerSameFloor && Vector3.Distance(transform.position, GameManager.playerBehaviourScript.mainCameraObject.transform.position) <= 8)
        {
            if (!nearAudioSourcePlaying)
            {
                nearAudioSource.enabled = nearAudioSourcePlaying = true;
                nearAudioSource.Play();
            }
        }
        else
        {
            if (nearAudioSourcePlaying)
            {
                nearAudioSource.enabled = nearAudioSourcePlaying = false;
                nearAudioSource.Stop();
            }
        }
    }
    void CheckLevel(float y, out ApartmentLevel outTarget)
    {
        if (y >= 0 && y < 4)
        {
            outTarget = ApartmentLevel.Level_G;
        }
        else if (y >= 4 && y < 8)
        {
            outTarget = ApartmentLevel.Level_1;
        }
        else if (y >= 8 && y < 12)
        {
            outTarget = ApartmentLevel.Level_2;
        }
        else if (y >= 12 && y < 16)
        {
            outTarget = ApartmentLevel.Level_3;
        }
        else
        {
            outTarget = ApartmentLevel.Level_G;
        }
    }
    void CheckIsTargetItemAndPlayerSameFloor()
    {
        // Floors are 4-unit bands of world y. An item at 5.2 and a camera at 7.9 both give band 1,
        // while a camera at 8.1 gives band 2. The int cast truncates toward zero, so every y
        // strictly between -4 and 4 falls in band 0.
        targetItemAndPlayerSameFloor = (int)(transform.position.y / 4f) == (int)(GameManager.playerBehaviourScript.mainCameraObject.transform.position.y / 4f);
    }
    public void RemoveThisComponent()
    {
        // Destroy takes effect at the end of the frame, so the sources and the script go together.
        Destroy(OuterAudioSource);
        Destroy(innerAudioSource);
        Destroy(nearAudioSource);
        Destroy(this);
    }
}
