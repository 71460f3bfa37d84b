/*
 * Aim indicator that combines a bar-and-tip line with a circle whose diameter is twice the range.
 * The first Refresh stores the tip and bar local positions and scales as a baseline. Each later
 * call sets the bar length to range minus width and moves the bar and tip forward in Z relative to
 * that baseline, so repeated calls never compound.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace zaltanix.killshow
{
    public class AimLineCircleWidget : AimWidget
    {
        public Transform tip;
        public Transform bar;
        public Transform circle;

        Vector3 _originalTipPosition;
        Vector3 _originalBarPosition;
        Vector3 _originalTipScale;
        Vector3 _originalBarScale;
        bool _areOriginalValuesSaved;

    public AimLineCircleWidget()
        {
        }

        public override void Refresh(float range, float width, Transform targetTransform)
        {
            if (!_areOriginalValuesSaved)
            {
                _originalTipPosition = tip.localPosition;
                _originalTipScale = tip.localScale;
                _originalBarPosition = bar.localPosition;
                _originalBarScale = bar.localScale;
                _areOriginalValuesSaved = true;
            }

            tip.localScale = new Vector3(width, 1.0f, width);
            bar.localScale = new Vector3(width, 1.0f, range - width);

            float sizeCircle = range * 2.0f;
            circle.localScale = new Vector3(sizeCircle, 1.0f, sizeCircle);

            Vector3 barNewPosition = _originalBarPosition;
            // Growth of the bar compared with its baseline length. For a baseline length of 3,
            // range 10 and width 1, the bar becomes 9 long, the difference is 6, the bar moves 3
            // forward and the tip moves 6 forward.
            float barLengthDiff = range - _originalBarScale.z - width;
            barNewPosition.z += barLengthDiff * 0.5f;
            bar.localPosition = barNewPosition;

            Vector3 tipNewPosition = _originalTipPosition;
            tipNewPosition.z += barLengthDiff;
            tip.localPosition = tipNewPosition;
        }
    }
}
