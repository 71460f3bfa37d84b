/*
 * Fire wall card: it reads its stats by enum index, fills the info panel, and while the wall
 * stands burns the enemies the base class lists in _enemiesOnRange. DoEffect runs its body once
 * per setting of _isFixedUpdated. For each enemy with a HealthController it gives a burn buff,
 * unless the one this card last gave that health id still has durationLeft above zero. StopSkill
 * clears that record before the base stops the skill, so the next use starts with every enemy
 * eligible. Impact does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.killshow
{
    public class FireWallCard : BaseWallCard
    {
        /// <summary>
        /// Burn buff last given per HealthController id; owned by this card and emptied only in
        /// StopSkill.
        /// </summary>
        private Dictionary<int, BuffModel> _buffs = new Dictionary<int, BuffModel>();

        /// <summary>
        /// Index order for GetStatValue; BUFF_DURATION, index 6, sets the burn length, while
        /// EFFECT_DURATION is what GetEffectDuration returns.
        /// </summary>
        public enum eStat
        {
            DAMAGE,
            EFFECT_RADIUS,
            EFFECT_DURATION,
            AIM_DELAY,
            WEAPON_RANGE,
            ATTACK_SPEED,
            BUFF_DURATION
        }

        public float GetStatValue(eStat stat)
        {
            return skillModel.GetStatValue((int)stat);
        }

        public override void StopSkill()
        {
            _buffs.Clear();
            base.StopSkill();
        }

        public override float GetEffectDuration()
        {
            return GetStatValue(eStat.EFFECT_DURATION);
        }

        public override float GetAimDelay()
        {
            return GetStatValue(eStat.AIM_DELAY);
        }

        public override float GetEffectRadius()
        {
            return GetStatValue(eStat.EFFECT_RADIUS);
        }

        public override float GetRange()
        {
            return GetStatValue(eStat.WEAPON_RANGE);
        }

        public override void RefreshSkillInfo(ISkillInfoWidget skillInfoWidget)
        {
            int i = 0;
            // Seven rows, 0 to 6, are filled, so HideStatValues receives 7.
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.FIRE_DAMAGE, (int)eStat.DAMAGE);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.BURNED, (int)eStat.BUFF_DURATION);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.EFFECT_DURATION, (int)eStat.EFFECT_DURATION);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.EFFECT_RADIUS, (int)eStat.EFFECT_RADIUS);
            SetCooldownStat(i++, skillInfoWidget);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.WEAPON_RANGE, (int)eStat.WEAPON_RANGE);
            SetChargesStat(i++, skillInfoWidget);
            skillInfoWidget.HideStatValues(SkillInfoWidget.eStatCategory.SKILL, i);
            skillInfoWidget.DisableMinionStats();
        }

        public override void Impact(Vector3 hitPosition)
        {
            // not used
        }

        public override void DoEffect()
        {
            if (_isFixedUpdated) {
                _isFixedUpdated = false;
                float duration = GetStatValue(eStat.BUFF_DURATION);
                float damage = GetStatValue(eStat.DAMAGE);
                float attackSpeed = GetStatValue(eStat.ATTACK_SPEED);
                // DAMAGE 9 with ATTACK_SPEED 3 makes each tick -3 HP at tick 0.333; ATTACK_SPEED
                // must be nonzero.
                float burnDamagePerTick = GetStatValue(eStat.DAMAGE) / attackSpeed;
                float burnDamageTick = 1f / attackSpeed;
                int emitterId = entityController.model.id;
                BuffSystem buffSystem = system.buffSystem;
                foreach (EntityController enemyController in _enemiesOnRange) {
                    HealthController healthController = enemyController.entityReferences.healthController;
                    // Enemies without a HealthController in their entity references are skipped
                    // and get no entry in _buffs.
                    if (healthController != null) {
                        // Keyed by the health controller's id, not by the entity model id the area
                        // cards use; a null buff records nothing, so the enemy is tried again next
                        // pass.
                        if (!_buffs.ContainsKey(healthController.id) || _buffs[healthController.id].durationLeft <= 0) {
                            EntityModel targetEntityModel = healthController.model.entityModel;
                            BuffModel buff = buffSystem.GetOrCreateBuff(emitterId, targetEntityModel, duration, EEntityState.Burned);
                            if (buff != null) {
                                buff.targetHealthController = healthController;
                                buff.deltaHpPerTick = -burnDamagePerTick;
                                buff.tick = burnDamageTick;
                                buffSystem.AddBuff(buff);
                                _buffs[healthController.id] = buff;
                            }
                        }
                    }
                }
            }
        }
    }
}
