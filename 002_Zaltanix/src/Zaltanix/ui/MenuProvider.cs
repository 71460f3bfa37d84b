using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace zaltanix.ui
{
    /// <summary>
    /// Finds a menu by name among the menus under this object (the scene's UI). A menu that the
    /// scene does not hold is made from the prefab of that name in the resources, or, when there
    /// is none, as a new object with the component of the game's type of that name; it is put
    /// under this object, injected and hidden. When neither can be made, the menu is reported
    /// missing.
    /// </summary>
    public class MenuProvider : MonoBehaviour
    {
        [Inject]
        private DiContainer _container;

        private readonly Dictionary<string, BasicMenu> _menus = new Dictionary<string, BasicMenu>();

        public void GetMenu<T>(string menuName, Action<T> callback) where T : BasicMenu
        {
            T menu = GetMenuNow<T>(menuName);
            if (menu != null && callback != null)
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
            GameObject prefab = Resources.Load<GameObject>(menuName);
            Type type = typeof(BasicMenu).Assembly.GetTypes().FirstOrDefault(t => t.Name == menuName && typeof(BasicMenu).IsAssignableFrom(t) && !t.IsAbstract);
            if ((prefab == null || prefab.GetComponent<BasicMenu>() == null) && type == null)
            {
                return null;
            }
            GameObject menuObject = null;
            try
            {
                if (prefab != null && prefab.GetComponent<BasicMenu>() != null)
                {
                    menuObject = Instantiate(prefab, transform, false);
                    menuObject.name = menuName;
                    menuObject.SetActive(false);
                }
                else
                {
                    menuObject = new GameObject(menuName);
                    menuObject.SetActive(false);
                    menuObject.transform.SetParent(transform, false);
                    menuObject.AddComponent(type);
                }
                _container.InjectGameObject(menuObject);
                return menuObject.GetComponent<BasicMenu>();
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
