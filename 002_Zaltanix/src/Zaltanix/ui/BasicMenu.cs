using System.Reflection;
using UnityEngine;
using Zenject;

namespace zaltanix.ui
{
    /// <summary>
    /// A screen of the UI, found by its object's name through MenuProvider. A main menu is shown
    /// through MenuController, bars and popups show themselves. Showing and hiding raise the
    /// menu's animation hooks by name (OnInAnimationStart, OnInAnimationFinish, OnOutAnimationStart,
    /// OnOutAnimationFinish), as the menu's prefab wires them to its animations; with no animation
    /// to play, each hook follows the previous one at once.
    /// </summary>
    public class BasicMenu : MonoBehaviour
    {
        [Inject]
        protected MenuController _menuController;

        public bool isVisible { get; private set; }

        public virtual void Show()
        {
            isVisible = true;
            gameObject.SetActive(true);
            RaiseHook("OnInAnimationStart");
            RaiseHook("OnInAnimationFinish");
        }

        public virtual void Hide()
        {
            if (!isVisible)
            {
                return;
            }
            isVisible = false;
            RaiseHook("OnOutAnimationStart");
            RaiseHook("OnOutAnimationFinish");
            gameObject.SetActive(false);
        }

        public void ShowNow()
        {
            Show();
        }

        public void HideNow()
        {
            Hide();
        }

        /// <summary>
        /// The device's back key, sent by MenuController to the topmost popup or else the current
        /// main menu.
        /// </summary>
        public virtual void OnNativeBackButtonClick()
        {
            Hide();
        }

        public void OnCloseButtonClick()
        {
            OnNativeBackButtonClick();
        }

        protected virtual void HandleApplicationQuit()
        {
        }

        private void OnApplicationQuit()
        {
            HandleApplicationQuit();
        }

        /// <summary>
        /// Calls the public parameterless method of that name on the menu's own type, if it has
        /// one. An exception in a hook is logged and does not stop the show or hide.
        /// </summary>
        protected void RaiseHook(string hook)
        {
            MethodInfo method = GetType().GetMethod(hook, BindingFlags.Public | BindingFlags.Instance, null, System.Type.EmptyTypes, null);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
