// Stand-in for Zenject: one binding statement, as recorded by the binders.
using System;
using System.Collections.Generic;

namespace Zenject
{
    internal enum BindSource
    {
        New,
        Instance,
        Resolve,
        Factory
    }

    internal class BindInfo
    {
        public BindInfo(Type contractType)
        {
            ContractTypes.Add(contractType);
        }

        /// <summary>
        /// The types this binding answers; several for BindAllInterfacesAndSelf.
        /// </summary>
        public List<Type> ContractTypes { get; } = new List<Type>();

        public object Identifier { get; set; }

        /// <summary>
        /// The type built or resolved (To&lt;T&gt;); null means the first contract type.
        /// </summary>
        public Type ConcreteType { get; set; }

        public BindSource Source { get; set; } = BindSource.New;

        public object Instance { get; set; }

        public ScopeTypes Scope { get; set; } = ScopeTypes.Transient;

        public bool NonLazy { get; set; }

        /// <summary>
        /// Used only when no other binding answers the request (the value type of a BindFactory).
        /// </summary>
        public bool IsFallback { get; set; }

        /// <summary>
        /// For a factory binding: the type the factory creates.
        /// </summary>
        public Type FactoryValueType { get; set; }

        public bool HasCachedValue { get; set; }

        public object CachedValue { get; set; }

        public Type Concrete
        {
            get { return ConcreteType ?? ContractTypes[0]; }
        }

        public bool Matches(Type contractType, object identifier)
        {
            return ContractTypes.Contains(contractType) && Equals(Identifier, identifier);
        }
    }
}
