/*
 * Line aim indicator that also attaches a pooled particle effect to the current target. Enable
 * takes the effect from GameObjectPool and Disable returns it. Between those calls, each Refresh
 * stretches the bar and tip like the plain line widget. Only when the target changes does it
 * reparent the effect to the new target, or detach and stop it when the target becomes null.
 * _previousTargetTransform carries that comparison from one call to the next.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace zaltanix.killshow
{
    public class AimSeekerWidget : AimWidget
    {
        public Transform tip;
        public Transform bar;
        public string fxName;
        public Vector3 fxOffset;

        Vector3 _originalTipPosition;
        Vector3 _originalBarPosition;
        Vector3 _originalTipScale;
        Vector3 _originalBarScale;
        bool _areOriginalValuesSaved;

        Transform _fxTransform;
        Particle _fx;

        Transform _previousTargetTransform;

        public AimSeekerWidget()
        {
        }

        public override void Enable(SkillModel skillModel, Transform creatorTransform)
        {
            base.Enable(skillModel, creatorTransform);

            // The effect instance exists only between Enable and Disable. Refresh uses _fx and
            // _fxTransform whenever the target changes, so Enable must come first.
            _fxTransform = GameObjectPool.instance.getObject(fxName, true).transform;

            _fxTransform.localPosition = fxOffset;
            _fx = _fxTransform.GetComponent<Particle>();
        }

        public override void Disable()
        {
            base.Disable();

            GameObjectPool.instance.unloadObject(_fxTransform.gameObject, true, 0f);
            _fxTransform = null;

            _fx.effect.Stop();
            _fx.effect.Clear();
            _fx = null;

            // Clearing this means that, after a re-Enable, the first Refresh with a non-null
            // target counts as a change and starts the effect.
            _previousTargetTransform = null;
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

            // Same stretch rule as the line widget: the bar moves by half the length difference
            // and the tip by all of it.
            float barLengthDiff = range - _originalBarScale.z - width;
            barNewPosition.z += barLengthDiff * 0.5f;
            bar.localPosition = barNewPosition;

            Vector3 tipNewPosition = _originalTipPosition;
            tipNewPosition.z += barLengthDiff;
            tip.localPosition = tipNewPosition;

            // Comparing against the last target makes the reparenting and Play or Stop happen once
            // per change, not on every Refresh.
            if (targetTransform != _previousTargetTransform)
            {
                // Play runs only on the step from no target to a target; switching between two
                // targets keeps the running effect.
                if (_previousTargetTransform == null)
                {
                    _fx.effect.Play();
                }

                _previousTargetTransform = targetTransform;

                if (targetTransform != null)
                {
                    // Passing false keeps the local values, so the effect sits at its current
                    // local position in the target's space, turned 180 degrees about Y.
                    _fxTransform.SetParent(targetTransform, false);
                    _fxTransform.localRotation = Quaternion.Euler(0, 180, 0);
                }
                else
                {
                    // When the target is lost the effect is detached from the old parent, stopped and
                    // cleared.
                    _fxTransform.SetParent(null);
                    _fx.effect.Stop();
                    _fx.effect.Clear();
                }
            }
        }

    }
}
