using UnityEngine;
using UnityEngine.SceneManagement;

namespace zaltanix.kernel
{
    /// <summary>
    /// Restarts the game from its first scene, whose boot logs the player in anew (as after
    /// linking another account). The lobby turns the inactivity check off while it waits for
    /// players.
    /// </summary>
    public class RestartManager : MonoBehaviour
    {
        public bool isInactivityCheckDisabled;

        public void Restart()
        {
            Debug.Log("[RestartManager] restarting from the first scene");
            SceneManager.LoadScene(0);
        }
    }
}
