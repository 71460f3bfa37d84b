// Stand-in for the Unity engine (UnityEngine): ScriptableObject, a data object outside any
// GameObject; it gets Awake and OnEnable when created and OnDisable and OnDestroy when destroyed.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal bool m_EnabledSent;

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + type + " couldn't be created: it is not a concrete ScriptableObject.");
                return null;
            }
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.Wake();
            return instance;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        internal void Wake()
        {
            Scripts.Send(this, "Awake");
            if (!m_Destroyed)
            {
                m_EnabledSent = true;
                Scripts.Send(this, "OnEnable");
            }
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (m_EnabledSent)
            {
                m_EnabledSent = false;
                Scripts.Send(this, "OnDisable");
            }
            Scripts.Send(this, "OnDestroy");
            MarkDestroyed();
        }
    }
}
