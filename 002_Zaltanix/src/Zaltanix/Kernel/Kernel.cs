using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using zaltanix.corebase;
using zaltanix.taskmanager;

namespace zaltanix.kernel
{
    /// <summary>
    /// Runs the game over its main scenes, one at a time, and outlives them. EnterScene shows the
    /// loading screen given, loads the scene of that build index in place of the current one and
    /// runs the new scene's enter tasks, then hides the loading screen; changingMainScene holds
    /// meanwhile. tasks are the boot's.
    /// </summary>
    public class Kernel : MonoBehaviour
    {
        public ITaskManager tasks;

        public KernelScene currentScene { get; private set; }
        public bool changingMainScene { get; private set; }

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            Scene active = SceneManager.GetActiveScene();
            currentScene = new KernelScene(active.buildIndex, active.name, null);
        }

        public void EnterScene(int buildIndex, LoadingScreen loadingScreen = null)
        {
            changingMainScene = true;
            StartCoroutine(ChangeScene(buildIndex, loadingScreen));
        }

        private IEnumerator ChangeScene(int buildIndex, LoadingScreen loadingScreen)
        {
            if (loadingScreen != null)
            {
                loadingScreen.gameObject.SetActive(true);
            }
            SceneManager.LoadScene(buildIndex);
            yield return null;
            Scene scene = SceneManager.GetActiveScene();
            SceneController controller = scene.GetRootGameObjects().Select(root => root.GetComponent<SceneController>()).FirstOrDefault(c => c != null);
            currentScene = new KernelScene(buildIndex, scene.name, controller);
            if (controller != null && controller.enterTasks != null)
            {
                controller.enterTasks.StartTasks();
                while (!controller.enterTasks.bootCompleted)
                {
                    yield return null;
                }
            }
            if (loadingScreen != null)
            {
                loadingScreen.gameObject.SetActive(false);
            }
            changingMainScene = false;
        }
    }
}
