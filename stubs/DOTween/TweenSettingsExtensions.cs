// Stand-in for DOTween (DG.Tweening): the settings and controls that return the tween, so calls
// chain (SetEase, SetDelay, SetAutoKill, Play, Pause).
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        /// <summary>The wait before the tween starts, and again on each Restart(true).</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_Delay = delay;
            t.m_DelayLeft = delay;
            return t;
        }

        /// <summary>Off: the tween stays after it completes, so it can be restarted.</summary>
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.m_AutoKill = autoKillOnCompletion;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (!t.m_Killed)
            {
                t.m_Playing = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.m_Playing = false;
            return t;
        }
    }
}
