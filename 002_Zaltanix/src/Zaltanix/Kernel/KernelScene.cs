namespace zaltanix.kernel
{
    /// <summary>
    /// The main scene the kernel is in: its build index, its name and its controller (null for a
    /// scene without one).
    /// </summary>
    public class KernelScene
    {
        public int id { get; private set; }
        public string sceneName { get; private set; }
        public SceneController sceneController { get; private set; }

        public KernelScene(int id, string sceneName, SceneController sceneController)
        {
            this.id = id;
            this.sceneName = sceneName;
            this.sceneController = sceneController;
        }
    }
}
