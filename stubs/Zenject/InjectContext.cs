// Stand-in for Zenject: the description of one injection request, and a typed extra argument.
using System;

namespace Zenject
{
    /// <summary>
    /// What is being asked for (type and id), by whom (ObjectType, MemberName) and from which
    /// container.
    /// </summary>
    public class InjectContext
    {
        public InjectContext(DiContainer container, Type memberType, object identifier = null, bool optional = false)
        {
            Container = container;
            MemberType = memberType;
            Identifier = identifier;
            Optional = optional;
        }

        public DiContainer Container { get; set; }

        public Type MemberType { get; set; }

        public object Identifier { get; set; }

        public bool Optional { get; set; }

        /// <summary>
        /// The type of the object whose member is being injected; null for a direct Resolve.
        /// </summary>
        public Type ObjectType { get; set; }

        public string MemberName { get; set; }
    }

    /// <summary>
    /// An extra argument handed to Instantiate or a factory; it fills the first injected member
    /// (without id) whose type it fits.
    /// </summary>
    public class TypeValuePair
    {
        public TypeValuePair(Type type, object value)
        {
            Type = type;
            Value = value;
        }

        public Type Type { get; set; }

        public object Value { get; set; }
    }
}
