/*
 * Aim indicator with a centre marker and two bars that extend right and left along X, each capped
 * by a tip. The first Refresh stores both tip positions and the right bar's scale as a baseline.
 * Later calls make both bars range long and width thick and push each tip outward by the change in
 * bar length.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace zaltanix.killshow
{
    public class AimPointLineWidget : AimWidget
    {
        public Transform center;
        public Transform rTip;
        public Transform rBar;
        public Transform lTip;
        public Transform lBar;

        Vector3 _originalRTipPosition;
        Vector3 _originalLTipPosition;
        Vector3 _originalBarScale;
        bool _areOriginalValuesSaved;

        public AimPointLineWidget()
        {
        }

        public override void Refresh(float range, float width, Transform targetTransform)
        {
            if (!_areOriginalValuesSaved)
            {
                _originalRTipPosition = rTip.localPosition;
                _originalLTipPosition = lTip.localPosition;
                _originalBarScale = rBar.localScale;
                _areOriginalValuesSaved = true;
            }

            center.localScale = new Vector3(width, width, width);

            rBar.localScale = new Vector3(range, 1.0f, width);
            lBar.localScale = new Vector3(range, 1.0f, width);

            // The right bar's baseline scale serves for both sides. With a baseline of 2 and range
            // 5 the difference is 3, so the right tip moves +3 in X and the left tip -3.
            float barLengthDiff = range - _originalBarScale.x;

            Vector3 tipNewPosition = _originalRTipPosition;
            tipNewPosition.x += barLengthDiff;
            rTip.localPosition = tipNewPosition;
            // The tip's X scale is left as it is; only its Z depth follows the width.
            rTip.localScale = new Vector3(rTip.localScale.x, 1.0f, width);

            tipNewPosition = _originalLTipPosition;
            tipNewPosition.x -= barLengthDiff;
            lTip.localPosition = tipNewPosition;
            lTip.localScale = new Vector3(lTip.localScale.x, 1.0f, width);
        }
    }
}
