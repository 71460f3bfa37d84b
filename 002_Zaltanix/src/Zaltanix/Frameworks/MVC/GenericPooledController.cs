using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.Frameworks.MVC
{
    /// <summary>
    /// Keeps copies of one view prefab under its own transform: Show takes a free copy (or makes a
    /// new one) and shows the model in it; FreeView cleans it, hides it and keeps it for the next
    /// Show. Copies get their [Inject] members from the container.
    /// </summary>
    public class GenericPooledController : MonoBehaviour
    {
        /// <summary>
        /// The key PooledByTypeController finds this pool by.
        /// </summary>
        public string Type;
        public View Prefab;
        public int InitialSize;

        [Inject] private DiContainer _container;

        private readonly List<View> _free = new List<View>();
        private readonly List<View> _used = new List<View>();

        /// <summary>
        /// Fills the pool up to InitialSize; calling it again adds nothing.
        /// </summary>
        public void Initialize()
        {
            while (_free.Count + _used.Count < InitialSize)
            {
                _free.Add(Create());
            }
        }

        public View Show(object model)
        {
            View view;
            if (_free.Count > 0)
            {
                view = _free[_free.Count - 1];
                _free.RemoveAt(_free.Count - 1);
            }
            else
            {
                view = Create();
            }
            _used.Add(view);
            view.gameObject.SetActive(true);
            view.ShowModel(model);
            return view;
        }

        /// <summary>
        /// A view this pool did not show is left alone.
        /// </summary>
        public void FreeView(View view)
        {
            if (view == null || !_used.Remove(view))
            {
                return;
            }
            view.Clean();
            view.gameObject.SetActive(false);
            _free.Add(view);
        }

        public void FreeAll()
        {
            foreach (View view in _used.ToArray())
            {
                FreeView(view);
            }
        }

        private View Create()
        {
            View view = Instantiate(Prefab, transform);
            view.gameObject.SetActive(false);
            _container.InjectGameObject(view.gameObject);
            return view;
        }
    }
}
