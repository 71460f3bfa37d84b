// Stand-in for the Unity engine (UnityEngine): AsyncOperation, an engine job that a coroutine can
// yield until it is done. The stand-in that starts the job calls Complete when it ends.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }

        internal void Complete()
        {
            isDone = true;
        }
    }
}
