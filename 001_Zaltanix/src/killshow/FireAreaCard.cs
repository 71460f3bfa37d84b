/*
 * Burning area skill card: it reads its numbers from the skill model by stat index, fills the
 * skill info panel, and while the area is active gives each entity in range a burn buff.
 * DoUseSkill sets the card to target enemies before the base class runs the skill. DoEffect then
 * works on the _entitiesOnRange list and the _buffs map, acting once each time _isFixedUpdated is
 * set. It records the buff it gave each entity id, so that entity is not burned again until that
 * buff's durationLeft reaches zero. Impact does nothing for this card.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    public class FireAreaCard : BaseAreaCard
    {
        /// <summary>
        /// Member order is the stat index: GetStatValue casts the member to int, so DAMAGE reads
        /// index 0 and BUFF_DURATION index 6, and reordering changes which stat every getter reads.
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

        protected override void DoUseSkill(float deltaTime)
        {
            // Set before the base call so the base logic already runs with enemy targeting on.
            _targetEnemies = true;
            base.DoUseSkill(deltaTime);
        }

        public float GetStatValue(eStat stat)
        {
            return skillModel.GetStatValue((int)stat);
        }

        public override float GetDuration()
        {
            return GetStatValue(eStat.EFFECT_DURATION);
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
            // i counts rows: each i++ takes the next row, so the seven rows are 0 to 6 and
            // HideStatValues receives 7.
            int i = 0;
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.DAMAGE, (int)eStat.DAMAGE);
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
                // DAMAGE is split across ATTACK_SPEED ticks: with DAMAGE 10 and ATTACK_SPEED 2,
                // each tick takes 5 HP and tick is 0.5, so two ticks add up to DAMAGE;
                // ATTACK_SPEED must be nonzero.
                float burnDamagePerTick = GetStatValue(eStat.DAMAGE) / attackSpeed;
                float burnDamageTick = 1f / attackSpeed;
                BuffSystem buffSystem = system.buffSystem;
                int emitterId = entityController.model.id;
                foreach (EntityController enemyController in _entitiesOnRange) {
                    // Entities whose recorded buff from this card still has time left are skipped;
                    // a null buff from GetOrCreateBuff records nothing, so that entity is tried
                    // again on the next pass.
                    if (!_buffs.ContainsKey(enemyController.model.id) || _buffs[enemyController.model.id].durationLeft <= 0) {
                        BuffModel buff = buffSystem.GetOrCreateBuff(emitterId, enemyController.model, duration, EEntityState.Burned);
                        if (buff != null) {
                            buff.targetHealthController = enemyController.healthController;
                            buff.deltaHpPerTick = -burnDamagePerTick;
                            buff.tick = burnDamageTick;
                            buffSystem.AddBuff(buff);
                            _buffs[enemyController.model.id] = buff;
                        }
                    }
                }
            }
        }

    }
}
