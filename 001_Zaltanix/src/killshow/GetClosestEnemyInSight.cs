/*
 * Behavior tree action that asks the owner's sight system for the closest enemy, given the owner's
 * sight model, and stores it in targetEntity. It succeeds when an enemy is found.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine.Events;

namespace zaltanix.killshow
{
    [TaskCategory("Killshow")]
    [TaskDescription("Gets the closest enemy in sight and return Success if it finds one")]
    public class GetClosestEnemyInSight : Action
    {
        public SharedEntityController targetEntity;

        private SightController _sightController;

        public override void OnAwake()
        {
            _sightController = Owner.GetComponent<EntityReferences>().sightController;
        }


        public override TaskStatus OnUpdate()
        {
            SightSystem sightSystem = _sightController.sightSystem;
            SightModel sightModel = _sightController.model;
            EntityController enemy  = sightSystem.GetClosestEnemy(sightModel, true, System.Single.PositiveInfinity);

            // On Failure, targetEntity keeps whatever value it held before; it is not cleared.
            if(enemy == null)
            {
                return TaskStatus.Failure;
            }

            targetEntity.Value = enemy;

            return TaskStatus.Success;
                      

        }
    }
}
