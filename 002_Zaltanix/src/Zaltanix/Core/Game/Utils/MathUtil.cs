using UnityEngine;

namespace Zaltanix.Core.Game.Utils
{
    public static class MathUtil
    {
        /// <summary>
        /// Area under the curve between from and to, by the trapezoid rule over the given number
        /// of steps (at least one).
        /// </summary>
        public static float IntegrateCurve( AnimationCurve curve, float from, float to, int steps )
        {
            if( steps < 1 )
                steps = 1;

            float width = ( to - from ) / steps;
            float sum = 0f;
            float previous = curve.Evaluate( from );
            for( int i = 1; i <= steps; i++ )
            {
                float current = curve.Evaluate( from + width * i );
                sum += ( previous + current ) * 0.5f * width;
                previous = current;
            }
            return sum;
        }
    }
}
