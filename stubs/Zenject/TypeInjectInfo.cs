// Stand-in for Zenject: what a type asks to be injected, read once by reflection and kept.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
    /// <summary>
    /// One value to inject: a constructor or method parameter, a field or a property.
    /// </summary>
    internal class InjectableSlot
    {
        public Type Type;
        public object Id;
        public bool Optional;
        public string Name;
        public object DefaultValue;

        /// <summary>
        /// Writes the value into an object; null for parameters.
        /// </summary>
        public Action<object, object> Setter;
    }

    internal class InjectableMethod
    {
        public MethodInfo Method;
        public List<InjectableSlot> Parameters;
    }

    internal class TypeInjectInfo
    {
        private const BindingFlags DeclaredMembers =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, TypeInjectInfo> Cache = new Dictionary<Type, TypeInjectInfo>();

        public ConstructorInfo Constructor;
        public List<InjectableSlot> ConstructorParameters = new List<InjectableSlot>();

        /// <summary>
        /// Fields and properties, base class first.
        /// </summary>
        public List<InjectableSlot> Members = new List<InjectableSlot>();

        /// <summary>
        /// [Inject] methods, base class first, each once even when overridden.
        /// </summary>
        public List<InjectableMethod> Methods = new List<InjectableMethod>();

        public static TypeInjectInfo Get(Type type)
        {
            lock (Cache)
            {
                TypeInjectInfo info;
                if (!Cache.TryGetValue(type, out info))
                {
                    info = new TypeInjectInfo(type);
                    Cache[type] = info;
                }
                return info;
            }
        }

        private TypeInjectInfo(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }

            var seenMethods = new HashSet<MethodInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo field in t.GetFields(DeclaredMembers))
                {
                    var attribute = field.GetCustomAttribute<InjectAttribute>();
                    if (attribute != null)
                    {
                        FieldInfo target = field;
                        Members.Add(MakeSlot(field.FieldType, field.Name, attribute, (o, v) => target.SetValue(o, v)));
                    }
                }

                foreach (PropertyInfo property in t.GetProperties(DeclaredMembers))
                {
                    var attribute = property.GetCustomAttribute<InjectAttribute>();
                    if (attribute != null && property.GetIndexParameters().Length == 0)
                    {
                        Members.Add(MakeSlot(property.PropertyType, property.Name, attribute, PropertySetter(t, property)));
                    }
                }

                foreach (MethodInfo method in t.GetMethods(DeclaredMembers))
                {
                    var attribute = method.GetCustomAttribute<InjectAttribute>(true);
                    if (attribute == null || method.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    MethodInfo baseDefinition = method.GetBaseDefinition();
                    if (seenMethods.Add(baseDefinition))
                    {
                        Methods.Add(new InjectableMethod
                        {
                            Method = baseDefinition,
                            Parameters = method.GetParameters().Select(MakeParameterSlot).ToList()
                        });
                    }
                }
            }

            Constructor = ChooseConstructor(type);
            if (Constructor != null)
            {
                ConstructorParameters = Constructor.GetParameters().Select(MakeParameterSlot).ToList();
            }
        }

        /// <summary>
        /// The constructor marked [Inject], else the public one with most parameters, else the
        /// non-public one with most parameters.
        /// </summary>
        private static ConstructorInfo ChooseConstructor(Type type)
        {
            if (type.IsAbstract || type.IsInterface)
            {
                return null;
            }
            ConstructorInfo[] all = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            ConstructorInfo marked = all.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), false));
            if (marked != null)
            {
                return marked;
            }
            ConstructorInfo[] candidates = all.Where(c => c.IsPublic).ToArray();
            if (candidates.Length == 0)
            {
                candidates = all;
            }
            // Among several public constructors, this stub takes the one with the most parameters.
            // Zenject takes the one with the fewest.
            return candidates.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
        }

        private static Action<object, object> PropertySetter(Type declaringType, PropertyInfo property)
        {
            MethodInfo setter = property.GetSetMethod(true);
            if (setter != null)
            {
                return (o, v) => setter.Invoke(o, new[] { v });
            }
            FieldInfo backingField = declaringType.GetField("<" + property.Name + ">k__BackingField", DeclaredMembers);
            if (backingField == null)
            {
                throw new ZenjectException(
                    "Property '" + property.Name + "' of '" + declaringType.FullName + "' is marked [Inject] but cannot be set.");
            }
            return (o, v) => backingField.SetValue(o, v);
        }

        private static InjectableSlot MakeSlot(Type type, string name, InjectAttribute attribute, Action<object, object> setter)
        {
            return new InjectableSlot
            {
                Type = type,
                Id = attribute.Id,
                Optional = attribute.Optional,
                Name = name,
                Setter = setter
            };
        }

        private static InjectableSlot MakeParameterSlot(ParameterInfo parameter)
        {
            var attribute = parameter.GetCustomAttribute<InjectAttribute>();
            Type type = parameter.ParameterType;
            object defaultValue = parameter.HasDefaultValue
                ? parameter.DefaultValue
                : (type.IsValueType ? Activator.CreateInstance(type) : null);
            return new InjectableSlot
            {
                Type = type,
                Id = attribute == null ? null : attribute.Id,
                Optional = parameter.HasDefaultValue || (attribute != null && attribute.Optional),
                Name = parameter.Name,
                DefaultValue = defaultValue
            };
        }
    }
}
