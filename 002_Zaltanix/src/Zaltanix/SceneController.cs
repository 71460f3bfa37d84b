using UnityEngine;
using zaltanix.taskmanager;

namespace zaltanix
{
    /// <summary>
    /// The root of a main scene: the tasks the scene runs when the kernel enters it.
    /// </summary>
    public class SceneController : MonoBehaviour
    {
        public TaskManager enterTasks;
    }
}
