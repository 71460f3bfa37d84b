using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Zenject;
using zaltanix.ui;
using Object = UnityEngine.Object;

namespace Zaltanix.Host
{
    /// <summary>
    /// The game's prefabs are not in the repository: a menu's prefab is built from its script.
    /// Every serialized field that refers to a game object or a component gets a child object of
    /// the field's name holding that component, itself built the same way a few levels down;
    /// arrays and lists are empty; a field typed as a menu is left to the menu of the scene.
    /// </summary>
    public static class Prefabs
    {
        private const int Depth = 4;

        /// <summary>
        /// The prefab of each menu type of the game, among the resources under the name the code
        /// asks for it by (the type's name), inactive.
        /// </summary>
        public static void BuildMenus()
        {
            foreach (Type type in typeof(BasicMenu).Assembly.GetTypes())
            {
                if (typeof(BasicMenu).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    var menu = new GameObject(type.Name);
                    menu.SetActive(false);
                    Fill(menu.AddComponent(type), Depth);
                    Engine.RegisterResource(type.Name, menu);
                }
            }
        }

        /// <summary>
        /// An object of the scene built from its script, as a menu's prefab is.
        /// </summary>
        public static T Build<T>(string name) where T : Component
        {
            return (T)Build(typeof(T), name, null, Depth);
        }

        private static Component Build(Type type, string name, Transform parent, int depth)
        {
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent, false);
            Component component = type == typeof(Transform) ? gameObject.transform : gameObject.AddComponent(type);
            Fill(component, depth);
            return component;
        }

        private static void Fill(Component component, int depth)
        {
            for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field) && IsEmpty(field.GetValue(component)))
                    {
                        object value = Make(field.FieldType, field.Name, component.transform, depth, Count(field));
                        if (value != null)
                        {
                            field.SetValue(component, value);
                        }
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo field)
        {
            return (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false)
                && !field.IsDefined(typeof(InjectAttribute), false);
        }

        private static bool IsEmpty(object value)
        {
            return value == null || (value is Object unityObject && unityObject == null);
        }

        /// <summary>
        /// How many elements a list or array field holds in the game's prefab, where the code
        /// reads them by position: none unless listed.
        /// </summary>
        private static readonly Dictionary<string, int> Counts = new Dictionary<string, int>
        {
            { "SideWidgetBar.buttons", 5 },
            { "TopWidgetBar.resourceBars", 3 },
            { "TopWidgetBar.latencyIcons", 3 },
        };

        private static int Count(FieldInfo field)
        {
            int count;
            return Counts.TryGetValue(field.DeclaringType.Name + "." + field.Name, out count) ? count : 0;
        }

        private static object Make(Type type, string name, Transform parent, int depth, int count = 0)
        {
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), count);
                for (int i = 0; i < count; i++)
                {
                    array.SetValue(Make(type.GetElementType(), name + i, parent, depth), i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                for (int i = 0; i < count; i++)
                {
                    list.Add(Make(type.GetGenericArguments()[0], name + i, parent, depth));
                }
                return list;
            }
            if (depth == 0 || typeof(BasicMenu).IsAssignableFrom(type))
            {
                return null;
            }
            if (type == typeof(GameObject))
            {
                var child = new GameObject(name);
                child.transform.SetParent(parent, false);
                return child;
            }
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                return Build(type, name, parent, depth - 1);
            }
            return null;
        }
    }
}
