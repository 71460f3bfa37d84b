using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// A hit of a skill use's projectile: the entities it hit (null when it hit a wall or ran out
    /// of range), where it started and where it hit.
    /// </summary>
    public class RpcHitModel
    {
        public int projectileId;
        public EntityModel[] targetModels;
        public Vector3 spawnPosition;
        public Vector3 hitPosition;

        public RpcHitModel(int newProjectileId, EntityModel[] newTargetModels, Vector3 newSpawnPosition, Vector3 newHitPosition)
        {
            projectileId = newProjectileId;
            targetModels = newTargetModels;
            spawnPosition = newSpawnPosition;
            hitPosition = newHitPosition;
        }
    }
}
