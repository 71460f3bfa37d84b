/*
 * Abstract base for skill aim indicators. Enable parents the widget to the caster unless the skill
 * targets a position, then resets its local transform to a unit scale just above the pivot.
 * Subclasses size it in Refresh from range, width and target, and SetColor tints every listed
 * renderer.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace zaltanix.killshow
{
    public abstract class AimWidget : MonoBehaviour
    {
        public Transform widget;
        public MeshRenderer[] meshRenderers;

        public const float AIM_WIDGET_POS_Y = 0.1f;

        public abstract void Refresh(float range, float width = 0, Transform targetTransform = null);

        public virtual void Enable(SkillModel skillModel, Transform creatorTransform)
        {
            // Position-targeted skills keep whatever parent the widget already has, so the widget
            // does not follow the caster.
            if (skillModel.inputType != ESkillInputType.TargetPosition)
            {
                widget.SetParent(creatorTransform);
            }

            widget.localPosition = new Vector3(0.0f, AIM_WIDGET_POS_Y, 0.0f);
            widget.localScale = Vector3.one;
            widget.localRotation = Quaternion.identity;
        }

        public virtual void Disable()
        {
        }

        public void SetColor(Color color)
        {
            for (int iRenderer = 0; iRenderer < meshRenderers.Length; iRenderer++)
            {
                MeshRenderer renderer = meshRenderers[iRenderer];
                // Renderer.material gives each renderer its own material instance, so the tint
                // does not reach other objects that share the material.
                renderer.material.color = color;
            }
        }
    }
}
