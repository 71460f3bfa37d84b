/*
 * Behavior tree condition that succeeds only when every bool in varsAreTrue is true and every bool
 * in varsAreFalse is false. When both lists are empty it succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;
using UnityEngine.Events;

namespace zaltanix.killshow
{
    [TaskCategory("Killshow")]
    [TaskDescription("Searches a path toward the target")]
    public class CheckPathVars : Conditional
    {
        public List<SharedBool> varsAreTrue;
        public List<SharedBool> varsAreFalse;
        public override TaskStatus OnUpdate()
        {
            return CheckVars();
        }

        /// <summary>
        /// The loops do not stop at the first mismatch. Since result only ever goes from true to
        /// false, the outcome is the same as stopping early.
        /// </summary>
        TaskStatus CheckVars()
        {
            bool result = true;
            for (int i = 0; i < varsAreTrue.Count; i++)
            {
				if(!varsAreTrue[i].Value)
				{
					result = false;
				}
            }
			for (int y = 0; y < varsAreFalse.Count; y ++) 
			{
				if(varsAreFalse[y].Value)
				{
					result = false;
				}
			}
	
            if(result)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }
    }
}
