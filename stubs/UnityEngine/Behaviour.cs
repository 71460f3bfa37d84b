// Stand-in for the Unity engine (UnityEngine): Behaviour, a component that can be enabled and
// disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    EnabledChanged();
                }
            }
        }

        /// <summary>For a MonoBehaviour: OnEnable has run and OnDisable has not since.</summary>
        public bool isActiveAndEnabled
        {
            get
            {
                if (this is MonoBehaviour behaviour)
                {
                    return behaviour.m_EnabledSent && !m_Destroyed;
                }
                return m_Enabled && !(m_GameObject is null) && m_GameObject.activeInHierarchy;
            }
        }

        internal virtual void EnabledChanged()
        {
        }
    }
}
