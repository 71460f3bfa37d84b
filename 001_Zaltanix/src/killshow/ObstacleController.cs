using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// An obstacle of the map (a wall, a cover or jungle), an entity whose look and life come from
    /// its ObstacleStaticModel.
    /// </summary>
    public class ObstacleController : Controller
    {
        [Inject]
        private EntitySystem _entitySystem;

        public string templateId;
        public EntityController entityController;

        public EntityModel model { get; private set; }

        public override void SetModel(int id)
        {
            model = _entitySystem.GetModel(id);
        }

        public override void RemoveModel()
        {
            model = null;
        }

        public override void UnsetModel()
        {
            model = null;
        }
    }
}
