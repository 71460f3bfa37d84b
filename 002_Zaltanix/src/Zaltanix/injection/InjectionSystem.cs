using UnityEngine;
using Zenject;

namespace zaltanix.injection
{
    /// <summary>
    /// The container for code that is not injected itself: the running scene's, else the
    /// project's, else null.
    /// </summary>
    public static class InjectionSystem
    {
        public static DiContainer Zenject
        {
            get
            {
                SceneContext scene = Object.FindObjectOfType<SceneContext>();
                if (scene != null && scene.HasRun)
                {
                    return scene.Container;
                }
                return ProjectContext.HasInstance ? ProjectContext.Instance.Container : null;
            }
        }
    }
}
