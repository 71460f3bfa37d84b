/*
 * Behavior tree condition that succeeds when the target lies within the range of the currently
 * selected skill. Distance is measured on the horizontal plane from the attack controller's cached
 * transform. The skill it checks is whatever was last written to attackModel.selectedSkill, for
 * example by SelectSkill.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine.Events;

namespace zaltanix.killshow
{
    [TaskCategory("Killshow")]
    [TaskDescription("Returns Success if the selected attack can reach the enemy")]
    public class IsEnemyInRange : Conditional
    {
        [Tooltip("Target entity to validate")]
        public SharedEntityController targetEntity;

        private AttackController _attackController;

        public override void OnAwake()
        {
            _attackController = Owner.GetComponent<EntityReferences>().attackController;
        }

        public override TaskStatus OnUpdate()
        {
            AttackModel attackModel = _attackController.model;
            
            float currentSkillRange = attackModel.selectedSkill.GetRange();

            Vector3 distanceFromTarget = targetEntity.Value.realEntityTransform.position - _attackController.cachedTransform.position;
            distanceFromTarget.y           = 0f;

            // Comparing squared values avoids a square root, and the boundary counts as in range.
            // Example: range 4 and a horizontal distance of exactly 4 give 16 > 16, which is
            // false, so the task returns Success.
            if(distanceFromTarget.sqrMagnitude > currentSkillRange * currentSkillRange)
            {
                return TaskStatus.Failure;
            }

            return TaskStatus.Success;
         
        }
    }
}
