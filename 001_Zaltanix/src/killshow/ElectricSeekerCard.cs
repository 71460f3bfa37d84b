/*
 * A seeker card whose projectile damages and shocks every enemy entity within the effect radius
 * when it lands. Impact plays the hit on the first projectile's view and gathers colliders on the
 * Characters and Obstacles layers. For each entity on another team it applies boosted damage and
 * then a Shocked buff lasting EFFECT_DURATION. The getters supply range, speed and turn rate to
 * the seeker base class by eStat index.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    public class ElectricSeekerCard : BaseSeekerCard
    {
        /// <summary>
        /// Entry order is the stat index read from the skill model.
        /// </summary>
        public enum eStat
        {
            DAMAGE,
            EFFECT_RADIUS,
            EFFECT_DURATION,
            WEAPON_RANGE,
            PROJECTILE_SPEED,
            ROTATION_SPEED
        }

        public float GetStatValue(eStat stat)
        {
            return skillModel.GetStatValue((int)stat);
        }       

        public override float GetRange()
        {
            return GetStatValue(eStat.WEAPON_RANGE);
        }

        public override float GetProjectileSpeed()
        {
            return GetStatValue(eStat.PROJECTILE_SPEED);
        }

        public override float GetRotationSpeed()
        {
            return GetStatValue(eStat.ROTATION_SPEED);
        }

        public override void RefreshSkillInfo(ISkillInfoWidget skillInfoWidget)
        {
            int index = 0;
            // EFFECT_DURATION fills the SHOCKED row, and DAMAGE gets no row.
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.SHOCKED, (int)eStat.EFFECT_DURATION);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.EFFECT_RADIUS, (int)eStat.EFFECT_RADIUS);
            SetCooldownStat(index++, skillInfoWidget);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.WEAPON_RANGE, (int)eStat.WEAPON_RANGE);
            SetChargesStat(index++, skillInfoWidget);

            skillInfoWidget.HideStatValues(SkillInfoWidget.eStatCategory.SKILL, index);
            skillInfoWidget.DisableMinionStats();
        }

        protected override void Impact(Vector3 hitPosition)
        {
            var attackEntityModel = skillModel.attack.entityModel;
            var id = skillModel.attack.id;
            // Only the first projectile is shown hitting.
            var projectileTransform = projectiles[0];

            var projectileVisual = projectileTransform.GetComponent<ProjectileView>();
            projectileVisual.Hit(0);

            // Adding two distinct single-bit masks is the same as OR-ing them. Obstacles are
            // gathered too, but only colliders with a controller from another team are affected.
            var layerMask = (1 << LayerMask.NameToLayer("Characters")) + (1 << LayerMask.NameToLayer("Obstacles"));
            var rawDamage = GetStatValue(eStat.DAMAGE);
            var effectRadius = GetStatValue(eStat.EFFECT_RADIUS);
            var effectDuration = GetStatValue(eStat.EFFECT_DURATION);
            var buffSystem = system.buffSystem;

            var emitterId = entityController.model.id;
            var hitsObjects = Physics.OverlapSphere(hitPosition, effectRadius, layerMask);
            foreach (var collider in hitsObjects)
            {
                var entityReferences = collider.GetComponent<EntityReferences>();
                if (entityReferences != null)
                {
                    var controller = entityReferences.entityController;
                    if (controller != null && controller.model.teamId != entityController.model.teamId)
                    {
                        // Computed for each target from the same raw damage.
                        var finalDamage = GetBoostDamage(rawDamage);
                        var result = controller.healthController.ReceiveDamage(id, finalDamage, skillModel.staticModel.destroy_obstacles);
                        // The shock follows the damage in the same pass. When the buff is null,
                        // nothing is added.
                        var buffInstance = buffSystem.GetOrCreateBuff(emitterId, controller.model, effectDuration, EEntityState.Shocked);
                        if (buffInstance != null)
                        {
                            buffSystem.AddBuff(buffInstance);
                        }
                    }
                }
            }
        }
    }
}
