/*
 * Fire grenade card: its getters read stats from the skill model by enum index, RefreshSkillInfo
 * fills the info panel, and Impact sets fire around the landing point. Impact finds colliders
 * within EFFECT_RADIUS of hitPosition on three layers. It keeps those that carry a
 * HealthController of another team and are in line of sight of the hit point, and gives each a
 * burn buff through the buff system. Unlike the area and wall cards it keeps no record of buffs,
 * so every impact creates or fetches a buff for each target.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    public class FireGrenadeCard : BaseGrenadeCard
    {
        /// <summary>
        /// GetStatValue casts members to int, so this order is the stat index order; the BURNED
        /// panel row shows EFFECT_DURATION, which is also the burn's length in Impact.
        /// </summary>
        public enum eStat
        {
            DAMAGE,
            EFFECT_RADIUS,
            EFFECT_DURATION,
            AIM_DELAY,
            WEAPON_RANGE,
            ATTACK_SPEED
        }

        public float GetStatValue(eStat stat)
        {
            return skillModel.GetStatValue((int)stat);
        }

        public override float GetAimDelay()
        {
            return GetStatValue(eStat.AIM_DELAY);
        }

        public override float GetRange()
        {
            return GetStatValue(eStat.WEAPON_RANGE);
        }

        public override float GetDamageRadius()
        {
            return GetStatValue(eStat.EFFECT_RADIUS);
        }

        public override void RefreshSkillInfo(ISkillInfoWidget skillInfoWidget)
        {
            int i = 0;
            // Six rows are filled, 0 to 5, so HideStatValues receives 6.
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.FIRE_DAMAGE, (int)eStat.DAMAGE);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.BURNED, (int)eStat.EFFECT_DURATION);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.EFFECT_RADIUS, (int)eStat.EFFECT_RADIUS);
            SetCooldownStat(i++, skillInfoWidget);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.WEAPON_RANGE, (int)eStat.WEAPON_RANGE);
            SetChargesStat(i++, skillInfoWidget);
            skillInfoWidget.HideStatValues(SkillInfoWidget.eStatCategory.SKILL, i);
            skillInfoWidget.DisableMinionStats();
        }

        public override void Impact(Vector3 hitPosition)
        {
            BuffSystem buffSystem = system.buffSystem;
            int attackId = skillModel.attack.id;

            float damageRadius = GetStatValue(eStat.EFFECT_RADIUS);
            float effectDurationInSeconds = GetStatValue(eStat.EFFECT_DURATION);

            float attackSpeed = GetStatValue(eStat.ATTACK_SPEED);
            // DAMAGE 12 at ATTACK_SPEED 3 gives -4 HP per tick with tick 0.333, and three ticks
            // sum to DAMAGE; ATTACK_SPEED must be nonzero.
            float burnDamagePerTick = GetStatValue(eStat.DAMAGE) / attackSpeed;
            float burnDamageTick = 1f / attackSpeed;

            // The same mask is passed to IsInLineOfSight; colliders on Obstacles or Jungle are
            // burned too when they carry a HealthController with another team id.
            LayerMask layerMask = (1 << LayerMask.NameToLayer("Characters")) | (1 << LayerMask.NameToLayer("Obstacles")) | (1 << LayerMask.NameToLayer("Jungle"));
            Collider[] hitColliders = Physics.OverlapSphere(hitPosition, damageRadius, layerMask);

            int emitterTeamId = entityController.model.teamId;
            int emitterId = entityController.model.id;

            for (int i = 0; i < hitColliders.Length; i++) {
                Collider detectedCollider = hitColliders[i];
                HealthController healthController = detectedCollider.GetComponent<HealthController>();
                // Colliders without a HealthController or on the emitter's team are skipped; the
                // out transform from the sight test is not read.
                if (healthController != null && healthController.teamId != emitterTeamId) {
                    bool hasLineOfSight = SkillUtil.IsInLineOfSight(healthController.cachedTransform.position, healthController.model.id, hitPosition, layerMask, out Transform colliderInte);
                    if(hasLineOfSight) {                        
                        EntityModel targetEntityModel = healthController.model.entityModel;
                        BuffModel buff = buffSystem.GetOrCreateBuff(emitterId, targetEntityModel, effectDurationInSeconds, EEntityState.Burned);
                        // A null buff from GetOrCreateBuff skips that target for this impact.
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
}
