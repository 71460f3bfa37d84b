// Stand-in for the Unity engine (UnityEngine): GameObject, a named holder of components with an
// active state; its place in the hierarchy is its Transform.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        // True while Instantiate builds a clone: Awake and OnEnable wait until it is complete.
        internal bool m_Building;
        // The scene of a root object (children take their root's).
        internal int m_SceneHandle;
        private string m_Tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_SceneHandle = SceneManager.ActiveHandle;
            m_Transform = (Transform)CreateComponent(typeof(Transform));
            m_Components.Add(m_Transform);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is stored, with no check against the project's tags. Unity throws for a
            // tag that is not defined.
            set { m_Tag = value; }
        }

        /// <summary>
        /// Any int is stored. Unity accepts only layers 0 to 31 and logs an error for any other
        /// value.
        /// </summary>
        public int layer { get; set; }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public Scene scene
        {
            get { return SceneManager.FromHandle(transform.root.gameObject.m_SceneHandle); }
        }

        internal void MoveToScene(int handle)
        {
            m_SceneHandle = handle;
        }

        internal bool IsAssetPart
        {
            get { return transform.root.gameObject.m_IsAsset; }
        }

        #region Active state

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Building || m_Destroyed || m_IsAsset)
                {
                    return false;
                }
                Transform parent = m_Transform.parentRaw;
                return parent is null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            if (wasActive != activeInHierarchy)
            {
                Scripts.HierarchyActivationChanged(this, !wasActive);
            }
        }

        #endregion

        #region Components

        internal Component CreateComponent(Type type)
        {
            Component.s_Constructing = this;
            try
            {
                var component = (Component)Activator.CreateInstance(type, true);
                component.m_GameObject = this;
                return component;
            }
            finally
            {
                Component.s_Constructing = null;
            }
        }

        /// <summary>Adds a component without the RequireComponent rule or lifecycle calls (Instantiate's clones).</summary>
        internal Component AttachNew(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return ReplaceTransform(type);
            }
            Component component = CreateComponent(type);
            m_Components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                PlayerLoop.Register(behaviour);
            }
            return component;
        }

        /// <summary>A GameObject has one Transform: adding a kind of Transform (RectTransform) takes its place.</summary>
        private Transform ReplaceTransform(Type type)
        {
            if (m_Transform.GetType() == type)
            {
                return m_Transform;
            }
            Transform old = m_Transform;
            var replacement = (Transform)CreateComponent(type);
            replacement.TakeOver(old);
            m_Components[m_Components.IndexOf(old)] = replacement;
            m_Transform = replacement;
            old.MarkDestroyed();
            return replacement;
        }

        /// <summary>
        /// There is no m_Destroyed check, so a destroyed GameObject still takes the new component.
        /// Unity throws MissingReferenceException instead.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            Component component = AttachNew(componentType);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                Scripts.Activate(behaviour);
            }
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in m_Components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_Components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            CollectComponents(found);
            return found.ToArray();
        }

        private void CollectComponents<T>(List<T> found)
        {
            foreach (Component component in m_Components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            go.CollectComponents(found);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                CollectInChildren(child.gameObject, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInParent<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (Transform t = m_Transform; !(t is null); t = t.parentRaw)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    t.gameObject.CollectComponents(found);
                }
            }
            return found.ToArray();
        }

        #endregion

        #region Find

        /// <summary>The active GameObject of that name; "a/b" names a path, "/a/b" one from a root.</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            bool fromRoot = name.StartsWith("/");
            foreach (Object o in FindAll(typeof(GameObject), false))
            {
                var go = (GameObject)o;
                if (MatchesPath(go.m_Transform, path, fromRoot))
                {
                    return go;
                }
            }
            return null;
        }

        private static bool MatchesPath(Transform t, string[] path, bool fromRoot)
        {
            int first = fromRoot ? 1 : 0;
            for (int i = path.Length - 1; i >= first; i--)
            {
                if (t is null || t.gameObject.name != path[i])
                {
                    return false;
                }
                t = t.parentRaw;
            }
            return !fromRoot || t is null;
        }

        #endregion

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            var all = new List<GameObject>();
            CollectHierarchy(this, all);
            if (activeInHierarchy)
            {
                Scripts.HierarchyActivationChanged(this, false);
            }
            foreach (GameObject go in all)
            {
                foreach (Component component in go.m_Components.ToArray())
                {
                    Scripts.SendDestroy(component);
                }
            }
            m_Transform.SetParentRaw(null);
            foreach (GameObject go in all)
            {
                foreach (Component component in go.m_Components)
                {
                    component.MarkDestroyed();
                }
                go.MarkDestroyed();
            }
        }

        internal static void CollectHierarchy(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                CollectHierarchy(child.gameObject, all);
            }
        }
    }
}
