using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace zaltanix.input
{
    /// <summary>
    /// The scene's touch input, filtered by the tutorial. With clickableObject empty every object
    /// takes input. Otherwise a press or release reaches only the object of that name, which also
    /// calls its tutorial handlers back, or one of clickableWithoutCallbackObjects, which does not;
    /// any other object gets nothing. No touch screen exists here: whoever touches an object calls
    /// PointerDown and PointerUp, where Unity's module would raycast the touches it reads.
    /// </summary>
    public class FilteredInputModule : MonoBehaviour
    {
        public string clickableObject = string.Empty;
        public string[] clickableWithoutCallbackObjects = new string[0];

        /// <summary>
        /// Presses the object; false when the filter keeps the press from it.
        /// </summary>
        public bool PointerDown(GameObject target)
        {
            if (!Accepts(target))
            {
                return false;
            }
            ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
            if (target.name == clickableObject)
            {
                foreach (JoystickTutorialHandler handler in target.GetComponents<JoystickTutorialHandler>())
                {
                    handler.OnJoystickDown();
                }
                foreach (DraggableTutorialHandler handler in target.GetComponents<DraggableTutorialHandler>())
                {
                    handler.OnDraggableClick();
                }
            }
            return true;
        }

        /// <summary>
        /// Releases the object; false when the filter keeps the release from it.
        /// </summary>
        public bool PointerUp(GameObject target)
        {
            if (!Accepts(target))
            {
                return false;
            }
            ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
            if (target.name == clickableObject)
            {
                foreach (JoystickTutorialHandler handler in target.GetComponents<JoystickTutorialHandler>())
                {
                    handler.OnJoystickUp();
                }
            }
            return true;
        }

        private bool Accepts(GameObject target)
        {
            return string.IsNullOrEmpty(clickableObject) || target.name == clickableObject
                || Array.IndexOf(clickableWithoutCallbackObjects, target.name) >= 0;
        }
    }
}
