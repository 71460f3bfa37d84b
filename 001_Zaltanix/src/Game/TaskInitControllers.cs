/*
 * Boot task that initializes the pooled-by-type controller once and then completes.
 */
using UnityEngine;
using Zenject;

namespace zaltanix.game
{
    public class TaskInitControllers : zaltanix.taskmanager.Task
    {
        [Inject] Zaltanix.Frameworks.MVC.PooledByTypeController pooledByTypeController;
        
        protected override void DoStart()
        {
            // Marks the task so the task manager does not start it again on later runs.
            dontRunAgain = true;
            
            pooledByTypeController.Initialize();
            
            Complete();
        }
    }
}
