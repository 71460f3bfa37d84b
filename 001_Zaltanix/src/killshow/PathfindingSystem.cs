using UnityEngine;
using UnityEngine.AI;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// Finds paths on the map's nav mesh and walks the bots along them: each frame a bot's move
    /// input points to the next corner of its path, until it gets to the end. A path toward a
    /// moving target is searched again when the target has moved away from its end. A bot without
    /// a path is where it wanted to be.
    /// </summary>
    public class PathfindingSystem
    {
        /// <summary>
        /// A corner closer than this counts as reached.
        /// </summary>
        public const float CORNER_REACHED_DISTANCE = 0.5f;

        [Inject]
        private MoveSystem _moveSystem;
        [Inject]
        private AISystem _aiSystem;
        [Inject]
        private BattleController _battleController;

        private readonly NavMeshPath _path = new NavMeshPath();

        public ModelManager<FollowPathModel> modelManager { get; private set; }

        public PathfindingSystem()
        {
            modelManager = new ModelManager<FollowPathModel>();
        }

        public FollowPathModel CreateModel(FollowPathController controller, int id)
        {
            var model = new FollowPathModel
            {
                id = id,
                controller = controller,
                moveModel = _moveSystem.GetModel(id),
                aiModel = _aiSystem.GetModel(id),
                targetReached = true
            };
            modelManager.AddModel(model);
            return model;
        }

        public void RemoveModel(int id)
        {
            modelManager.RemoveModel(id);
        }

        public void Clear()
        {
            modelManager.Clear();
        }

        public void SearchPath(FollowPathModel model, Transform target)
        {
            model.targetTransform = target;
            Search(model, target.position);
        }

        public void SearchPath(FollowPathModel model, Vector3 destination)
        {
            model.targetTransform = null;
            Search(model, destination);
        }

        /// <summary>
        /// A path to a random point of the map's nav mesh area.
        /// </summary>
        public void SearchRandomPath(FollowPathModel model)
        {
            MapController map = _battleController.mapController;
            Vector3 point = map.navMeshOrigin + new Vector3(Random.Range(0f, map.navMeshNodes.x), 0f, Random.Range(0f, map.navMeshNodes.y));
            SearchPath(model, point);
        }

        public void UpdateSystem()
        {
            for (int i = 0; i < modelManager.models.Count; i++)
            {
                FollowPathModel model = modelManager.models[i];
                if (model.controller == null || !model.aiModel.controller.isEnabled)
                {
                    continue;
                }
                if (model.targetTransform != null && (model.targetTransform.position - model.destination).magnitude > CORNER_REACHED_DISTANCE * 2f)
                {
                    Search(model, model.targetTransform.position);
                }
                if (model.corners != null)
                {
                    Follow(model);
                }
            }
        }

        private void Search(FollowPathModel model, Vector3 destination)
        {
            model.destination = destination;
            model.targetReached = false;
            Vector3 position = model.moveModel.controller.cachedTransform.position;
            if (NavMesh.CalculatePath(position, destination, NavMesh.AllAreas, _path) && _path.corners.Length > 0)
            {
                model.corners = _path.corners;
                model.cornerIndex = 0;
                model.moveModel.state = EMoveState.FollowPath;
            }
            else
            {
                model.corners = null;
                model.moveModel.state = EMoveState.WaitingPath;
            }
        }

        private void Follow(FollowPathModel model)
        {
            Vector3 position = model.moveModel.controller.cachedTransform.position;
            while (model.cornerIndex < model.corners.Length)
            {
                Vector3 offset = model.corners[model.cornerIndex] - position;
                offset.y = 0f;
                if (offset.magnitude > CORNER_REACHED_DISTANCE)
                {
                    model.aiModel.moveDirection = offset.normalized;
                    return;
                }
                model.cornerIndex++;
            }
            model.corners = null;
            model.targetReached = true;
            model.aiModel.moveDirection = Vector3.zero;
        }
    }
}
