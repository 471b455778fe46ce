// Host part (not a game class): the event of the player's "Dead" animation clip, which calls PlayerAnimation.DeadScene
// at the clip's end. The stand-in animator plays no clips, so this calls it once the Dead trigger has been set for the
// clip's length; a respawn (Rebind) clears the trigger and arms it again.
using UnityEngine;

namespace Example.Scenes
{
    public class DemoDeadClipEvent : MonoBehaviour
    {
        public float clipLength = 3f;

        static readonly int Dead = Animator.StringToHash("Dead");
        Animator animator;
        float deadTime = -1f;

        void Awake()
        {
            animator = GetComponent<Animator>();
        }

        void Update()
        {
            if (!animator.GetBool(Dead))
            {
                deadTime = -1f;
            }
            else if (deadTime < 0f)
            {
                deadTime = Time.time;
            }
            else if (deadTime != float.MaxValue && Time.time - deadTime >= clipLength)
            {
                deadTime = float.MaxValue;
                GetComponent<PlayerAnimation>().DeadScene();
            }
        }
    }
}
