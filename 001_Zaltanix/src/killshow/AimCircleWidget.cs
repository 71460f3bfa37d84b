/*
 * Aim indicator that scales its widget into a disc: X and Z become twice the range and Y stays at
 * 1. The width and target arguments are ignored.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace zaltanix.killshow
{
    public class AimCircleWidget : AimWidget
    {
        public AimCircleWidget()
        {
        }

        public override void Refresh(float range, float width, Transform targetTransform)
        {
            float size = range * 2.0f;

            widget.localScale = new Vector3(size, 1.0f, size);
        }
    }
}
