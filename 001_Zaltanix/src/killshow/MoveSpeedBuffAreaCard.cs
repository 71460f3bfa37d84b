/*
 * Speed boost area card: each cast builds a move-speed multiplier from BOOST, and while the area
 * is active gives each entity in range a MoveSpeedBuff carrying that multiplier. DoUseSkill turns
 * enemy targeting off and creates the modifier before the base class runs the skill. DoEffect then
 * works on _entitiesOnRange once per setting of _isFixedUpdated, recording in _buffs the buff
 * given to each entity id. It gives that entity a new buff only after the recorded one's
 * durationLeft reaches zero. Impact does nothing.
 */
using UnityEngine;
using Zaltanix.RPG.Stats;

namespace zaltanix.killshow
{
    public class MoveSpeedBuffAreaCard : BaseAreaCard
    {
        public enum eStat
        {
            EFFECT_RADIUS,
            EFFECT_DURATION,
            AIM_DELAY,
            WEAPON_RANGE,
            BOOST,
            BUFF_DURATION
        }

        /// <summary>
        /// Shared by every instance of this card; _moveSpeedModifier is replaced on each
        /// DoUseSkill, and all buffs from one cast hold the same modifier object.
        /// </summary>
        static StatModifierFactory _statModifierFactory = new StatModifierFactory();
        StatModifier _moveSpeedModifier;

        public float GetStatValue(eStat stat)
        {
            return skillModel.GetStatValue((int)stat);
        }


        protected override void DoUseSkill(float deltaTime)
        {
            _targetEnemies = false;

            // BOOST is a multiplier and the modifier takes its change from 1: BOOST 1.3 gives 0.3,
            // passed as a percentage, and BOOST 1 gives 0.
            float rawBoost = GetStatValue(eStat.BOOST) -1f;
            _moveSpeedModifier = _statModifierFactory.CreateMultModifier(KillShowStatType.MOVE_SPEED, "move_speed_boost", rawBoost, false, EStatValueType.Percentage);

            // Called after the modifier is built, so both fields are set before the base runs the
            // skill.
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
            int i = 0;
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.EFFECT_DURATION, (int)eStat.EFFECT_DURATION);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.BUFF_DURATION, (int)eStat.BUFF_DURATION);
            // BOOST is shown as a percentage row, unlike the other stats; seven rows are filled,
            // so HideStatValues receives 7.
            SetPercentageStat(SkillInfoWidget.eStatCategory.SKILL, i++, skillInfoWidget, SkillInfoWidget.eStatType.MOVE_SPEED_BOOST, (int)eStat.BOOST);            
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
                BuffSystem buffSystem = system.buffSystem;
                int emitterId = entityController.model.id;
                
                foreach (EntityController enemyController in _entitiesOnRange) {
                    
                    int enemyId = enemyController.model.id;
                    // Only entities with no recorded buff, or one whose durationLeft is zero or
                    // less, get a new one; a null result records nothing, so the entity is tried
                    // again next pass.
                    if (!_buffs.ContainsKey(enemyId) || _buffs[enemyId].durationLeft <= 0) {
                        EntityModel enemyEntityModel = enemyController.model;
                        BuffModel buffModel = buffSystem.GetOrCreateBuff(emitterId, enemyEntityModel, duration, EEntityState.MoveSpeedBuff);
                        if(buffModel != null) {
                            buffModel.statModifier = _moveSpeedModifier;
                            buffSystem.AddBuff(buffModel);
                            _buffs[enemyId] = buffModel;
                        }
                    }
                }
            }
        }
    }
}
