using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using zaltanix.corebase;
using zaltanix.taskmanager;

namespace zaltanix.kernel
{
    /// <summary>
    /// Enters the game's main scenes by build index. The scene the game runs in (the active one)
    /// stays loaded, with the game's systems and menus, and is the current scene until another is
    /// entered: that one is loaded over it, and leaves when the next is entered (entering the game's
    /// own scene again unloads it). changingMainScene holds from EnterScene until the change is
    /// done and the scene entered (the game's own one too) has run its SceneController's enter
    /// tasks, if it has them. A loading screen given to EnterScene is shown for the change and
    /// left for the game to hide. tasks are the boot's. The first scene entered from the boot's
    /// scene (build index 0) takes its place as the game's own scene.
    /// </summary>
    public class Kernel : MonoBehaviour
    {
        public ITaskManager tasks;

        private KernelScene _entered;

        public KernelScene currentScene
        {
            get { return _entered ?? new KernelScene(SceneManager.GetActiveScene()); }
        }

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
            if (_entered != null)
            {
                yield return SceneManager.UnloadSceneAsync(_entered.scene);
                _entered = null;
            }
            Scene loaded = SceneManager.GetActiveScene();
            bool fromBoot = loaded.buildIndex == 0;
            if (sceneIndex != loaded.buildIndex)
            {
                loaded = default(Scene);
                UnityEngine.Events.UnityAction<Scene, LoadSceneMode> onLoaded = (scene, mode) => loaded = scene;
                SceneManager.sceneLoaded += onLoaded;
                SceneManager.LoadScene(sceneIndex, fromBoot ? LoadSceneMode.Single : LoadSceneMode.Additive);
                while (!loaded.IsValid())
                {
                    yield return null;
                }
                SceneManager.sceneLoaded -= onLoaded;
                _entered = fromBoot ? null : new KernelScene(loaded);
            }
            SceneController controller = new KernelScene(loaded).sceneController;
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
