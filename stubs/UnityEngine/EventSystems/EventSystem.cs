// Stand-in for the Unity engine (UnityEngine.EventSystems): EventSystem, which tracks the selected
// UI object. No pointer is ever over the UI here; events reach components through ExecuteEvents.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private GameObject m_CurrentSelected;

        /// <summary>The last enabled event system.</summary>
        public static EventSystem current { get; set; }

        /// <summary>True while a selection change sends its OnDeselect and OnSelect.</summary>
        public bool alreadySelecting { get; private set; }

        protected override void OnEnable()
        {
            current = this;
        }

        protected override void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        /// <summary>Deselects the old object and selects the new one, sending their handlers OnDeselect and OnSelect.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (alreadySelecting || selected == m_CurrentSelected)
            {
                return;
            }
            alreadySelecting = true;
            try
            {
                var eventData = new BaseEventData(this);
                ExecuteEvents.Execute(m_CurrentSelected, eventData, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, eventData, ExecuteEvents.selectHandler);
            }
            finally
            {
                alreadySelecting = false;
            }
        }
    }
}
