using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using zaltanix.corebase;
using zaltanix.taskmanager;

namespace zaltanix.kernel
{
    /// <summary>
    /// Enters the game's main scenes by build index. The scene the kernel lives in stays loaded,
    /// with the game's systems and menus; a main scene is loaded over it and the one it replaces
    /// is unloaded. changingMainScene holds from EnterScene until the new scene is loaded and its
    /// SceneController, if it has one, has run its enter tasks. A loading screen given to
    /// EnterScene is shown for the change and left for the game to hide. tasks are the boot's.
    /// </summary>
    public class Kernel : MonoBehaviour
    {
        public ITaskManager tasks;

        public KernelScene currentScene { get; private set; }

        public bool changingMainScene { get; private set; }

        public void EnterScene(int sceneIndex, LoadingScreen loadingScreen = null)
        {
            changingMainScene = true;
            if (loadingScreen != null)
            {
                loadingScreen.gameObject.SetActive(true);
            }
            StartCoroutine(ChangeMainScene(sceneIndex));
        }

        private IEnumerator ChangeMainScene(int sceneIndex)
        {
            if (currentScene != null)
            {
                yield return SceneManager.UnloadSceneAsync(currentScene.scene);
            }
            Scene loaded = default(Scene);
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> onLoaded = (scene, mode) => loaded = scene;
            SceneManager.sceneLoaded += onLoaded;
            SceneManager.LoadScene(sceneIndex, LoadSceneMode.Additive);
            while (!loaded.IsValid())
            {
                yield return null;
            }
            SceneManager.sceneLoaded -= onLoaded;
            currentScene = new KernelScene(loaded);
            SceneController controller = currentScene.sceneController;
            if (controller != null && controller.enterTasks != null)
            {
                controller.enterTasks.StartTasks();
                while (!controller.enterTasks.bootCompleted)
                {
                    yield return null;
                }
            }
            Debug.Log("[Kernel] main scene: " + currentScene.sceneName + " (" + currentScene.id + ")");
            changingMainScene = false;
        }
    }
}
