// Stand-in for Zenject: the chain that follows Bind<T>() and BindAllInterfacesAndSelf<T>().
namespace Zenject
{
    /// <summary>
    /// Every step returns the binder, so WithId, To, From* and As* can come in the orders the
    /// installers write them. Without a scope the binding is transient.
    /// </summary>
    public class ConcreteBinder<TContract>
    {
        private readonly DiContainer _container;
        private readonly BindInfo _info;

        internal ConcreteBinder(DiContainer container, BindInfo info)
        {
            _container = container;
            _info = info;
        }

        public ConcreteBinder<TContract> WithId(object identifier)
        {
            _info.Identifier = identifier;
            return this;
        }

        public ConcreteBinder<TContract> To<TConcrete>()
            where TConcrete : TContract
        {
            _info.ConcreteType = typeof(TConcrete);
            return this;
        }

        /// <summary>
        /// The instance gets its [Inject] members filled when the context starts, or when it is
        /// first resolved if that comes earlier.
        /// </summary>
        public ConcreteBinder<TContract> FromInstance(TContract instance)
        {
            _info.Source = BindSource.Instance;
            _info.Instance = instance;
            _container.QueueForInject(instance);
            return this;
        }

        /// <summary>
        /// Answers with whatever the container resolves for the concrete type (To&lt;T&gt;).
        /// </summary>
        public ConcreteBinder<TContract> FromResolve()
        {
            _info.Source = BindSource.Resolve;
            return this;
        }

        /// <summary>
        /// One instance per concrete type in this container, shared by every AsSingle binding of
        /// that type.
        /// </summary>
        public ConcreteBinder<TContract> AsSingle()
        {
            _info.Scope = ScopeTypes.Singleton;
            return this;
        }

        /// <summary>
        /// One instance for this binding statement.
        /// </summary>
        public ConcreteBinder<TContract> AsCached()
        {
            _info.Scope = ScopeTypes.Cached;
            return this;
        }

        /// <summary>
        /// Resolved as soon as the context has installed and injected its scene.
        /// </summary>
        public ConcreteBinder<TContract> NonLazy()
        {
            _info.NonLazy = true;
            return this;
        }
    }
}
