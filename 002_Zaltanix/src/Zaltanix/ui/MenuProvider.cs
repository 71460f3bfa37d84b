using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace zaltanix.ui
{
    /// <summary>
    /// Finds a menu by name among the menus under this object (the scene's UI). The menus' prefabs
    /// cannot be loaded here: a menu that the scene does not hold is made as a new object with the
    /// component of the game's type of that name, injected and hidden; when no such type exists or it
    /// cannot be made, the menu is reported missing.
    /// </summary>
    public class MenuProvider : MonoBehaviour
    {
        [Inject]
        private DiContainer _container;

        private readonly Dictionary<string, BasicMenu> _menus = new Dictionary<string, BasicMenu>();

        public void GetMenu<T>(string menuName, Action<T> callback) where T : BasicMenu
        {
            T menu = GetMenuNow<T>(menuName);
            if (menu != null)
            {
                callback(menu);
            }
        }

        /// <summary>
        /// The menu of that name, or null when it is missing or of another type.
        /// </summary>
        public T GetMenuNow<T>(string menuName) where T : BasicMenu
        {
            BasicMenu menu;
            if (!_menus.TryGetValue(menuName, out menu) || menu == null)
            {
                menu = GetComponentsInChildren<BasicMenu>(true).FirstOrDefault(m => m.name == menuName) ?? Create(menuName);
                _menus[menuName] = menu;
            }
            if (menu == null)
            {
                Debug.LogError("[MenuProvider] menu missing: " + menuName);
            }
            return menu as T;
        }

        private BasicMenu Create(string menuName)
        {
            Type type = typeof(BasicMenu).Assembly.GetTypes().FirstOrDefault(t => t.Name == menuName && typeof(BasicMenu).IsAssignableFrom(t) && !t.IsAbstract);
            if (type == null)
            {
                return null;
            }
            var menuObject = new GameObject(menuName);
            menuObject.SetActive(false);
            menuObject.transform.SetParent(transform, false);
            try
            {
                var menu = (BasicMenu)menuObject.AddComponent(type);
                _container.InjectGameObject(menuObject);
                return menu;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Destroy(menuObject);
                return null;
            }
        }
    }
}
