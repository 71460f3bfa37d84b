// Stand-in for DOTween (DG.Tweening): DOTween, the tween manager. The tweens that play on their own
// (not inside a sequence) are stepped each frame by a hidden script on a "[DOTween]" object that
// survives scene loads; when the player loop destroys it (PlayerLoop.Reset), its tweens go with it.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static Updater s_Updater;

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            if (s_Updater == null)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                s_Updater = go.AddComponent<Updater>();
            }
            s_Updater.m_Tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            if (s_Updater != null)
            {
                s_Updater.m_Tweens.Remove(tween);
            }
        }

        /// <summary>The playing-on-their-own tweens that animate target.</summary>
        internal static List<Tween> TweensOf(Object target)
        {
            var found = new List<Tween>();
            if (s_Updater != null)
            {
                found.AddRange(s_Updater.m_Tweens.FindAll(t => ReferenceEquals(t.Target, target)));
            }
            return found;
        }

        private sealed class Updater : MonoBehaviour
        {
            internal readonly List<Tween> m_Tweens = new List<Tween>();

            private void Update()
            {
                foreach (Tween tween in m_Tweens.ToArray())
                {
                    tween.Step(Time.deltaTime);
                }
            }
        }
    }
}
