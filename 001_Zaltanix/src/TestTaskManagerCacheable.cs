/*
 * Integration test that starts the tasks of the scene object named TestTaskManagerCacheable twice,
 * waiting for boot each time, and passes only if the task setting dontRunAgain ran once while the
 * default task ran twice.
 */
using zaltanix.taskmanager;
using UnityEngine;
using System.Collections;

[IntegrationTest.DynamicTest("TestTasks")]
[IntegrationTest.Timeout(2f)]
public class TestTaskManagerCacheable : MonoBehaviour {
	public ITaskManager taskManager;

	void Start() {
		DoTest();
	}

	public void DoTest() {
		taskManager = GameObject.Find ("TestTaskManagerCacheable").GetComponent<ITaskManager>();
		// Both counters are static, so they are reset before the first start.
		TestTaskCacheable.taskRuns = TestTaskCacheableDefault.taskRuns = 0;

		taskManager.StartTasks ();

		StartCoroutine(WaitForTasksAndTest ());
	}

	IEnumerator WaitForTasks() {
		while (!taskManager.bootCompleted) {
			yield return null;
		}
	}

	IEnumerator WaitForTasksAndTest() {
		yield return StartCoroutine (WaitForTasks ());

		// The second start is where the dontRunAgain task should be skipped, keeping its counter
		// at 1 while the default task reaches 2.
		taskManager.StartTasks ();

		yield return StartCoroutine (WaitForTasks ());

		if (taskManager.bootCompleted 
			&& TestTaskCacheable.taskRuns == 1
			&& TestTaskCacheableDefault.taskRuns == 2) {
			IntegrationTest.Pass ();
		} else {
			IntegrationTest.Fail ();
		}
	}
}
