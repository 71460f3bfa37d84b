/*
 * Ice grenade card: getters read stats by enum index, and Impact damages and freezes enemies
 * around the landing point. Impact overlaps a sphere of EFFECT_RADIUS on the Characters layer only
 * and looks up EntityReferences on each collider. For each entity of another team it applies the
 * boosted DAMAGE through its HealthController, then adds a Frozen buff lasting EFFECT_DURATION.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    public class IceGrenadeCard : BaseGrenadeCard
    {
        /// <summary>
        /// Order sets the stat index; there is no ATTACK_SPEED because Impact deals damage as a
        /// single hit rather than in ticks.
        /// </summary>
        public enum eStat
        {
            DAMAGE,
            EFFECT_RADIUS,
            EFFECT_DURATION,
            AIM_DELAY,
            WEAPON_RANGE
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
            // Six rows, 0 to 5, with FROZEN showing EFFECT_DURATION; HideStatValues receives 6.
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.DAMAGE, (int)eStat.DAMAGE);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.FROZEN, (int)eStat.EFFECT_DURATION);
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
            float damage = GetStatValue(eStat.DAMAGE);
            // The boost is computed once per impact and the same value is dealt to every target.
            float boostedDamage = GetBoostDamage(damage);

            LayerMask layerMask = (1 << LayerMask.NameToLayer("Characters"));
            Collider[] hitColliders = Physics.OverlapSphere(hitPosition, damageRadius, layerMask);

            int emitterTeamId = entityController.model.teamId;
            int emitterId = entityController.model.id;

            for (int i = 0; i < hitColliders.Length; i++) {
                Collider detectedCollider = hitColliders[i];
                // Colliders without EntityReferences are ignored without logging.
                EntityReferences entityReferences = detectedCollider.GetComponent<EntityReferences>();
                if (entityReferences != null) {
                    EntityController enemyController = entityReferences.entityController;
                    if (enemyController != null && enemyController.model.teamId != emitterTeamId) {
                        // Damage comes first, then the freeze; the returned amount is not used,
                        // and destroy_obstacles from the static model is passed along.
                        float receivedDamage = enemyController.healthController.ReceiveDamage(attackId, boostedDamage, skillModel.staticModel.destroy_obstacles);
                        BuffModel iceBuff = buffSystem.GetOrCreateBuff(emitterId, enemyController.model, effectDurationInSeconds, EEntityState.Frozen);
                        // The Frozen buff gets no target controller or tick values here, unlike
                        // the burn buffs; a null buff skips the freeze, but the damage is already
                        // dealt.
                        if (iceBuff != null) {
                            buffSystem.AddBuff(iceBuff);
                        }
                    } else {
                        Debug.LogError("FALLA " + detectedCollider.gameObject.name);
                    }
                    
                }
            }

        }
    }
}
