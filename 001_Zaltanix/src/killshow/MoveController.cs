using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// Moves an entity: cachedTransform is where it is, characterViewTransform where it is shown
    /// and character the collider that carries it.
    /// </summary>
    public class MoveController : Controller
    {
        /// <summary>
        /// ColorLibrary keys of the aim colour of each team, by team id.
        /// </summary>
        public static readonly string[] aimWidgetColorKeys = { "aimTeam0", "aimTeam1", "aimTeam2" };

        [Inject]
        private MoveSystem _moveSystem;
        [Inject]
        private EntitySystem _entitySystem;

        public UnityEngine.CharacterController character;
        public Transform characterViewTransform;
        public Transform rotationTransform;
        public SpriteRenderer directionMesh;

        public MoveModel model { get; private set; }

        public Transform cachedTransform
        {
            get { return character.transform; }
        }

        public override void SetModel(int id)
        {
            model = _moveSystem.CreateModel(this, _entitySystem.GetModel(id));
        }

        public override void RemoveModel()
        {
            if (model != null)
            {
                _moveSystem.RemoveModel(model.id);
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
