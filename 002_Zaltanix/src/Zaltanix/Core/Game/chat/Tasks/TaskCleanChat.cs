/*
 * Task that, when started, calls ChatController.Dispose, dropping the login subscription and
 * cached history.
 */
using zaltanix.coreserver.controllers;
using Zenject;


namespace zaltanix.core.game.chat.Tasks
{
    public class TaskCleanChat : zaltanix.taskmanager.Task
    {
        [Inject]
        ChatController _chatController;

        protected override void DoStart()
        {
            _chatController.Dispose();
        }
    }
}
