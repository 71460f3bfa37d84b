/*
 * Behavior tree action that tries to use the entity's currently selected skill against a shared
 * target. It does not fire the skill itself. Instead it writes an input state and, for most input
 * types, a direction or a position into the AI model, where other code reads them. OnAwake caches
 * both controllers from the owner's EntityReferences, so that component must be set up before the
 * tree wakes.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine.Events;

namespace zaltanix.killshow
{    
    [TaskCategory("Killshow")]
    [TaskDescription("Attacks the given target with the currently selected skill/card")]
    public class Attack : Action
    {
        [Tooltip("Target entity to attack")]
        public SharedEntityController targetEntity;

        private AttackController _attackController;
        private AIController _aiController;

        public override void OnAwake()
        {
            _attackController = Owner.GetComponent<EntityReferences>().attackController;
            _aiController = Owner.GetComponent<EntityReferences>().aiController;
        }

        /// <summary>
        /// Always returns Success, even when DoSkill skips the attack because of cooldown or empty
        /// charges. A parent composite therefore cannot tell from this task whether an input was
        /// issued.
        /// </summary>
        public override TaskStatus OnUpdate()
        {
            AttackModel attackModel = _attackController.model;

            DoSkill(attackModel.selectedSkill);
       
            return TaskStatus.Success;
        }      

        /// <summary>
        /// Skips the attack when the skill needs charges and has exactly zero left, or when any
        /// cooldown remains. Otherwise the skill's input type decides what DoAttack writes.
        /// </summary>
        private void DoSkill(SkillModel skillModel)
        {
            if ((skillModel.requiresCharges && skillModel.chargesLeft.Value == 0f) || skillModel.cooldownLeft.Value > 0f)
                return;

            DoAttack(skillModel.inputType);
        }

        /// <summary>
        /// Aim, Dash, NoTarget and TargetPosition produce a Tap, while AimAndHold, AimHoldable and
        /// Weapon produce a Swipe. NoTarget leaves the direction and position as they were, and any
        /// input type not listed leaves the model untouched.
        /// </summary>
        private void DoAttack(ESkillInputType inputType)
        {
            AIModel aiModel = _aiController.model;            

            switch (inputType)
            {
                case ESkillInputType.Aim:
                case ESkillInputType.Dash:
                    aiModel.attackState = EAttackInputState.Tap;
                    aiModel.attackDirection = _aiController.GetAttackDirection(targetEntity.Value);
                    break;
                case ESkillInputType.AimAndHold:
                case ESkillInputType.AimHoldable:
                case ESkillInputType.Weapon:
                    aiModel.attackState = EAttackInputState.Swipe;
                    aiModel.attackDirection = _aiController.GetAttackDirection(targetEntity.Value);
                    break;
                case ESkillInputType.NoTarget:                    
                    aiModel.attackState = EAttackInputState.Tap;					
					break;
                case ESkillInputType.TargetPosition:
                    aiModel.attackState = EAttackInputState.Tap;
                    // This case sends a world position taken from the target's real transform, not
                    // a direction computed by the AI controller.
                    aiModel.attackPosition = targetEntity.Value.realEntityTransform.position;                    
                    break;
                default:                                                            
                    break;          
            }
        }
    }
}
