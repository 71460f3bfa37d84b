/*
 * Ultimate pickup that lowers the character's ultimate charge left by the configured BOOST,
 * clamped at zero, and attaches the configured particle effect.
 */
using UnityEngine;

namespace zaltanix.killshow
{
	public class UltimatePowerUpController : PowerUpController
	{
		public enum eStat
		{
			BOOST = 0
		}

		public float GetStatValue (eStat stat)
		{
			return _model.staticModel.stats_values [(int)stat];
		}
        /// <summary>
        /// Returns false when the charge left is already zero or below.
        /// </summary>
        protected override bool CheckConditions(EntityReferences entityRef)
        {
            AttackModel attackModel = entityRef.attackController.model;
            if (attackModel.ultimateChargeLeft.Value <= 0f)
            {
                return false;
            }
            return true;
        }
        protected override void ApplyPowerUp (EntityReferences entityRef)
		{
			EntityController entityController = entityRef.entityController;
			float value = GetStatValue(eStat.BOOST); 
			AttackModel attackModel = entityRef.attackController.model;
			// For example, 40 left with BOOST 25 becomes 15, while 10 left becomes 0 rather than
			// -15.
			attackModel.ultimateChargeLeft.Value = Mathf.Max(attackModel.ultimateChargeLeft.Value - value, 0f);
            
			GameObject particle = GameObjectPool.instance.getObject(_model.staticModel.effect_name);
			particle.GetComponent<ParticleSystem>().Play();
			Transform particleTransform = particle.transform;
			Transform characterViewTransform = entityController.entityReferences.moveController.characterViewTransform;
			particleTransform.parent = characterViewTransform;
			// Uses the same placement as the other pickups: parented one unit above the character
			// view, so the effect moves with it.
			particleTransform.localPosition = new Vector3(0f, 1f, 0f);
		}
	}
}
