// Stand-in for the Unity engine (UnityEngine): Object, the base of everything the engine owns.
// Keeps the live objects in creation order, the "== null" rule for destroyed objects,
// Instantiate, Destroy and the FindObjectOfType family.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> Live = new List<Object>();
        private static int s_NextId;

        private int m_InstanceId;
        private string m_Name;
        internal bool m_Destroyed;
        // Set on objects registered as loadable assets (Engine.RegisterResource): they are not
        // part of any scene, so Find* and the player loop skip them.
        internal bool m_IsAsset;

        public Object()
        {
            m_InstanceId = Interlocked.Increment(ref s_NextId);
            m_Name = "";
            lock (Live)
            {
                Live.Add(this);
            }
        }

        /// <summary>A copy of every field, registered as a new live object.</summary>
        internal Object MemberwiseCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.m_InstanceId = Interlocked.Increment(ref s_NextId);
            copy.m_Destroyed = false;
            copy.m_IsAsset = false;
            lock (Live)
            {
                Live.Add(copy);
            }
            return copy;
        }

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public int GetInstanceID()
        {
            return m_InstanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return CompareObjects(this, other as Object);
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        private static bool CompareObjects(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_Destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_Destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b)
        {
            return CompareObjects(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !CompareObjects(a, b);
        }

        public static implicit operator bool(Object exists)
        {
            return !ReferenceEquals(exists, null) && !exists.m_Destroyed;
        }

        #region Instantiate

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Clone(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        #endregion

        #region Destroy

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        /// <summary>Destroys the object at the end of the frame in which t seconds have passed.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (!obj)
            {
                return;
            }
            PlayerLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj)
            {
                obj.DestroyNow();
            }
        }

        /// <summary>What destroying means for this kind of object; the base only marks it.</summary>
        internal virtual void DestroyNow()
        {
            MarkDestroyed();
        }

        internal void MarkDestroyed()
        {
            m_Destroyed = true;
            lock (Live)
            {
                Live.Remove(this);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                // Unity ignores a GameObject that is not a root and only logs a warning. Here the
                // root of its hierarchy is moved instead, which takes the whole hierarchy into the
                // scene kept across loads, ancestors and siblings included.
                go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyOnLoadHandle);
            }
        }

        #endregion

        #region Find

        /// <summary>The live scene objects assignable to type: components and GameObjects only when active in hierarchy.</summary>
        internal static List<Object> FindAll(Type type, bool includeInactive)
        {
            var found = new List<Object>();
            Object[] all;
            lock (Live)
            {
                all = Live.ToArray();
            }
            foreach (Object o in all)
            {
                if (o.m_Destroyed || !type.IsInstanceOfType(o))
                {
                    continue;
                }
                GameObject go = o as GameObject ?? (o as Component)?.gameObject;
                if (go != null && (go.IsAssetPart || (!includeInactive && !go.activeInHierarchy)))
                {
                    continue;
                }
                if (go == null && o is Component)
                {
                    continue;
                }
                found.Add(o);
            }
            return found;
        }

        internal static Object[] ToTypedArray(List<Object> objects, Type type)
        {
            Array array = Array.CreateInstance(type, objects.Count);
            for (int i = 0; i < objects.Count; i++)
            {
                array.SetValue(objects[i], i);
            }
            return (Object[])array;
        }

        public static Object FindObjectOfType(Type type)
        {
            List<Object> found = FindAll(type, false);
            // Unity names no order for which match it returns. Here it is always the earliest
            // created live match, because FindAll walks Live in the order objects were added.
            return found.Count > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return ToTypedArray(FindAll(type, false), type);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return (T[])FindObjectsOfType(typeof(T));
        }

        #endregion
    }
}
