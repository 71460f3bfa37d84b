/*
 * Aim indicator made of a bar and a tip along local Z. The first Refresh captures their local
 * positions and scales as a baseline. Each call then stretches the bar to range minus width,
 * scales the tip to the width and shifts both forward by an amount measured from that stored
 * baseline.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace zaltanix.killshow
{
    public class AimLineWidget : AimWidget
    {
        public Transform tip;
        public Transform bar;

        Vector3 _originalTipPosition;
        Vector3 _originalBarPosition;
        Vector3 _originalTipScale;
        Vector3 _originalBarScale;
        bool _areOriginalValuesSaved;

        public AimLineWidget()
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

            Vector3 barNewPosition = _originalBarPosition;

            // For a baseline bar length of 2, range 8 and width 1, the new length is 7 and the
            // difference is 5. The bar moves 2.5 forward and the tip moves 5.
            float barLengthDiff = range - _originalBarScale.z - width;
            barNewPosition.z += barLengthDiff * 0.5f;
            bar.localPosition = barNewPosition;

            Vector3 tipNewPosition = _originalTipPosition;
            tipNewPosition.z += barLengthDiff;
            tip.localPosition = tipNewPosition;
        }

    }
}
