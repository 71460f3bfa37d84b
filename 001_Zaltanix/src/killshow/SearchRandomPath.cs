/*
 * Behavior tree action that asks the owner's follow-path system to search a random path for the
 * owner's follow-path model. It returns Success right after making the request and does not report
 * whether a path was found.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine.Events;

namespace zaltanix.killshow
{
    [TaskCategory("Killshow")]
    [TaskDescription("Searches for a random path")]
    public class SearchRandomPath : Action
    {
        private FollowPathController _followPathController;

        public override void OnAwake()
        {      
            _followPathController = Owner.GetComponent<EntityReferences>().followPathController;
        }      
        public override TaskStatus OnUpdate()
        {           
            _followPathController.followPathSystem.SearchRandomPath(_followPathController.model);                     
            return TaskStatus.Success;
        }
    }
}
