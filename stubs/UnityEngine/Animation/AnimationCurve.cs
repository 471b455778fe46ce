// Stand-in for Unity's AnimationCurve and Keyframe: the curve goes in straight lines between its keys (Unity's tangents are not modelled) and holds the end values outside them.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Evaluate finds the first key at or after the time, among keys sorted by time when the curve
    /// is built, and lerps from the key before it; a curve with no keys gives 0.
    /// </summary>
    [Serializable]
    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;

        public AnimationCurve()
        {
            m_Keys = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            keys = (Keyframe[])keys.Clone();
            Array.Sort(keys, (a, b) => a.time.CompareTo(b.time));
            m_Keys = keys;
        }

        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0)
            {
                return 0f;
            }
            if (time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            for (int i = 1; i < m_Keys.Length; i++)
            {
                if (time <= m_Keys[i].time)
                {
                    Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                    return b.time > a.time ? Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time)) : b.value;
                }
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }
}
