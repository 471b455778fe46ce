/*
 * Plays the overtime kill. Enabling the object triggers the Scream animation and turns on
 * ForcePlayerToLookScript, and two animation events drive the rest. StartScream plays the sound
 * and the optional mouth particle, shakes the camera and catches the player. EndScream undoes
 * these, resets the animator and records the player's death as "Over Time".
 */
using UnityEngine;

public class OverTimeKillerSpiritScript : MonoBehaviour
{
    [HeaderAttribute("Animator")]
    public Animator animator;

    [HeaderAttribute("Sound")]
    public AudioClip screamSound;
    public AudioSource screamAudioSource;

    [HeaderAttribute("Particle")]
    public bool gotMouthParticle;
    public ParticleSystem mouthParticle;

    /// <summary>
    /// Hashed once per instance so SetTrigger avoids string lookups.
    /// </summary>
    int scream = Animator.StringToHash("Scream");
    int reset = Animator.StringToHash("Reset");

    SpiritSpecialBehaviour.ForcePlayerToLookScript forcePlayerToLookScript;

    void Awake()
    {
        // Cached in Awake because OnEnable, which runs right after it, already needs this
        // component.
        forcePlayerToLookScript = GetComponent<SpiritSpecialBehaviour.ForcePlayerToLookScript>();
    }

    void Start()
    {
        screamAudioSource.clip = screamSound;
    }

    void OnEnable()
    {
        animator.SetTrigger(scream);
        forcePlayerToLookScript.enabled = true;
    }

    //Called by animation event
    void StartScream()
    {
        screamAudioSource.Play();

        if (gotMouthParticle)
            mouthParticle.Play();

        GameManager.playerBehaviourScript.cameraShakeComponent.StartShake();

        GameManager.playerBehaviourScript.CatchPlayer(false);
    }

    //Called by animation event
    void EndScream()
    {
        screamAudioSource.Stop();
        animator.SetTrigger(reset);

        forcePlayerToLookScript.enabled = false;

        GameManager.playerBehaviourScript.ReleasePlayer();
        GameManager.playerBehaviourScript.cameraShakeComponent.StopShake();

        //Record "dead by over time"
        GameManager.playerSS.RegisterPlayerDead();
        GameManager.GMSelf.PlayerDead("Over Time");
    }
}
