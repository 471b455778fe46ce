// Host part (not a game class): the events of the player's vault clips (Jump Up - High, Climb Up - Medium, Jump
// Over), which the stand-in animator does not play. Once PlayerAnimation has set a vault trigger (and placed the
// player before the marker), the clip's events are called in its order: EnableRootMotion and PlayJumpSound at its
// start; at its end the clip's root motion, matched to the marker, has carried the player to the marker's target
// point, then PlayLandSound and DisableRootMotion give the controls back.
using UnityEngine;

namespace Example.Scenes
{
    public class VaultClipEvents : MonoBehaviour
    {
        public float clipLength = 1.5f;

        static readonly int[] Triggers = { Animator.StringToHash("JumpHigh"), Animator.StringToHash("JumpMedium"), Animator.StringToHash("JumpOver") };
        Animator animator;
        PlayerAnimation playerAnimation;
        ActionTag marker;
        int playing;
        float endTime;

        void Awake()
        {
            animator = GetComponent<Animator>();
            playerAnimation = GetComponent<PlayerAnimation>();
        }

        void Update()
        {
            if (marker == null)
            {
                foreach (int trigger in Triggers)
                {
                    if (animator.GetBool(trigger))
                    {
                        playing = trigger;
                        marker = Nearest();
                        endTime = Time.time + clipLength;
                        playerAnimation.EnableRootMotion();
                        playerAnimation.PlayJumpSound();
                    }
                }
            }
            else if (Time.time >= endTime)
            {
                transform.position = marker.targetPoint.position;
                marker = null;
                // Back in its idle state, the controller has taken the trigger
                animator.SetBool(playing, false);
                playerAnimation.PlayLandSound();
                playerAnimation.DisableRootMotion();
            }
        }

        // The marker the player was placed before
        ActionTag Nearest()
        {
            ActionTag nearest = null;
            foreach (ActionTag tag in FindObjectsOfType<ActionTag>())
            {
                if (nearest == null || Vector3.Distance(tag.transform.position, transform.position) < Vector3.Distance(nearest.transform.position, transform.position))
                {
                    nearest = tag;
                }
            }
            return nearest;
        }
    }
}
