/*
 * Fire seeker card: getters read range, projectile speed and turn rate from the skill model by
 * enum index, and Impact handles the projectile reaching its target. Impact first calls Hit on the
 * first projectile's ProjectileView. It then burns every collider on the Characters or Obstacles
 * layer within EFFECT_RADIUS that carries a HealthController of another team. Unlike the fire
 * grenade there is no line-of-sight test, and no record of given buffs is kept, so each hit
 * creates or fetches a buff for every target.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    public class FireSeekerCard : BaseSeekerCard
    {
        /// <summary>
        /// Order is the stat index read by GetStatValue; this enum has no AIM_DELAY, so
        /// WEAPON_RANGE is index 3 here, not 4 as in the grenade cards.
        /// </summary>
        public enum eStat
        {
            DAMAGE,
            EFFECT_RADIUS,
            EFFECT_DURATION,
            WEAPON_RANGE,
            ATTACK_SPEED,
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
            int i = 0;
            // Six rows, 0 to 5, are filled in order, with BURNED showing EFFECT_DURATION;
            // HideStatValues then receives 6.
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.FIRE_DAMAGE, (int)eStat.DAMAGE);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.BURNED, (int)eStat.EFFECT_DURATION);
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

            // projectiles must hold at least one element; only the one at index 0 is told it hit.
            Transform bullet = projectiles[0];
            ProjectileView pView = bullet.GetComponent<ProjectileView>();
            pView.Hit(0);

            LayerMask layerMask = (1 << LayerMask.NameToLayer("Characters")) | (1 << LayerMask.NameToLayer("Obstacles"));
            
            float damageRadius = GetStatValue(eStat.EFFECT_RADIUS);
            float effectDurationInSeconds = GetStatValue(eStat.EFFECT_DURATION);
            BuffSystem buffSystem = system.buffSystem;

            float attackSpeed = GetStatValue(eStat.ATTACK_SPEED);
            // With DAMAGE 8 and ATTACK_SPEED 4, each tick deals 2 HP and tick is 0.25;
            // ATTACK_SPEED must be nonzero.
            float burnDamagePerTick = GetStatValue(eStat.DAMAGE) / attackSpeed;
            float burnDamageTick = 1f / attackSpeed;

            int emitterId = entityController.model.id;
            Collider[] hitColliders = Physics.OverlapSphere(hitPosition, damageRadius, layerMask);
            foreach (Collider detectedCollider in hitColliders) {
                HealthController healthController = detectedCollider.GetComponent<HealthController>();
                // The emitter's team is read from entityController on each pass; targets without a
                // HealthController or on that team are skipped.
                if (healthController != null && healthController.teamId != entityController.model.teamId) {                    
                    EntityModel targetEntityModel = healthController.model.entityModel;
                    BuffModel buff = buffSystem.GetOrCreateBuff(emitterId, targetEntityModel, effectDurationInSeconds, EEntityState.Burned);
                    // A null buff leaves that target unburned for this hit.
                    if (buff != null) {
                        buff.targetHealthController = healthController;
                        buff.deltaHpPerTick = -burnDamagePerTick;
                        buff.tick = burnDamageTick;
                        buffSystem.AddBuff(buff);
                    }
                }
            }
        }
    }
}
