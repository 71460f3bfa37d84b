// Stand-in for the Unity engine (UnityEngine): Resources, the assets loadable by path. There are no
// asset files: Load finds what the host registered with UnityEngine.StandIn.Engine.RegisterResource,
// else null.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Engine.LoadResource(path);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = Engine.LoadResource(path);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>Every live object of the type, inactive ones and registered assets too.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var found = new List<Object>();
            lock (Object.Live)
            {
                found.AddRange(Object.Live.FindAll(o => !o.m_Destroyed && type.IsInstanceOfType(o)));
            }
            return Object.ToTypedArray(found, type);
        }
    }
}
