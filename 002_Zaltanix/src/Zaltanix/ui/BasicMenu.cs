using System.Collections;
using System.Reflection;
using UnityEngine;
using Zenject;

namespace zaltanix.ui
{
    /// <summary>
    /// A screen of the UI, found by its object's name through MenuProvider. A main menu is shown
    /// through MenuController, bars and popups show themselves. Showing and hiding raise the
    /// menu's animation hooks by name (OnInAnimationStart, OnInAnimationFinish, OnOutAnimationStart,
    /// OnOutAnimationFinish), as the menu's prefab wires them to its animations; a menu already
    /// shown is not shown again. There is no animation to play: a menu is shown at once, and a
    /// hidden one is turned off on the next frame, where its out animation would end (so what runs
    /// right after Hide still runs before the menu's OnDisable).
    /// </summary>
    public class BasicMenu : MonoBehaviour
    {
        [Inject]
        protected MenuController _menuController;

        public Canvas canvas;

        public bool isVisible { get; private set; }

        public virtual void Show()
        {
            if (isVisible && gameObject.activeSelf)
            {
                return;
            }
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
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(FinishHide());
            }
            else
            {
                FinishHideNow();
            }
        }

        public void ShowNow()
        {
            Show();
        }

        public void HideNow()
        {
            Hide();
            FinishHideNow();
        }

        private IEnumerator FinishHide()
        {
            yield return null;
            FinishHideNow();
        }

        private void FinishHideNow()
        {
            if (isVisible || !gameObject.activeSelf)
            {
                return;
            }
            RaiseHook("OnOutAnimationFinish");
            gameObject.SetActive(false);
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
