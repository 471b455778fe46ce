// Host part (not a game class): a scene's Timeline, whose signals call the game's methods at their times. The
// stand-in plays no Timeline, so this calls each cue's event once its time has passed since the object was enabled,
// in the clip's order.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Example.Scenes
{
    public class TimelineClip : MonoBehaviour
    {
        [Serializable]
        public class Cue
        {
            public float time;
            public UnityEvent signal = new UnityEvent();
        }

        public List<Cue> cues = new List<Cue>();

        float startTime;
        int next;

        /// <summary>Host side, as the Timeline's editor: a signal at this time calling these methods.</summary>
        public void At(float time, params UnityAction[] calls)
        {
            Cue cue = new Cue { time = time };
            foreach (UnityAction call in calls)
            {
                cue.signal.AddPersistentListener(call);
            }
            cues.Add(cue);
        }

        void OnEnable()
        {
            startTime = Time.time;
            next = 0;
        }

        void Update()
        {
            while (next < cues.Count && Time.time - startTime >= cues[next].time)
            {
                cues[next++].signal.Invoke();
            }
        }
    }
}
