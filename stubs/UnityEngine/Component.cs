// Stand-in for the Unity engine (UnityEngine): Component, anything attached to a GameObject; its
// lookups forward to that GameObject.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        // The GameObject that is creating a component, so the component knows it from its constructor on.
        [ThreadStatic]
        internal static GameObject s_Constructing;

        internal GameObject m_GameObject;

        public Component()
        {
            m_GameObject = s_Constructing;
            s_Constructing = null;
        }

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject?.m_Transform; }
        }

        public override string name
        {
            get { return m_GameObject is null ? base.name : m_GameObject.name; }
            set
            {
                if (m_GameObject is null)
                {
                    base.name = value;
                }
                else
                {
                    m_GameObject.name = value;
                }
            }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            // Hands the value to GameObject.tag, which in this stub stores any string. Unity
            // throws when the tag is not defined in the project.
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentInParent<T>(includeInactive);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInParent<T>(includeInactive);
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (this is Transform && !(m_GameObject is null) && !m_GameObject.m_Destroyed)
            {
                Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
                return;
            }
            Scripts.SendDisable(this);
            Scripts.SendDestroy(this);
            m_GameObject?.m_Components.Remove(this);
            MarkDestroyed();
        }
    }
}
