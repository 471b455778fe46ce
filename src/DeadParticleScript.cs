/*
 * Each time the object is enabled, plays a one-shot death effect with optional sound. After the
 * particle system's main duration, it moves back to its parent's origin, deactivates and returns
 * itself to the pool's available list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Project/Dead Particle/Dead Particle Script")]
public class DeadParticleScript : MonoBehaviour
{
    [Tooltip("This can left empty if you didn't drag to scene manually")]
    public DeadParticlePoolScript particlePool;

    public ParticleSystem deadParticleSystem;

    AudioSource audioSource;

    private void Awake()
    {
        // The AudioSource is looked up once and cached for every later enable.
        if (ReferenceEquals(audioSource, null))
        {
            audioSource = GetComponent<AudioSource>();
        }
    }

    private void OnEnable()
    {
        deadParticleSystem.Play();
        StartCoroutine(ParticleTime());
        if (!ReferenceEquals(audioSource, null))
        {
            audioSource.Play();
        }
    }

    IEnumerator ParticleTime()
    {
        // The wait uses the system's main duration, not the lifetime of the particles already
        // emitted.
        yield return new WaitForSeconds(deadParticleSystem.main.duration);

        transform.localPosition = new Vector3(0, 0, 0);
        gameObject.SetActive(false);

        // particlePool must be set here, either by the pool when it instantiates the object or by
        // hand in the Inspector.
        particlePool.KeepObject(gameObject);
    }
}
