using UnityEngine.SceneManagement;

namespace zaltanix.kernel
{
    /// <summary>
    /// A main scene the kernel entered: its build index (id) and name.
    /// </summary>
    public class KernelScene
    {
        public KernelScene(Scene scene)
        {
            this.scene = scene;
        }

        public Scene scene { get; private set; }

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
