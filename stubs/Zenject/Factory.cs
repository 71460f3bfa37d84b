// Stand-in for Zenject: the factories that BindFactory binds.
using System;
using System.Collections.Generic;

namespace Zenject
{
    internal interface IFactoryInternal
    {
        void SetCreatedType(Type createdType);
    }

    /// <summary>
    /// Builds TValue (or the type given by BindFactory(...).To&lt;T&gt;()) through the container
    /// that created the factory, so each new object gets its [Inject] members. A factory is
    /// injected like any other object when it is created.
    /// </summary>
    public abstract class FactoryBase<TValue> : IFactoryInternal
    {
        [Inject]
        private DiContainer _container;

        private Type _createdType;

        void IFactoryInternal.SetCreatedType(Type createdType)
        {
            _createdType = createdType;
        }

        protected TValue CreateWith(params TypeValuePair[] args)
        {
            if (_container == null)
            {
                throw new ZenjectException("Factory '" + DiContainer.Describe(GetType())
                    + "' was not created by a container; bind it with BindFactory.");
            }
            return (TValue)_container.InstantiateWithArgs(_createdType ?? typeof(TValue), new List<TypeValuePair>(args));
        }
    }

    public class Factory<TValue> : FactoryBase<TValue>, IFactory<TValue>
    {
        public virtual TValue Create()
        {
            return CreateWith();
        }
    }

    public class Factory<TParam1, TValue> : FactoryBase<TValue>, IFactory<TParam1, TValue>
    {
        public virtual TValue Create(TParam1 param)
        {
            return CreateWith(new TypeValuePair(typeof(TParam1), param));
        }
    }

    public class Factory<TParam1, TParam2, TValue> : FactoryBase<TValue>, IFactory<TParam1, TParam2, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2)
        {
            return CreateWith(new TypeValuePair(typeof(TParam1), param1), new TypeValuePair(typeof(TParam2), param2));
        }
    }
}
