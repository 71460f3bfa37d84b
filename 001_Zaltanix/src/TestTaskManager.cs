/*
 * Integration test that clears the shared TestTask state, starts the tasks of the scene object
 * named TestTaskManager, waits for boot to complete, then passes only if every slot was marked and
 * no task started before its dependencies.
 */
using zaltanix.taskmanager;
using UnityEngine;
using System.Collections;

[IntegrationTest.DynamicTest("TestTasks")]
[IntegrationTest.Timeout(2f)]
public class TestTaskManager : MonoBehaviour {
	public ITaskManager taskManager;

	void Start() {
		DoTest();
	}

	public void DoTest() {
		taskManager = GameObject.Find ("TestTaskManager").GetComponent<ITaskManager>();

		// The array and flag are static and keep values across runs, so they must be reset before
		// StartTasks.
		for (int i = 0; i < TestTask.taskCompleted.Length; ++i) {
			TestTask.taskCompleted [i] = false;
		}

		TestTask.failed = false;

		taskManager.StartTasks ();

		StartCoroutine(WaitForTasksAndTest ());
	}

	IEnumerator WaitForTasksAndTest() {
		// Polls once per frame; the Timeout attribute bounds this wait if boot never completes.
		while (!taskManager.bootCompleted) {
			yield return null;
		}

		bool tasksCompleted = true;

		for (int i = 0; i < TestTask.taskCompleted.Length; ++i) {
			if (!TestTask.taskCompleted [i]) {
				tasksCompleted = false;
				break;
			}
		}

		if (taskManager.bootCompleted && !TestTask.failed && tasksCompleted) {
			IntegrationTest.Pass ();
		} else {
			IntegrationTest.Fail ();
		}
	}
}
