namespace Zaltanix.Kernel.Tasking
{
    /// <summary>
    /// A microtask whose action runs on a worker thread; Run returns at once.
    /// </summary>
    public class AsyncMicroTask : MicroTask
    {
        internal AsyncMicroTask()
        { }

        public override void Run()
        {
            System.Threading.Tasks.Task.Run(() => this.SafeExecution());
        }
    }
}
