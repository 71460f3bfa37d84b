/*
 * Binds a scene object to the AttackModel that AttackSystem keeps for the entity with the same id.
 * SetModel has the system build and register that model. RemoveModel drops it from the system,
 * while UnsetModel only detaches this controller and leaves the model registered.
 */
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// Links an entity to its attack model; skills start from cachedTransform.
    /// </summary>
    public class AttackController : Controller
    {
        [Inject]
        private AttackSystem _attackSystem;
        [Inject]
        private EntitySystem _entitySystem;

        public AttackModel model { get; private set; }

        public Transform cachedTransform
        {
            get { return transform; }
        }

        public override void SetModel(int id)
        {
            model = _attackSystem.CreateModel(this, _entitySystem.GetModel(id));
        }

        public override void RemoveModel()
        {
            if (model != null)
            {
                _attackSystem.RemoveModel(model.id);
                model = null;
            }
        }

        public override void UnsetModel()
        {
            if (model != null)
            {
                model.controller = null;
                model = null;
            }
        }
    }
}
