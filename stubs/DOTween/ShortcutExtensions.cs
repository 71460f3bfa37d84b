// Stand-in for DOTween (DG.Tweening): the tweens of a Transform the game starts (scale, local
// position), DOComplete, which sends a component's tweens to their end, and DOKill, which stops them.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return t => target.localScale = Vector3.LerpUnclamped(start, endValue, t);
            }));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Vector3 start = target.localPosition;
                return t =>
                {
                    Vector3 value = Vector3.LerpUnclamped(start, endValue, t);
                    target.localPosition = snapping ? new Vector3(Mathf.Round(value.x), Mathf.Round(value.y), Mathf.Round(value.z)) : value;
                };
            }));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                float start = target.localPosition.x;
                return t =>
                {
                    Vector3 p = target.localPosition;
                    float x = Mathf.LerpUnclamped(start, endValue, t);
                    target.localPosition = new Vector3(snapping ? Mathf.Round(x) : x, p.y, p.z);
                };
            }));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                float start = target.localPosition.y;
                return t =>
                {
                    Vector3 p = target.localPosition;
                    float y = Mathf.LerpUnclamped(start, endValue, t);
                    target.localPosition = new Vector3(p.x, snapping ? Mathf.Round(y) : y, p.z);
                };
            }));
        }

        /// <summary>Completes the tweens playing on their own that animate target; returns how many.</summary>
        public static int DOComplete(this Component target)
        {
            // DOTween's own DOComplete takes a withCallbacks argument, false by default, which
            // leaves a sequence's internal callbacks uncalled. This stub has no such argument:
            // Complete moves each tween to its end with callbacks on, so a completed sequence
            // calls every callback it passes on the way.
            var tweens = DOTween.TweensOf(target);
            foreach (Tween tween in tweens)
            {
                tween.Complete();
            }
            return tweens.Count;
        }

        /// <summary>Kills the tweens playing on their own that animate target; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            var tweens = DOTween.TweensOf(target);
            foreach (Tween tween in tweens)
            {
                tween.Kill(complete);
            }
            return tweens.Count;
        }
    }
}
