namespace zaltanix.taskmanager
{
	public interface ITaskManager
	{
		/// <summary>
		/// True once every task of the last StartTasks has completed.
		/// </summary>
		bool bootCompleted { get; }

		void StartTasks();
	}
}
