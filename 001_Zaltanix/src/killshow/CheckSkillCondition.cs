/*
 * Behavior tree condition that tests one of the entity's skills, picked by typeSkill, for
 * readiness, for range to the target, or for remaining charges. An Ultimate counts as ready from
 * the attack model's ultimate charge counter rather than from the skill's own cooldown. The
 * combined mode also records the choice: on success it moves currentSkill into lastSkill and
 * stores typeSkill as currentSkill, so other tasks can read it through those shared variables.
 * Range tests ignore height and compare squared lengths.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine.Events;
using DG.Tweening;
using Time = UnityEngine.Time;

namespace zaltanix.killshow
{
    [TaskCategory("Killshow")]
    [TaskDescription("Selects the given skill")]
    public class CheckSkillCondition : Conditional
    {
        public enum TYPE_SKILL_CONDITION
		{
            COOLDOWN_READY,                             // The selected skill is off cooldown and exists
            IN_RANGE, 
            COOLDOWN_RANGE_AND_SET_CURRENT_SKILL,       // The selected skill is off cooldown and is within valid range
            HAVE_AMMO
        }

        public TYPE_SKILL_CONDITION typeCondition;
        public SharedTypeOfSkill typeSkill;         
        /// <summary>
        /// A percentage of the skill range that further narrows the range tests. A value of 0 means
        /// the full range is used.
        /// </summary>
        public int percentOfRange;

        public SharedEntityController targetEntity;
        public SharedTypeOfSkill currentSkill;
        public SharedTypeOfSkill lastSkill;

        private AttackController _attackController;
        private AttackModel attackModel;

        public override void OnAwake()
        {
            _attackController = Owner.GetComponent<EntityReferences>().attackController;
        }


        public override TaskStatus OnUpdate()
        {
            attackModel = _attackController.model;

            return this.CheckSkill();
        }

        
        /// <summary>
        /// Checks the skil
        /// </summary>
        private TaskStatus CheckSkill()
        {
            Vector3 _distanceFromTarget = Vector3.zero;
            // The skill is found by using the enum's integer value as an index, so skillModels
            // must be ordered by ESkillType value.
            SkillModel skillModel = attackModel.entityModel.skillModels[(int)typeSkill.Value];

            float _skillRange = skillModel.GetRange();

            

            if (typeCondition == TYPE_SKILL_CONDITION.COOLDOWN_READY)
            {
                Debug.LogError("TYPE: " + typeSkill.Value + " TEMPLATE " + skillModel.templateId + " CD: " + skillModel.cooldownLeft.Value);

                // An Ultimate succeeds when its charge left is at or below zero. Every other skill
                // succeeds when its cooldown is at or below zero.
                if (typeSkill.Value == ESkillType.Ultimate)
                {
                    if (attackModel.ultimateChargeLeft.Value <= 0f)
                    {
                        return TaskStatus.Success;
                    }
                }
                else if (skillModel.cooldownLeft.Value <= 0)
                {                    
                    return TaskStatus.Success;
                }
            }
            else if (typeCondition == TYPE_SKILL_CONDITION.IN_RANGE)
            {
                _distanceFromTarget = targetEntity.Value.realEntityTransform.position -
                                      _attackController.cachedTransform.position;
                // Zeroing the vertical component makes the range test horizontal, so height
                // differences never put a target out of range.
                _distanceFromTarget.y = 0f;

                if (_distanceFromTarget.sqrMagnitude <= _skillRange * _skillRange)
                {
                    if (percentOfRange != 0)
                    {
                        // Converts the percentage into a float and take the square into account
                        var percentageAsFloat = _skillRange * _skillRange * percentOfRange * 0.01f;

                        // With a nonzero percent, this value is zero only when the skill range is
                        // zero, and that case fails.
                        if (percentageAsFloat != 0.0f && _distanceFromTarget.sqrMagnitude <= percentageAsFloat)
                        {
                            return TaskStatus.Success;
                        }

                        return TaskStatus.Failure;
                    }

                    return TaskStatus.Success;
                }
            }
            else if (typeCondition == TYPE_SKILL_CONDITION.COOLDOWN_RANGE_AND_SET_CURRENT_SKILL)
            {
                if (CheckAll())
                {
                    // The old current skill must be copied into lastSkill before currentSkill is
                    // overwritten, or the previous choice is lost.
                    lastSkill.Value = currentSkill.Value;
                    currentSkill.Value = typeSkill.Value;
                    return TaskStatus.Success;
                }
            }
            else if (typeCondition == TYPE_SKILL_CONDITION.HAVE_AMMO)
            {
                if (skillModel.chargesLeft.Value > 0f)
                {
                    return TaskStatus.Success;
                }
            }
            return TaskStatus.Failure;
        }

        /// <summary>
        /// Checks an entire if 
        /// </summary>
        bool CheckAll()
        {
            Vector3 _distanceFromTarget = Vector3.zero;
            SkillModel skillModel = attackModel.entityModel.skillModels[(int)typeSkill.Value];                            
            
            float _skillRange = skillModel.GetRange();

            _distanceFromTarget = targetEntity.Value.realEntityTransform.position -
                                  _attackController.cachedTransform.position;
            _distanceFromTarget.y = 0f;

            if (_distanceFromTarget.sqrMagnitude <= _skillRange * _skillRange)
            {
                if (typeSkill.Value == ESkillType.Ultimate)
                {
                    if (attackModel.ultimateChargeLeft.Value <= 0f)
                    {
                        // Converts the percentage into a float and take the square into account
                        float percentageAsFloat = _skillRange * _skillRange * percentOfRange * 0.01f;

                        if (percentOfRange == 0 || (percentageAsFloat != 0.0f && _distanceFromTarget.sqrMagnitude <= percentageAsFloat))
                            return true;
                        return false;
                    }
                }
                else if (skillModel.cooldownLeft.Value <= 0)
                {
                    // Converts the percentage into a float and take the square into account
                    float percentageAsFloat = _skillRange * _skillRange * percentOfRange * 0.01f;

                    if (percentOfRange == 0 || (percentageAsFloat != 0.0f && _distanceFromTarget.sqrMagnitude <= percentageAsFloat))
                        return true;
                    return false;

                }
            }
            return false;           
        }
    }
}
