// Stand-in for Zenject: the container's building and injecting of objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    public partial class DiContainer
    {
        /// <summary>
        /// Types being built on this thread, to report a dependency cycle instead of overflowing
        /// the stack.
        /// </summary>
        [ThreadStatic]
        private static List<Type> _building;

        /// <summary>
        /// Objects waiting for their [Inject] members: bound instances, then the context's scene.
        /// </summary>
        private readonly List<object> _injectQueue = new List<object>();

        #region Instantiate and inject

        public T Instantiate<T>()
        {
            return (T)Instantiate(typeof(T), null);
        }

        /// <summary>
        /// Builds a plain class through its constructor, then fills its [Inject] fields,
        /// properties and methods. Extra arguments fill the first members (without id) they fit.
        /// </summary>
        public object Instantiate(Type concreteType, IEnumerable<object> extraArgs)
        {
            return Build(concreteType, ToTypedArgs(extraArgs), null);
        }

        public void Inject(object injectable)
        {
            Inject(injectable, null);
        }

        public void Inject(object injectable, IEnumerable<object> extraArgs)
        {
            if (injectable == null)
            {
                throw new ZenjectException("Inject was given null.");
            }
            _injectQueue.RemoveAll(o => ReferenceEquals(o, injectable));
            List<TypeValuePair> args = ToTypedArgs(extraArgs);
            bool[] used = new bool[args.Count];
            InjectMembers(injectable, injectable.GetType(), args, used);
            CheckAllUsed(injectable.GetType(), args, used);
        }

        /// <summary>
        /// Injects every MonoBehaviour on the object and its children, inactive ones included.
        /// </summary>
        public void InjectGameObject(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (behaviour != null)
                {
                    Inject(behaviour);
                }
            }
        }

        /// <summary>
        /// Used by Factory.Create: builds with typed arguments.
        /// </summary>
        internal object InstantiateWithArgs(Type concreteType, List<TypeValuePair> args)
        {
            return Build(concreteType, args, null);
        }

        #endregion

        #region Inject queue

        internal void QueueForInject(object instance)
        {
            if (instance == null || instance is string || instance.GetType().IsPrimitive || instance is DiContainer)
            {
                return;
            }
            if (!_injectQueue.Any(o => ReferenceEquals(o, instance)))
            {
                _injectQueue.Add(instance);
            }
        }

        internal void FlushInjectQueue()
        {
            while (_injectQueue.Count > 0)
            {
                object next = _injectQueue[0];
                _injectQueue.RemoveAt(0);
                Inject(next);
            }
        }

        private void InjectIfQueued(object instance)
        {
            int index = _injectQueue.FindIndex(o => ReferenceEquals(o, instance));
            if (index >= 0)
            {
                _injectQueue.RemoveAt(index);
                Inject(instance);
            }
        }

        #endregion

        #region Building

        /// <summary>
        /// Constructs, hands the new object to afterConstruct (so a singleton is known before its
        /// members are injected, which lets two singletons inject each other), then injects it.
        /// </summary>
        private object Build(Type type, List<TypeValuePair> args, Action<object> afterConstruct)
        {
            if (type.IsAbstract || type.IsInterface)
            {
                throw new ZenjectException("Cannot instantiate '" + Describe(type)
                    + "': it is abstract or an interface. Bind it with To<T>() to a concrete type.");
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                throw new ZenjectException("Cannot instantiate component '" + Describe(type)
                    + "' with new: bind the scene instance with FromInstance instead.");
            }

            if (_building == null)
            {
                _building = new List<Type>();
            }
            if (_building.Contains(type))
            {
                string chain = string.Join(" -> ", _building.SkipWhile(t => t != type).Concat(new[] { type }).Select(Describe));
                throw new ZenjectException("Circular dependency while building '" + Describe(type) + "': " + chain);
            }

            args = args ?? new List<TypeValuePair>();
            bool[] used = new bool[args.Count];
            _building.Add(type);
            try
            {
                TypeInjectInfo info = TypeInjectInfo.Get(type);
                object instance;
                if (info.Constructor == null)
                {
                    instance = Activator.CreateInstance(type);
                }
                else
                {
                    object[] values = info.ConstructorParameters
                        .Select(p => ValueFor(p, type, args, used))
                        .ToArray();
                    try
                    {
                        instance = info.Constructor.Invoke(values);
                    }
                    catch (TargetInvocationException e)
                    {
                        throw Unwrap(e);
                    }
                }
                if (afterConstruct != null)
                {
                    afterConstruct(instance);
                }
                InjectMembers(instance, type, args, used);
                CheckAllUsed(type, args, used);
                return instance;
            }
            finally
            {
                _building.RemoveAt(_building.Count - 1);
            }
        }

        private void InjectMembers(object instance, Type type, List<TypeValuePair> args, bool[] used)
        {
            TypeInjectInfo info = TypeInjectInfo.Get(type);
            foreach (InjectableSlot member in info.Members)
            {
                object value;
                if (TryValueFor(member, type, args, used, out value))
                {
                    member.Setter(instance, value);
                }
            }
            foreach (InjectableMethod method in info.Methods)
            {
                object[] values = method.Parameters.Select(p => ValueFor(p, type, args, used)).ToArray();
                try
                {
                    method.Method.Invoke(instance, values);
                }
                catch (TargetInvocationException e)
                {
                    throw Unwrap(e);
                }
            }
        }

        private object ValueFor(InjectableSlot slot, Type requester, List<TypeValuePair> args, bool[] used)
        {
            object value;
            return TryValueFor(slot, requester, args, used, out value) ? value : slot.DefaultValue;
        }

        /// <summary>
        /// An unused extra argument of a fitting type comes first (for slots without id), then the
        /// bindings. False when an optional slot finds nothing.
        /// </summary>
        private bool TryValueFor(InjectableSlot slot, Type requester, List<TypeValuePair> args, bool[] used, out object value)
        {
            if (slot.Id == null)
            {
                for (int i = 0; i < args.Count; i++)
                {
                    if (!used[i] && slot.Type.IsAssignableFrom(args[i].Type))
                    {
                        used[i] = true;
                        value = args[i].Value;
                        return true;
                    }
                }
            }
            var context = new InjectContext(this, slot.Type, slot.Id, slot.Optional)
            {
                ObjectType = requester,
                MemberName = slot.Name
            };
            return TryResolve(context, out value);
        }

        private static void CheckAllUsed(Type type, List<TypeValuePair> args, bool[] used)
        {
            for (int i = 0; i < args.Count; i++)
            {
                if (!used[i])
                {
                    throw new ZenjectException("Extra argument of type '" + Describe(args[i].Type)
                        + "' was not used by any injected member of '" + Describe(type) + "'.");
                }
            }
        }

        private static List<TypeValuePair> ToTypedArgs(IEnumerable<object> extraArgs)
        {
            if (extraArgs == null)
            {
                return new List<TypeValuePair>();
            }
            // A null extra argument is dropped here without a word, unlike Zenject, which throws
            // because it cannot tell the type of a null value; a null passed this way is simply
            // never matched to a member.
            return extraArgs.Where(a => a != null).Select(a => new TypeValuePair(a.GetType(), a)).ToList();
        }

        /// <summary>
        /// Rethrows what the invoked constructor or method threw, keeping its stack trace.
        /// </summary>
        private static Exception Unwrap(TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            return e;
        }

        #endregion
    }
}
