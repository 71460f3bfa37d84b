// Stand-in for Zenject: the context that outlives scenes and parents every scene context.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Instance creates the project context on first use (on its own GameObject, kept across
    /// scene loads) and runs it. A host that wants project installers adds a ProjectContext
    /// itself and fills Installers before anything asks for Instance. Run injects only the
    /// MonoBehaviours under its own GameObject.
    /// </summary>
    public class ProjectContext : Context
    {
        private static ProjectContext _instance;

        public static bool HasInstance
        {
            get { return _instance != null; }
        }

        public static ProjectContext Instance
        {
            get
            {
                if (_instance == null)
                {
                    var gameObject = new GameObject("ProjectContext");
                    DontDestroyOnLoad(gameObject);
                    _instance = gameObject.AddComponent<ProjectContext>();
                }
                _instance.Run();
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
                DontDestroyOnLoad(gameObject);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_instance == this)
            {
                _instance = null;
            }
        }

        protected override DiContainer CreateContainer()
        {
            return new DiContainer();
        }

        protected override IEnumerable<MonoBehaviour> GetInjectableMonoBehaviours()
        {
            return GetComponentsInChildren<MonoBehaviour>(true).Where(BelongsToThisContext).ToList();
        }
    }
}
