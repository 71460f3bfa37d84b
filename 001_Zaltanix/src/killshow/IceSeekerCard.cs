/*
 * Ice seeker card: getters give range, projectile speed and turn rate by enum index, and Impact
 * runs when the projectile hits. Impact marks the first projectile as hit. Then, for every
 * collider on the Characters or Obstacles layer within EFFECT_RADIUS whose EntityReferences leads
 * to a controller of another team, it deals boosted DAMAGE and adds a Frozen buff of
 * EFFECT_DURATION. Same-team entities and colliders without EntityReferences are skipped without
 * logging.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    public class IceSeekerCard : BaseSeekerCard
    {
        /// <summary>
        /// Index order for GetStatValue; WEAPON_RANGE is 3 and PROJECTILE_SPEED 4 in this enum, one
        /// lower than in FireSeekerCard because there is no ATTACK_SPEED.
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
            // Rows 0 to 5 are filled in order, with FROZEN showing EFFECT_DURATION; HideStatValues
            // then receives 6.
            int i = 0;
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.DAMAGE, (int)eStat.DAMAGE);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.FROZEN, (int)eStat.EFFECT_DURATION);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.EFFECT_RADIUS, (int)eStat.EFFECT_RADIUS);
            SetCooldownStat(i++, skillInfoWidget);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.WEAPON_RANGE, (int)eStat.WEAPON_RANGE);
            SetChargesStat(i++, skillInfoWidget);
            skillInfoWidget.HideStatValues(SkillInfoWidget.eStatCategory.SKILL, i);
            skillInfoWidget.DisableMinionStats();
        }
        
        protected override void Impact(Vector3 hitPosition)
        {
            EntityModel entityModel = skillModel.attack.entityModel;
            int attackId = skillModel.attack.id;
            // Needs at least one projectile; Hit is called on index 0 only.
            Transform bullet = projectiles[0];
            ProjectileView pView = bullet.GetComponent<ProjectileView>();
            pView.Hit(0);

            LayerMask layerMask = (1 << LayerMask.NameToLayer("Characters")) | (1 << LayerMask.NameToLayer("Obstacles"));

            float damage = GetStatValue(eStat.DAMAGE);
            float damageRadius = GetStatValue(eStat.EFFECT_RADIUS);
            float effectDurationInSeconds = GetStatValue(eStat.EFFECT_DURATION);
            BuffSystem buffSystem = system.buffSystem;
            int emitterId = entityController.model.id;
            Collider[] hitColliders = Physics.OverlapSphere(hitPosition, damageRadius, layerMask);
            foreach (Collider detectedCollider in hitColliders) {
                EntityReferences entityReferences = detectedCollider.GetComponent<EntityReferences>();
                if (entityReferences != null) {
                    EntityController enemyController = entityReferences.entityController;
                    if (enemyController != null && enemyController.model.teamId != entityController.model.teamId) {
                        // Computed per target, so GetBoostDamage is called once for each enemy
                        // hit.
                        float boostedDamage = GetBoostDamage(damage);
                        // The freeze is added after the damage; the returned amount is not read.
                        float receivedDamage = enemyController.healthController.ReceiveDamage(attackId, boostedDamage, skillModel.staticModel.destroy_obstacles);
                        BuffModel iceBuff = buffSystem.GetOrCreateBuff(emitterId, enemyController.model, effectDurationInSeconds, EEntityState.Frozen);
                        // No target controller or tick is set on the freeze; a null buff means no
                        // freeze for that target.
                        if (iceBuff != null) {
                            buffSystem.AddBuff(iceBuff);
                        }
                    }
                    
                }
            }
        }
    }
}
