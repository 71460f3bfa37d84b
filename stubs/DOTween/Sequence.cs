// Stand-in for DOTween (DG.Tweening): Sequence, tweens, callbacks and pauses placed on one
// timeline. Append places at the end, Join at the place of the last thing appended. Its callbacks
// are called when the sequence passes their place playing forward.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private struct Part
        {
            public float Start;
            public Tween Tween;
            public TweenCallback Callback;
        }

        private readonly List<Part> m_Parts = new List<Part>();
        private float m_Duration;
        private float m_LastStart;

        internal Sequence()
        {
        }

        public override float Duration(bool includeLoops = true)
        {
            return m_Duration;
        }

        public Sequence Append(Tween t)
        {
            m_LastStart = m_Duration;
            return Place(m_Duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Place(m_LastStart, t);
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            m_LastStart = m_Duration;
            m_Parts.Add(new Part { Start = m_Duration, Callback = callback });
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            m_LastStart = m_Duration;
            m_Duration += interval;
            return this;
        }

        private Sequence Place(float start, Tween t)
        {
            DOTween.Remove(t);
            t.m_Nested = true;
            m_Parts.Add(new Part { Start = start, Tween = t });
            if (start + t.Duration() > m_Duration)
            {
                m_Duration = start + t.Duration();
            }
            return this;
        }

        internal override void Apply(float from, float to, bool fresh)
        {
            bool forward = to >= from;
            float low = forward ? from : to;
            float high = forward ? to : from;
            // Forward, later parts are applied last; backward, earlier ones are, so the part that
            // owns a value at the new position has the last word.
            for (int n = 0; n < m_Parts.Count && !m_Killed; n++)
            {
                Part part = m_Parts[forward ? n : m_Parts.Count - 1 - n];
                bool reached = forward && (part.Start > from || (fresh && part.Start == from)) && part.Start <= to;
                if (part.Callback != null)
                {
                    if (reached)
                    {
                        part.Callback();
                    }
                    continue;
                }
                float length = part.Tween.Duration();
                if (high < part.Start || low > part.Start + length)
                {
                    continue;
                }
                part.Tween.Apply(Clamp(from - part.Start, length), Clamp(to - part.Start, length), reached);
            }
        }

        private static float Clamp(float position, float length)
        {
            return position < 0f ? 0f : position > length ? length : position;
        }
    }
}
