// Stand-in for DoozyUI (DoozyUI): UIElement, a named part of the UI that is shown and hidden as a
// whole. There are no show and hide animations: Show turns the object on at once, Hide turns it
// off (unless told not to). Elements are found by name through UIManager once they have awoken.
// The animation events that a scene wires to an element are raised where the animations would
// run: onInAnimationsStart as it is shown (also when a hidden element's object is switched on),
// onOutAnimationsFinish once it is hidden.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace DoozyUI
{
    public class UIElement : MonoBehaviour
    {
        internal static readonly List<UIElement> s_Awake = new List<UIElement>();

        public string elementName;

        public bool isVisible { get; private set; }

        public UnityEvent onInAnimationsStart = new UnityEvent();

        public UnityEvent onOutAnimationsFinish = new UnityEvent();

        private void Awake()
        {
            isVisible = true;
            s_Awake.Add(this);
        }

        private void OnEnable()
        {
            if (!isVisible)
            {
                Show();
            }
        }

        private void OnDestroy()
        {
            s_Awake.Remove(this);
        }

        public void Show(bool instantAction = false)
        {
            gameObject.SetActive(true);
            isVisible = true;
            onInAnimationsStart.Invoke();
        }

        public void Hide(bool instantAction = false, bool shouldDisable = true)
        {
            isVisible = false;
            if (shouldDisable)
            {
                gameObject.SetActive(false);
            }
            onOutAnimationsFinish.Invoke();
        }
    }
}
