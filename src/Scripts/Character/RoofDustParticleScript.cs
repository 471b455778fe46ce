/*
 * Keeps a particle emitter above a player while it is activated, and on a repeating timer randomly
 * decides whether to play it. When deactivated, it snaps back to its parent and stops the timer
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Project/Roof Dust Particle/Roof Dust Particle")]
public class RoofDustParticleScript : MonoBehaviour
{
    [Header("Roof particle details")]
    public GameObject playerObject;
    public float timeToCheckingDecision;

    [Range(0, 100)]
    public int percantangeToSpawn;

    bool activateRoofParticle;
    Transform pool;

    bool alreadyStartCoroutine;

    IEnumerator coroutine;

    void Awake()
    {
        activateRoofParticle = false;
        pool = transform.parent;
    }

    void Update()
    {
        if (activateRoofParticle)
        {
            if (!alreadyStartCoroutine)
            {
                coroutine = PlayParticleDecision();
                StartCoroutine(coroutine);
                alreadyStartCoroutine = true;
            }

            transform.position = playerObject.transform.position;
            transform.position += playerObject.transform.forward * 0.5f;
            transform.position += playerObject.transform.right * 0.2f;
            // Lifts the emitter above the player by half its Y scale plus 2, so a scale of 2 puts
            // it 3 units up.
            transform.position += playerObject.transform.up * (playerObject.transform.localScale.y / 2f + 2f);
        }
        else
        {
            // After the snap the distance is zero, so this reset runs once per deactivation unless
            // the parent moves.
            if (Vector3.Distance(transform.position, pool.position) >= 0.5f)
            {
                transform.position = pool.position;
                StopCoroutine(coroutine);
                alreadyStartCoroutine = false;
            }
        }
    }

    IEnumerator PlayParticleDecision()
    {
        yield return new WaitForSeconds(timeToCheckingDecision);

        if (activateRoofParticle)
        {
            int randomInt = Random.Range(1, 101);

            if (percantangeToSpawn >= randomInt)
            {
                this.GetComponent<ParticleSystem>().Play();
            }
        }

        // Each run starts the next one and stores it in the field, so StopCoroutine in Update
        // targets the live coroutine.
        coroutine = PlayParticleDecision();
        StartCoroutine(coroutine);
    }

    public bool ActivateRoofParticle
    {
        get
        {
            return activateRoofParticle;
        }

        set
        {
            activateRoofParticle = value;
        }
    }
}
