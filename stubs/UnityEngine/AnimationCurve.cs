// Stand-in for the Unity engine (UnityEngine): AnimationCurve, a value over time given by keys, and
// Keyframe, one key. Between keys the value runs in a straight line (the keys' tangents are held
// but not used); before the first key and after the last it stays at their values.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        /// <summary>A copy of the keys, sorted by time.</summary>
        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set
            {
                m_Keys = (Keyframe[])(value ?? new Keyframe[0]).Clone();
                Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
            }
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
                Keyframe right = m_Keys[i];
                if (time <= right.time)
                {
                    Keyframe left = m_Keys[i - 1];
                    float span = right.time - left.time;
                    return span <= 0f ? right.value : Mathf.Lerp(left.value, right.value, (time - left.time) / span);
                }
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }
}
