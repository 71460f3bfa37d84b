// Stand-in for the Unity engine (UnityEngine): how the engine calls a script's messages (Awake,
// OnEnable, Update, ...) by name, whatever their access and in whichever base class they are
// declared, and the activation rules that decide when Awake, OnEnable and OnDisable run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Scripts
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        /// <summary>The most derived method of that name and argument count, or null.</summary>
        public static MethodInfo Find(Type type, string message, int argCount = 0)
        {
            lock (s_Methods)
            {
                if (!s_Methods.TryGetValue(type, out Dictionary<string, MethodInfo> methods))
                {
                    methods = new Dictionary<string, MethodInfo>();
                    s_Methods[type] = methods;
                }
                string key = message + "/" + argCount;
                if (!methods.TryGetValue(key, out MethodInfo method))
                {
                    for (Type t = type; method == null && t != null && !IsEngineBase(t); t = t.BaseType)
                    {
                        foreach (MethodInfo candidate in t.GetMethods(Declared))
                        {
                            if (candidate.Name == message && candidate.GetParameters().Length == argCount && !candidate.IsGenericMethod)
                            {
                                method = candidate;
                                break;
                            }
                        }
                    }
                    methods[key] = method;
                }
                return method;
            }
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(object);
        }

        /// <summary>Calls the message if the script has it; an exception is logged, as Unity does.</summary>
        public static object Send(Object target, string message, params object[] args)
        {
            MethodInfo method = Find(target.GetType(), message, args.Length);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
            return null;
        }

        /// <summary>Awake once, then OnEnable if enabled: when the script's GameObject is (or becomes) active in hierarchy.</summary>
        public static void Activate(MonoBehaviour behaviour)
        {
            if (behaviour.m_Destroyed || !behaviour.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!behaviour.m_Awoken)
            {
                behaviour.m_Awoken = true;
                Send(behaviour, "Awake");
                if (behaviour.m_Destroyed || !behaviour.gameObject.activeInHierarchy)
                {
                    return;
                }
            }
            if (behaviour.enabled && !behaviour.m_EnabledSent)
            {
                behaviour.m_EnabledSent = true;
                Send(behaviour, "OnEnable");
            }
        }

        public static void SendDisable(Component component)
        {
            if (component is MonoBehaviour behaviour && behaviour.m_EnabledSent)
            {
                behaviour.m_EnabledSent = false;
                Send(behaviour, "OnDisable");
            }
        }

        /// <summary>Stops the script's coroutines and, if it ever woke, calls OnDestroy.</summary>
        public static void SendDestroy(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                PlayerLoop.StopCoroutines(behaviour);
                if (behaviour.m_Awoken)
                {
                    behaviour.m_Awoken = false;
                    Send(behaviour, "OnDestroy");
                }
            }
        }

        /// <summary>The GameObject's activeInHierarchy changed: wake or enable its scripts and its active children's, or disable them.</summary>
        public static void HierarchyActivationChanged(GameObject go, bool nowActive)
        {
            foreach (Component component in go.m_Components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    if (nowActive)
                    {
                        Activate(behaviour);
                    }
                    else
                    {
                        SendDisable(behaviour);
                        PlayerLoop.StopCoroutines(behaviour);
                    }
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                // An inactive child was not active before and is not now.
                if (child.gameObject.m_ActiveSelf)
                {
                    HierarchyActivationChanged(child.gameObject, nowActive);
                }
            }
        }

        /// <summary>Start once, before the first Update; a Start that returns IEnumerator runs as a coroutine.</summary>
        public static void SendStart(MonoBehaviour behaviour)
        {
            behaviour.m_Started = true;
            if (Send(behaviour, "Start") is IEnumerator routine && behaviour.isActiveAndEnabled)
            {
                behaviour.StartCoroutine(routine);
            }
        }
    }
}
