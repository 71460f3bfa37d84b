// Stand-in for the Unity engine (UnityEngine): how Instantiate copies an object. A GameObject is
// copied with its children and components; each component gets the values of its serialized
// fields (public or [SerializeField], not [NonSerialized] or readonly), and references to objects
// inside the copied hierarchy point to their copies, as Unity does. Arrays, lists and objects of
// [Serializable] classes are copied too, as Unity's serialization does; other values are shallow
// copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject go)
            {
                return CloneGameObject(go, parent, worldPositionStays, position, rotation);
            }
            if (original is Component component)
            {
                GameObject copy = CloneGameObject(component.gameObject, parent, worldPositionStays, position, rotation);
                return copy.m_Components[component.gameObject.m_Components.IndexOf(component)];
            }
            if (original is ScriptableObject)
            {
                var instance = (ScriptableObject)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, instance, new Dictionary<Object, Object>());
                instance.name = original.name + "(Clone)";
                instance.Wake();
                return instance;
            }
            // Engine data objects (materials, sprites...) are copied whole.
            Object clone = original.MemberwiseCopy();
            clone.name = original.name + "(Clone)";
            return clone;
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyHierarchy(original, map);
            root.m_Building = true;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            root.name = original.name + "(Clone)";
            Transform t = root.m_Transform;
            if (position.HasValue)
            {
                t.SetParentRaw(parent ? parent : null);
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (parent && !worldPositionStays)
            {
                t.SetParentRaw(parent);
            }
            else
            {
                t.SetParentRaw(parent ? parent : null);
                t.rotation = original.m_Transform.rotation;
                t.position = original.m_Transform.position;
            }
            root.m_Building = false;
            if (root.activeInHierarchy)
            {
                Scripts.HierarchyActivationChanged(root, true);
            }
            return root;
        }

        /// <summary>New GameObjects and components for the original's hierarchy, recorded in map; no field values yet.</summary>
        private static GameObject CopyHierarchy(GameObject original, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name);
            go.m_Building = true;
            go.m_ActiveSelf = original.m_ActiveSelf;
            go.tag = original.tag;
            go.layer = original.layer;
            map[original] = go;
            foreach (Component component in original.m_Components)
            {
                Component copy = go.AttachNew(component.GetType());
                map[component] = copy;
                if (component is Transform t)
                {
                    copy.transform.localPosition = t.localPosition;
                    copy.transform.localRotation = t.localRotation;
                    copy.transform.localScale = t.localScale;
                    if (t.GetType() != typeof(Transform))
                    {
                        CopyFields(t, copy, map);
                    }
                }
                else if (component is Behaviour behaviour)
                {
                    ((Behaviour)copy).m_Enabled = behaviour.m_Enabled;
                }
            }
            foreach (Transform child in original.m_Transform.m_Children)
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.m_Transform.SetParentRaw(go.m_Transform);
                childCopy.m_Building = false;
            }
            go.m_Building = false;
            return go;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); !IsEngineBase(type); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(Declared))
                {
                    if (!IsSerialized(field))
                    {
                        continue;
                    }
                    // Persistent listeners are not copied either, unlike Unity, which copies them
                    // with the rest of the event's serialized data: the clone keeps the event its
                    // own initializer made, or a new empty one.
                    if (typeof(UnityEventBase).IsAssignableFrom(field.FieldType))
                    {
                        // Listeners added at run time are not copied: the clone gets an empty event.
                        if (field.GetValue(target) == null && !field.FieldType.IsAbstract)
                        {
                            field.SetValue(target, Activator.CreateInstance(field.FieldType, true));
                        }
                        continue;
                    }
                    field.SetValue(target, CopyValue(field.GetValue(source), map));
                }
            }
        }

        private static bool IsEngineBase(Type type)
        {
            return type == null || type == typeof(object) || type == typeof(Object) || type == typeof(Component)
                || type == typeof(Behaviour) || type == typeof(MonoBehaviour) || type == typeof(ScriptableObject)
                || type == typeof(Transform);
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsLiteral || field.IsNotSerialized)
            {
                return false;
            }
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
            {
                return false;
            }
            return IsSerializable(field.FieldType);
        }

        /// <summary>The kinds of value Unity serializes: plain values, engine objects, [Serializable] classes, and arrays and lists of those.</summary>
        private static bool IsSerializable(Type type)
        {
            // A nested array or list, such as a list of lists, passes this check, though Unity
            // serializes neither; the clone here gets a copy where Unity's keeps its initial
            // value.
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            // Any struct counts here, unlike Unity, which skips structs without [Serializable];
            // such a field is copied into the clone instead of being left at its initial value.
            if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            return type.IsClass && !type.IsAbstract && !type.IsGenericType && type.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(type);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < arrayCopy.Length; i++)
                    {
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(CopyValue(item, map));
                    }
                    return listCopy;
                case object plain when !(plain is string) && IsSerializable(plain.GetType()) && plain.GetType().IsClass:
                    object plainCopy = Activator.CreateInstance(plain.GetType(), true);
                    CopyFields(plain, plainCopy, map);
                    return plainCopy;
                // A null array, list or [Serializable] object stays null in the clone, unlike
                // Unity, whose serializer stores no null for these and gives an empty array or
                // list or a new object.
                default:
                    return value;
            }
        }
    }
}
