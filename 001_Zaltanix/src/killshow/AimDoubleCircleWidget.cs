/*
 * Aim indicator with two rings, each scaled in X and Z as a diameter. The outer ring uses twice
 * the range and the inner ring twice the width, so range 5 and width 1 give 10 and 2.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace zaltanix.killshow
{

    public class AimDoubleCircleWidget : AimWidget
    {

        public Transform internalCircle;
        public Transform externalCircle;

        public AimDoubleCircleWidget()
        {
        }

        public override void Refresh(float range, float width, Transform targetTransform)
        {
            float size = range * 2.0f;
            externalCircle.localScale = new Vector3(size, 1.0f, size);

            size = width * 2.0f;
            internalCircle.localScale = new Vector3(size, 1.0f, size);
        }

    }
}
