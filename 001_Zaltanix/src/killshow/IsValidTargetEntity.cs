/*
 * Behavior tree condition that succeeds when the shared target is alive, visible, and seen by the
 * owner's sight model. The static helpers take models directly, so other code can call them
 * without a task instance.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine.Events;

namespace zaltanix.killshow
{
    [TaskCategory("Killshow")]
    [TaskDescription("Returns Success if the target entity is a valid target")]
    public class IsValidTargetEntity : Conditional
    {
        [Tooltip("Target entity to validate")]
        public SharedEntityController targetEntity;

        private SightController _sightController;

        public override void OnAwake()
        {
            _sightController = Owner.GetComponent<EntityReferences>().sightController;
        }

        public override TaskStatus OnUpdate()
        {        
            EntityController targetEntityController  = targetEntity.Value;        

            if (!IsValidTarget(targetEntityController.model, _sightController.model))
            {
                return TaskStatus.Failure;
            }

            return TaskStatus.Success;
        }

        /// <summary>
        /// Reads only the Dead state flag and makes no visibility or sight checks.
        /// </summary>
        public static bool IsDeadTarget(EntityModel targetEntity)
        {
            return targetEntity.state.GetActive(EEntityState.Dead);
        }

        /// <summary>
        /// Checks run in order: dead, then not visible, then not seen by the observer. The first
        /// check that fails returns false, so CanSee is never called for a dead or invisible
        /// target.
        /// </summary>
        public static bool IsValidTarget(EntityModel targetEntity, SightModel observerEntitySight)
        {
            if (targetEntity.state.GetActive(EEntityState.Dead) == true)
            {
                return false;
            }

           if (targetEntity.isVisible.Value == false)
           {
                return false;
           }

            if (observerEntitySight.CanSee(targetEntity.id) == false)
            {
                return false;
            }

            return true;
        }
    }
}
