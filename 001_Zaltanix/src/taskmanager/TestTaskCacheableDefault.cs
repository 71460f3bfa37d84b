/*
 * Task that counts each start in a static counter, then completes.
 */
namespace zaltanix.taskmanager
{
	public class TestTaskCacheableDefault : Task
	{
		public static int taskRuns = 0;

		protected override void DoStart()
		{
			++taskRuns;

			Complete();
		}

	}
}
