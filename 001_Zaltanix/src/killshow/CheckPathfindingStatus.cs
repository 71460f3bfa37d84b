/*
 * Behavior tree condition that inspects a shared entity's path follower: its move state, whether
 * it reached its target, and how far the entity stands from pathDestiny. The type field picks the
 * check. The combined modes test the move state first and only then the flag or the distance. The
 * follower controller is resolved once in OnAwake from entity's value rather than from Owner, so
 * entity must be set before the tree wakes. Later changes to entity do not switch which follower
 * is read, although the distance checks use the current entity's transform.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine.Events;

namespace zaltanix.killshow
{
    [TaskCategory("Killshow")]
    [TaskDescription("Check pathfinding Status")]
    public class CheckPathfindingStatus : Conditional
    {
        public enum TYPE_PATHFINDING_STATUS{
            CHECK_CURRENT_STATE,
            CHECK_CURRENT_STATE_AND_TARGET_REACHED,
            CHECK_DISTANCE_FROM_PATH_DESTINY,
            CHECK_CURRENT_STATE_AND_DISTANCE_FROM_PATH_DESTINY
        }
        public SharedEntityController entity;
        public TYPE_PATHFINDING_STATUS type;
        public SharedVector3 pathDestiny;
        public EMoveState currentState;
        public bool targetReached;
        public TYPE_COMPARISION distanceComparision;
        public float distance;
        private FollowPathController _followPathController;
        private FollowPathModel model;

        public override void OnAwake()
        {      
            _followPathController = this.entity.Value.entityReferences.followPathController;
        }

        public override TaskStatus OnUpdate()
        {
            // The model is fetched from the controller on every update rather than cached, so a
            // model replaced on the controller is picked up on the next tick.
            model = _followPathController.model;
            switch (type)
            {
                case TYPE_PATHFINDING_STATUS.CHECK_CURRENT_STATE:
                    return CheckCurrentState();
                case TYPE_PATHFINDING_STATUS.CHECK_CURRENT_STATE_AND_DISTANCE_FROM_PATH_DESTINY:
                    return CheckCurrentStateAndDistance();
                case TYPE_PATHFINDING_STATUS.CHECK_CURRENT_STATE_AND_TARGET_REACHED:
                    return CheckCurrentStateAndTargetReached();
                case TYPE_PATHFINDING_STATUS.CHECK_DISTANCE_FROM_PATH_DESTINY:
                    return CheckDistance();
                default:
                    return TaskStatus.Failure;
            }
        }

        TaskStatus CheckCurrentState()
        {
           if(model.moveModel.state == currentState)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }

        /// <summary>
        /// Both values must match, so setting targetReached to false succeeds only while the
        /// follower has not reached its target.
        /// </summary>
        TaskStatus CheckCurrentStateAndTargetReached()
        {
            if (model.moveModel.state == currentState && model.targetReached == targetReached)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }

        /// <summary>
        /// Uses the full 3D distance, including height. Both comparisons are inclusive: with
        /// distance 5, a gap of exactly 5 succeeds for LESS and for MORE. Any other comparison
        /// value fails.
        /// </summary>
        TaskStatus CheckDistance()
        {
            switch (distanceComparision)
            {
                case TYPE_COMPARISION.LESS:
                    if (Vector3.Distance(pathDestiny.Value, entity.Value.realEntityTransform.position) <= distance)
                    {
                        return TaskStatus.Success;
                    }
                    break;
                case TYPE_COMPARISION.MORE:
                    if (Vector3.Distance(pathDestiny.Value, entity.Value.realEntityTransform.position) >= distance)
                    {
                        return TaskStatus.Success;
                    }
                    break;
            }
            return TaskStatus.Failure;
        }
        TaskStatus CheckCurrentStateAndDistance()
        {
            if (model.moveModel.state == currentState)
            {
                return CheckDistance();
            }
            return TaskStatus.Failure;
        }
    }
}
