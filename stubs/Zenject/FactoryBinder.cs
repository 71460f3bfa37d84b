// Stand-in for Zenject: the chain that follows BindFactory<..., TValue, TFactory>().
namespace Zenject
{
    public class FactoryBinder<TValue>
    {
        private readonly BindInfo _factoryInfo;
        private readonly BindInfo _valueInfo;

        internal FactoryBinder(BindInfo factoryInfo, BindInfo valueInfo)
        {
            _factoryInfo = factoryInfo;
            _valueInfo = valueInfo;
        }

        /// <summary>
        /// The factory creates TConcrete instead of TValue.
        /// </summary>
        public FactoryBinder<TValue> To<TConcrete>()
            where TConcrete : TValue
        {
            _factoryInfo.FactoryValueType = typeof(TConcrete);
            if (_valueInfo != null)
            {
                _valueInfo.ConcreteType = typeof(TConcrete);
            }
            return this;
        }

        /// <summary>
        /// The factory is created (and so injected) when the context starts.
        /// </summary>
        public FactoryBinder<TValue> NonLazy()
        {
            _factoryInfo.NonLazy = true;
            return this;
        }
    }
}
