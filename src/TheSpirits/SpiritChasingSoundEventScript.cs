/*
 * Counts chase requests so that a chase sound and mixer blend can serve several chasing spirits at
 * once. The first Chase starts the audio and blends toward the chase snapshot; the EndChase that
 * brings the count back to zero blends back. Restart snaps back to the resting mix at once and
 * clears the count.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SpiritChasingSoundEventScript : MonoBehaviour
{
    public static SpiritChasingSoundEventScript spiritChasingSoundEvent;
    
    [Header("Audio")]
    public AudioMixer spiritChasingAudioMixer;
    public AudioMixerSnapshot[] spiritChasingMixerSnapshot;

    int requestCounter;

    AudioSource audioSource;

    [Header("Time")]
    public float durationSwitchToChase = 1.5f;
    public float durationSwitchToIDLE = 3f;

    /// <summary>
    /// Weights are paired by index with spiritChasingMixerSnapshot: {1,0} is the resting mix and
    /// {0,1} the chase mix.
    /// </summary>
    float[] snapShotWeight = { 1f, 0f };

    private void Awake()
    {
        spiritChasingSoundEvent = this;
        audioSource = GetComponent<AudioSource>();
        audioSource.Stop();
    }

    public void Chase()
    {
        if(requestCounter == 0)
        {
            snapShotWeight[0] = 0f;
            snapShotWeight[1] = 1f;
            audioSource.Play();
            spiritChasingAudioMixer.TransitionToSnapshots(spiritChasingMixerSnapshot, snapShotWeight, durationSwitchToChase);
        }

        requestCounter ++;
    }

    public void EndChase()
    {
        // The check runs before the decrement, so only the call that takes the count from 1 to 0
        // fades the mix back.
        if (requestCounter - 1 == 0)
        {
            snapShotWeight[0] = 1f;
            snapShotWeight[1] = 0f;
            spiritChasingAudioMixer.TransitionToSnapshots(spiritChasingMixerSnapshot, snapShotWeight, durationSwitchToIDLE);
        }

        requestCounter --;
    }

    public void Restart()
    {
        snapShotWeight[0] = 1f;
        snapShotWeight[1] = 0f;
        spiritChasingAudioMixer.TransitionToSnapshots(spiritChasingMixerSnapshot, snapShotWeight, 0);

        requestCounter = 0;
    }
}
