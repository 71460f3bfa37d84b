/*
 * A seeker card whose projectile explodes on impact. It deals boosted damage to every ITarget from
 * another team found on the Characters or Obstacles layers within the effect radius. The getters
 * feed range, projectile speed and turn rate to the seeker base class by eStat index.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    public class ExplosiveSeekerCard : BaseSeekerCard
    {
        /// <summary>
        /// Entry order is the stat index read from the skill model.
        /// </summary>
        public enum eStat
        {
            DAMAGE,
            EFFECT_RADIUS,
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
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.DAMAGE, (int)eStat.DAMAGE);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.EFFECT_RADIUS, (int)eStat.EFFECT_RADIUS);
            SetCooldownStat(index++, skillInfoWidget);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.WEAPON_RANGE, (int)eStat.WEAPON_RANGE);
            SetChargesStat(index++, skillInfoWidget);

            skillInfoWidget.HideStatValues(SkillInfoWidget.eStatCategory.SKILL, index);
            skillInfoWidget.DisableMinionStats();
        }

        protected override void Impact(Vector3 hitPosition)
        {
            var rawDamage = GetStatValue(eStat.DAMAGE);
            // The boost is applied once, so every target takes the same damage.
            var finalDamage = GetBoostDamage(rawDamage);
            var attackEntityModel = skillModel.attack.entityModel;
            var projectileTransform = projectiles[0];

            var projectileVisual = projectileTransform.GetComponent<ProjectileView>();
            // The hit plays on the first projectile only.
            projectileVisual.Hit(0);

            // Adding two distinct single-bit masks is the same as OR-ing them.
            var layerMask = (1 << LayerMask.NameToLayer("Characters")) + (1 << LayerMask.NameToLayer("Obstacles"));
            var effectRadius = GetStatValue(eStat.EFFECT_RADIUS);
            var hitsObjects = Physics.OverlapSphere(hitPosition, effectRadius, layerMask);
            foreach (var collider in hitsObjects)
            {
                var target = collider.GetComponent<ITarget>();
                if(target != null && target.teamId != this.entityController.model.teamId)
                {
                    // The source id passed is the attacking entity model's id, while the other
                    // cards pass skillModel.attack.id.
                    var result = target.ReceiveDamage(attackEntityModel.id, finalDamage, skillModel.staticModel.destroy_obstacles);
                }                
            }
        }
    }
}
