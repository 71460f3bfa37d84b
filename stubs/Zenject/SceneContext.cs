// Stand-in for Zenject: the context of one scene, child of the project context.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Its container's parent is ProjectContext.Instance.Container. Run injects every
    /// MonoBehaviour of its scene, inactive ones included, except those under another context.
    /// It runs in Awake when its installers are already listed then (the GameObject was built
    /// inactive and activated), otherwise in Start, unless the host called Run() first.
    /// </summary>
    public class SceneContext : Context
    {
        protected virtual void Awake()
        {
            if (Installers.Count > 0)
            {
                Run();
            }
        }

        /// <summary>
        /// The project context is initialized before the scene.
        /// </summary>
        public override void Initialize()
        {
            if (HasRun && !IsInitialized)
            {
                ProjectContext.Instance.Initialize();
            }
            base.Initialize();
        }

        protected override DiContainer CreateContainer()
        {
            return new DiContainer(ProjectContext.Instance.Container);
        }

        protected override IEnumerable<MonoBehaviour> GetInjectableMonoBehaviours()
        {
            return gameObject.scene.GetRootGameObjects()
                .SelectMany(root => root.GetComponentsInChildren<MonoBehaviour>(true))
                .Where(BelongsToThisContext)
                .ToList();
        }
    }
}
