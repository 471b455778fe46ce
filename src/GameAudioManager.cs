/*
 * Controls the master volume through AudioListener.volume. It records the starting volume, can
 * fade the volume to zero in a coroutine, and can restore the recorded value. The static instance
 * points at this component only while it is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameAudioManager : MonoBehaviour
{
    public static GameAudioManager instance;

    float volume_OriginalVolume, volume_CurrentMasterVolume;

    private void Awake()
    {
        volume_OriginalVolume = volume_CurrentMasterVolume = AudioListener.volume;
    }

    private void OnEnable()
    {
        instance = this;
    }

    private void OnDisable()
    {
        instance = null;
    }

    public void FadeOutVolume(float duration)
    {
        StartCoroutine(FadeOutMasterVolume(duration));
    }

    IEnumerator FadeOutMasterVolume(float duration)
    {
        // The lerp factor drops by 1 every duration/2 seconds, so the fade ends in half the given
        // duration. For example, a duration of 4 gives 0.5 per second and silence after 2 seconds.
        float volumePerSecond = 1 / (duration / 2);

        // The fade starts from the current volume, which may already be lowered by an earlier
        // fade.
        float volume_CurrentMax = volume_CurrentMasterVolume;
        float lerpValue = 1;

        while (volume_CurrentMasterVolume > 0)
        {
            yield return new WaitForFixedUpdate();

            lerpValue -= volumePerSecond * Time.fixedDeltaTime;

            // Mathf.Lerp clamps its factor, so the volume stops exactly at 0 and the loop ends.
            volume_CurrentMasterVolume = Mathf.Lerp(0, volume_CurrentMax, lerpValue);

            AudioListener.volume = volume_CurrentMasterVolume;
        }
    }

    public void Volume_RestoreOriginalVolume()
    {
        // Both the stored current volume and the listener are reset, so a later fade starts from
        // the full volume again.
        AudioListener.volume = volume_CurrentMasterVolume = volume_OriginalVolume;
    }

    /// <summary>
    /// Call this after the player changes the volume, so that restoring uses the new level.
    /// </summary>
    public void UpdateOriginalVolume()
    {
        volume_OriginalVolume = AudioListener.volume;
    }
}
