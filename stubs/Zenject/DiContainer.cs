// Stand-in for Zenject: the container (bindings and resolution; building and injecting is in DiContainer.Injection.cs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenject
{
    /// <summary>
    /// Holds bindings and answers requests: it looks in its own bindings first, then in its
    /// parent's. Each container binds itself as DiContainer.
    /// </summary>
    public partial class DiContainer
    {
        private readonly List<BindInfo> _bindings = new List<BindInfo>();

        /// <summary>
        /// AsSingle instances, one per concrete type.
        /// </summary>
        private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();

        public DiContainer()
            : this(null)
        {
        }

        public DiContainer(DiContainer parentContainer)
        {
            ParentContainer = parentContainer;
            _bindings.Add(new BindInfo(typeof(DiContainer)) { Source = BindSource.Instance, Instance = this });
        }

        public DiContainer ParentContainer { get; private set; }

        #region Binding

        public ConcreteBinder<TContract> Bind<TContract>()
        {
            return new ConcreteBinder<TContract>(this, AddBinding(new BindInfo(typeof(TContract))));
        }

        /// <summary>
        /// Binds T and every interface T implements to one binding statement.
        /// </summary>
        public ConcreteBinder<T> BindAllInterfacesAndSelf<T>()
        {
            var info = new BindInfo(typeof(T));
            info.ContractTypes.AddRange(typeof(T).GetInterfaces());
            return new ConcreteBinder<T>(this, AddBinding(info));
        }

        /// <summary>
        /// Binds the factory class (one per binding). TValue itself may also be resolved: it is
        /// then built new each time, but only when nothing else binds it.
        /// </summary>
        public FactoryBinder<TValue> BindFactory<TValue, TFactory>()
            where TFactory : Factory<TValue>
        {
            // This fallback binding of TValue is added only by this stub: Zenject's BindFactory
            // binds the factory alone, so there resolving TValue with no other binding throws,
            // while here it gets a newly built TValue.
            var valueInfo = new BindInfo(typeof(TValue)) { IsFallback = true };
            return new FactoryBinder<TValue>(AddFactoryBinding(typeof(TFactory), typeof(TValue)), AddBinding(valueInfo));
        }

        public FactoryBinder<TValue> BindFactory<TParam1, TValue, TFactory>()
            where TFactory : Factory<TParam1, TValue>
        {
            return new FactoryBinder<TValue>(AddFactoryBinding(typeof(TFactory), typeof(TValue)), null);
        }

        public FactoryBinder<TValue> BindFactory<TParam1, TParam2, TValue, TFactory>()
            where TFactory : Factory<TParam1, TParam2, TValue>
        {
            return new FactoryBinder<TValue>(AddFactoryBinding(typeof(TFactory), typeof(TValue)), null);
        }

        private BindInfo AddFactoryBinding(Type factoryType, Type valueType)
        {
            var info = new BindInfo(factoryType)
            {
                Source = BindSource.Factory,
                Scope = ScopeTypes.Cached,
                FactoryValueType = valueType
            };
            return AddBinding(info);
        }

        private BindInfo AddBinding(BindInfo info)
        {
            _bindings.Add(info);
            return info;
        }

        #endregion

        #region Resolving

        public T Resolve<T>()
        {
            return Cast<T>(Resolve(typeof(T), null));
        }

        public T Resolve<T>(object identifier)
        {
            return Cast<T>(Resolve(typeof(T), identifier));
        }

        public object Resolve(Type contractType, object identifier)
        {
            return Resolve(new InjectContext(this, contractType, identifier));
        }

        /// <summary>
        /// Throws ZenjectException when nothing answers and the request is not optional; an
        /// optional request then gets null.
        /// </summary>
        public object Resolve(InjectContext context)
        {
            object value;
            TryResolve(context, out value);
            return value;
        }

        private bool TryResolve(InjectContext context, out object value)
        {
            value = null;
            DiContainer owner;
            BindInfo binding = FindBinding(context, out owner);
            if (binding == null)
            {
                if (context.Optional)
                {
                    return false;
                }
                throw new ZenjectException(DescribeMissing(context));
            }
            value = owner.Provide(binding, context);
            return true;
        }

        /// <summary>
        /// The binding that answers: explicit bindings first, nearest container first; then the
        /// fallbacks that BindFactory adds.
        /// </summary>
        private BindInfo FindBinding(InjectContext context, out DiContainer owner)
        {
            foreach (bool fallback in new[] { false, true })
            {
                for (DiContainer container = this; container != null; container = container.ParentContainer)
                {
                    List<BindInfo> matches = container._bindings
                        .Where(b => b.IsFallback == fallback && b.Matches(context.MemberType, context.Identifier))
                        .ToList();
                    if (matches.Count > 1)
                    {
                        throw new ZenjectException(
                            "Found " + matches.Count + " bindings for '" + Describe(context.MemberType) + "'"
                            + DescribeId(context.Identifier) + DescribeRequester(context) + ", expected one.");
                    }
                    if (matches.Count == 1)
                    {
                        owner = container;
                        return matches[0];
                    }
                }
            }
            owner = null;
            return null;
        }

        /// <summary>
        /// Every instance bound in this container (not its parents) under the contract type, each
        /// once, in binding order.
        /// </summary>
        internal List<T> ResolveAllLocal<T>()
        {
            var result = new List<T>();
            foreach (BindInfo binding in _bindings.Where(b => !b.IsFallback && b.ContractTypes.Contains(typeof(T))).ToList())
            {
                object value = Provide(binding, new InjectContext(this, typeof(T), binding.Identifier));
                if (value is T && !result.Any(r => ReferenceEquals(r, value)))
                {
                    result.Add((T)value);
                }
            }
            return result;
        }

        /// <summary>
        /// Resolves every binding marked NonLazy, once per binding statement.
        /// </summary>
        internal void ResolveNonLazy()
        {
            foreach (BindInfo binding in _bindings.Where(b => b.NonLazy).ToList())
            {
                Provide(binding, new InjectContext(this, binding.ContractTypes[0], binding.Identifier));
            }
        }

        private object Provide(BindInfo binding, InjectContext context)
        {
            object existing;
            if (binding.HasCachedValue)
            {
                return binding.CachedValue;
            }
            if (binding.Scope == ScopeTypes.Singleton && binding.Source == BindSource.New
                && _singletons.TryGetValue(binding.Concrete, out existing))
            {
                return existing;
            }

            Action<object> store = value =>
            {
                if (binding.Scope == ScopeTypes.Singleton && binding.Source == BindSource.New)
                {
                    _singletons[binding.Concrete] = value;
                }
                else if (binding.Scope != ScopeTypes.Transient)
                {
                    binding.CachedValue = value;
                    binding.HasCachedValue = true;
                }
            };

            switch (binding.Source)
            {
                case BindSource.Instance:
                    InjectIfQueued(binding.Instance);
                    return binding.Instance;

                case BindSource.Resolve:
                    var forwarded = new InjectContext(this, binding.Concrete, null, context.Optional)
                    {
                        ObjectType = context.ObjectType,
                        MemberName = context.MemberName
                    };
                    object resolved = Resolve(forwarded);
                    store(resolved);
                    return resolved;

                case BindSource.Factory:
                    return Build(binding.Concrete, null, factory =>
                    {
                        ((IFactoryInternal)factory).SetCreatedType(binding.FactoryValueType);
                        store(factory);
                    });

                default:
                    return Build(binding.Concrete, null, store);
            }
        }

        #endregion

        #region Messages

        private static T Cast<T>(object value)
        {
            return value == null ? default(T) : (T)value;
        }

        private static string DescribeMissing(InjectContext context)
        {
            return "Unable to resolve '" + Describe(context.MemberType) + "'" + DescribeId(context.Identifier)
                + DescribeRequester(context) + ": nothing is bound to it in this container or its parents.";
        }

        private static string DescribeId(object identifier)
        {
            return identifier == null ? string.Empty : " with id '" + identifier + "'";
        }

        private static string DescribeRequester(InjectContext context)
        {
            if (context.ObjectType == null)
            {
                return string.Empty;
            }
            return " while injecting " + (context.MemberName == null ? string.Empty : "'" + context.MemberName + "' of ")
                + "'" + Describe(context.ObjectType) + "'";
        }

        internal static string Describe(Type type)
        {
            if (type == null)
            {
                return "null";
            }
            if (!type.IsGenericType)
            {
                return type.FullName ?? type.Name;
            }
            string name = type.GetGenericTypeDefinition().FullName ?? type.Name;
            int tick = name.IndexOf('`');
            if (tick >= 0)
            {
                name = name.Substring(0, tick);
            }
            return name + "<" + string.Join(", ", type.GetGenericArguments().Select(Describe)) + ">";
        }

        #endregion
    }
}
