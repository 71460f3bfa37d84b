// Stand-in for the Unity engine (UnityEngine.EventSystems): PointerEventData, a touch or mouse event
// with its screen positions and the objects it concerns.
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

        public int pointerId { get; set; }

        public InputButton button { get; set; }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public Vector2 pressPosition { get; set; }

        public Vector2 scrollDelta { get; set; }

        public int clickCount { get; set; }

        public float clickTime { get; set; }

        public bool dragging { get; set; }

        public bool eligibleForClick { get; set; }

        public bool useDragThreshold { get; set; } = true;

        public GameObject pointerEnter { get; set; }

        public GameObject pointerPress { get; set; }

        public GameObject rawPointerPress { get; set; }

        public GameObject pointerDrag { get; set; }

        public Camera pressEventCamera { get; set; }

        public Camera enterEventCamera { get; set; }
    }
}
