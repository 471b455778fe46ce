// Stand-in for UnityEngine.Audio's mixer: exposed parameters are stored and read back; a snapshot transition
// sets the parameters the snapshots hold, blended by their weights.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        /// <summary>Stand-in only: the snapshot the last transition went to (the heaviest one).</summary>
        public AudioMixerSnapshot currentSnapshot { get; internal set; }

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name, out value);
        }

        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            float total = 0f;
            float best = float.MinValue;
            Dictionary<string, float> blended = new Dictionary<string, float>();
            for (int i = 0; i < snapshots.Length && i < weights.Length; i++)
            {
                total += weights[i];
                if (weights[i] > best)
                {
                    best = weights[i];
                    currentSnapshot = snapshots[i];
                }
                foreach (KeyValuePair<string, float> p in snapshots[i].values)
                {
                    blended.TryGetValue(p.Key, out float v);
                    blended[p.Key] = v + p.Value * weights[i];
                }
            }
            if (total > 0f)
            {
                foreach (KeyValuePair<string, float> p in blended)
                {
                    parameters[p.Key] = p.Value / total;
                }
            }
        }
    }

    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer;
        /// <summary>Stand-in only: the parameter values this snapshot holds (set by the host).</summary>
        public readonly Dictionary<string, float> values = new Dictionary<string, float>();
    }
}
