using UnityEngine;

namespace zaltanix.taskmanager
{
	/// <summary>
	/// One step of the boot. The task manager starts it once all its dependencies have completed;
	/// the task calls Complete when its work is done.
	/// </summary>
	public abstract class Task : MonoBehaviour
	{
		public Task[] dependencies = new Task[0];

		/// <summary>
		/// Set by a task that must run only once: a later StartTasks keeps it completed.
		/// </summary>
		protected bool dontRunAgain = false;

		internal TaskManager manager;

		public bool started { get; private set; }
		public bool completed { get; private set; }

		internal bool keepsCompletion {
			get {
				return dontRunAgain && completed;
			}
		}

		internal void ResetState() {
			started = false;
			completed = false;
		}

		internal void Begin() {
			started = true;
			DoStart();
		}

		protected abstract void DoStart();

		protected void Complete() {
			if (completed) {
				return;
			}
			completed = true;
			Debug.Log("#tasks# " + GetType().Name + " completed");
			if (manager != null) {
				manager.OnTaskCompleted(this);
			}
		}
	}
}
