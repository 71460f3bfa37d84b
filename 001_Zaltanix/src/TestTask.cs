/*
 * Test task that marks its own taskId in a shared four-slot array, so taskId must be 0 to 3, and
 * sets a shared failure flag if any dependency has not marked its slot.
 */
using zaltanix.taskmanager;

public class TestTask : Task {
	public int taskId;
	public static bool[] taskCompleted = new bool[4];
	public static bool failed = false;

	protected override void DoStart () {
		taskCompleted[taskId] = true;

		for (int i = 0; i < dependencies.Length; ++i) {
			Task task = dependencies [i];
			bool depCompleted = taskCompleted [task.GetComponent<TestTask> ().taskId];

			if (!depCompleted) {
				failed = true;
				break;
			}
		}

		Complete ();
	}
}
