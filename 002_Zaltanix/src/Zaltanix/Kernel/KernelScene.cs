using System.Linq;
using UnityEngine.SceneManagement;

namespace zaltanix.kernel
{
    /// <summary>
    /// A main scene of the kernel (the game's own, or one entered over it): its build index (id),
    /// name and controller (null for a scene without one).
    /// </summary>
    public class KernelScene
    {
        public KernelScene(Scene scene)
        {
            this.scene = scene;
            sceneController = scene.GetRootGameObjects().Select(root => root.GetComponent<SceneController>()).FirstOrDefault(c => c != null);
        }

        public Scene scene { get; private set; }

        public SceneController sceneController { get; private set; }

        public int id
        {
            get { return scene.buildIndex; }
        }

        public string sceneName
        {
            get { return scene.name; }
        }
    }
}
