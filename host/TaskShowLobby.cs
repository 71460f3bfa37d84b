using zaltanix.taskmanager;

namespace Zaltanix.Host
{
    /// <summary>
    /// The game's scene's enter task: each time the kernel enters the scene (from the boot, or
    /// back from a battle's map) the lobby shows, with its bars.
    /// </summary>
    public class TaskShowLobby : Task
    {
        protected override void DoStart()
        {
            Scenes.ShowLobby();
            Complete();
        }
    }
}
