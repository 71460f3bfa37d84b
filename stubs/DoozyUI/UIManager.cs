// Stand-in for DoozyUI (DoozyUI): UIManager, the entry to DoozyUI's elements and notifications.
// A notification is written to the log (there is no screen to show it on).
using System.Collections.Generic;
using UnityEngine;

namespace DoozyUI
{
    public static class UIManager
    {
        private static Camera s_UICamera;

        /// <summary>The camera the UI is seen through: DoozyUI's own, apart from the game's cameras.</summary>
        public static Camera GetUICamera
        {
            get
            {
                if (s_UICamera == null)
                {
                    s_UICamera = new GameObject("UICamera").AddComponent<Camera>();
                }
                return s_UICamera;
            }
        }

        /// <summary>The elements of that name that have awoken and are not destroyed, in the order they awoke.</summary>
        public static List<UIElement> GetUiElements(string elementName)
        {
            return UIElement.s_Awake.FindAll(e => e != null && e.elementName == elementName);
        }

        public static void HideUiElement(string elementName, bool instantAction = false, bool shouldDisable = true)
        {
            foreach (UIElement element in GetUiElements(elementName))
            {
                element.Hide(instantAction, shouldDisable);
            }
        }

        public static void ShowNotification(string prefabName, float lifetime, bool addToNotificationQueue, string text)
        {
            Debug.Log("[DoozyUI] " + prefabName + " (" + lifetime + " s): " + text);
        }
    }
}
