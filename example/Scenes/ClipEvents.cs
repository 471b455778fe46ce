// Host part (not a game class): the events of an animation clip that an animator trigger starts (the overtime killer's
// scream, the match box's strikes, the ritual's end light, the chasing spirit's hit). The stand-in animator plays no
// clips, so once the trigger is set this sends each event's method to the animator's object at its time in the clip,
// in the clip's order, and at the clip's end takes the trigger, as the controller's transition does.
using UnityEngine;

namespace Example.Scenes
{
    public class ClipEvents : MonoBehaviour
    {
        public string trigger;
        public float clipLength;
        public float[] times;
        public string[] methods;

        Animator animator;
        float startTime = -1f;
        int next;

        /// <summary>Host side, as the clip's editor: the clip this trigger plays, with its events (time, method).</summary>
        public static ClipEvents Add(Animator animator, string trigger, float clipLength, params (float time, string method)[] events)
        {
            ClipEvents clip = animator.gameObject.AddComponent<ClipEvents>();
            clip.trigger = trigger;
            clip.clipLength = clipLength;
            clip.times = new float[events.Length];
            clip.methods = new string[events.Length];
            for (int i = 0; i < events.Length; i++)
            {
                clip.times[i] = events[i].time;
                clip.methods[i] = events[i].method;
            }
            return clip;
        }

        void Awake()
        {
            animator = GetComponent<Animator>();
        }

        // A disabled animator loses its state: the clip starts again with the next trigger
        void OnDisable()
        {
            startTime = -1f;
        }

        void Update()
        {
            if (startTime < 0f)
            {
                if (animator.GetBool(trigger))
                {
                    startTime = Time.time;
                    next = 0;
                }
                return;
            }
            while (next < methods.Length && Time.time - startTime >= times[next])
            {
                SendMessage(methods[next++]);
            }
            if (isActiveAndEnabled && Time.time - startTime >= clipLength)
            {
                animator.SetBool(Animator.StringToHash(trigger), false);
                startTime = -1f;
            }
        }
    }
}
