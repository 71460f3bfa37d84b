// Stand-in for the Unity engine (UnityEngine.EventSystems): ExecuteEvents, which sends an event to
// the enabled components of an object that implement its handler interface. Tests and the host
// use it to press, release or select what no player can touch here.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown((PointerEventData)e);
        public static EventFunction<IPointerUpHandler> pointerUpHandler = (h, e) => h.OnPointerUp((PointerEventData)e);
        public static EventFunction<ISelectHandler> selectHandler = (h, e) => h.OnSelect(e);
        public static EventFunction<IDeselectHandler> deselectHandler = (h, e) => h.OnDeselect(e);

        /// <summary>Calls functor on each active handler of type T on target; true if there was one.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null)
            {
                return false;
            }
            var handlers = new List<T>();
            foreach (T handler in target.GetComponents<T>())
            {
                if (!(handler is Behaviour behaviour) || behaviour.isActiveAndEnabled)
                {
                    handlers.Add(handler);
                }
            }
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }
    }
}
