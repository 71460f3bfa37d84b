/*
 * Behavior tree action that refreshes the aim for the AI's current input type from the shared
 * target on each update, and it always returns Success. Direction-based inputs point both the look
 * and attack directions at the target, NoTarget aims along the move direction, and TargetPosition
 * stores the target's position. Unlike LaunchSkill, it leaves attackState and currentInputType
 * unchanged.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace zaltanix.killshow
{
    #region Conditionals
    [TaskCategory("Killshow")]
    [TaskDescription("Returns Success if the target entity is a valid target")]
    public class SetAim : BehaviorDesigner.Runtime.Tasks.Action
    {
        [Tooltip("Target entity to attack")]
        public SharedEntityController targetEntity;

        public bool isDebug;

        AttackController _attackController;
        AIController _aiController;
        
        public override void OnAwake()
        {
            _attackController = Owner.GetComponent<EntityReferences>().attackController;
            _aiController = Owner.GetComponent<EntityReferences>().aiController;
        }

        public override TaskStatus OnUpdate()
        {
            var model = _aiController.model;

            AimAttack();

            return TaskStatus.Success;
        }
        /// <summary>
        /// Reads currentInputType, which LaunchSkill sets on launch, so running this before any
        /// launch aims by whatever input type the model already holds.
        /// </summary>
        private void AimAttack()
        {
            AIModel model = _aiController.model;

            switch (model.currentInputType)
            {
                case ESkillInputType.Aim:
                case ESkillInputType.AimAndHold:
                case ESkillInputType.Dash:
                case ESkillInputType.AimHoldable:
                case ESkillInputType.Weapon:
                    model.lookDirection = model.attackDirection =
                            _aiController.GetAttackDirection(targetEntity.Value);
                    break;
                case ESkillInputType.NoTarget:
                    model.attackDirection = model.moveDirection;
                    break;
                case ESkillInputType.TargetPosition:
                    model.attackPosition = targetEntity.Value.realEntityTransform.position;
                    break;
                default:
                    break;
            }    
        }
    }


    #endregion
}
