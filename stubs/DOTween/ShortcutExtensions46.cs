// Stand-in for DOTween (DG.Tweening): the tweens of the UI the game starts: a Graphic's colour and
// alpha (images and TextMeshPro texts), a CanvasGroup's alpha and a RectTransform's anchored
// position.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                float start = target.alpha;
                return t => target.alpha = Mathf.LerpUnclamped(start, endValue, t);
            }));
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Color start = target.color;
                return t => target.color = start + (endValue - start) * t;
            }));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                float start = target.color.a;
                return t =>
                {
                    Color c = target.color;
                    c.a = Mathf.LerpUnclamped(start, endValue, t);
                    target.color = c;
                };
            }));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Vector2 start = target.anchoredPosition;
                return t =>
                {
                    Vector2 value = start + (endValue - start) * t;
                    target.anchoredPosition = snapping ? new Vector2(Mathf.Round(value.x), Mathf.Round(value.y)) : value;
                };
            }));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                float start = target.anchoredPosition.x;
                return t =>
                {
                    float x = Mathf.LerpUnclamped(start, endValue, t);
                    target.anchoredPosition = new Vector2(snapping ? Mathf.Round(x) : x, target.anchoredPosition.y);
                };
            }));
        }
    }
}
