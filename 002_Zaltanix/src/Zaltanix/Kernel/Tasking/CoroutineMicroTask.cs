namespace Zaltanix.Kernel.Tasking
{
    using System;
    using System.Collections;

    using UnityEngine;

    /// <summary>
    /// A microtask whose action is a coroutine run on a MonoBehaviour. The coroutine gets the
    /// error handler, and an exception thrown by any of its steps reaches that handler too. The
    /// actions chained with Then run once the coroutine has ended without an exception.
    /// </summary>
    public class CoroutineMicroTask : MicroTask
    {
        internal new Func<Action<object>, IEnumerator> taskToRun;

        private readonly MonoBehaviour monob;

        internal CoroutineMicroTask(MonoBehaviour monob)
        {
            this.monob = monob;
        }

        public override void Run()
        {
            this.monob.StartCoroutine(this.SafeCoroutine());
        }

        private IEnumerator SafeCoroutine()
        {
            Action<object> onError = this.taskOnError;
            IEnumerator routine = null;
            while (true)
            {
                try
                {
                    if (routine == null)
                    {
                        routine = this.taskToRun(onError);
                    }
                    if (!routine.MoveNext())
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    if (onError != null)
                    {
                        onError(e);
                    }
                    this.Dispose();
                    yield break;
                }
                yield return routine.Current;
            }
            try
            {
                base.taskToRun();
            }
            catch (Exception e)
            {
                if (onError != null)
                {
                    onError(e);
                }
            }
            this.Dispose();
        }

        protected override void Dispose()
        {
            base.Dispose();
            this.taskToRun = null;
        }
    }
}
