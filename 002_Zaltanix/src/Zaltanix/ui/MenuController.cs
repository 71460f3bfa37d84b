using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.ui
{
    /// <summary>
    /// Keeps the one main menu on screen and the popups open over it, and hands the device's back
    /// key to the topmost of them.
    /// </summary>
    public class MenuController : MonoBehaviour
    {
        private readonly List<PopupMenu> _popups = new List<PopupMenu>();

        public BasicMenu currentMenu { get; private set; }

        /// <summary>
        /// Hides the current main menu, unless it is this one, and shows this one.
        /// </summary>
        public void ShowMainMenu(BasicMenu menu, bool closePopups = false)
        {
            if (closePopups)
            {
                CloseAllPopups();
            }
            if (currentMenu != null && currentMenu != menu)
            {
                currentMenu.Hide();
            }
            currentMenu = menu;
            Debug.Log("[MenuController] main menu shown: " + menu.name);
            menu.Show();
        }

        /// <summary>
        /// Hides every open popup but the one given, if any.
        /// </summary>
        public void CloseAllPopups(BasicMenu except = null)
        {
            for (int i = _popups.Count - 1; i >= 0; i--)
            {
                if (_popups[i] != except)
                {
                    _popups[i].Hide();
                }
            }
            _popups.RemoveAll(popup => popup != except);
        }

        public void CloseAll()
        {
            CloseAllPopups();
            if (currentMenu != null)
            {
                currentMenu.Hide();
                currentMenu = null;
            }
        }

        internal void PopupShown(PopupMenu popup)
        {
            _popups.Remove(popup);
            _popups.Add(popup);
        }

        internal void PopupHidden(PopupMenu popup)
        {
            _popups.Remove(popup);
        }

        private void Update()
        {
            if (!Input.GetKeyDown(KeyCode.Escape))
            {
                return;
            }
            if (_popups.Count > 0)
            {
                _popups[_popups.Count - 1].OnNativeBackButtonClick();
            }
            else if (currentMenu != null)
            {
                currentMenu.OnNativeBackButtonClick();
            }
        }
    }
}
