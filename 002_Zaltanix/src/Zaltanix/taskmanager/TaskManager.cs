using UnityEngine;

namespace zaltanix.taskmanager
{
	/// <summary>
	/// Runs the tasks placed on its GameObject and its children, each once its dependencies have
	/// completed. A task that completed with dontRunAgain is not run by a later StartTasks.
	/// </summary>
	public class TaskManager : MonoBehaviour, ITaskManager
	{
		private Task[] _tasks = new Task[0];

		public bool bootCompleted { get; private set; }

		public void StartTasks() {
			_tasks = GetComponentsInChildren<Task>(true);
			bootCompleted = false;

			foreach (Task task in _tasks) {
				task.manager = this;
				if (!task.keepsCompletion) {
					task.ResetState();
				}
			}

			StartReadyTasks();
		}

		internal void OnTaskCompleted(Task task) {
			StartReadyTasks();
		}

		private void StartReadyTasks() {
			// A task that completes at once re-enters here and starts the tasks after it.
			foreach (Task task in _tasks) {
				if (!task.started && !task.completed && DependenciesCompleted(task)) {
					task.Begin();
				}
			}

			foreach (Task task in _tasks) {
				if (!task.completed) {
					return;
				}
			}

			if (!bootCompleted) {
				bootCompleted = true;
				Debug.Log("#tasks# boot completed");
			}
		}

		private static bool DependenciesCompleted(Task task) {
			foreach (Task dependency in task.dependencies) {
				if (dependency != null && !dependency.completed) {
					return false;
				}
			}
			return true;
		}
	}
}
