namespace Zaltanix.Kernel.Tasking
{
    using System;

    using Zaltanix.Kernel;

    /// <summary>
    /// Microtask base clase, represent a executable task that is tight to a promise
    /// </summary>
    public class MicroTask : Promise
    {
        /// <summary>
        /// Action to be executed
        /// </summary>
        internal Action taskToRun = () => { };

        /// <summary>
        /// Execute when a exception has been catched
        /// </summary>
        internal Action<object> taskOnError = (object a) => { };

        /// <summary>
        /// Used only by MicroTaskFactory, which fills both delegates right after construction.
        /// </summary>
        internal MicroTask()
        { }

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="taskToRun"> Action to be executed</param>
        /// <param name="taskOnError">  Execute when a exception has been catched</param>
        public MicroTask(Action taskToRun, Action<object> taskOnError = null)
        {
            // A null taskOnError is stored as null; SafeExecution checks for it before calling.
            this.taskToRun = taskToRun;
            this.taskOnError = taskOnError;
        }
        public virtual Promise Then(Action thenAction)
        {
            // Appends to the same multicast delegate, so the added action runs after the earlier
            // ones inside the same try; if one throws, the later ones do not run.
            this.taskToRun += thenAction;
            return this;
        }

        /// <summary>
        /// Starts task
        /// </summary>
        public virtual void Run()
        {
            this.SafeExecution();
        }

        /// <summary>
        /// Executes task catching any exception
        /// </summary>
        protected virtual void SafeExecution()
        {
            // If taskOnError itself throws, the exception leaves this method and Dispose is not
            // reached.
            try
            {
                this.taskToRun();
            }
            catch (Exception e)
            {
                if (this.taskOnError != null)
                {
                    this.taskOnError(e);
                }
            }
            // Delegates are cleared after one run; a second Run hits a null taskToRun, which is
            // caught, and then finds no error handler to call.
            this.Dispose();
        }

        /// <summary>
        /// Clean memory references
        /// </summary>
        protected virtual void Dispose()
        {
            this.taskToRun = null;
            this.taskOnError = null;
        }
    }
}
