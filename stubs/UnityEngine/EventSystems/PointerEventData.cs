// Stand-in for the Unity engine (UnityEngine.EventSystems): PointerEventData, a touch or mouse event:
// its button, movement since the last event and the object being dragged.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public InputButton button { get; set; }

        public Vector2 delta { get; set; }

        public GameObject pointerDrag { get; set; }
    }
}
