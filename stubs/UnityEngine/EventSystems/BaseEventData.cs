// Stand-in for the Unity engine (UnityEngine.EventSystems): BaseEventData, what every UI event
// carries: the event system and whether a handler used the event.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public bool used { get; private set; }

        public GameObject selectedObject
        {
            get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
            set { m_EventSystem?.SetSelectedGameObject(value); }
        }

        public void Use()
        {
            used = true;
        }

        public void Reset()
        {
            used = false;
        }
    }
}
