// Stand-in for DOTween (DG.Tweening): Ease, the curve a tween follows from its start value to its
// end value, and the curves' formulas.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad
    }

    internal static class EaseCurves
    {
        /// <summary>The eased progress for t in 0..1; every curve gives 0 at 0 and 1 at 1.</summary>
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InOutSine:
                    return (float)(1 - Math.Cos(Math.PI * t)) / 2f;
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                default:
                    return t * (2f - t);
            }
        }
    }
}
