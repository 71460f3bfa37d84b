/// <summary>
/// Task that counts its runs and sets dontRunAgain before completing.
/// </summary>
public class TestTaskCacheable : zaltanix.taskmanager.Task {
	public static int taskRuns = 0;

	protected override void DoStart () {
		dontRunAgain = true;
		++taskRuns;

		Complete ();
	}
}
