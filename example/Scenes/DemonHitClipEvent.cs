// Host part (not a game class): the event of the demon's "Hit" clip, which it plays when it comes to a shut door:
// at the blow the clip calls HitDoor (DemonAnimatorHandler), the door is pushed as a spirit passing pushes it, and
// the demon walks on. The stand-in animator plays no clips, so this calls it once the Hit trigger has been set for
// the blow's time, and the clip's end takes the trigger.
using UnityEngine;

namespace Example.Scenes
{
    public class DemonHitClipEvent : MonoBehaviour
    {
        public float blowTime = 0.5f;

        static readonly int Hit = Animator.StringToHash("Hit");
        Animator animator;
        float hitTime = -1f;

        void Awake()
        {
            animator = GetComponent<Animator>();
        }

        void Update()
        {
            if (!animator.GetBool(Hit))
            {
                hitTime = -1f;
            }
            else if (hitTime < 0f)
            {
                hitTime = Time.time;
            }
            else if (Time.time - hitTime >= blowTime)
            {
                animator.SetBool(Hit, false);
                SendMessage("HitDoor");
            }
        }
    }
}
