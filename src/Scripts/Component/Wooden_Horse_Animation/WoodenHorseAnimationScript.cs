/*
 * Drives the Move flag on the wooden horse's animator along with its sound. With alwaysMove set,
 * it moves from Start and ignores DisableBehaviour; otherwise Observing starts it and
 * DisableBehaviour stops it.
 */
using UnityEngine;

public class WoodenHorseAnimationScript : MonoBehaviour {

    [Header("Animation")]
    public Animator woodenHorseAnimator;
    [Header("Audio")]
    public AudioSource audioSource;
    public AudioClip audioClip;

    public bool alwaysMove;

    int move = Animator.StringToHash("Move");

    void Start()
    {
        // With alwaysMove set, the clip is assigned to the source and played from the first frame.
        if(alwaysMove)
        {
            woodenHorseAnimator.SetBool(move, true);
            audioSource.clip = audioClip;
            audioSource.Play();
        }
    }

    void Observing()
    {
        // Starts only if the horse is still, so repeated calls do not restart the animation or
        // stack the one-shot sound.
        if (!woodenHorseAnimator.GetBool(move))
        {
            woodenHorseAnimator.SetBool(move, true);
            audioSource.PlayOneShot(audioClip);
        }
    }

    void DisableBehaviour()
    {
        // A horse that always moves cannot be stopped here.
        if (alwaysMove)
            return;

        woodenHorseAnimator.SetBool(move, false);
        audioSource.Stop();
    }
}
