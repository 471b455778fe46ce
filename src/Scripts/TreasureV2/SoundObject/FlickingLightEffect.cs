/*
 * Flickers a light by toggling it every flickingInterval seconds for flickingTime seconds, and
 * always finishes with it on. Each toggle keeps the lamp's emissive colour in step through
 * LampLightInteractionScript. The StartFlicking overloads and StartAction reset the shared
 * counter, play the flicker sound at the object's position and start the coroutine. StartAction
 * also reads a level and a false-alarm flag, and level 3 adds every particle system.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlickingLightEffect : MonoBehaviour
{
    private int level;
    private bool callFalseAlarm;

    /// <summary>
    /// The single light this effect toggles; other lights on the lamp are not touched.
    /// </summary>
    [Header("Level 1")] public new Light light;

    [Header("Level 2")] public AudioClip flickingSound;

    [Header("Component")] [SerializeField] private LampLightInteractionScript lampLightInteraction;

    [Header("Flicking Details")] public float flickingTime = 1.0f;
    public float flickingInterval = 0.1f;

    [Header("Level 3")] public List<ParticleSystem> lightParticle = new List<ParticleSystem>();

    float timeCounter;

    void Awake()
    {
        //Get component
        if (lampLightInteraction == null)
        {
            lampLightInteraction = GetComponent<LampLightInteractionScript>();
        }
    }

    /// <summary>
    /// Keeps whatever callFalseAlarm was last set to; the string form of StartCoroutine starts the
    /// same coroutine by name.
    /// </summary>
    public void StartFlicking()
    {
        timeCounter = 0;
        AudioSource.PlayClipAtPoint(flickingSound, transform.position);
        StartCoroutine("FlickingAnimation");
    }

    /// <summary>
    /// Overwrites flickingTime for later calls and clears any pending false alarm.
    /// </summary>
    public void StartFlicking(float duration)
    {
        timeCounter = 0;
        flickingTime = duration;
        callFalseAlarm = false;
        AudioSource.PlayClipAtPoint(flickingSound, transform.position);
        StartCoroutine(FlickingAnimation());
    }

    /// <summary>
    /// Plays only the first particle system, and only when the list is not empty.
    /// </summary>
    public void StartFlicking(float duration, bool withParticle)
    {
        timeCounter = 0;
        flickingTime = duration;
        callFalseAlarm = false;
        StartCoroutine(FlickingAnimation());
        AudioSource.PlayClipAtPoint(flickingSound, transform.position);

        if (withParticle)
        {
            if (lightParticle.Count != 0)
            {
                lightParticle[0].Play();
            }
        }
    }

    /// <summary>
    /// dataList[0] is the level, [1] the duration, and a nonzero [2] asks for a false alarm at the
    /// end. Levels other than 1 to 3 only play the sound.
    /// </summary>
    private void StartAction(List<float> dataList)
    {
        timeCounter = 0;

        level = (int) dataList[0];
        flickingTime = dataList[1];
        callFalseAlarm = ((int) dataList[2] == 0) ? false : true;
        
        AudioSource.PlayClipAtPoint(flickingSound, transform.position);

        switch (level)
        {
            case 1:
                StartCoroutine(FlickingAnimation());
                break;
            case 2:
                StartCoroutine(FlickingAnimation());
                break;
            case 3:
                StartCoroutine(FlickingAnimation());
                foreach (var particle in lightParticle)
                {
                    particle.Play();
                }

                break;
        }
    }

    IEnumerator FlickingAnimation()
    {
        // Each pass waits one interval and adds it to the counter. The defaults 1.0 and 0.1 give
        // roughly ten toggles, and float rounding can add one more.
        while (timeCounter <= flickingTime)
        {
            yield return new WaitForSeconds(flickingInterval);

            bool lightE = !light.enabled;

            light.enabled = lightE;
            lampLightInteraction.UpdateEmissionColor(lightE);
            timeCounter += flickingInterval;
        }

        // Forced on at the end, whatever state the last toggle left.
        light.enabled = true;
        lampLightInteraction.UpdateEmissionColor(true);

        if (callFalseAlarm)
        {
            DirectorSystemScript.directorSystem.BS.FalseAlarm();
        }
    }
}
