// Stand-in for DoozyUI (DoozyUI): UIElement, a named part of the UI that is shown and hidden as a
// whole. There are no show and hide animations: Show turns the object on at once, Hide turns it
// off (unless told not to). Elements are found by name through UIManager once they have awoken.
using System.Collections.Generic;
using UnityEngine;

namespace DoozyUI
{
    public class UIElement : MonoBehaviour
    {
        internal static readonly List<UIElement> s_Awake = new List<UIElement>();

        public string elementName;

        public bool isVisible { get; private set; }

        private void Awake()
        {
            isVisible = true;
            s_Awake.Add(this);
        }

        private void OnDestroy()
        {
            s_Awake.Remove(this);
        }

        public void Show(bool instantAction = false)
        {
            gameObject.SetActive(true);
            isVisible = true;
        }

        public void Hide(bool instantAction = false, bool shouldDisable = true)
        {
            isVisible = false;
            if (shouldDisable)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
