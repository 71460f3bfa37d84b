// Stand-in for Zenject: the base of SceneContext and ProjectContext.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Run() builds the container, lets the installers bind, injects the context's objects and
    /// resolves the NonLazy bindings. On Start it initializes the IInitializable bindings; then
    /// every frame it ticks the ITickable, ILateTickable and IFixedTickable ones. On destroy it
    /// disposes the IDisposable ones, last first.
    /// </summary>
    public abstract class Context : MonoBehaviour
    {
        private bool _hasRun;
        private bool _started;
        private bool _initialized;
        private List<ITickable> _tickables = new List<ITickable>();
        private List<ILateTickable> _lateTickables = new List<ILateTickable>();
        private List<IFixedTickable> _fixedTickables = new List<IFixedTickable>();
        private List<System.IDisposable> _disposables = new List<System.IDisposable>();

        /// <summary>
        /// The installers, in the order their bindings are installed. Filled before Run.
        /// </summary>
        public List<MonoInstaller> Installers { get; set; } = new List<MonoInstaller>();

        /// <summary>
        /// Null until Run.
        /// </summary>
        public DiContainer Container { get; private set; }

        public bool HasRun
        {
            get { return _hasRun; }
        }

        public bool IsInitialized
        {
            get { return _initialized; }
        }

        /// <summary>
        /// Installs and injects once; later calls do nothing. If Start has already passed, it
        /// also initializes.
        /// </summary>
        public void Run()
        {
            if (_hasRun)
            {
                return;
            }
            _hasRun = true;
            Container = CreateContainer();
            foreach (MonoInstaller installer in Installers.Where(i => i != null))
            {
                Container.Inject(installer);
                if (installer.IsEnabled)
                {
                    installer.InstallBindings();
                }
            }
            foreach (MonoBehaviour behaviour in GetInjectableMonoBehaviours())
            {
                if (behaviour != null && !(behaviour is MonoInstaller) && !(behaviour is Context))
                {
                    Container.QueueForInject(behaviour);
                }
            }
            Container.FlushInjectQueue();
            Container.ResolveNonLazy();
            if (_started)
            {
                Initialize();
            }
        }

        /// <summary>
        /// Calls Initialize on every IInitializable bound in this container, once. Also collects
        /// the tickables and disposables.
        /// </summary>
        public virtual void Initialize()
        {
            if (_initialized || !_hasRun)
            {
                return;
            }
            _initialized = true;
            List<IInitializable> initializables = Container.ResolveAllLocal<IInitializable>();
            _tickables = Container.ResolveAllLocal<ITickable>();
            _lateTickables = Container.ResolveAllLocal<ILateTickable>();
            _fixedTickables = Container.ResolveAllLocal<IFixedTickable>();
            _disposables = Container.ResolveAllLocal<System.IDisposable>();
            foreach (IInitializable initializable in initializables)
            {
                initializable.Initialize();
            }
        }

        protected abstract DiContainer CreateContainer();

        /// <summary>
        /// The MonoBehaviours that Run injects.
        /// </summary>
        protected abstract IEnumerable<MonoBehaviour> GetInjectableMonoBehaviours();

        /// <summary>
        /// True when the component sits under no other context than this one.
        /// </summary>
        protected bool BelongsToThisContext(Component component)
        {
            for (Transform t = component.transform; t != null; t = t.parent)
            {
                Context owner = t.GetComponent<Context>();
                if (owner != null && owner != this)
                {
                    return false;
                }
            }
            return true;
        }

        protected virtual void Start()
        {
            _started = true;
            if (!_hasRun)
            {
                Run();
            }
            Initialize();
        }

        protected virtual void Update()
        {
            if (_initialized)
            {
                foreach (ITickable tickable in _tickables.ToArray())
                {
                    tickable.Tick();
                }
            }
        }

        protected virtual void LateUpdate()
        {
            if (_initialized)
            {
                foreach (ILateTickable tickable in _lateTickables.ToArray())
                {
                    tickable.LateTick();
                }
            }
        }

        protected virtual void FixedUpdate()
        {
            if (_initialized)
            {
                foreach (IFixedTickable tickable in _fixedTickables.ToArray())
                {
                    tickable.FixedTick();
                }
            }
        }

        protected virtual void OnDestroy()
        {
            for (int i = _disposables.Count - 1; i >= 0; i--)
            {
                _disposables[i].Dispose();
            }
            _disposables.Clear();
        }
    }
}
