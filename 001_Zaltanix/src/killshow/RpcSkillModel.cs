using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// A skill event received from another player, replayed when the battle's network time
    /// reaches its time: a use of the skill, a projectile it shot or a hit.
    /// </summary>
    public class RpcSkillModel
    {
        public enum eType
        {
            USE_SKILL,
            CREATE_PROJECTILE,
            HIT
        }

        public eType type;
        public double time;
        public SkillModel skillModel;
        public int useId;
        public Vector3 skillSpawn;
        public Vector3 skillInput;
        public int projectileId;
        public int[] targetIds;
        public Vector3 hitPosition;
    }
}
