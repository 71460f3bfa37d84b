/*
 * Aim indicator whose Refresh does nothing, so the widget keeps the unit scale that
 * AimWidget.Enable gives it.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace zaltanix.killshow
{
    public class AimConeWidget : AimWidget
    {

        public AimConeWidget()
        {
        }

        public override void Refresh(float range, float width, Transform targetTransform)
        {
        }

    }
}
