/*
 * Registers the map's preset obstacles as entities with the entity system, asks it to remove
 * obstacles by id, and looks up obstacles at a point through physics. Ids follow the order of the
 * map's terrainObstacles array, so the same array yields the same ids, and DestroyObstacles takes
 * ids in that numbering.
 */
using System;
using UnityEngine;
using Zenject;
using zaltanix.killshow.api.static_data.model;

namespace zaltanix.killshow
{
    /// <summary>
    /// The obstacles of the current map, which are entities of team -1 with ids from
    /// FIRST_OBSTACLE_ID. An obstacle without hp cannot be destroyed.
    /// </summary>
    public class ObstacleSystem
    {
        public const int FIRST_OBSTACLE_ID = 100000;

        [Inject]
        private EntitySystem _entitySystem;
        [Inject]
        private GameStaticModel _gameStaticModel;

        public void AddMapObstacles(MapController mapController)
        {
            for (int i = 0; i < mapController.terrainObstacles.Length; i++)
            {
                ObstacleController obstacle = mapController.terrainObstacles[i];
                ObstacleStaticModel staticModel = _gameStaticModel.GetObstacle(obstacle.templateId);
                // A static hp of 0 or below becomes positive infinity rather than 0; for example
                // hp 0 gives infinity, hp 250 stays 250.
                float hp = staticModel.hp > 0f ? staticModel.hp : float.PositiveInfinity;
                // Enum.Parse throws ArgumentException when the static model's type string names no
                // eEntityType member, which stops the loading of the remaining obstacles.
                var model = new EntityModel(hp, 0f)
                {
                    id = FIRST_OBSTACLE_ID + i,
                    teamId = -1,
                    type = (eEntityType)Enum.Parse(typeof(eEntityType), staticModel.type),
                    isMapPresetEntity = true
                };
                // ObstacleController.SetModel resolves an id through EntitySystem.GetModel, so the
                // model is added here before the id is handed to the controller.
                _entitySystem.AddModel(model);
                _entitySystem.AddEntity(obstacle.entityController, model);
                obstacle.entityController.SetAllModels(model.id);
            }
        }

        /// <summary>
        /// Obstacles that another player destroyed.
        /// </summary>
        public void DestroyObstacles(int[] ids)
        {
            for (int i = 0; i < ids.Length; i++)
            {
                _entitySystem.RequestRemoveEntity(ids[i]);
            }
        }

        public bool IsInJungle(Vector3 position)
        {
            return GetObstacleAt(position, eEntityType.JUNGLE) != null;
        }

        /// <summary>
        /// The obstacle of that type whose collider holds the position.
        /// </summary>
        public ObstacleController GetObstacleAt(Vector3 position, eEntityType type)
        {
            int layers = (1 << LayerMask.NameToLayer("Obstacles")) | (1 << LayerMask.NameToLayer("Jungle"));
            // A radius of 0 tests only the point itself, over both the Obstacles and Jungle
            // layers; the first match in the returned order wins.
            foreach (Collider collider in Physics.OverlapSphere(position, 0f, layers))
            {
                var obstacle = collider.GetComponent<ObstacleController>();
                // Controllers whose model was removed or unset are skipped, as are colliders
                // without an ObstacleController on their own GameObject.
                if (obstacle != null && obstacle.model != null && obstacle.model.type == type)
                {
                    return obstacle;
                }
            }
            return null;
        }

    }
}
