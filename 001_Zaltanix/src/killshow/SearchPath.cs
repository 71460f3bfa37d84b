using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine.Events;

namespace zaltanix.killshow
{
    /// <summary>
    /// Requests a path toward the target's transform when the shared variable holds an entity, otherwise
    /// toward targetPosition. It always reports Success.
    /// </summary>
    [TaskCategory("Killshow")]
    [TaskDescription("Searches a path toward the target")]
    public class SearchPath : Action
    {
        [Tooltip("Target entity of the path to search")]
        public SharedEntityController targetEntity;

        [Tooltip("Target position of the path to search")]
        public SharedVector3 targetPosition;

        private FollowPathController _followPathController;

        public override void OnAwake()
        {      
            _followPathController = Owner.GetComponent<EntityReferences>().followPathController;
        }
       
        public override TaskStatus OnUpdate()
        {
            // This tests the shared variable and its Value.
            if (targetEntity != null && targetEntity.Value != null)
            {
                Transform                 pathDestiny          = targetEntity.Value.realEntityTransform;
                _followPathController.followPathSystem.SearchPath(_followPathController.model, pathDestiny);
            }
            else
            {
                Vector3                   pathDestiny          = targetPosition.Value;
                _followPathController.followPathSystem.SearchPath(_followPathController.model, pathDestiny);
            }
            return TaskStatus.Success;            
        }

    }
}
