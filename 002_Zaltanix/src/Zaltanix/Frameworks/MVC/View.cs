using UnityEngine;

namespace Zaltanix.Frameworks.MVC
{
    /// <summary>
    /// A pooled view: a pooled controller shows it with a model and cleans it when freed.
    /// </summary>
    public abstract class View : MonoBehaviour
    {
        public GameObject GameObject
        {
            get { return gameObject; }
        }

        internal abstract void ShowModel(object model);

        /// <summary>
        /// Called when the view goes back to its pool.
        /// </summary>
        public virtual void Clean()
        {
        }
    }

    public abstract class View<T> : View
    {
        public T Model { get; private set; }

        internal override void ShowModel(object model)
        {
            Model = (T)model;
            Show(Model);
        }

        protected abstract void Show(T model);

        public override void Clean()
        {
            Model = default(T);
        }
    }
}
