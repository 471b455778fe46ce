/*
 * Mirrors the parent player's caught and dead flags into this object's Animator bools every
 * physics step, and fires a flash trigger when FlashPlayer is called.
 */
using UnityEngine;

public class CameraCatchEffectScript : MonoBehaviour
{
    private Animator animator;
    private PlayerBehaviorScript playerBehaviour;
    private PlayerStatusScript playerStatus;

    /// <summary>
    /// Hashed once so each SetBool and SetTrigger call skips a string lookup.
    /// </summary>
    private int Catch = Animator.StringToHash("Catch");
    private int Dead = Animator.StringToHash("Dead");
    private int flash = Animator.StringToHash("Flash");

    private void Awake()
    {
        animator = GetComponent<Animator>();
        playerBehaviour = GetComponentInParent<PlayerBehaviorScript>();
        playerStatus = GetComponentInParent<PlayerStatusScript>();
    }

    private void OnEnable()
    {
        // Resets the Animator to its default state on re-enable, so a previous catch or death pose
        // does not carry over.
        animator.Rebind();
    }

    private void FixedUpdate()
    {
        animator.SetBool(Catch, playerBehaviour.playerGetCatch);
        animator.SetBool(Dead, playerStatus.playerDead);
    }

    public void FlashPlayer()
    {
        animator.SetTrigger(flash);
    }
}
