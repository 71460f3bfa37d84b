/*
 * A damage-boost area card. On each use it builds one additive percentage DMG_BOOST modifier.
 * While the area lasts, it gives each entity listed in _entitiesOnRange a DamageBuff that carries
 * that modifier. The stat getters map eStat entries onto the skill model's stat indices, and
 * RefreshSkillInfo lists those stats in the info widget.
 */
using Zaltanix.RPG.Stats;
using UnityEngine;

namespace zaltanix.killshow
{
    public class DamageBuffAreaCard : BaseAreaCard
    {
        private static StatModifierFactory _statModifierFactory = new StatModifierFactory();

        /// <summary>
        /// Entry order is the stat index passed to skillModel.GetStatValue, so reordering the
        /// entries changes which stat each getter reads.
        /// </summary>
        public enum eStat
        {
            EFFECT_RADIUS,
            EFFECT_DURATION,
            AIM_DELAY,
            WEAPON_RANGE,
            BOOST,
            BUFF_DURATION
        }

        public float GetStatValue(eStat stat)
        {
            return skillModel.GetStatValue((int)stat);
        }

        private StatModifier _damageModifier;

        protected override void DoUseSkill(float deltaTime)
        {
            // Set before base.DoUseSkill so the base class sees this card's targeting choice when
            // it starts.
            _targetEnemies = false;
            var boostValueRaw = GetStatValue(eStat.BOOST);
            // BOOST is stored as a multiplier. Example: 1.25 becomes 0.25, added as a percentage.
            var boostValue = boostValueRaw-1;
            // One modifier instance is created per use and attached to every buff this use
            // applies.
            _damageModifier = _statModifierFactory.CreateAddModifier(KillShowStatType.DMG_BOOST, "dmg_boost", boostValue, false, Zaltanix.RPG.Stats.EStatValueType.PERCENTAGE);

            base.DoUseSkill(deltaTime);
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
            // index counts the rows filled. HideStatValues hides every skill row from index on, so
            // rows left over from a card with more stats do not show.
            int index = 0;
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.EFFECT_DURATION, (int)DamageBuffAreaCard.eStat.EFFECT_DURATION);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.BUFF_DURATION, (int)DamageBuffAreaCard.eStat.BUFF_DURATION);
            SetPercentageStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.DAMAGE_BOOST, (int)DamageBuffAreaCard.eStat.BOOST);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.EFFECT_RADIUS, (int)DamageBuffAreaCard.eStat.EFFECT_RADIUS);
            SetCooldownStat(index++, skillInfoWidget);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.WEAPON_RANGE, (int)DamageBuffAreaCard.eStat.WEAPON_RANGE);
            SetChargesStat(index++, skillInfoWidget);
            skillInfoWidget.HideStatValues(SkillInfoWidget.eStatCategory.SKILL, index);
            skillInfoWidget.DisableMinionStats();
        }

        /// <summary>
        /// Empty on purpose: this card acts only through DoEffect while the area lasts.
        /// </summary>
        public override void Impact(Vector3 hitPosition)
        {

        }

        public override void DoEffect()
        {
            // The body runs once per fixed step, and the fixed update raises the flag again.
            if(_isFixedUpdated)
            {
                _isFixedUpdated = false;
                var buffDuration = GetStatValue(eStat.BUFF_DURATION);
                var buffSystem = system.buffSystem;

                // Read before the loop, whose variable hides the entityController field, so this
                // is the card owner's id.
                int emitterId = entityController.model.id;
                foreach (var entityController in _entitiesOnRange)
                {
                    int entityId = entityController.model.id;
                    // An entity gets a new buff only when it has none from this card or the
                    // recorded one has run out, so standing in the area does not stack buffs.
                    if (!_buffs.ContainsKey(entityId) || _buffs[entityId].durationLeft <= 0)
                    {
                        var entityData = entityController.model;
                        var buffModel = buffSystem.GetOrCreateBuff(emitterId, entityData, buffDuration, EEntityState.DamageBuff);
                        // When GetOrCreateBuff returns null, nothing is added or recorded, and the
                        // entity is tried again on the next fixed step.
                        if(buffModel != null)
                        {
                            buffModel.statModifier = this._damageModifier;
                            buffSystem.AddBuff(buffModel);
                            _buffs[entityId] = buffModel;
                        }                       
                    }
                }
            }
        }
    }
}
