// Stand-in for DOTween (DG.Tweening): Tweener, a tween of one value of one object (a colour, a
// scale, a position...). It takes its start value when it first moves, so a tweener that follows
// another in a sequence starts where that one ended; rewinding sets the start value back.
using System;

namespace DG.Tweening
{
    public sealed class Tweener : Tween
    {
        private readonly UnityEngine.Object m_Target;
        private readonly float m_Duration;
        // Reads the start value and returns what sets the value for an eased progress (0..1).
        private readonly Func<Action<float>> m_Begin;
        private Action<float> m_Set;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            m_Target = target;
            m_Duration = duration;
            m_Begin = begin;
        }

        internal override UnityEngine.Object Target
        {
            get { return m_Target; }
        }

        internal override bool TargetGone
        {
            get { return !m_Target; }
        }

        public override float Duration(bool includeLoops = true)
        {
            return m_Duration;
        }

        internal override void Apply(float from, float to, bool fresh)
        {
            if (TargetGone)
            {
                return;
            }
            if (m_Set == null)
            {
                if (to <= 0f && m_Duration > 0f)
                {
                    return;
                }
                m_Set = m_Begin();
            }
            float t = m_Duration > 0f ? to / m_Duration : 1f;
            m_Set(EaseCurves.Evaluate(m_Ease, t));
        }
    }
}
