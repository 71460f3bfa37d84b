// Stand-in for DOTween (DG.Tweening): Tween, the playback shared by tweeners and sequences. A tween
// plays from its creation, driven by the player loop (DOTween's updater), and waits its delay
// first. Reaching its end forward it stops and, unless auto-kill is off, is killed; played
// backwards it stops at its start. A tween inside a sequence is driven by it.
namespace DG.Tweening
{
    public abstract class Tween
    {
        internal Ease m_Ease = Ease.OutQuad;
        internal float m_Delay;
        internal bool m_AutoKill = true;
        internal bool m_Playing = true;
        internal bool m_Nested;
        internal bool m_Killed;
        internal float m_DelayLeft;
        private bool m_Backwards;
        private float m_Position;
        // Nothing has been played since the start, so what sits at position 0 is still due.
        private bool m_Fresh = true;

        public abstract float Duration(bool includeLoops = true);

        /// <summary>Moves the targets from position from to position to (seconds); fresh: the callbacks at from are still due.</summary>
        internal abstract void Apply(float from, float to, bool fresh);

        /// <summary>True when the object the tween animates has been destroyed.</summary>
        internal virtual bool TargetGone
        {
            get { return false; }
        }

        internal virtual UnityEngine.Object Target
        {
            get { return null; }
        }

        internal void Step(float deltaTime)
        {
            if (m_Killed || !m_Playing)
            {
                return;
            }
            if (TargetGone)
            {
                Kill();
                return;
            }
            if (!m_Backwards && m_DelayLeft > 0f)
            {
                m_DelayLeft -= deltaTime;
                if (m_DelayLeft > 0f)
                {
                    return;
                }
                deltaTime = -m_DelayLeft;
                m_DelayLeft = 0f;
            }
            MoveTo(m_Backwards ? m_Position - deltaTime : m_Position + deltaTime, true);
            if (m_Backwards ? m_Position <= 0f : m_Position >= Duration())
            {
                m_Playing = false;
            }
        }

        /// <summary>Goes to a position; with callbacks, passing the end forward completes the tween.</summary>
        private void MoveTo(float to, bool callbacks)
        {
            float duration = Duration();
            to = to < 0f ? 0f : to > duration ? duration : to;
            float from = m_Position;
            bool fresh = m_Fresh && callbacks;
            m_Position = to;
            m_Fresh = false;
            if (from != to || fresh)
            {
                Apply(from, to, fresh);
            }
            if (callbacks && !m_Killed && to >= duration && (from < duration || fresh))
            {
                m_Playing = false;
                if (m_AutoKill)
                {
                    Kill();
                }
            }
        }

        /// <summary>Stops the tween for good; with complete, it first goes to its end.</summary>
        public void Kill(bool complete = false)
        {
            if (m_Killed)
            {
                return;
            }
            if (complete)
            {
                MoveTo(Duration(), true);
            }
            m_Killed = true;
            m_Playing = false;
            DOTween.Remove(this);
        }

        internal void Complete()
        {
            if (!m_Killed)
            {
                MoveTo(Duration(), true);
            }
        }

        /// <summary>Back to the start (the targets get their start values) and plays forward.</summary>
        public void Restart(bool includeDelay = true)
        {
            if (m_Killed)
            {
                return;
            }
            MoveTo(0f, false);
            m_Fresh = true;
            m_DelayLeft = includeDelay ? m_Delay : 0f;
            m_Backwards = false;
            m_Playing = true;
        }

        public void PlayForward()
        {
            if (!m_Killed)
            {
                m_Backwards = false;
                m_Playing = true;
            }
        }

        public void PlayBackwards()
        {
            if (!m_Killed)
            {
                m_Backwards = true;
                m_Playing = true;
            }
        }

        /// <summary>Jumps to a position (clamped to the tween) without calling back.</summary>
        public void Goto(float to, bool andPlay = false)
        {
            if (!m_Killed)
            {
                MoveTo(to, false);
                m_Playing = andPlay;
            }
        }
    }
}
