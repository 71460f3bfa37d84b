using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// Links an entity to its sight; sightRadius is how far it sees.
    /// </summary>
    public class SightController : Controller
    {
        [Inject]
        private EntitySystem _entitySystem;

        [Inject]
        public SightSystem sightSystem { get; private set; }

        public float sightRadius = 12f;

        public SightModel model { get; private set; }

        public override void SetModel(int id)
        {
            model = sightSystem.CreateModel(this, _entitySystem.GetModel(id));
        }

        public override void RemoveModel()
        {
            if (model != null)
            {
                sightSystem.RemoveModel(model.id);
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

        /// <summary>
        /// Whether the entity stands within the sight radius, seen or not.
        /// </summary>
        public bool IsThereEntityInsideCollider(EntityController entity)
        {
            Vector3 offset = entity.realEntityTransform.position - transform.position;
            offset.y = 0f;
            return offset.magnitude <= sightRadius;
        }
    }
}
