/*
 * Keeps a stack of debug menus found among the scene's behaviours by name. Pushing a menu disables
 * the one below it and enables the new one. Each Update empties the text buffer before the top
 * menu draws, so text holds only the lines added through AddLine since this frame's Update began.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace zaltanix.gameeditor
{
    /// <summary>
    /// The in-game debug editor: a stack of menus (IGameEditorMenu objects of the scene, found by
    /// name), of which the top one is drawn while the editor is shown; text holds what it drew
    /// this frame.
    /// </summary>
    public class GameEditor : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it is null before any GameEditor wakes and then holds the latest one to
        /// wake.
        /// </summary>
        public static GameEditor instance { get; private set; }

        public bool isShown;

        private readonly List<IGameEditorMenu> _menus = new List<IGameEditorMenu>();
        private readonly StringBuilder _text = new StringBuilder();

        public string text
        {
            get { return _text.ToString(); }
        }

        private void Awake()
        {
            instance = this;
        }

        public IGameEditorMenu GetCurrentMenu()
        {
            // The top of the stack is the list's last entry.
            return _menus.Count > 0 ? _menus[_menus.Count - 1] : null;
        }

        public void PushMenu(string menuName)
        {
            // Each push searches every MonoBehaviour in the scene and takes the first menu whose
            // name matches; nothing stops the same menu from sitting twice on the stack.
            foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
            {
                var menu = behaviour as IGameEditorMenu;
                if (menu != null && menu.name == menuName)
                {
                    IGameEditorMenu current = GetCurrentMenu();
                    if (current != null)
                    {
                        // The menu below is only disabled and stays on the stack.
                        current.Disable();
                    }
                    _menus.Add(menu);
                    menu.Enable();
                    return;
                }
            }
            Debug.LogError("GameEditor: no menu " + menuName);
        }

        public void ClearMenu()
        {
            // Disables every menu on the stack, not only the top one.
            foreach (IGameEditorMenu menu in _menus)
            {
                menu.Disable();
            }
            _menus.Clear();
        }

        public void AddLine(string line)
        {
            _text.AppendLine(line);
        }

        private void Update()
        {
            // Because the buffer is emptied first, text stays empty while the editor is hidden or
            // no menu is pushed.
            _text.Length = 0;
            IGameEditorMenu current = GetCurrentMenu();
            if (isShown && current != null)
            {
                current.DrawEditor();
            }
        }
    }
}
