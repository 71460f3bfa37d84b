// Stand-in for Zenject: the [Inject] attribute.
using System;

namespace Zenject
{
    /// <summary>
    /// Marks a field, property, method, constructor or parameter for injection. Id picks a binding
    /// made with WithId; Optional leaves the member untouched when nothing is bound.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field
        | AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = false)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }

        public bool Optional { get; set; }
    }
}
