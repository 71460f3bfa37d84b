using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Frameworks.MVC
{
    /// <summary>
    /// Picks the pool for a model by a type key, the Type of each of its pools.
    /// </summary>
    public class PooledByTypeController : MonoBehaviour
    {
        public GenericPooledController[] Controllers = new GenericPooledController[0];

        private readonly Dictionary<string, GenericPooledController> _byType = new Dictionary<string, GenericPooledController>();

        public void Initialize()
        {
            foreach (GenericPooledController controller in Controllers)
            {
                controller.Initialize();
                _byType[controller.Type] = controller;
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a type no pool has, or before Initialize.
        /// </summary>
        public View Show(string type, IModel model)
        {
            return _byType[type].Show(model);
        }

        public void FreeAll()
        {
            foreach (GenericPooledController controller in Controllers)
            {
                controller.FreeAll();
            }
        }
    }
}
