namespace Zaltanix.Kernel.Tasking
{
    using System;

    using Zaltanix.Kernel;

    using UnityEngine;

    /// <summary>
    /// Task Factory
    /// </summary>
    public class MicroTaskFactory
    {
        /// <summary>
        /// Creates a MicroTask
        /// </summary>
        /// <param name="taskToRun"> Action to be executed</param>
        /// <param name="taskOnError">  Execute when a exception has been catched</param>
        /// <returns> A Microtask </returns>
        public static MicroTask CreateMicroTask(Action taskToRun, Action<object> taskOnError = null)
        {
            // The internal constructor leaves the delegates for PopulateTask to set.
            return PopulateTask(new MicroTask(), taskToRun, taskOnError);
        }

        /// <summary>
        /// Creates an AsyncMicroTask
        /// </summary>
        /// <param name="taskToRun"> Action to be executed</param>
        /// <param name="taskOnError">  Execute when a exception has been catched</param>
        /// <returns> A AsyncMicroTask </returns>
        public static AsyncMicroTask CreateAsyncMicroTask(Action taskToRun, Action<object> taskOnError = null)
        {
            // The cast holds because PopulateTask returns the same instance it was given.
            return (AsyncMicroTask)PopulateTask(new AsyncMicroTask(), taskToRun, taskOnError);
        }

        /// <summary>
        /// Creates a CoroutineMicroTask
        /// </summary>
        /// <param name="monob"> the monobehavoiour if need coroutine task</param>
        /// <param name="taskToRun"> Action to be executed</param>
        /// <param name="taskOnError">  Execute when a exception has been catched</param>
        /// <returns> A CoroutineMicroTask </returns>
        public static CoroutineMicroTask CreateCoroutineMicroTask(MonoBehaviour monob, Func<Action<object>, System.Collections.IEnumerator> taskToRun, Action<object> taskOnError = null)
        {
            return (CoroutineMicroTask)PopulateTask(new CoroutineMicroTask(monob), taskToRun, taskOnError);
        }

        /// <summary>
        /// Populates the task with taskToRun and taskOnError
        /// </summary>
        /// <param name="task"> The microtask</param>
        /// <param name="taskToRun"> Action to be executed</param>
        /// <param name="taskOnError">  Execute when a exception has been catched</param>
        /// <returns>if a custom is defined the create a microtask, otherwise a coroutinemicrotask</returns>
        private static MicroTask PopulateTask(MicroTask task, Delegate taskToRun, Action<object> taskOnError)
        {
            // activate exception
            if (taskOnError == null)
            {
                // With no handler given, failures are rethrown as a generic exception rather than
                // silently swallowed; the original exception is not attached.
                taskOnError += DefaultErrorAction;
            }

            // += combines with the no-op handler from the field initializer, so both are invoked.
            task.taskOnError += taskOnError;
            // The coroutine check must come first: its delegate is a Func, and the Action cast
            // below would throw InvalidCastException on it.
            var corTask = task as CoroutineMicroTask;
            if (corTask != null)
            {
                corTask.taskToRun = (Func<Action<object>, System.Collections.IEnumerator>)taskToRun;
                return task;
            }

            task.taskToRun = (Action)taskToRun;
            return task;     
        }

        /// <summary>
        /// Runs inside SafeExecution's catch, so the exception escapes Run and that task's Dispose
        /// is skipped.
        /// </summary>
        private static void DefaultErrorAction(object e)
        {
            throw new Exception("task failed");
        }
    }
}
