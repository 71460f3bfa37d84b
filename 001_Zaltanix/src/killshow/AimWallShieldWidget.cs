/*
 * Aim indicator for a wall shape: only the X scale of the tip and bar follows the width. Their Y
 * and Z are held at the values captured on the first Refresh, and range and target are ignored.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace zaltanix.killshow
{
    public class AimWallShieldWidget : AimWidget
    {
        public Transform tip;
        public Transform bar;

        Vector3 _originalTipPosition;
        Vector3 _originalBarPosition;
        Vector3 _originalTipScale;
        Vector3 _originalBarScale;
        bool _areOriginalValuesSaved;

        public AimWallShieldWidget()
        {
        }

        public override void Refresh(float range, float width, Transform targetTransform)
        {
            // Capturing the baseline once stops Y and Z from drifting over repeated calls. A bar
            // of 1×2×3 refreshed with width 4 becomes 4×2×3 every time.
            if (!_areOriginalValuesSaved)
            {
                _originalTipPosition = tip.localPosition;
                _originalTipScale = tip.localScale;
                _originalBarPosition = bar.localPosition;
                _originalBarScale = bar.localScale;
                _areOriginalValuesSaved = true;
            }

            tip.localScale = new Vector3(width, _originalTipScale.y, _originalTipScale.z);
            bar.localScale = new Vector3(width, _originalBarScale.y, _originalBarScale.z);
        }

    }
}
